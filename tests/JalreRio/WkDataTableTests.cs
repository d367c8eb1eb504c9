/*
 * Tests WkDataTable's unique row import and its key-list sort on a four-row table in which the key
 * "10" occurs twice.
 */
using System.Data;
using JalreRio;
using Xunit;

namespace JalreRioTests
{
    public class WkDataTableTests
    {
        /// <summary>
        /// Rows one and three share FA_NR "10", so both tests meet a duplicate key.
        /// </summary>
        private static WkDataTable Drivers()
        {
            WkDataTable table = new WkDataTable();
            table.Columns.Add("FA_NR", typeof(string));
            table.Columns.Add("NAME", typeof(string));
            table.Rows.Add("10", "Anna Berg");
            table.Rows.Add("20", "Bert Anders");
            table.Rows.Add("10", "Anna Berg (2)");
            table.Rows.Add("30", "Carl");
            return table;
        }

        // the driver search filters the loaded list into a copy, each driver once
        [Fact]
        public void FilterImportsEachKeyOnce()
        {
            WkDataTable all = Drivers();
            WkDataTable found = (WkDataTable)all.Clone();

            // '%An%' matches Anna Berg, Bert Anders and Anna Berg (2), but not Carl.
            DataRow[] rows = all.Select("NAME LIKE '%An%'");
            // Only the first row for each FA_NR is kept, which gives keys 10 and 20; the second
            // call adds nothing because both keys are already present.
            found.ImportRowsUnique(rows, "FA_NR");
            found.ImportRowsUnique(rows, "FA_NR");

            Assert.Equal(2, found.Count());
            Assert.Equal("Anna Berg", found.Rows[0]["NAME"]);
            Assert.Equal("20", found.Rows[1]["FA_NR"]);
            // MoveFirst succeeds on a table with rows and fails on an empty clone.
            Assert.True(found.MoveFirst());
            Assert.False(((WkDataTable)all.Clone()).MoveFirst());
        }

        // the load carrier list is ordered by the configured LM_ID list, the rest keeps its order
        [Theory]
        [InlineData("30,20", "30,20,10,10")]
        [InlineData(" 20 ,99", "20,10,10,30")]
        [InlineData("", "10,20,10,30")]
        public void SortKeysPutsListedKeysFirst(string sortList, string expected)
        {
            // Listed keys come first in list order, " 20 " is trimmed and the unknown 99 is
            // skipped. The other rows keep their original order, so "30,20" gives 30,20,10,10 and
            // an empty list leaves the order unchanged.
            WkDataTable sorted = Drivers().SortKeys("FA_NR", sortList.Split(','));

            string[] order = new string[sorted.Rows.Count];
            for (int i = 0; i < order.Length; i++)
                order[i] = (string)sorted.Rows[i]["FA_NR"];
            Assert.Equal(expected, string.Join(",", order));
        }
    }
}
