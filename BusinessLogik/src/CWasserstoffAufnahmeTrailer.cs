using System;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Hydrogen taken up at the starting point (gas mode 9): the trailer can be changed (taken over
    /// with OK), and the quantity in CBM is kept in the starting point's
    /// Rueckerfassung row, from which the end point shows it for signing. CAktionenZiel completes
    /// the stop on OK and puts the old trailer back on cancel when m_bTrailerGeaendert is set.
    /// </summary>
    public class CWasserstoffAufnahmeTrailer : CRueckerfassung
    {
        public bool m_bTrailerGeaendert;

        public static CWasserstoffAufnahmeTrailer ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTrailer)
        {
            return new CWasserstoffAufnahmeTrailer(grafikAdapter, parent, strTrailer);
        }

        public CWasserstoffAufnahmeTrailer(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTrailer)
            : base(grafikAdapter, parent, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, null, false, Messart.eMenge)
        {
        }

        /// <summary>
        /// Trailer IDC_TRAILER, preset with the current vehicle.
        /// </summary>
        protected override void AddZusatzfelder()
        {
            AddEditBox(CWKLNG.NOWKT("IDC_TRAILER"), BelowPreviousElement, EditTextProps(1), CBcSetup.Instance.m_strFahrzeug, new WkEventHandler(OnTrailerAendern));
        }

        public void OnTrailerAendern(object sender, EventArgs args)
        {
            string strTrailer = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TRAILER"))).Text.Trim();
            if (string.IsNullOrEmpty(strTrailer) || strTrailer == CBcSetup.Instance.m_strFahrzeug)
                return;

            CBcSetup.Instance.m_strFahrzeug = strTrailer;
            using (CDbCursorSql cursor = new CDbCursorSql())
                cursor.SQLExecute(CWKLNG.NOWKT("UPDATE Setup SET SETUP_FAHRZEUG = ?"), strTrailer);
            m_bTrailerGeaendert = true;
        }

        public override void OnOk(object sender, EventArgs e)
        {
            OnTrailerAendern(sender, e);
            base.OnOk(sender, e);
        }
    }
}
