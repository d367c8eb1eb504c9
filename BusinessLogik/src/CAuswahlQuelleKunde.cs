using System;
using System.Collections.Generic;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// What CAuswahlQuelleKunde lists a tank by: its customer (Kunde) or its container place
    /// number (BehaelterPlatznr).
    /// </summary>
    public enum EAuswahlQuelleKunde
    {
        Quelle = 0,
        BehaelterPlatznr = 1,
        Kunde = 2,
    }

    /// <summary>
    /// Status of the sources a choice lists; open sources for installation are listed like
    /// sources (by customer).
    /// </summary>
    public enum QuelleMobGetStatus
    {
        Gl_QUELLEN_OFFEN_MONTAGE = EAuswahlQuelleKunde.Quelle,
    }

    /// <summary>
    /// Choice of a source or customer tank for the current tour (an empty tour being filled, or a
    /// stop added on the dashboard): the tanks of the master data are listed, and the chosen one is
    /// appended to the tour as a stop (CTourstopErfassen.TourPosAnfuegen) before OK goes back.
    /// </summary>
    public class CAuswahlQuelleKunde : PrabordBasePage, IWkModalDlg
    {
        int m_iAuswahl;
        List<string> m_aTankIDs = new List<string>();

        IWkModalDlgEventHandler m_ModalEvent;

        public static CAuswahlQuelleKunde ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iAuswahl)
        {
            return new CAuswahlQuelleKunde(grafikAdapter, parent, iAuswahl);
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CAuswahlQuelleKunde(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iAuswahl)
            : base(609, grafikAdapter, parent, true)
        {
            m_iAuswahl = iAuswahl;

            InitializePage();
        }

        /// <summary>
        /// One chooser IDC_TANK_n per tank; tapping one chooses it.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);
            SetHeader();

            m_aTankIDs.Clear();
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(CWKLNG.NOWKT("SELECT TK_ID, TK_TANKNR, TK_KDNR, TK_NAME, TK_ORT FROM Tank ORDER BY TK_NAME, TK_TANKNR"));
                if (cursor.MoveFirst())
                {
                    do
                    {
                        string strText = m_iAuswahl == (int)EAuswahlQuelleKunde.BehaelterPlatznr
                            ? cursor.GetString(CWKLNG.NOWKT("TK_TANKNR"))
                            : cursor.GetString(CWKLNG.NOWKT("TK_NAME"));
                        string strHeadline = cursor.GetString(CWKLNG.NOWKT("TK_KDNR")) + CWKLNG.BL + cursor.GetString(CWKLNG.NOWKT("TK_ORT"));
                        AddChooser(CWKLNG.NOWKT("IDC_TANK_") + m_aTankIDs.Count.ToString(), BelowPreviousElement, strText, strHeadline, new WkEventHandler(OnAuswahl));
                        m_aTankIDs.Add(cursor.GetString(CWKLNG.NOWKT("TK_ID")));
                    }
                    while (cursor.MoveNext());
                }
            }

            ResumePageLayout(RootElement);
        }

        public void OnAuswahl(object sender, EventArgs args)
        {
            int iIndex = WkUtil.ToInt(((IWkGrafikElement)sender).Name.Replace(CWKLNG.NOWKT("IDC_TANK_"), ""));
            if (iIndex < 0 || iIndex >= m_aTankIDs.Count)
                return;

            TankUebernehmen(DB_TANK_DATEN.GetTankDaten(m_aTankIDs[iIndex], ""));

            Beenden(WkModalDlgResult.Ok);
        }

        /// <summary>
        /// Appends the chosen tank to the current tour as a new stop.
        /// </summary>
        protected virtual void TankUebernehmen(DB_TANK_DATEN tank)
        {
            CTourstopErfassen.TourPosAnfuegen(CBcSetup.Instance.m_strTourID, tank.strKdNr, tank.strKdArt, tank.strName, tank.strStrasse, tank.strPLZ, tank.strOrt, tank.strTankNr, 0);
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            Beenden(WkModalDlgResult.Cancel);
        }

        void Beenden(WkModalDlgResult result)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, result);
            Dispose();
        }
    }
}
