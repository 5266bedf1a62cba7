/*
 * Outcome codes for DataNet, with SUCCESS at 0, FAILED at 1 and TIME_OUT at 2, so an unset value
 * reads as SUCCESS.
 */
namespace DataNet
{
    public enum DataNetResult
    {
        SUCCESS,
        FAILED,
        TIME_OUT,
    }
}
