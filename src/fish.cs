/*
 * Randomizes a pooled fish on every enable: its size, an extra vertical stretch, its sprite alpha
 * and its animation speed.
 */
using UnityEngine;

public class fish : MonoBehaviour {

    [SerializeField]
    Animation _anim;

    [SerializeField]
    Transform _trans_direction;

    Vector2 scale=Vector2.one;
    void OnEnable()
    {
        scale = Vector2.one;
        // There is a 30 percent chance of a large fish at 1.8 to 2.5 times size, otherwise 0.8 to
        // 1.2. The y stretch that follows leaves scale.x unchanged.
        if (M_Functions.RandomInt(100) < 30)
        {
            scale *= Random.Range(1.8f, 2.5f);
        }
        else
        {
            scale *= Random.Range(0.8f, 1.2f);
        }
        scale.y *= Random.Range(0.7f, 1.3f);
        transform.localScale = scale;
        Color baseColor = Color.white;
        baseColor.a = Random.Range(0.7f, 1f);
        _anim.GetComponent<SpriteRenderer>().color = baseColor;
        setSpeed(1);
    }

    public void setSpeed(float power)
    {
        // Playback speed is power divided by the horizontal scale, so bigger fish animate slower.
        // For example, power 1 at scale 2 plays at half speed.
        _anim["map_fish"].speed = power/scale.x;
    }
}
