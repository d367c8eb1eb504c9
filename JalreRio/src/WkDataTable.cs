using System.Collections.Generic;
using System.Data;

namespace JalreRio
{
    /// <summary>A DataTable with the row import and key sort the list dialogs use.</summary>
    public class WkDataTable : DataTable
    {
        private int m_Position = -1;

        public WkDataTable()
        {
        }

        public int Count()
        {
            return Rows.Count;
        }

        /// <summary>Goes to the first row; false when the table is empty.</summary>
        public bool MoveFirst()
        {
            m_Position = Rows.Count > 0 ? 0 : -1;
            return m_Position == 0;
        }

        public void ImportRows(DataRow[] rows)
        {
            if (rows == null)
                return;
            foreach (DataRow row in rows)
                ImportRow(row);
        }

        /// <summary>Imports the rows whose value in column is not yet in the table (the first of equal rows wins).</summary>
        public void ImportRowsUnique(DataRow[] rows, string column)
        {
            if (rows == null)
                return;
            HashSet<string> keys = new HashSet<string>();
            foreach (DataRow row in Rows)
                keys.Add(row[column].ToString());
            foreach (DataRow row in rows)
            {
                if (keys.Add(row[column].ToString()))
                    ImportRow(row);
            }
        }

        /// <summary>
        /// A copy whose rows come in the order of keys (matched on column), followed by the rows
        /// whose value is in no key, in their order here.
        /// </summary>
        public WkDataTable SortKeys(string column, string[] keys)
        {
            WkDataTable ret = (WkDataTable)Clone();
            List<DataRow> rest = new List<DataRow>();
            foreach (DataRow row in Rows)
                rest.Add(row);
            if (keys != null)
            {
                foreach (string key in keys)
                {
                    string k = key.Trim();
                    for (int i = 0; i < rest.Count; i++)
                    {
                        if (rest[i][column].ToString().Trim() == k)
                        {
                            ret.ImportRow(rest[i]);
                            rest.RemoveAt(i--);
                        }
                    }
                }
            }
            foreach (DataRow row in rest)
                ret.ImportRow(row);
            return ret;
        }
    }
}
