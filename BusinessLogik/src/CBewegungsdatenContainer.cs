using System;
using System.Collections;
using System.Collections.Generic;

namespace BusinessLogik
{
    /// <summary>
    /// Holds the movement-data items (empties, services, deposits) of one stop, the context. Items
    /// with the same Key are merged through Update. IsProcessed tells whether the items have been
    /// handled since they were last changed.
    /// </summary>
    public class CBewegungsdatenContainer<T> : IEnumerable<T> where T : IBewegungsdatenItem
    {
        private readonly List<T> m_Items = new List<T>();
        private string m_strContext;

        public bool IsProcessed { get; private set; }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public bool IsContext(string strContext)
        {
            return m_strContext != null && m_strContext == strContext;
        }

        /// <summary>
        /// Empties the container and sets the stop its items belong to (used when loading).
        /// </summary>
        public void SetContext(string strContext)
        {
            Clear();
            m_strContext = strContext;
        }

        public void Clear()
        {
            m_Items.Clear();
            m_strContext = null;
            IsProcessed = false;
        }

        public void Add(T item)
        {
            if (item == null)
                return;
            foreach (T existing in m_Items)
            {
                if (existing.Key == item.Key)
                {
                    existing.Update(item);
                    IsProcessed = false;
                    return;
                }
            }
            m_Items.Add(item);
            IsProcessed = false;
        }

        public void SetProcessed(bool bProcessed)
        {
            IsProcessed = bProcessed;
        }

        /// <summary>
        /// Enumerates the items in their IComparable order; the container itself keeps the order
        /// in which the items were added.
        /// </summary>
        public IEnumerator GetEnumeratorSorted()
        {
            List<T> sorted = new List<T>(m_Items);
            sorted.Sort((a, b) => a.CompareTo(b));
            return sorted.GetEnumerator();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
