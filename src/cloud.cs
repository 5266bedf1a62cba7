/*
 * On every enable, tints the cloud sprite white with a random alpha between 0.7 and 1, so reused
 * clouds look different.
 */
using UnityEngine;

public class cloud : MonoBehaviour {

    [SerializeField]
    SpriteRenderer _render;
    [SerializeField]
    Animation _anim;
    void OnEnable()
    {
        Color BaseColor = Color.white;
        BaseColor.a = Random.Range(0.7f, 1f);
        _render.color = BaseColor;
        

    }
}
