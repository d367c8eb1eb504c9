using System;
using System.Collections.Generic;
using BusinessLogik;
using Xunit;

namespace Tests.BusinessLogik
{
    public class CBewegungsdatenContainerTests
    {
        private class Item : IBewegungsdatenItem
        {
            public string Key { get; }
            public int Anzahl;
            public Item(string key, int anzahl) { Key = key; Anzahl = anzahl; }
            public void Update(IBewegungsdatenItem item) { Anzahl += ((Item)item).Anzahl; }
            public void SaveToDB() { }
            public int CompareTo(object obj) { return string.Compare(Key, ((Item)obj).Key, StringComparison.Ordinal); }
        }

        [Fact]
        public void SameKeyIsMergedAndSortedEnumerationLeavesAddOrder()
        {
            var container = new CBewegungsdatenContainer<Item>();
            container.Add(new Item("C", 1));
            container.Add(new Item("A", 2));
            container.Add(new Item("C", 3));

            Assert.Equal(2, container.Count);
            var sorted = new List<string>();
            var e = container.GetEnumeratorSorted();
            while (e.MoveNext())
                sorted.Add(((Item)e.Current).Key);
            Assert.Equal(new[] { "A", "C" }, sorted);
            var added = new List<string>();
            foreach (Item i in container)
                added.Add(i.Key + i.Anzahl);
            Assert.Equal(new[] { "C4", "A2" }, added);
        }

        [Fact]
        public void ProcessedFlagIsResetByChangesAndContextByClear()
        {
            var container = new CBewegungsdatenContainer<Item>();
            container.SetContext("TP1");
            container.Add(new Item("A", 1));
            Assert.False(container.IsProcessed);
            container.SetProcessed(true);
            Assert.True(container.IsProcessed);
            container.Add(new Item("A", 1));
            Assert.False(container.IsProcessed);

            Assert.True(container.IsContext("TP1"));
            Assert.False(container.IsContext("TP2"));
            container.Clear();
            Assert.False(container.IsContext("TP1"));
            Assert.Equal(0, container.Count);
        }
    }
}
