/*
 * Holds the items for a list view and turns a set of key column names into column positions within
 * those items. SetItems stores the items and clears the cached column names. SetPrimaryKeyColumn
 * maps each key name to an index, using the DataRow's table columns or the names an IWkDataItem
 * reports, and throws if any name stays unmatched. NotifyDataSetHasChanged clears the indices,
 * recomputes them for the current items, then rebinds the weakly referenced list view. Padding is
 * held as four ints and formatted as text in top, right, bottom, left order.
 */
using CommonUtilities;
using Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Data;
using JalreRio;
using PriveVel.Controls;

namespace PriveVel
{
	/// <summary>
	/// WkDataItemAdapter. 
	/// </summary>
	public class WkDataItemAdapter<T> : IWkListAdapter<T>
	{
		#region Member Variables
		/// <summary>
		/// Extra arguments passed with SetItems; stored here but not read by this class.
		/// </summary>
		protected object[] _args;
        protected WkArray<T> _items;

        /// <summary>
        /// Column names taken from the first IWkDataItem met during key resolution; reset to null
        /// by SetItems so a new item set is read again.
        /// </summary>
        string[] m_ColumnNames;

		/// <summary>
		/// Parallel to m_PrimaryKeyColumnNames: entry k holds the column index of name k, or -1 if
		/// unmatched. A null array means the indices still have to be computed.
		/// </summary>
		int[] m_PrimaryKeyColumnIdx;
		string[] m_PrimaryKeyColumnNames;

        public EventHandler OnClickEvent;
        public EventHandler OnLongClickEvent;
        #endregion //Member Variables

        #region Properties
        /// <summary>
        /// [] ... 
        /// </summary>
        /// <param name="index">int</param>
        /// <returns>T</returns>
        public T this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// int ... get item count
        /// </summary>
        public int Count
        {
            get { return _items.Count; }
        }

        public int TextSize { get; set; }

        public int Alignment { get; private set; }

        public WeakReference<WkListView> ListViewReference { get; set; }

        // Padding
        public int LeftPadding { get; private set; }

        public int TopPadding { get; private set; }

        public int RightPadding { get; private set; }

        public int BottomPadding { get; private set; }
        #endregion

        #region Public Methodes

        /// <summary>
        /// NotifyDataSetHasChanged
        /// </summary>
        public void NotifyDataSetHasChanged()
        {
            if (ListViewReference == null)
            {
                return;
            }

            // SetPrimaryKeyColumn only rebuilds indices when this array is null, so clearing it
            // here forces a fresh lookup against the current items.
            m_PrimaryKeyColumnIdx = null;
            SetPrimaryKeyColumn(m_PrimaryKeyColumnNames);

            WkListView view;
            if(ListViewReference.TryGetTarget(out view))
            {
                // Assigning null first makes the view rebind even when _items is the same instance
                // as before.
                view.ItemsSource = null;
                view.ItemsSource = _items;
            }
        }

        /// <summary>
        /// SetItems ... set the list of items to show
        /// </summary>
        /// <param name="items">WkArray</param>
        /// <param name="args">object[]</param>
        public void SetItems(WkArray<T> items, params Object[] args)
        {
            _items = items;
            _args = args;
            m_ColumnNames = null;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            LeftPadding = left;
            TopPadding = top;
            RightPadding = right;
            BottomPadding = bottom;
        }

        /// <summary>
        /// Each side is scaled by f and truncated by the int cast. Example: Top 10, Right 5, Bottom
        /// 10, Left 5, f 0.5, unit "px" gives the text "5px 2px 5px 2px" before it is passed to
        /// CWKLNG.NOWKT.
        /// </summary>
        public string Padding(string unit, double f)
        {
            if (String.IsNullOrEmpty(unit))
            {
                unit = CWKLNG.NOWKT("px");
            }
            return CWKLNG.NOWKT(String.Format("{0}{1} {2}{3} {4}{5} {6}{7}", (int)(TopPadding * f), unit, (int)(RightPadding * f), unit, (int)(BottomPadding * f), unit, (int)(LeftPadding * f), unit));
        }

        public string GetPaddingHtml()
        {
            // Uses half of each stored padding value.
            return Padding(CWKLNG.NOWKT("px"), 0.5);
        }

