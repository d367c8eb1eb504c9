/*
 * Logging sink with one method per severity. Each takes a tag, a message and params arguments, so
 * a call with no extra arguments passes an empty array.
 */
namespace Interfaces
{
    public interface IWkLog
    {
        void Fatal(string tag, string msg, params object[] args);
        void Error(string tag, string msg, params object[] args);
        void Debug(string tag, string msg, params object[] args);
        void Warn(string tag, string msg, params object[] args);
        void Verbose(string tag, string msg, params object[] args);
        void Info(string tag, string msg, params object[] args);
    }
}
