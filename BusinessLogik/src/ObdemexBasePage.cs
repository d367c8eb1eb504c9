using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Base of the pages of the second product line. It has the same shape as PrabordBasePage and
    /// uses its icons and master-data translation; it adds no menu entries of its own.
    /// </summary>
    public abstract class ObdemexBasePage : PrabordBasePage
    {
        public class ObdemexIcons : PrabordIcons
        {
        }

        /// <summary>Master-data table ids of the article names of a shipping unit.</summary>
        public enum EUebersetzungVE
        {
            eArtikelName1 = 100,
            eArtikelName2 = 101,
            eArtikelName3 = 102,
        }

        public ObdemexBasePage(int dialogNummer, IWkGrafik grafikAdapter, IWkBasicDialog parent, bool ScrollLayout)
            : base(dialogNummer, grafikAdapter, parent, ScrollLayout)
        {
        }
    }

    /// <summary>Marks a page method as a handler of a button or barcode event.</summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class BCMethodAttribute : System.Attribute
    {
    }

    /// <summary>Marks a page member that the event binding skips.</summary>
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public class BCIgnoreAttribute : System.Attribute
    {
    }
}
