using UnityEngine;

public class M_FSM : MonoBehaviour
{
    /// <summary>
    /// Static, so the state is shared by every instance and survives scene loads.
    /// </summary>
    public static M_GameState M_FSM_State = M_GameState.start; 

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ChangeState(M_GameState newState)
    {
        M_FSM_State = newState;
    }
}
