/*
 * A multi-line text element with headline, image, an attached IWkDataItem and per-line labels.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkMultiLine : IWkHasText, IWkHasBgColor, IWkCreatable
    {
        string Headline { get; set; }
        IWkImage Image { get; set; }

        void SetText(string text);

        IWkDataItem m_dataItem { get; set; }
        string[] m_MultiLineLabels { get; set; }
    }              
}
