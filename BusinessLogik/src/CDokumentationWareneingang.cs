/*
 * Asks, for one goods-receipt unit, for a delivery temperature and a yes or no answer. The
 * temperature is recorded only when the current tour position has a cooling restriction for that
 * unit. Entries go into a static map keyed by unit id that outlives the dialog.
 * SendeSA232AnZentrale later writes one record per unit and empties the map. Both answers report
 * Ok to the handler, the caller reads the choice from m_bZustimmung, and only "yes" checks the
 * input.
 */
using System;
using System.Collections;
using System.Data.SqlClient;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    public class CDokumentationWareneingang : PrabordBasePage, IWkModalDlg
    {
        string m_strVEID;
        /// <summary>
        /// Created by the first dialog instance. A later entry for the same unit id overwrites the
        /// earlier one.
        /// </summary>
        private static Hashtable m_aMapTemperaturen;

        IWkModalDlgEventHandler m_ModalEvent;
        public static CDokumentationWareneingang ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVEID)
        {
            return new CDokumentationWareneingang(grafikAdapter, parent, strVEID);
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Read by the caller after the Ok result. "No" sets it to false and "yes" to true.
        /// </summary>
        public bool m_bZustimmung = true;

        public CDokumentationWareneingang(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVEID)
            : base(738, grafikAdapter, parent, true)
        {
            m_strVEID = strVEID;

            InitializeData();
            InitializePage();
        }

        private void InitializeData()
        {

            if (m_aMapTemperaturen == null)
            {
                m_aMapTemperaturen = new Hashtable();
            }

        }

        /// <summary>
        /// Temperature field with its labels and the "no measurement" box that CheckDaten and
        /// DatenUebernahme read; yes and no as top buttons.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(m_strVEID);

            AddTopButton(LNG.DE(146), new WkEventHandler(OnKeineZustimmung));
            AddTopButton(LNG.DE(145), new WkEventHandler(OnZustimmung), true);
            SetHeader();

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(CWKLNG.NOWKT("IDC_TXT_TEMPERATUR"), BelowPreviousElement, Size_WrapContent, LNG.DE(100335), NullWkEventHandler);

            WkElementProperties props = EditTextProps(0.4);
            // The numeric keyboard allows a decimal point and a sign, so values below zero can be
            // entered.
            props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber | m_GrafikAdapter.KbdInputType.NumberFlagDecimal | m_GrafikAdapter.KbdInputType.NumberFlagSigned));
            AddEditBox(CWKLNG.NOWKT("IDC_EDIT_TEMPERATUR"), BelowPreviousElement, props, string.Empty, NullWkEventHandler);
            AddLabel(CWKLNG.NOWKT("IDC_TXT_TEMPERATUR_EINHEIT"), LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.NOWKT("°C"), NullWkEventHandler);

            AddCheckBox(CWKLNG.NOWKT("CB_KEINE_MESSUNG"), BelowPreviousElement, Size_WrapContent, string.Empty, new WkEventHandler(OnClickCBKeineMessung));

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// When checked, the field is cleared and disabled and both labels turn light gray.
        /// Unchecking re-enables the field and restores black text but not the cleared value.
        /// </summary>
        private void OnClickCBKeineMessung(object sender, EventArgs args)
        {
            if (((IWkHasChecked)GetElement("CB_KEINE_MESSUNG")).Checked)
            {
                ((IWkHasText)GetElement("IDC_EDIT_TEMPERATUR")).Text = "";
                GetElement("IDC_EDIT_TEMPERATUR").SetEnabled(false);
                ((IWkHasText)GetElement("IDC_TXT_TEMPERATUR")).SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray));
                ((IWkHasText)GetElement("IDC_TXT_TEMPERATUR_EINHEIT")).SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray));
            }
            else
            {
                GetElement("IDC_EDIT_TEMPERATUR").SetEnabled(true);
               ((IWkHasText)GetElement("IDC_TXT_TEMPERATUR")).SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black));
                ((IWkHasText)GetElement("IDC_TXT_TEMPERATUR_EINHEIT")).SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black));
            }
        }

        /// <summary>
        /// Without a cooling restriction the input always passes. With one, a temperature is
        /// required unless "no measurement" is checked.
        /// </summary>
        private bool CheckDaten()
        {
            if (!TourenUtils.ExistBeschraenkung_KuehlpflichtigeWare(CBcSetup.Instance.m_strTourPosID, m_strVEID))
                return true;

            if (((IWkHasChecked)GetElement("CB_KEINE_MESSUNG")).Checked == false && string.IsNullOrEmpty(((IWkHasText)GetElement("IDC_EDIT_TEMPERATUR")).Text))
            {
                ShowError(LNG.DE(100335)); // Temperatur muss angegeben werden.
                GetElement("IDC_EDIT_TEMPERATUR").DoFocus(0);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores the field text as it is, so the map can hold an empty string when "no
        /// measurement" is checked or when "no" skipped the check.
        /// </summary>
        private void DatenUebernahme()
        {
            if (!TourenUtils.ExistBeschraenkung_KuehlpflichtigeWare(CBcSetup.Instance.m_strTourPosID, m_strVEID))
                return;

            string strEdit = ((IWkHasText)GetElement("IDC_EDIT_TEMPERATUR")).Text;
            if (!m_aMapTemperaturen.ContainsKey(m_strVEID))
            {
                m_aMapTemperaturen.Add(m_strVEID, strEdit);
            }
            else
            {
                m_aMapTemperaturen[m_strVEID] = strEdit;
            }

        }

        /// <summary>
        /// Does nothing before any dialog has created the map. Every record uses the tour position
        /// current at send time, not the one active when it was entered.
        /// </summary>
        public static void SendeSA232AnZentrale()
        {

            if (m_aMapTemperaturen == null)
                return;

            foreach (string strVEID in m_aMapTemperaturen.Keys)
            {
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart232(CBcSetup.Instance.m_strTourPosID, strVEID, (string)m_aMapTemperaturen[strVEID], "");
            }
            m_aMapTemperaturen.Clear();
        }

        /// <summary>
        /// Stores the temperature without CheckDaten and still reports Ok.
        /// </summary>
        private void OnKeineZustimmung(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            DatenUebernahme();

            m_bZustimmung = false;

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name)); //74182=Fehler in {0}. Der Dialog wird verlassen.
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Ok);
            Dispose();
        }

        private void OnZustimmung(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (!CheckDaten())
                return;

            DatenUebernahme();

            m_bZustimmung = true;

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name)); //74182=Fehler in {0}. Der Dialog wird verlassen.
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Ok);
            Dispose();
        }

        /// <summary>
        /// Leaves the temperature map untouched.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name)); //74182=Fehler in {0}. Der Dialog wird verlassen.
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            Dispose();
        }

    }
}
