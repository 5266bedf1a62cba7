using UnityEngine;

public class AutoKillEffect : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        this.delayCall(()=> { Destroy(gameObject); },1);
    }
}
