using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Level of the customer's tank before a zero delivery (CNullEntladung): only the level is
    /// asked and kept in the stop's Rueckerfassung row; CNullEntladung completes the stop itself.
    /// </summary>
    public class CNullEntladungFuellstand : CRueckerfassung
    {
        public static new CNullEntladungFuellstand ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CNullEntladungFuellstand(grafikAdapter, parent);
        }

        public CNullEntladungFuellstand(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(grafikAdapter, parent, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, null, false, Messart.eFuellstand)
        {
        }
    }
}
