/*
 * Message panel that applies the shared font on wake and destroys its GameObject when ui_destroy
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedeemMessage : MonoBehaviour
{
    void Awake()
    {
        Common_Expand.SetFont(this);
    }

    public void ui_destroy()
    {
        Destroy(gameObject);
    }
}
