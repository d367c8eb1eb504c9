/*
 * Contract for IComparable items with a string key that can be updated from another item and saved
 * via SaveToDB.
 */
using System;

namespace BusinessLogik
{
    public interface IBewegungsdatenItem : IComparable
    {
        string Key { get; }

        void Update(IBewegungsdatenItem item);
        void SaveToDB();
    }
}
