// Stand-in for DOTween's enums and delegates (DG.Tweening: Ease, LoopType, RotateMode, PathType, PathMode,
// UpdateType, TweenCallback, EaseFunction; DG.Tweening.Core: DOGetter, DOSetter).
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

    /// <summary>
    /// Fewer eases than DOTween: no Elastic, Bounce or Flash.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        OutQuart,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InCirc,
        OutCirc,
        InBack,
        OutBack,
        InOutBack,
        INTERNAL_Custom
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D,
        TopDown2D,
        Sidescroller2D
    }

    /// <summary>
    /// DOTween also has Late, Fixed and Manual.
    /// </summary>
    public enum UpdateType
    {
        Normal
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
