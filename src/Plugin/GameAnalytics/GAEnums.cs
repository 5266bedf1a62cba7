/*
 * GameAnalyticsSDK enums for error severity, gender, progression status and resource flow. Each
 * one starts with Undefined at 0, so its default value is Undefined.
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical,
    }

    public enum GAGender
    {
        Undefined,
        male,
        female,
    }

    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail,
    }

    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink,
    }
}
