/*
 * Ad formats and ad callback stages, numbered from 0 in declaration order.
 */
namespace SDKAds
{
    public enum AdsType
    {
        Banner,
        Inter,
        Video,
    }

    public enum CallBackType
    {
        Show,
        Complete,
        Dismiss,
        Loaded,
    }
}
