using UnityEngine;

// The gift pack that opens on the map when the joker's gift box opens (MapsManager.openPackInMap).
// InitPack shows it and marks the gift of the player's level as opened (MapsManager opens it only
// for a level above M_GameData.GiftLevel); ClosePack moves it out, and the map, which waits
// while the pack is there, goes on once it is gone.
public class PopupPackInMap : MonoBehaviour
{
    private GameObject m_Scaler;

    public void InitPack()
    {
        // This records the current level, so the map won't open the pack again until a later
        // level.
        M_GameData.GiftLevel = M_GameData.getLastLevel();
        m_Scaler = transform.Find("Scaler").gameObject;
        UIMovement.GetInstance().UI_MoveIn(m_Scaler);
    }

    public void ClosePack()
    {
        // m_Scaler is set only in InitPack, so this must follow InitPack.
        UIMovement.GetInstance().UI_MoveOut(m_Scaler);
    }
}
