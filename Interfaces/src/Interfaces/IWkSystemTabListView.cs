/*
 * A scrollable view whose child elements can be looked up, checked and listed by name.
 */
using System.Collections.Generic;
using JalreRio;

namespace Interfaces
{
    public interface IWkSystemTabListView : IWkGrafikElement, IWkHasElementSize, IWkCanScrollTo
    {
        IWkGrafikElement GetElement(string name);
		bool ExistsElement(string name);
		HashSet<string> GetKeys();
	}           
}
