/*
 * List of string key/value pairs that, unlike a dictionary, accepts the same key any number of
 * times and keeps insertion order; lookups scan linearly with plain string equality.
 */
using System.Collections.Generic;
using System.Linq;
 
namespace BusinessLogik
{
    public class KeyValueStringList : List<KeyValuePair<string, string>>
    {
        public void Add(string key, string value) {
            KeyValuePair<string, string> kv = new KeyValuePair<string, string>(key, value);
            this.Add(kv);
        }

        public bool ContainsKey(string key) {
            for (int i = 0; i < this.Count; i++) {
                if (this[i].Key == key) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects every value stored under key, in insertion order; returns an empty array when
        /// nothing matches.
        /// </summary>
        public string[] GetValues(string key) {
            List<string> res = new List<string>();

            for (int i = 0; i < this.Count; i++) {
                if (this[i].Key == key) {
                    res.Add(this[i].Value);
                }
            }

            return res.ToArray();
        }
    }
}
