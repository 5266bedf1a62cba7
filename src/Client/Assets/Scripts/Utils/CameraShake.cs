/*
 * Remembers the starting position and shakes the main camera once, one second after Awake. Shake
 * resets to that position before each new shake.
 */
using UnityEngine;
using DG.Tweening;

public class CameraShake : MonoBehaviour
{
    private Vector3 origPos;

    private void Awake()
    {
        origPos = transform.position;        

        this.delayCall(()=> { Shake(); },1);
    }

    public void Shake(int power = 10)
    {
        transform.DOKill();
        transform.position = origPos;
        Camera.main.DOShakePosition(0.5f, power, 18).SetEase(Ease.OutSine);
    }
}
