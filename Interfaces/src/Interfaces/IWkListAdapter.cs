/*
 * List adapter contract for items of T. SetItems supplies a WkArray and optional args, the indexer
 * and Count read them back, and NotifyDataSetHasChanged signals a refresh. Text size and padding
 * style the rows.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkListAdapter<T>
    {
        void SetItems(WkArray<T> items, params object[] args);
        T this[int index] { get; }
        int Count { get; }
        void NotifyDataSetHasChanged();
        int TextSize { get; set; }
        void SetPadding(int left, int top, int right, int bottom);
        int LeftPadding { get; }
        int TopPadding { get; }
        int RightPadding { get; }
        int BottomPadding { get; }
        string Padding(string unit, double f);
        string GetPaddingHtml();
    }
}
