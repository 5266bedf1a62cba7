/*
 * Sets the macaroon sprite to the entry at colorID in _sprites; ids at or past the array length
 * leave the sprite unchanged.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlyMacaroonEffect : MonoBehaviour
{
    [SerializeField] private Sprite[] _sprites;
    [SerializeField] private SpriteRenderer m_macaroonSprite;

    public void SetColor(int colorID)
    {
        if (colorID < _sprites.Length)
        {
            m_macaroonSprite.sprite = _sprites[colorID];
        }
    }
}
