/*
 * Enums for the FENNERA plugin covering data execution modes, resource events with item and
 * resource kinds, and sync results. Every member is numbered from 0 by its position.
 */
namespace FENNERA
{
    public enum DataExecuteType
    {
        StartANewGame,
        KeyCurrentData,
        SyncServerData,
    }

    public enum ResourceEvent
    {
        Resource,
        Sink,
    }

    public enum ResourceItemType
    {
        IAP,
        Task,
        Daily,
        Activity,
        BuyHeart,
        BuyTool,
        UseTool,
        JokerGift,
        VIP,
        Free,
        Unkown,
    }

    public enum ResourceType
    {
        Gold,
        Heart,
        Steps,
        Hammer,
        FlyBroom,
        MagicCap,
    }

    public enum SyncResult
    {
        /// <summary>
        /// SyncFail is 0, so a SyncResult that is never assigned reads as SyncFail.
        /// </summary>
        SyncFail,
        NoData,
        SyncSuccess,
    }
}
