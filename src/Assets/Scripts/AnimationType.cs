// The explosion animations of the special items (M_GamePlay.GetAnimationName).
public enum AnimationType
{
    /// <summary>
    /// Values follow declaration order, from 0.
    /// </summary>
    BaoZha_Lie,
    BaoZha_Cross,
    BaoZha_Lie_X3,
    BaoZha_5,
    BaoZha_5_Guang,
}
