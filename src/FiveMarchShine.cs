/*
 * Flashes a pooled sprite. It sets the sprite to the first configured color, fades alpha to 0.5
 * and then to 0 over 0.2 seconds each, and finally returns its transform to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class FiveMarchShine : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer sprite;
    [SerializeField]
    Color[] colors;
    public void SetColor()
    {
        sprite.color = colors[0];
        sprite.DOFade(0.5f, 0.2f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            sprite.DOFade(0, 0.2f).SetEase(Ease.InCubic).OnComplete(() =>
            {
                PoolMaster.GetInstance().DespawnItem(transform);
            });
        });
    }
}
