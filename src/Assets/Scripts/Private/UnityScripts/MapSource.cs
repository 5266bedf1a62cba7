/*
 * Holds sprite arrays and the loading canvas, exposed through the static Instance that Awake sets.
 */
using UnityEngine;

public class MapSource : MonoBehaviour
{
    public Sprite[] m_collections;
	public GameObject m_LoadingCanvas;
	[HideInInspector]public Sprite[] HeadImgs  = new Sprite[1000];

	public static MapSource Instance = null;
    void Awake()
    {
        Instance = this;
    }
}
