/*
 * Holds a URL string and returns it unchanged on request.
 */
namespace JalreRio
{
    public class WkUrl
    {
        private string m_Url;
        public WkUrl(string url)
        {
            m_Url = url;
        }
        public string GetFileUrlString()
        {
            return m_Url;
        }
    }
}
