/*
 * Asks for the tank quantity after loading, preset to the quantity just loaded, and checks it
 * against the vehicle's load weight plus an overfill allowance read from the INI file.
 * InitializeData computes both limits before InitializePage builds the single number field. On a
 * valid OK, the entered quantity minus the loaded quantity is written into the tour movement data
 * as the level before the last source and as the deposit of the current tour position. Under the
 * conditions in OnOk it is also written as the tank level at tour start. The continuation from
 * DoModalNotBlocking then receives Ok and the page is disposed.
 */
using System;
using JalreRio;
using Interfaces;
using PageBase;

namespace BusinessLogik
{
    /// <summary>
    /// Menge eines TransportLS erfassen
    /// </summary>
    public class CMengeNachBeladungErfassen : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Sum of truck and trailer load weight of the current tour.
        /// </summary>
        private int m_iLadegewichtGesamt;
        /// <summary>
        /// m_iLadegewichtGesamt times m_dFktUebertankung, truncated to int; this is the upper limit
        /// in OnOk.
        /// </summary>
        private int m_iLadegewichtGesamtMitUebertankung;
        /// <summary>
        /// Quantity just loaded, passed in; it is the preset value and the lower limit in OnOk.
        /// </summary>
        private int m_iMengeGeladen;
        /// <summary>
        /// Value read from the INI file; "2" makes the full-tank menu item use the plain load
        /// weight.
        /// </summary>
        private string m_strUebertankungProzentTyp = CWKLNG.NOWKT("0");
        private double m_dFktUebertankung = 1;

        /// <summary>
        /// Read in OnOk as a third reason to rewrite the tour-start level.
        /// </summary>
        private bool m_bErsteToPosIstQuelle;

