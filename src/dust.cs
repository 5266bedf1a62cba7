/*
 * Animates a pooled dust particle. Each enable picks a size and sprite, a random alpha, and resets
 * the inner transform to the origin. InitDust then starts a looping fade, a looping vertical bob,
 * a long sideways drift in the given direction and a spin. setSpeed adds a spin whose period
 * depends on size, and AddSpeed layers a one-off extra turn on top.
 */
using UnityEngine;
using DG.Tweening;

public class dust : MonoBehaviour {

    [SerializeField]
    Sprite[] _dustSprites;
    [SerializeField]
    SpriteRenderer _dustImg;

    [SerializeField]
    Transform _dustTrans;

    Vector2 scale=Vector2.one;

    [SerializeField]
    float origSpeed;
    [SerializeField]
    float _defaultDuration;

    [SerializeField]
    AnimationCurve _addRotateCurve;
    [SerializeField]
    AnimationCurve _selfMoveCurve;
    void OnEnable()
    {
        scale = Vector2.one;
       
        // There is a 30 percent chance of a large particle, 2 to 3 times size, using the first
        // sprite. Otherwise the scale is 0.8 to 1.5 with the second sprite. Both sprites must be
        // assigned.
        if(M_Functions.RandomInt(100)<30)
        {
            scale *= Random.Range(2f, 3f);
            _dustImg.sprite = _dustSprites[0];
        }
        else
        {
            scale *= Random.Range(0.8f, 1.5f);
            _dustImg.sprite = _dustSprites[1];
        }
        
        transform.localScale = scale;
        Color baseColor = Color.white;
        baseColor.a = Random.Range(0.5f, 1f);
        _dustImg.color = baseColor;
        _dustTrans.localPosition = Vector3.zero;
    }

    public void InitDust(int direction)
    {
        // Kills earlier tweens on the inner transform so a reused particle does not stack old
        // movement loops.
        _dustTrans.DOKill();
        _dustImg.DOFade(Random.Range(0.3f,0.8f), Random.Range(3f, 8f)).SetLoops(-1,LoopType.Yoyo);
        _dustTrans
            .DOBlendableLocalMoveBy(
                 _dustTrans.localPosition+Vector3.up*(int)Random.Range(-150,150),
                _defaultDuration * Random.Range(0.8f, 1.2f)*scale.x)
                .SetEase(_selfMoveCurve)
                .SetLoops(-1);
        // The drift length is (2.2 - scale) * 5000 units over _defaultDuration * 100 seconds. For
        // example, scale 1 drifts 6000 units and scale 2 drifts 1000.
        _dustTrans.DOBlendableLocalMoveBy(
            _dustTrans.localPosition + (float)direction * Vector3.left*(2.2f-scale.x)*50*100,
            _defaultDuration * 100);
        setSpeed(1);
        
    }

    /// <summary>
    /// One full turn takes origSpeed / power * scale.x seconds, so larger dust turns slower and a
    /// higher power turns faster. For example, origSpeed 4, scale 1.5 and power 2 give 3 s. Being
    /// blendable, each call adds a rotation on top of the existing ones.
    /// </summary>
    public void setSpeed(float power)
    {
        _dustTrans
        .DOBlendableLocalRotateBy(
            new Vector3(0, 0, 360),
            origSpeed / power*scale.x,
            RotateMode.LocalAxisAdd)
            .SetEase(Ease.Linear)
            .SetLoops(-1);
    }

    /// <summary>
    /// Adds a single rotation of 'distance' degrees over _duration, shaped by _addRotateCurve and
    /// blended with the looping spin.
    /// </summary>
    public void AddSpeed(float _duration,float distance)
    {
        _dustTrans
        .DOBlendableLocalRotateBy(
                new Vector3(0, 0, distance),
            _duration,
            RotateMode.LocalAxisAdd)
            .SetEase(_addRotateCurve);
        
    }
}
