using System;
using UnityEngine;

[Serializable]
public class MapStyle
{
    //云层消失时颜色褪变
    //*clouds fade color
    public Color _cloudFadeColor;

    //背景云层预制
    //*the bg cloud pfbs.
    public GameObject[] _bgCloudPfbs;

    //额外云层的预制
    //*the additional cloud pfbs.
    public GameObject[] _exCloudPfbs;

    public ValMinMax _exOffsetX;
}
