/*
 * Shows a modal input page for a fiscal number, a yes/no certificate choice and a remark, then
 * reports Ok or Cancel to a callback. The caller creates it with ShowDialog and registers the
 * callback with DoModalNotBlocking. The constructor lays out the controls from the public fields.
 * The checkbox handlers keep the flag in sync as the user clicks, while CheckDaten copies both
 * texts into the fields only on Ok. Both buttons dispose the page right after the callback
 * returns.
 */
using System;
using System.Xml.Serialization;

using Interfaces;

using WkBase;
using  JalreRio;

namespace BusinessLogik
{
    public partial class CFiscalNrZertifikatQualitaet : ObdemexBasePage, IWkModalDlg
    {
        /// <summary>
        /// Set by DoModalNotBlocking; while null, Ok and Cancel show an error and return to the
        /// parent instead of reporting a result.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Only constructs the page; nothing is shown or awaited here.
        /// </summary>
        public static CFiscalNrZertifikatQualitaet ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CFiscalNrZertifikatQualitaet(grafikAdapter, parent);
        }

        /// <summary>
        /// Result fields for the callback. The flag follows every checkbox click, but the two
        /// strings change only when CheckDaten runs, so after Cancel they keep their earlier
        /// values.
        /// </summary>
        public bool m_bZertifikatZutreffend = true;
        public string m_strFiskalNummer = "";
        public string m_strBemerkung = "";

        /// <summary>
        /// InitializePage runs inside the constructor, so the controls start from the field
        /// initializer values (empty texts, first box checked).
        /// </summary>
        public CFiscalNrZertifikatQualitaet(IWkGrafik grafikAdapter, IWkBasicDialog parent) : base(704, grafikAdapter, parent, true)
        {
            InitializePage();
        }

        /// <summary>
        /// Does not block; the result arrives later through the callback, and the returned page is
        /// what the caller displays.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Clicking one checkbox always sets the other to the opposite state, so exactly one stays
        /// checked and m_bZertifikatZutreffend mirrors this box.
        /// </summary>
        /// <summary>
        /// Fiscal number IDC_FISKAL_NR (required), the two exclusive certificate boxes and the
        /// remark IDC_BEMERKUNG; the current activity's checklist from the menu bar.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            // The checklist item is named after the activity number; OnChecklisteZurTaetigkeit
            // strips the "menue_" prefix from the element name to get it back.
            int iTaetigkeit = ThreadData.Instance.m_nCurActivity;
            if (CCheckListe.ShowCheckListe(TourenUtils.GetAktionCheckListenID(iTaetigkeit)))
            {
                AddMenueBarItem(iTaetigkeit.ToString(), VISIBLE, TourenUtils.GetAktionBez(iTaetigkeit), new EventHandler(OnChecklisteZurTaetigkeit));
            }

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(77019)), NullWkEventHandler);
            AddEditBox(CWKLNG.NOWKT("IDC_FISKAL_NR"), BelowPreviousElement, EditTextProps(1), m_strFiskalNummer, NullWkEventHandler).DoFocus();

            AddCheckBox(CWKLNG.NOWKT("CB_ZERTIFIKAT_ZUTREFFEND"), BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(145)), new WkEventHandler(OnClickCB_Zertifikat_Zutreffend));
            AddCheckBox(CWKLNG.NOWKT("CB_ZERTIFIKAT_NICHT_ZUTREFFEND"), LocateRightOfPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(146)), new WkEventHandler(OnClickCB_Zertifikat_Nicht_Zutreffend));
            ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_ZERTIFIKAT_ZUTREFFEND"))).Checked = m_bZertifikatZutreffend;
            ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_ZERTIFIKAT_NICHT_ZUTREFFEND"))).Checked = !m_bZertifikatZutreffend;

            // Placed explicitly below the first checkbox, because the element added last is the
            // second box to its right.
            AddEditBox(CWKLNG.NOWKT("IDC_BEMERKUNG"), Place_at(Locate.Below, CWKLNG.NOWKT("CB_ZERTIFIKAT_ZUTREFFEND")), EditTextProps(1), m_strBemerkung, NullWkEventHandler);

            // Called once after all elements exist, so the whole tree is laid out together.
            ResumePageLayout(RootElement);
        }

        private void OnClickCB_Zertifikat_Zutreffend( object sender, EventArgs args)
        {
            // Reads the state after the click. Example: the first box was checked and is clicked,
            // so it is now unchecked; the else branch checks the second box and sets the flag to
            // false.
            if (((IWkHasChecked)( GetElement(CWKLNG.NOWKT("CB_ZERTIFIKAT_ZUTREFFEND")))).Checked)
            {
                ((IWkHasChecked)( GetElement(CWKLNG.NOWKT("CB_ZERTIFIKAT_NICHT_ZUTREFFEND")))).Checked = false;
                m_bZertifikatZutreffend = true;
            }
            else
            {
                ((IWkHasChecked)(GetElement(CWKLNG.NOWKT("CB_ZERTIFIKAT_NICHT_ZUTREFFEND")))).Checked = true;
                m_bZertifikatZutreffend = false;
            }
        }
        private void OnClickCB_Zertifikat_Nicht_Zutreffend(object sender, EventArgs args)
        {
            if (((IWkHasChecked)(GetElement(CWKLNG.NOWKT("CB_ZERTIFIKAT_NICHT_ZUTREFFEND")))).Checked)
            {
                ((IWkHasChecked)(GetElement(CWKLNG.NOWKT("CB_ZERTIFIKAT_ZUTREFFEND")))).Checked = false;
                m_bZertifikatZutreffend = false;
            }
            else
            {
                ((IWkHasChecked)(GetElement(CWKLNG.NOWKT("CB_ZERTIFIKAT_ZUTREFFEND")))).Checked = true;
                m_bZertifikatZutreffend = true;
            }
        }

        /// <summary>
        /// Returns false and refocuses the fiscal number field when it is empty. The remark is read
        /// only after that check passes and may be empty.
        /// </summary>
        bool CheckDaten()
        {
            m_strFiskalNummer = ((IWkHasText)(GetElement(CWKLNG.NOWKT("IDC_FISKAL_NR")))).Text;
            if ( string.IsNullOrEmpty(m_strFiskalNummer))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77019), new object[0]));
                GetElement(CWKLNG.NOWKT("IDC_FISKAL_NR")).DoFocus(0);
                return false;
            }
            m_strBemerkung = ((IWkHasText)(GetElement(CWKLNG.NOWKT("IDC_BEMERKUNG")))).Text;
            return true;
        }

        public void OnChecklisteZurTaetigkeit(object sender, EventArgs args)
        {
            // The menu bar element's name carries the activity number set in InitializePage.
            string name = ((IWkGrafikElement)sender).Name;
            name = name.Replace(CWKLNG.NOWKT("menue_"), "");
            CCheckListe.ChecklisteZurTaetigkeit(m_GrafikAdapter, this, name, true);
        }

        void OnOk(object sender, EventArgs args)
        {
            // The keyboard is hidden even when validation then fails and the page stays open.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (!CheckDaten())
                return;
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Ok);
            // Disposed after the callback returns, so the callback must read the result fields
            // before it returns.
            Dispose();
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // Cancel skips CheckDaten, so the text fields are not refreshed from the controls.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            Dispose();
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the inherited ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}//NameSpace
