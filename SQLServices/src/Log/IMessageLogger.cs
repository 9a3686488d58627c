/*
 * Contract for writing text messages, with an overload that also takes a level.
 */
namespace SQLServices.Log
{
    public interface IMessageLogger
    {
        void LogMessage(string message);
        void LogMessage(string message, MsgLevel level);
    }
}
