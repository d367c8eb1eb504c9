using System;
using System.Collections;

namespace JalreRio
{
    /// <summary>
    /// Description of Matrix.
    /// </summary>
    public class ObjectMatrix
    {
        /// <summary>
        /// Counts new insertions only; updating a key already present leaves it unchanged, and
        /// Clear resets it to 0.
        /// </summary>
        private int m_idx = 0;

        // key column
        // SortedList
        private SortedList m_Table = new SortedList();
        private string m_Name = "";

        /// <summary>
        /// nothing
        /// </summary>
        public ObjectMatrix()
        {

        }

        /// <summary>
        /// with name
        /// </summary>
        public ObjectMatrix(string name)
        {
            // A null name is ignored, so GetName never returns null.
            if (name != null)
            {
                m_Name = name;
            }
        }

        /// <summary>
        /// get name
        /// </summary>
        public string GetName()
        {
            return m_Name;
        }

        /// <summary>
        /// convert to Hashtable
        /// </summary>
        public Hashtable ToHashtable(string section)
        {
            if (section == null)
            {
                return null;
            }
            Hashtable h = new Hashtable();
            // Keys returns null for a missing section, which gives null here as well.
            ICollection keys = Keys(section);
            if (keys == null)
            {
                return null;
            }
            foreach (string key in keys)
            {
                h.Add(key, GetString(section, key));
            }
            return h;
        }


        /// <summary>
        /// integrate one section
        /// </summary>
        public int Integrate(ObjectMatrix om)
        {
            if (om == null)
            {
                return 0;
            }
            int integratedCounter = 0;

            foreach (string key1 in om.Sections())
            {
                foreach (string key2 in om.Keys(key1))
                {
                    if (!Contains(key1, key2))
                    {
                        Put(key1, key2, om.GetString(key1, key2));
                        integratedCounter++;
                    }
                }
            }
            return integratedCounter;
        }


        /// <summary>
        /// new own matrix with custom difference. Only existing keys are compared.
        /// </summary>
        public ObjectMatrix Minus(ObjectMatrix props)
        {
            if (props == null)
            {
                return null;
            }
            ObjectMatrix diff = new ObjectMatrix();

            foreach (string key1 in Sections())
            {
                foreach (string key2 in Keys(key1))
                {
                    if (!props.Contains(key1, key2))
                    {
                        diff.Put(key1, key2, GetString(key1, key2));
                    }
                }
            }
            return diff;
        }


        /// <summary>
        /// new own matrix with custom difference. Only existing rows are compared.
        /// </summary>
        public ObjectMatrix Diff(ObjectMatrix props)
        {
            if (props == null)
            {
                return null;
            }
            ObjectMatrix diff = new ObjectMatrix();

            foreach (string key1 in Sections())
            {
                foreach (string key2 in Keys(key1))
                {
                    if (props.Contains(key1, key2) && (GetString(key1, key2) != props.GetString(key1, key2)))
                    {
                        diff.Put(key1, key2, props.GetString(key1, key2));
                    }
                }
            }
            return diff;
        }

        /// <summary>
        /// new own matrix with custom intersection (all props from other matrix that exist in this. No change tests).
        /// </summary>
        public ObjectMatrix Intersection(ObjectMatrix props)
        {
            if (props == null)
            {
                return null;
            }

            ObjectMatrix diff = new ObjectMatrix();
            foreach (string key1 in Sections())
            {
                foreach (string key2 in Keys(key1))
                {
                    if (props.Contains(key1, key2))
                    {
                        diff.Put(key1, key2, props.GetString(key1, key2));
                    }
                }
            }
            return diff;
        }

        /// <summary>
        /// new own matrix with custom intersection (all props from other matrix that exist in this and with same values ).
        /// </summary>
        public ObjectMatrix IntersectionStrict(ObjectMatrix props)
        {
            if (props == null)
            {
                return null;
            }

            ObjectMatrix diff = new ObjectMatrix();
            foreach (string key1 in Sections())
            {
                foreach (string key2 in Keys(key1))
                {
                    if (props.Contains(key1, key2) && (GetString(key1, key2) == props.GetString(key1, key2)))
                    {
                        diff.Put(key1, key2, props.GetString(key1, key2));
                    }
                }
            }
            return diff;
        }

