using System.Collections.Generic;

namespace JalreRio
{
    /// <summary>The values of one data item (e.g. a tour head) by name.</summary>
    public class WkDataItemDictionary<T> : Dictionary<string, T>
    {
    }
}
