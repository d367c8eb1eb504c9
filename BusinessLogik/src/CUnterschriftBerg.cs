using System;
using System.IO;
using static CWKLNG;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Signature of the customer for the document chosen on CAktionAuswahlBerg (delivery note,
    /// invoice, payment, old batteries, returned goods). The signature is taken as in CUnterschrift;
    /// each signed document is also written to the tour's feedback file, which is sent to the
    /// office with the tour's end (PrabordDlg, Satzart 500).
    /// </summary>
    public class CUnterschriftBerg : CUnterschrift
    {
        public enum KontextBerg
        {
            eLieferschein,
            eBarRechnung,
            eSofortRechnungMitZahlung,
            eSofortRechnungOhneZahlung,
            eAltBatterien,
            eNurZahlung,
            eWarenRueckgabe,
        }

        /// <summary>
        /// Document to be signed; set by the caller before ShowDialog.
        /// </summary>
        public static KontextBerg m_eKontext = KontextBerg.eLieferschein;

        public new string Unterschrift { get; private set; }
        public string MitarbeiterName { get; private set; }

        public static CUnterschriftBerg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CUnterschriftBerg(grafikAdapter, parent);
        }

        IWkModalDlgEventHandler m_ModalEventBerg;

        public CUnterschriftBerg(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(grafikAdapter, parent, m_eKontext.ToString(), null, null, "", false, false, false)
        {
        }

        public new PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEventBerg = weiter;
            return base.DoModalNotBlocking(weiter);
        }

        /// <summary>
        /// Rebuilds this page (not the CUnterschrift page of the base) and hands the result handler on.
        /// </summary>
        public override void RefreshDialog()
        {
            new CUnterschriftBerg(m_Parent.m_GrafikAdapter, m_Parent).DoModalNotBlocking(m_ModalEventBerg);
            Dispose();
        }

        /// <summary>
        /// Name IDC_KUNDE_NAME and the signature field UNTERSCHRIFT, both read by OnOkBerg.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(m_eKontext.ToString());

            AddTopButton(LNG.DE(282), new WkEventHandler(OnOkBerg), true); // Ok
            SetHeader();

            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, WKT_(99242) + COLON, NullWkEventHandler);
            AddEditBox(NOWKT("IDC_KUNDE_NAME"), BelowPreviousElement, EditTextProps(1), string.Empty, NullWkEventHandler);
            AddUnterschrift(NOWKT("UNTERSCHRIFT"), BelowPreviousElement, WkElementProperties.CreateSize(1), null, NullWkEventHandler);

            ResumePageLayout(RootElement);
        }

        private void OnOkBerg(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            string strName = ((IWkHasText)GetElement(NOWKT("IDC_KUNDE_NAME"))).Text;
            if (string.IsNullOrEmpty(strName))
            {
                ShowError(LNG.DE(46379));
                return;
            }

            // Same minimum as CUnterschrift: fewer than 150 characters is no real signature.
            string strUnterschrift = GetKoordinaten();
            if (strUnterschrift.Length < 150)
            {
                ShowError(LNG.DE(73226) + CR + LNG.DE(73227));
                return;
            }

            Unterschrift = strUnterschrift;
            MitarbeiterName = strName;
            EintragRueckmeldeDateiBerg(m_eKontext.ToString() + NOWKT(";") + strName);

            DialogBeenden();
        }

        /// <summary>
        /// Name of the current tour's feedback file; the first call for a tour chooses it and keeps
        /// it in TourBewegungsDaten.
        /// </summary>
        public static string GetNameRueckmeldeDateiBerg()
        {
            string strTourID = CBcSetup.Instance.m_strTourID;
            string strName = CTourBewegungsDaten.Instance.GET_TourDaten(strTourID).strRueckmeldeDatei;
            if (string.IsNullOrEmpty(strName))
            {
                strName = NOWKT("RM_") + TourenUtils.CleanForFile(strTourID) + NOWKT(".txt");
                CTourBewegungsDaten.Instance.SetTourRueckmeldeDatei(strTourID, strName);
            }
            return strName;
        }

        /// <summary>
        /// Appends one line (time, driver, tour, stop, entry) to the current tour's feedback file.
        /// </summary>
        public static void EintragRueckmeldeDateiBerg(string strEintrag)
        {
            string strDir = CFotoVerwaltung.GetFotoTempDir();
            WkFileUtils.CreateDirectoryIfNotExist(strDir);
            string strZeile = string.Join(NOWKT(";"), COleDateTime.Current().ToString(NOWKT("yyyy-MM-dd HH:mm:ss")),
                CBcSetup.Instance.m_strFahrer, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, strEintrag);
            File.AppendAllText(Path.Combine(strDir, GetNameRueckmeldeDateiBerg()), strZeile + CRLF);
        }
    }
}
