using UnityEngine;

// A gold chest that the joker drops on a level of the map (MapsManager, on the "luodi" event of
// its "T_diu<k>" jump): it lands where the joker stands, on the joker's cloud, drawn just
// before the joker, and remembers which of the three drops it is.
public class Map_GoldChest : MonoBehaviour
{
    public int m_index;

    public void InitGoldChest(Transform joker, int sortingOrder, int index)
    {
        m_index = index;
        // The true flag keeps the world position, so the chest stays where it was placed when
        // reparented.
        transform.SetParent(joker.parent, true);
        GetComponent<Renderer>().sortingOrder = sortingOrder - 1;
    }
}
