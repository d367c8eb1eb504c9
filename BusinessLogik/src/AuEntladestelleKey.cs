 
/*
 * Holds one key value, Nr, compared by plain string equality; Empty treats null and "" alike, and
 * Clear sets "".
 */
namespace BusinessLogik
{
    public struct AuEntladestelleKey
    {
        public string Nr;

        public bool Equals(AuEntladestelleKey entladestelle)
        {
            return Nr == entladestelle.Nr;
        }

        public bool Empty()
        {
            return string.IsNullOrEmpty(Nr);
        }

        public void Clear()
        {
            Nr = "";
        }
    }
}