        /// <summary>
        /// new own matrix with intersection (all props from other matrix that exist in this with different values ).
        /// </summary>
        public ObjectMatrix IntersectionDiff(ObjectMatrix props)
        {
            if (props == null)
            {
                return null;
            }

            ObjectMatrix diff = new ObjectMatrix();
            foreach (string key1 in Sections())
            {
                foreach (string key2 in Keys(key1))
                {
                    if (props.Contains(key1, key2) && (GetString(key1, key2) != props.GetString(key1, key2)))
                    {
                        diff.Put(key1, key2, props.GetString(key1, key2));
                    }
                }
            }
            return diff;
        }

        /// <summary>
        /// test if other Matrix is a subset off this one
        /// </summary>
        public bool Subset(ObjectMatrix props)
        {
            if (props == null)
            {
                return true;
            }
            foreach (string key1 in props.Sections())
            {
                foreach (string key2 in props.Keys(key1))
                {
                    if (!Contains(key1, key2))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// test if other Matrix is a subset off this one
        /// </summary>
        public bool SubsetStrict(ObjectMatrix props)
        {
            if (props == null)
            {
                return true;
            }
            foreach (string key1 in props.Sections())
            {
                foreach (string key2 in props.Keys(key1))
                {
                    if (!Contains(key1, key2))
                    {
                        return false;
                    }
                    if (GetString(key1, key2) != props.GetString(key1, key2))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// get keys of first column
        /// </summary>
        public ICollection Sections()
        {
            return m_Table.Keys;
        }

        /// <summary>
        /// get keys of second column
        /// </summary>
        public ICollection Keys(string section)
        {
            if (section == null)
            {
                return null;
            }
            SortedList secList = (SortedList)m_Table[section];
            if (secList == null)
            {
                return null;
            }
            return secList.Keys;
        }

        /// <summary>
        /// get number of rows 
        /// </summary>
        public int Size()
        {
            return m_Table.Count;
        }

        /// <summary>
        /// Largest number of keys in any section; 0 when the matrix is empty.
        /// </summary>
        public int MaxSizeCols()
        {
            int szMax = 0;

            foreach (string key1 in Sections())
            {
                SortedList secList = (SortedList)m_Table[key1];
                if (secList.Count > szMax)
                {
                    szMax = secList.Count;
                }
            }
            return szMax;
        }

        /// <summary>
        /// get number of rows 
        /// </summary>
        public int Size(object section)
        {
            if (section == null)
            {
                return 0;
            }
            try
            {
                // A non-SortedList entry cannot arise through Put, but the cast failure is caught
                // and read as 0.
                SortedList row = (SortedList)m_Table[section];
                if (row == null)
                {
                    return 0;
                }
                return row.Count;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// clear all
        /// </summary>
        public void Clear()
        {
            m_Table.Clear();
            m_idx = 0;
        }

        /// <summary>
        /// iterate rows
        /// </summary>
        public IDictionaryEnumerator GetEnumerator()
        {
            return m_Table.GetEnumerator();
        }

        /// <summary>
        /// iterate values of one key
        /// </summary>
        public IDictionaryEnumerator GetEnumerator(Object o1)
        {
            if (!m_Table.ContainsKey(o1))
            {
                return null;
            }
            return ((SortedList)m_Table[o1]).GetEnumerator(); // returns the enumerator of the valueset for a key
        }

        /// <summary>
        /// iterate values of one key
        /// </summary>
        public SortedList GetRowByIndex(int i1)
        {
            try
            {
                // Sections are held in sorted key order, so index 0 is the smallest section key;
                // an out of range index gives null.
                SortedList row = (SortedList)m_Table.GetByIndex(i1);
                if (row == null)
                {
                    return null;
                }
                return row;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// remove key o1
        /// </summary>
        public bool RemoveSection(Object o1)
        {
            if (o1 == null)
            {
                return false;
            }
            if (!m_Table.ContainsKey(o1))
            {
                return false;
            }
            m_Table.Remove(o1);
            return true;
        }

        /// <summary>
        /// remove key o2 from key o1
        /// </summary>
        public bool Remove(Object o1, Object o2)
        {
            if ((o1 == null) || (o2 == null))
            {
                return false;
            }
            if (!m_Table.ContainsKey(o1))
            {
                return false;
            }
            SortedList row = (SortedList)m_Table[o1];
            if (!row.ContainsKey(o2))
            {
                return false;
            }
            // Removing the last key leaves an empty section, which still counts in Size() and
            // Sections().
            row.Remove(o2);	// remove a value (o2) for a key (o1)
            return true;
        }

        /// <summary>
        /// test if a valid value is behind this keys
        /// </summary>
        public bool Contains(Object o1, Object o2)
        {
            // Put refuses null values, so a null result means the key is absent.
            return (Get(o1, o2) != null);
        }

        public bool Contains(Object section)
        {
            return m_Table.ContainsKey(section);
        }

        /// <summary>
        /// get a valuer
        /// </summary>
        public string GetString(Object o1, Object o2)
        {
            Object o = Get(o1, o2);
            if (o == null)
            {
                return null;
            }
            return o.ToString();
        }

        /// <summary>
        /// get a valuer
        /// </summary>
        public string GetString(Object o1, Object o2, string defaultVal)
        {
            Object o = Get(o1, o2);
            if (o == null)
            {
                return defaultVal;
            }
            return o.ToString();
        }

        /// <summary>
        /// get a valuer
        /// </summary>
        public int GetInt(Object o1, Object o2)
        {
            Object o = Get(o1, o2);
            if (o == null)
            {
                return 0;
            }
            int ret = 0;
            try
            {
                // Values that do not parse as an int give 0, the same as a missing key.
                ret = Int32.Parse(o.ToString());
            }
            catch
            {
            }
            return ret;
        }

        public bool HasSection(Object s)
        {
            if (s == null)
            {
                return false;
            }
            return (m_Table.ContainsKey(s));
        }

        /// <summary>
        /// get a valuer
        /// </summary>
        public Object Get(Object o1, Object o2)
        {
            if ((o1 == null) || (o2 == null))
            {
                return null;
            }
            if (!m_Table.ContainsKey(o1))
            {
                return null;
            }
            SortedList row = (SortedList)m_Table[o1];
            if (!row.ContainsKey(o2))
            {
                return null;
            }
            return row[o2];
        }

        /// <summary>
        /// insert a object value
        /// </summary>
        public int Put(Object o1, Object o2, Object val)
        {
            // Null keys or a null value are refused with -1 and nothing is stored.
            if ((o1 == null) || (o2 == null) || (val == null))
            {
                return -1;
            }
            SortedList row;
            if (m_Table.ContainsKey(o1))
            {
                row = (SortedList)m_Table[o1];
            }
            else
            {
                row = new SortedList();
                m_Table.Add(o1, row);
            }
            if (row.ContainsKey(o2))
            {
                // Overwrites without incrementing, so the returned counter shows insertions, not
                // writes.
                row[o2] = val;
            }
            else
            {
                m_idx++;
                row.Add(o2, val);
            }
            return m_idx;
        }

        /// <summary>
        /// insert a object value (dont update)
        /// </summary>
        public int PutNoUpdate(Object o1, Object o2, Object val)
        {
            if ((o1 == null) || (o2 == null) || (val == null))
            {
                return -1;
            }
            SortedList row;
            if (m_Table.ContainsKey(o1))
            {
                row = (SortedList)m_Table[o1];
            }
            else
            {
                row = new SortedList();
                m_Table.Add(o1, row);
            }
            if (row.ContainsKey(o2))
            {
                // Returns 0 for an existing key, but a new empty section may already have been
                // added above.
                return 0; // value already exists - don't update, just return!
            }
            row.Add(o2, val);
            m_idx++;
            return m_idx;
        }
    }
}
