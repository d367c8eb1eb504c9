/*
 * Opens a URL with a type string and returns success as a bool.
 */
namespace PriveVel.Utils
{
    public interface IOpenUrlService
    {
        bool OpenURLWithType(string url, string type);
    }
}