        /// <summary>
        /// ModalEvent
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public static CMengeNachBeladungErfassen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iMengeGeladen)
        {
            return new CMengeNachBeladungErfassen(grafikAdapter, parent, iMengeGeladen);
        }

        /// <summary>
        /// Setzt die ModalEvent
        /// </summary>
        /// <param name="weiter"></param>
        /// <returns></returns>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public CMengeNachBeladungErfassen(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iMengeGeladen)
            : base(516, grafikAdapter, parent, true)
        {
            m_iMengeGeladen = iMengeGeladen;
            InitializeData();
            InitializePage();
        }

        private void InitializeData()
        {
            m_strUebertankungProzentTyp = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("UebertankungProzent"), 2, 1, CWKLNG.NOWKT("0"));
            DB_TOUR_FAZ_TRAILER_DATEN daten = new DB_TOUR_FAZ_TRAILER_DATEN();
            TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, daten);
            m_iLadegewichtGesamt = daten.iFazLadegewicht + daten.iTrailerLadegewicht;

            // Overfill percentage for loading, default 10.
            int prozentSatz = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("UebertankungProzentBeladung"), 10);

            // Dividing by 100.0 keeps the fraction, so 10 gives 1.1; integer division would give
            // 1.
            m_dFktUebertankung = 1 + prozentSatz / 100.0;

            // Example: 20000 kg truck and 5000 kg trailer give 25000, and times 1.1 give 27500.
            m_iLadegewichtGesamtMitUebertankung = (int)(m_iLadegewichtGesamt * m_dFktUebertankung);
        }

        /// <summary>
        /// The quantity field IDC_MENGE (preset to the quantity loaded) that OnOk checks against
        /// the load weight; the menu fills in a full tank.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(LNG.DE(CWKLNG.WKT_(77019)));

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_OKOK, VISIBLE, CWKLNG.NOWKT("OnVollfuellung"), new EventHandler(OnVollfuellung));

            AddFiller(AutoID, BelowPreviousElement, 1);
            WkElementProperties props = EditTextProps(0.5);
            props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            // Enter in the field runs OnFertig, which does the same as OK.
            AddEditBox(CWKLNG.NOWKT("IDC_MENGE"), BelowPreviousElement, props, m_iMengeGeladen.ToString(), new WkEventHandler(OnFertig)).DoFocus();

            ResumePageLayout(RootElement);
        }

        private void OnFertig(object sender, EventArgs args)
        {
            OnOk(sender, args);
            return;
        }

        /// <summary>
        /// Fills the field with a full-tank value: the plain load weight when the INI type is "2",
        /// otherwise the load weight including overfill.
        /// </summary>
        private void OnVollfuellung(object sender, EventArgs args)
        {
            // Setze Menge auf Ladegewicht oder Ladegewicht+Übertankung, je nach Parametereinstellung
            if (m_strUebertankungProzentTyp == CWKLNG.NOWKT("2"))
            {
                ((IWkHasText)this.GetElement(CWKLNG.NOWKT("IDC_MENGE"))).Text = m_iLadegewichtGesamt.ToString();
            }
            else
            {
                ((IWkHasText)this.GetElement(CWKLNG.NOWKT("IDC_MENGE"))).Text = m_iLadegewichtGesamtMitUebertankung.ToString();
            }
            return;
        }

        /// <summary>
        /// Ok
        /// </summary>
        public void OnOk(object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            string strMenge = ((IWkHasText)this.GetElement(CWKLNG.NOWKT("IDC_MENGE"))).Text;
            if (string.IsNullOrEmpty(strMenge))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77019)));
                return;
            }
            double dMengeNeu = WkUtil.ToDouble(strMenge);

            // Plausichecks
            double dMaxGewicht = m_iLadegewichtGesamtMitUebertankung;
            // Example with a maximum of 27500 and 8000 loaded: 30000 and 7000 are rejected, and
            // anything from 8000 to 27500 passes.
            if (dMengeNeu > dMaxGewicht)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(49968)));
                return;
            }
            else if (dMengeNeu < m_iMengeGeladen)
            {
                ShowError(CWKLNG.WKT_(82853));
                return;
            }
          
            // Es wurden Bilanzbeladungen durchgeführt => evtl. Ist-Gewicht für die Tournummer nachziehen
            TOUR_BEWEGUNGS_DATEN daten = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
            // The tour data are only updated when movement data exist for the tour; the
            // continuation is called either way.
            if (daten != null)
            {
                // Entered minus loaded quantity is the level before this load, e.g. 12000 - 8000 =
                // 4000; it is stored both as level before the last source and as deposit of the
                // current position.
                int iTankFuellstandVorLetzerQuelle = WkUtil.ToInt(strMenge) - m_iMengeGeladen;

                // Aktualisiere Füllstand im Tank vor letzer Quelle
                CTourBewegungsDaten.Instance.SetTankFuellstandVorLetzerQuelle(CBcSetup.Instance.m_strTourID,
                    iTankFuellstandVorLetzerQuelle);

                // Pfand in BewegungsTabelle updaten (für Badtank)
                CTourBewegungsDaten.Instance.SetPfand(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, iTankFuellstandVorLetzerQuelle);

                // Letzter Auftrag: Schiebe Wert für "Erster Füllstand bei Tourbeginn" nach, wenn Speicherfeld noch nicht gefüllt
                int iIndex = 0;
                string strTyp = CWKLNG.NOWKT("KG");
                // iIndex and strTyp are passed by ref and may be changed; iIndex is then compared
                // with the stored start level.
                TourenUtils.GetTourFuellstandEinheit(CBcSetup.Instance.m_strTourID, ref iIndex, ref strTyp);
                int iTankFuellstandTourStart = daten.iTankFuellstandTourStart;

                // The start level is replaced when it is still -1, when it equals iIndex, or when
                // m_bErsteToPosIstQuelle is set; a negative difference is stored as 0.
                if (iTankFuellstandTourStart == -1 || iTankFuellstandTourStart == iIndex || m_bErsteToPosIstQuelle)
                {
                    iTankFuellstandTourStart = WkUtil.ToInt(strMenge) - m_iMengeGeladen;
                    if (iTankFuellstandTourStart < 0) iTankFuellstandTourStart = 0;

                    CTourBewegungsDaten.Instance.SetTankFuellstandTourStart(CBcSetup.Instance.m_strTourID, iTankFuellstandTourStart);
                }
            }

            // Without a continuation, an error naming the class is shown and the page returns to
            // its parent; in both cases it is disposed afterwards.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                // Aufruf des weiteren Vorgangs: Startet Bearbeitung eines neuen Switches
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }

        /// <summary>
        /// Reports Cancel without writing any tour data.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                // Aufruf des weiteren Vorgangs: Startet Bearbeitung eines neuen Switches
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        #region _WkModalDlg Member

        /// <summary>
        /// ReturnToParent
        /// </summary>
        /// <param name="refreshDialog"></param>
        /// <returns></returns>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        { return base.ReturnToParent(refreshDialog); }

        #endregion
    }
}
