/*
 * Checks the movement-data container with empties items that differ only in article and pack
 * count. Adding an item whose article is already held adds its packs to the held entry instead of
 * making a new one. GetEnumeratorSorted walks the entries by article, while foreach keeps the
 * order in which each entry was first added. The second test shows that any add clears the
 * processed flag and that Clear drops both the entries and the context.
 */
using System;
using System.Collections.Generic;
using BusinessLogik;
using Xunit;

namespace Tests.BusinessLogik
{
    public class CBewegungsdatenContainerTests
    {
        // empties of an article booked at stop TP1 for stop TP2
        static CLeergutBewegungsdatenItem Item(string artikel, int packs) =>
            new CLeergutBewegungsdatenItem("P", artikel, "TP1", "TP2", packs, 0, "", "", "", "", "TP1", 0);

        [Fact]
        public void SameKeyIsMergedAndSortedEnumerationLeavesAddOrder()
        {
            var container = new CBewegungsdatenContainer<CLeergutBewegungsdatenItem>();
            container.Add(Item("C", 1));
            container.Add(Item("A", 2));
            container.Add(Item("C", 3));

            // The two C items merge into one entry, so three adds give two entries, and the merged
            // entry holds 1 + 3 = 4 packs.
            Assert.Equal(2, container.Count);
            var sorted = new List<string>();
            var e = container.GetEnumeratorSorted();
            while (e.MoveNext())
                sorted.Add(((CLeergutBewegungsdatenItem)e.Current).strArtikelNummer);
            Assert.Equal(new[] { "A", "C" }, sorted);
            var added = new List<string>();
            foreach (CLeergutBewegungsdatenItem i in container)
                added.Add(i.strArtikelNummer + i.iPackAnz);
            // C stays ahead of A here because it was added first, even though A comes first in the
            // sorted walk above.
            Assert.Equal(new[] { "C4", "A2" }, added);
        }

        [Fact]
        public void ProcessedFlagIsResetByChangesAndContextByClear()
        {
            var container = new CBewegungsdatenContainer<CLeergutBewegungsdatenItem>();
            container.SetContext("TP1");
            container.Add(Item("A", 1));
            Assert.False(container.IsProcessed);
            container.SetProcessed(true);
            Assert.True(container.IsProcessed);
            // This add merges into the existing A entry, yet it still sets the container back to
            // unprocessed.
            container.Add(Item("A", 1));
            Assert.False(container.IsProcessed);

            Assert.True(container.IsContext("TP1"));
            Assert.False(container.IsContext("TP2"));
            container.Clear();
            Assert.False(container.IsContext("TP1"));
            Assert.Equal(0, container.Count);
        }
    }
}
