using System;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Adds a stop for a customer tank to the current tour (gas modes 8 and 10): the tank number is
    /// typed or scanned, the tank's customer comes from the tank master data, and the stop is
    /// appended as in CTourstopErfassen. In show-only mode OK writes nothing.
    /// </summary>
    public class CTourstopTankErfassen : PrabordBasePage, IWkModalDlg
    {
        string m_strTourID;
        string m_strTourPosID;
        bool m_bShowOnly;

        IWkModalDlgEventHandler m_ModalEvent;

        public static CTourstopTankErfassen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strTourPosID, bool bShowOnly)
        {
            return new CTourstopTankErfassen(grafikAdapter, parent, strTourID, strTourPosID, bShowOnly);
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CTourstopTankErfassen(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strTourPosID, bool bShowOnly)
            : base(608, grafikAdapter, parent, true)
        {
            m_strTourID = strTourID;
            m_strTourPosID = strTourPosID;
            m_bShowOnly = bShowOnly;

            InitializePage();
        }

        /// <summary>
        /// Tank number IDC_TANK_NR, read by OnOk; a scan goes into it (base page) and confirms.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddTopButton(LNG.DE(282), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddEditBox(CWKLNG.NOWKT("IDC_TANK_NR"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(OnOk)).DoFocus(0);

            ResumePageLayout(RootElement);
        }

        public void OnOk(object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (!m_bShowOnly)
            {
                string strTankNr = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TANK_NR"))).Text.Trim();
                DB_TANK_DATEN tank = DB_TANK_DATEN.GetTankDaten(strTankNr, "");
                if (string.IsNullOrEmpty(strTankNr) || string.IsNullOrEmpty(tank.strKdNr))
                {
                    GetSoundGenerator_SoundFail();
                    ShowError(LNG.DE(73040));
                    return;
                }

                CTourstopErfassen.TourPosAnfuegen(m_strTourID, tank.strKdNr, tank.strKdArt, tank.strName, tank.strStrasse, tank.strPLZ, tank.strOrt, tank.strTankNr, 0);
            }

            Beenden(WkModalDlgResult.Ok);
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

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
