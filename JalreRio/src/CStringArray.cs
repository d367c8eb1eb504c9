using System.Collections;
using System.Text;

namespace JalreRio
{
    /// <summary>
    /// A list of strings with the names of the MFC string array. ENCODING is the encoding the
    /// lines are to be written in (null: the reader's default).
    /// </summary>
    public class CStringArray : ArrayList
    {
        public Encoding ENCODING;

        public new string this[int index]
        {
            get { return (string)base[index]; }
            set { base[index] = value; }
        }

        public string GetAt(int index)
        {
            return this[index];
        }
        public int GetSize()
        {
            return Count;
        }
        public int GetCount()
        {
            return Count;
        }
        public void RemoveAll()
        {
            Clear();
        }
    }
}