        public void SetAlignment(int alignment)
        {
            this.Alignment = alignment;
        }
        /// <summary>
        /// Linear search of the resolved indices; returns false while they are not computed (null).
        /// </summary>
        public bool IsPrimaryKey(int colIdx)
        {
            bool ret = false;

            if (m_PrimaryKeyColumnIdx != null)
            {
                for (int i = 0; i < m_PrimaryKeyColumnIdx.Length; i++)
                {
                    if (m_PrimaryKeyColumnIdx[i] == colIdx)
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the internal array itself, which is null until keys are resolved.
        /// </summary>
        public int[] GetPrimaryKeyColumnIds()
        {
            return m_PrimaryKeyColumnIdx;
        }

        #endregion

        #region Internal Methodes
        internal void SetOnClickItem(EventHandler onClickEvent)
        {
            OnClickEvent = onClickEvent;
        }
        internal void SetOnLongClickItem(EventHandler onLongClickEvent)
        {
            OnLongClickEvent = onLongClickEvent;
        }

        /// <summary>
        /// The names are always stored, but indices are recomputed only when m_PrimaryKeyColumnIdx
        /// is null. Calling again with other names while indices exist keeps the old indices.
        /// </summary>
        internal void SetPrimaryKeyColumn(string[] colNames)
        {
            m_PrimaryKeyColumnNames = colNames;

            if ((m_PrimaryKeyColumnNames != null) && (m_PrimaryKeyColumnIdx == null))
            {
                this.m_PrimaryKeyColumnIdx = new int[m_PrimaryKeyColumnNames.Length];

                ResetPrimaryKeyColumnIdx();

                ObservableCollection<object> collections = new ObservableCollection<object>();
                for (int i = 0; i < _items.Count; i++)
                {
                    collections.Add(_items[i]);
                }

                // Every item is examined in turn. A DataRow item resolves against its table's
                // columns; any other item resolves against m_ColumnNames.
                foreach (var item in collections)
                {
                    if(item is DataRow)
                    {
                        DataRow dataRow = (DataRow)item;
                        SetPromKeyIdx(dataRow);
                    }
                    else
                    {
                        // Column names are read only once, from the first IWkDataItem; later items
                        // reuse them. Before any are found, SetPrimKeysIdx returns without
                        // changes.
                        if ((m_ColumnNames == null) && (item is IWkDataItem))
                        {
                            m_ColumnNames = ((IWkDataItem)item).GetColumnNames();
                        }
                        SetPrimKeysIdx(m_ColumnNames);
                    }

                    // The check runs after each item, so the first item that leaves a name
                    // unmatched throws, even if later items would match it. An empty item list
                    // throws nothing and leaves every index at -1.
                    for (int k = 0; k < m_PrimaryKeyColumnIdx.Length; k++)
                    {
                        if (m_PrimaryKeyColumnIdx[k] < 0)
                        {
                            String format = CWKLNG.WKT_(72927);
                            object[] args = m_PrimaryKeyColumnNames;
                            // The message is built from the format fetched by CWKLNG.WKT_ and the
                            // key column names as arguments.
                            throw new WkException(LNG.DE(format, args));
                        }
                    }
                }
            }
        }
        private void SetPromKeyIdx(DataRow dataRow)
        {
            if (dataRow == null)
            {
                return;
            }

            // For each column, only the first key name that matches it receives the index.
            // Example: keys {"Id","Id"} with one column "Id" give {0, -1}, which makes the caller
            // throw. string.Equals here is ordinal and case-sensitive.
            for (int i = 0; i < dataRow.Table.Columns.Count; i++)
            {
                for (int k = 0; k < this.m_PrimaryKeyColumnNames.Length; k++)
                {
                    if (this.m_PrimaryKeyColumnNames[k].Equals(dataRow.Table.Columns[i].ColumnName) == true)
                    {
                        this.m_PrimaryKeyColumnIdx[k] = i;
                        break;
                    }
                }
            }
        }

        private void SetPrimKeysIdx(string[] columnNames)
        {
            if (columnNames == null)
            {
                return;
            }

            // Same matching rule as SetPromKeyIdx, applied to a plain list of column names.
            for (int i = 0; i < columnNames.Length; i++)
            {
                for (int k = 0; k < this.m_PrimaryKeyColumnNames.Length; k++)
                {
                    if (this.m_PrimaryKeyColumnNames[k].Equals(columnNames[i]) == true)
                    {
                        this.m_PrimaryKeyColumnIdx[k] = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// -1 is the "not found" marker that SetPrimaryKeyColumn checks after each item.
        /// </summary>
        private void ResetPrimaryKeyColumnIdx()
        {
            for (int i = 0; i < m_PrimaryKeyColumnIdx.Length; i++)
            {
                m_PrimaryKeyColumnIdx[i] = -1;
            }
        }
        #endregion
    }
}
