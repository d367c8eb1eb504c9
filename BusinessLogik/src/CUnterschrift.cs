/*
 * Collects a delivery signature on a touch page and returns the result to the caller through a
 * non-blocking modal callback. A caller builds the page with a ShowDialog overload and then
 * registers its continuation with DoModalNotBlocking. OnOk, OnUnterschriftVerweigert or
 * OnBestOhneKunde set Unterschrift and m_MitarbeiterName, may run a checklist or a driver-number
 * confirmation, and end in DialogBeenden, which invokes the stored handler with Ok. Settings read
 * from INI_Ablauf decide which menu items, name field, check boxes and signature field appear, and
 * which checks OnOk applies. Toggling a check box, or an error after a scan, rebuilds the page
 * through RefreshDialog, which carries the state fields and the handler into a fresh instance.
 */
using System;
using static CWKLNG;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Text;

using JalreRio;
using WkBase;
using Interfaces;
using CommonUtilities;

namespace BusinessLogik
{
    /// <summary>
    /// Plain data holder with public fields and no behaviour.
    /// </summary>
    public class LIEFERSCHEIN_DATEN
    {
        public string strLSNR;
        public double dBetrag;
        public bool bGeloescht;
    }
    
	public partial class CUnterschrift : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Result the caller reads after Ok: the encoded stroke string from GetKoordinaten, or "X"
		/// when signing was refused, confirmed by the driver, or accepted by name or card alone in
		/// mode 4.
		/// </summary>
		public string Unterschrift { get; private set; }
        /// <summary>
        /// Last scanned card code that passed the checks in OnProcessScanning. In mode 4, OnOk
        /// compares the name field text against it.
        /// </summary>
        private string m_MitarbeiterRFID;
        /// <summary>
        /// Name handed back to the caller. RefreshDialog passes it into the rebuilt page, so a
        /// typed or derived name survives a rebuild.
        /// </summary>
        public string m_MitarbeiterName { get; private set; }
        /// <summary>
        /// Prompt text shown in an empty name chooser. OnOk rejects it as a name in modes 1 and 3.
        /// </summary>
        private string m_strMitarbeiterNameDummy;

        /// <summary>
        /// Continuation stored by DoModalNotBlocking. DialogBeenden and OnCancel invoke it; if it
        /// is null they show an error and return to the parent instead.
        /// </summary>
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent;

        private string m_textAufUnterschriftDialog;
        private Interfaces.IWkGrafikElement m_backGround;
        private string m_imageFileNameToSave;
        /// <summary>
        /// The check-box states below are copied into every rebuilt page by RefreshDialog.
        /// </summary>
        private bool m_bImAuftragGeliefert;
        private bool m_bZertifikatAbgelehnt;
        private bool m_bShowImAuftragGeliefert;

        /// <summary>
        /// Card-scan mode; decided once in the constructor and never changed afterwards.
        /// </summary>
        private bool m_bRFID;

        /// <summary>
        /// Value from the settings. Nonzero adds the certificate check box, 8 can redirect which
        /// contact column OnOk writes, and 11 adds a driver-number confirmation after OnOk.
        /// </summary>
        private int m_iGasRueckerfassung;

        /// <summary>
        /// For one configured company, allows the dialog only if an unloading or loading unit ID
        /// starts with one of three prefixes; for every other company it returns true. Loading
        /// units are checked only when no unloading unit matched, and each cursor is closed after
        /// its loop.
        /// </summary>
        public static bool ShowDialogAllowed(string strTourPosID)
        {
            bool bShow = true;
            if (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("KRAFT"))
            {
                bShow = false;
                string t;
                VE_ENTLADEN_DATA c = VE_ENTLADEN_DATA.Create(strTourPosID);
                if (c != null)
                {
                    do
                    {
                        t = c.strVEID.ToUpper();
                        // Compares the first four characters after uppercasing, so an ID such as
                        // "akdr0017" yields "AKDR" and matches.
                        if ((t = t.Substring(0, 4)) == NOWKT("AKDA") || t == NOWKT("AKDR") || t == NOWKT("ABDA"))
                        {
                            bShow = true;
                            break;
                        }
                    } while (c.Next());
                    c.Close();
                }

                if (!bShow)
                {
                    VE_LADEN_DATA l = VE_LADEN_DATA.Create(strTourPosID);
                    if (l != null)
                    {
                        do
                        {
                            t = l.strVEID.ToUpper();
                            if ((t = t.Substring(0, 4)) == NOWKT("AKDA") || t == NOWKT("AKDR") || t == NOWKT("ABDA"))
                            {
                                bShow = true;
                                break;
                            }
                        } while (l.Next());
                        l.Close();
                    }
                }
            }
            return bShow;
        }

        /// <summary>
        /// The shorter overloads pass no background, no image file and an empty name, leave both
        /// boxes unchecked and show the in-order check box.
        /// </summary>
        public static CUnterschrift ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string textAufUnterschriftDialog)
        {
            return new CUnterschrift(grafikAdapter, parent, textAufUnterschriftDialog, null, null, "", false, true, false);
        }

        public static CUnterschrift ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string textAufUnterschriftDialog, Interfaces.IWkGrafikElement backGround, string imageFileNameToSave)
        {
            return new CUnterschrift(grafikAdapter, parent, textAufUnterschriftDialog, backGround, imageFileNameToSave, "", false, true, false);
        }

        public static CUnterschrift ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string textAufUnterschriftDialog, Interfaces.IWkGrafikElement backGround, string imageFileNameToSave, string MitarbeiterName, bool bImAuftragGeliefert, bool bShowImAuftragGeliefert, bool bZertifikatAbgelehnt)
        {
            return new CUnterschrift(grafikAdapter, parent, textAufUnterschriftDialog, backGround, imageFileNameToSave, MitarbeiterName, bImAuftragGeliefert, bShowImAuftragGeliefert, bZertifikatAbgelehnt);
        }

        /// <summary>
        /// A null dialog text becomes empty, because it is used as the page title.
        /// </summary>
        public CUnterschrift(IWkGrafik grafikAdapter, IWkBasicDialog parent, string textAufUnterschriftDialog, Interfaces.IWkGrafikElement backGround, string imageFileNameToSave, string MitarbeiterName, bool bImAuftragGeliefert, bool bShowImAuftragGeliefert, bool bZertifikatAbgelehnt)
            : base(460, grafikAdapter, parent, false)
        {
            if (textAufUnterschriftDialog == null)
                m_textAufUnterschriftDialog = "";
            else
                m_textAufUnterschriftDialog = textAufUnterschriftDialog;
            m_backGround = backGround;
            m_imageFileNameToSave = imageFileNameToSave;

            m_MitarbeiterName = MitarbeiterName;
            m_bImAuftragGeliefert = bImAuftragGeliefert;
            m_bZertifikatAbgelehnt = bZertifikatAbgelehnt;
            m_bShowImAuftragGeliefert = bShowImAuftragGeliefert;
            // Takes field position 2 of the GasRueckerfassen entry, with default "0", and converts
            // it through WkUtil.ToInt.
            m_iGasRueckerfassung = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(NOWKT("Gas-/Gefahr- u. K\u00fchltransport"), NOWKT("GasRueckerfassen"), 2, 0, NOWKT("0")));
            // Staff card scanning (m_bRFID) is enabled only for RENVIVO customers whose number
            // type is 0, L or U.
            if (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("RENVIVO"))
            {
                string strKundenNummer, strKundenNummerart;
                TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out strKundenNummer, out strKundenNummerart);
                // The customer number type is looked up for the current tour position held in
                // CBcSetup.
                m_bRFID = strKundenNummerart == NOWKT("0") || strKundenNummerart == NOWKT("L") || strKundenNummerart == NOWKT("U");
            }
            else
                m_bRFID = false;

            // Runs last because the page layout reads every field set above.
            InitializePage();
        }

        /// <summary>
        /// Only stores the handler and returns the page; nothing waits here. The result arrives
        /// later through the handler, from DialogBeenden or OnCancel.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;

            return this;
        }

        /// <summary>
        /// The name IDC_KUNDE_NAME (typed, or a scanned staff card), the two option check boxes,
        /// the info icon and the signature field UNTERSCHRIFT that OnOk reads.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();
            SetTitel(m_textAufUnterschriftDialog);

            // The menu bar order is fixed: cancel, clear and refuse always appear, while the
            // card-less driver button, the photo button and the delivery-details button each
            // depend on a setting.
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(37769), new EventHandler(OnCancel));
            AddMenueBarSpace(0.7, 0.5);
            AddMenueBarItem(PrabordIcons.IDI_LOESCHEN, VISIBLE, LNG.DE(22799/*Löschen*/), new EventHandler(OnClear));
            AddMenueBarSpace(0.7, 0.5);
            AddMenueBarItem(PrabordIcons.IDI_KO, VISIBLE, LNG.DE(97919), new EventHandler(OnUnterschriftVerweigert));
            if (m_bRFID)
            {
                AddMenueBarSpace(0.7, 0.5);
                AddMenueBarItem(PrabordIcons.IDI_FAHRER, VISIBLE, "", new EventHandler(OnBestOhneKunde));
            }
            if (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Bilder"), NOWKT("FotoFunktionen"), NOWKT("0")) == NOWKT("1"))
            {
                AddMenueBarSpace(0.7, 0.5);
                AddMenueBarItem(PrabordIcons.IDI_FOTO, VISIBLE, LNG.DE(77786), new EventHandler(OnFotoverwaltung));
            }
            if (WkSessionData.Instance.INI_Ablauf.GetInt(NOWKT("Gas-/Gefahr- u. K\u00fchltransport"), NOWKT("BrennTreibstoffe"), 0) != 0)
            {
                AddMenueBarSpace(0.7, 0.5);
                AddMenueBarItem(PrabordIcons.IDI_DETAILS, VISIBLE, "", new EventHandler(OnLieferdetails));
            }
            AddTopButton(LNG.DE(282), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            // UnterschriftMitName modes: any nonzero value adds the name field, 3 omits the
            // signature field, and 4 switches OnOk to its name-or-card checks.
            int iUnterschriftMitName = WkSessionData.Instance.INI_Ablauf.GetInt(NOWKT("Tour-/Tourpositionsmerkmale"), NOWKT("UnterschriftMitName"), 0);
            if (iUnterschriftMitName != 0 || m_bRFID)
            {
                // An empty name shows the prompt, which OnOk does not accept as a name.
                m_strMitarbeiterNameDummy = WKT_(99242) + COLON;
                string strName = string.IsNullOrEmpty(m_MitarbeiterName) ? m_strMitarbeiterNameDummy : m_MitarbeiterName;
                AddChooser(NOWKT("IDC_KUNDE_NAME"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER), strName, null, new WkEventHandler(OnEingabeKundenName));
                if (m_bRFID)
                {
                    AddScanListener(OnProcessScanning);
                }
            }
            if (m_bShowImAuftragGeliefert)
            {
                ((IWkHasChecked)AddCheckBox(NOWKT("CB_IM_AUFTRAG_GELIEFERT"), BelowPreviousElement, Size_WrapContent, new WkEventHandler(OnClickCB_ImAuftragGeliefert))).Checked = m_bImAuftragGeliefert;
            }
            if (m_iGasRueckerfassung != 0)
            {
                ((IWkHasChecked)AddCheckBox(NOWKT("CB_ZERTIFIKAT_ABGELEHNT"), BelowPreviousElement, Size_WrapContent, new WkEventHandler(OnClickCB_ZertifikatAbgelehnt))).Checked = m_bZertifikatAbgelehnt;
            }
            // AddIcon always adds its element, so the elements placed below it keep the same
            // position.
            AddIcon();
            if (iUnterschriftMitName != 3)
            {
                AddUnterschrift(NOWKT("UNTERSCHRIFT"), BelowPreviousElement, WkElementProperties.CreateSize(1), null, NullWkEventHandler);
            }
            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Shrinks the info icon to 1 pixel wide when the InfoAnzeigenbeiUnterschrift setting is
        /// not 1 or the tour position has no info. It returns the resulting width.
        /// </summary>
        private int AddIcon()
        {
            bool bOK = WkSessionData.Instance.INI_Ablauf.GetInt(NOWKT("Tour-/Tourpositionsmerkmale"), NOWKT("InfoAnzeigenbeiUnterschrift"), 1) == 1 && TourenUtils.HasVKSTInfo(CBcSetup.Instance.m_strTourPosID);

            string strIcon = PrabordIcons.IDI_INFO;
            WkElementProperties ctrlSize = DefaultIconCtrlSize;
            if (!bOK)
                ctrlSize.SetWidthPx(1);

            AddDrawable(NOWKT("IDC_HINWEISE"), BelowPreviousElement, ctrlSize, strIcon, new WkEventHandler(ShowVKSTInfo));
            
            return ctrlSize.width;
        }

        public override void OnDestroy()
        {
            EventLog(LNG.DE(72971/*OnDestroy[{0}]*/, GetType().ToString()));
        }

        /// <summary>
        /// Encodes each cached point as two two-digit uppercase hex values, x then y, after
        /// dividing by the element's scale. Pen-up markers (255,255) are written unscaled as
        /// "FFFF". Markers of (-1,-1) or (255,255) before the first real point are skipped. Example
        /// at scale 2: point (300,100) becomes 150,50, which gives "9632"; point (600,100) gives
        /// "12C" for x, so "FFFF" is written instead.
        /// </summary>
        public string GetKoordinaten()
        {
            IWkLineCashe li = (IWkLineCashe)GetElement(NOWKT("UNTERSCHRIFT"));

            IntPointXY[] intPoints = li.LineCashe;
            double scaleFaktor = li.scale;
            StringBuilder sbKoords = new StringBuilder();

            int iLineIdx = li.lineIdx;

            bool bKoordinatenStarted = false;

            // Stops at lineIdx - 1, so the last cached entry is never encoded.
            for (int i = 0; i < iLineIdx - 1; i++)
            {
                int x = intPoints[i].x;
                int y = intPoints[i].y;

                if (!bKoordinatenStarted)
                {
                    if ((x == -1 && y == -1) || (x == 255 && y == 255))
                        continue;
                    bKoordinatenStarted = true;
                }

                string sKoordinatex;
                string sKoordinatey;
                if (x == 255 && y == 255)
                {
                    sKoordinatex = string.Format(NOWKT("{0:X2}"), x);
                    sKoordinatey = string.Format(NOWKT("{0:X2}"), y);
                }
                else
                {
                    sKoordinatex = string.Format(NOWKT("{0:X2}"), (int)(x / scaleFaktor));
                    sKoordinatey = string.Format(NOWKT("{0:X2}"), (int)(y / scaleFaktor));
                }

                // Any value that does not fit in two hex digits, such as a scaled coordinate above
                // 255, is replaced by "FFFF", so each point always takes exactly four characters.
                if (sKoordinatex.Length == 2 && sKoordinatey.Length == 2)
                {
                    sbKoords.Append(sKoordinatex);
                    sbKoords.Append(sKoordinatey);
                }
                else
                    sbKoords.Append(NOWKT("FFFF"));
            }

            // The trailing "X" makes the length 4 × points + 1, which OnOk checks against its
            // minimum.
            return sbKoords.ToString() + NOWKT("X");
        }

        /// <summary>
        /// Handles a card scan only in card mode, with a result present, the page in the foreground
        /// and the name field on the page.
        /// </summary>
        private void OnProcessScanning(IWkScanResult scanResult)
        {
            if (!m_bRFID || scanResult == null || !IamForeground())
                return;

            if (!ExistsElement(NOWKT("IDC_KUNDE_NAME")))
                return;

            string strBarcode;
            // The scanner mask filter decides whether the code is valid. On failure, an empty
            // filtered value means nothing was read, and a non-empty one is shown in the
            // wrong-format error.
            if (!WkScannerMaskFactory.Create().Filter(scanResult.Barcode, out strBarcode))
            {
                GetSoundGenerator_SoundFail();

                string strError;
                if (string.IsNullOrEmpty(strBarcode))
                    strError = LNG.DE(73040/*Barcode nicht gefunden*/);
                else
                    strError = LNG.DE(73041/*falsches Format für Barcode*/) + COLONBL + strBarcode;

                // Closing the error rebuilds the page through RefreshDialog.
                ShowError(strError, delegate(object s, EventArgs r) { RefreshDialog(); });
                return;
            }

            // The driver's own card is rejected; another staff member's card is required.
            if (CBcSetup.Instance.m_strFahrer == strBarcode)
            {
                GetSoundGenerator_SoundFail();
                ShowError(LNG.DE(97283/*Der Fahrer ist nicht zugelassen.*/) + CRLF + LNG.DE(97284/*Legen Sie bitte die Unterschriftskarte eines zugelassenen Mitarbeiters vor.*/), delegate(object s, EventArgs r) { RefreshDialog(); });
                return;
            }

            MobileMain.GetOsAdapter().GetSoundGenerator().SoundOk();
            // The accepted code is written into the name field, so the OnOk comparison of field
            // text with m_MitarbeiterRFID matches. RefreshDialog does not pass this value to the
            // rebuilt page.
            m_MitarbeiterRFID = strBarcode;
            m_GrafikAdapter.UpdateText(GetElement(NOWKT("IDC_KUNDE_NAME")), strBarcode);
        }

        /// <summary>
        /// Opens a text input prefilled with the current name. OK stores the text and shows it in
        /// the name field; cancel only returns to this page.
        /// </summary>
        private void OnEingabeKundenName(object sender, EventArgs args)
        {
            string strText = WKT_(99242) + COLON;
            CTextEingabeFahrerName.ShowDialog(m_GrafikAdapter, this, strText + CRLF, m_MitarbeiterName, 1).DoModalNotBlocking(
                delegate(IWkModalDlg s, WkModalDlgResult r)
                {
                    if ((r.Status == WkModalDlgResult.CANCEL))
                    {
                        s.ReturnToParent();
                        return;
                    }
                    CTextEingabeFahrerName dlgResults = (CTextEingabeFahrerName)s;
                    if ((r.Status == WkModalDlgResult.OK))
                    {
                        m_MitarbeiterName = dlgResults.m_strText;
                        m_GrafikAdapter.UpdateText(GetElement(NOWKT("IDC_KUNDE_NAME")), m_MitarbeiterName);
                        s.ReturnToParent();
                    }
                });
        }

        /// <summary>
        /// Checking the box clears the name in mode 4; otherwise the name becomes the driver's full
        /// name, or a string built from the ID label when no name is found. Unchecking clears the
        /// name. The rebuild then shows the new name in the field.
        /// </summary>
        private void OnClickCB_ImAuftragGeliefert(object sender, EventArgs args)
        {
            if (!m_bImAuftragGeliefert)
            {
                m_bImAuftragGeliefert = true;
                if (WkSessionData.Instance.INI_Ablauf.GetInt(NOWKT("Tour-/Tourpositionsmerkmale"), NOWKT("UnterschriftMitName"), 0) == 4)
                    m_MitarbeiterName = string.Empty;
                else
                {
                    string strName = TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false);
                    if (string.IsNullOrEmpty(strName))
                        strName = string.Format(NOWKT("{0}") + LNG.DE(3940/*ID:*/) + NOWKT("{1}"), BEB, BEE);
                    m_MitarbeiterName = strName;
                }
            }
            else
            {
                m_MitarbeiterName = string.Empty;
                m_bImAuftragGeliefert = false;
            }

            RefreshDialog();
        }

        /// <summary>
        /// Flips the flag and rebuilds the page so the check box shows the new state.
        /// </summary>
        private void OnClickCB_ZertifikatAbgelehnt(object sender, EventArgs args)
        {
            if (!m_bZertifikatAbgelehnt)
                m_bZertifikatAbgelehnt = true;
            else
                m_bZertifikatAbgelehnt = false;

            RefreshDialog();
        }

        /// <summary>
        /// Builds a new page from the current state using the parent's adapter, copies the handler
        /// (the constructor has no parameter for it), and then disposes this page. Strokes drawn so
        /// far are not passed to the new page.
        /// </summary>
        public override void RefreshDialog()
        {
            CUnterschrift page = new CUnterschrift(m_Parent.m_GrafikAdapter, m_Parent, m_textAufUnterschriftDialog, m_backGround, m_imageFileNameToSave, m_MitarbeiterName, m_bImAuftragGeliefert, m_bShowImAuftragGeliefert, m_bZertifikatAbgelehnt);
            page.m_ModalEvent = this.m_ModalEvent;
            Dispose();
        }

        /// <summary>
        /// Yes sets the signature to "X", takes the driver's name and continues through Checkliste;
        /// No leaves the page unchanged.
        /// </summary>
        private void OnBestOhneKunde(object sender, EventArgs args)
        {
            ShowQuestion(LNG.DE(76343/*Es liegt keine Unterschriftskarte vor.\r\nBestätigung durch Fahrerunterschrift?\r\nWollen Sie wirklich fortsetzen?*/),
                // Ja gedrueckt
                delegate(object s1, EventArgs r1)
                {
                    Unterschrift = "X";
                    m_MitarbeiterName = TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false);
                    Checkliste();
                },
                // Nein gedrueckt
                delegate(object s2, EventArgs r2) { return; }
                );
        }

        /// <summary>
        /// A refusal skips every name and signature check: it stores "X" and the refusal text as
        /// the name.
        /// </summary>
        private void OnUnterschriftVerweigert(object sender, EventArgs args)
        {
            Unterschrift = "X";
            m_MitarbeiterName = WKT_(97919);
            Checkliste();
        }

        private void OnLieferdetails(object sender, EventArgs args)
        {
            // Repeats the setting check that decided whether this menu item was added.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(NOWKT("Gas-/Gefahr- u. K\u00fchltransport"), NOWKT("BrennTreibstoffe"), 0) == 0)
                return;

            CBrennTreibstoffeLiefernZusammenfassung.ShowDialog(this.m_GrafikAdapter, this, CBrennTreibstoffeLiefern.m_aListLiefernAuftraege).
                DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) { s.ReturnToParent(); });
        }

        /// <summary>
        /// Reads the activity ID from the Checklisten settings (default "0") and looks up its
        /// checklist step.
        /// </summary>
        public void Checkliste()
        {
            // The checklist step only runs for OBTANO. Every other company closes the dialog
            // straight away.
            if (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) != NOWKT("OBTANO"))
            {
                DialogBeenden();
                return;
            }

            string strTaetigkeitID = WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Checklisten"), NOWKT("Taetigkeit_1"), NOWKT("0"));
            int iTaetigkeitID = WkUtil.ToInt(strTaetigkeitID);
            int nCheckstepID = TourenUtils.GetAktionCheckListenID(iTaetigkeitID);
            if (CCheckListe.ShowCheckListe(nCheckstepID))
            {
                // Switches the current activity and vehicle state to the checklist activity and
                // writes a record. The callback restores the saved activity and writes again
                // whatever the result. OK ends the page; any other result returns to this page so
                // the user can act again.
                int iLastActivity = ThreadData.Instance.m_nCurActivity;
                ThreadData.Instance.m_nCurActivity = iTaetigkeitID;
                WkSessionData.Instance.Set_VEHICLE_STATE(iTaetigkeitID);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

                CCheckListe.ShowDialog(m_GrafikAdapter, this, nCheckstepID, strTaetigkeitID, true).
                    DoModalNotBlocking(
                    delegate(IWkModalDlg s, WkModalDlgResult r)
                    {
                        ThreadData.Instance.m_nCurActivity = iLastActivity;
                        WkSessionData.Instance.Set_VEHICLE_STATE(iLastActivity);
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            DialogBeenden();
                            return;
                        }
                        s.ReturnToParent(true);
                    });
            }
            else
                DialogBeenden();
        }

        /// <summary>
        /// Checks run in order: mode-4 rules first, then, unless either box is checked, the name
        /// write and the signature, then the optional driver-number confirmation, and finally
        /// DialogBeenden.
        /// </summary>
        private void OnOk(object sender, EventArgs args)
        {
            string strKundenText = "";
            if (ExistsElement(NOWKT("IDC_KUNDE_NAME")))
                strKundenText = ((Interfaces.IWkHasText)GetElement(NOWKT("IDC_KUNDE_NAME"))).Text;

            int iUnterschriftMitName = WkSessionData.Instance.INI_Ablauf.GetInt(NOWKT("Tour-/Tourpositionsmerkmale"), NOWKT("UnterschriftMitName"), 0);

            if (iUnterschriftMitName == 4)
            {
                // Card mode accepts when the in-order box is checked, when the field holds the
                // scanned code, or when no card was scanned but some text was entered. It returns
                // straight from here, so the signature is not checked.
                if (m_bRFID)
                {
                    if (m_bImAuftragGeliefert || (strKundenText == m_MitarbeiterRFID) || (string.IsNullOrEmpty(m_MitarbeiterRFID) && !string.IsNullOrEmpty(strKundenText)))
                    {
                        Unterschrift = NOWKT("X");
                        m_MitarbeiterName = strKundenText;
                        DialogBeenden();
                        return;
                    }

                    ShowError(LNG.DE(97281/*Kein gültiger Mitarbeiterausweis vorhanden.*/));
                    return;
                }

                // With the in-order box checked, the result is "X" with an empty name, and the
                // signature block below is then skipped as well.
                if (m_bImAuftragGeliefert)
                {
                    Unterschrift = NOWKT("X");
                    m_MitarbeiterName = string.Empty;
                }
                else
                {
                    // Without the box, a name is required and the code falls through to the
                    // signature checks.
                    if (string.IsNullOrEmpty(strKundenText))
                    {
                        ShowError(LNG.DE(97285/*Name ohne Unterschrift.*/));
                        return;
                    }
                    m_MitarbeiterName = strKundenText;
                }
            }
           

            if (!m_bImAuftragGeliefert && !m_bZertifikatAbgelehnt)
            {
                if (iUnterschriftMitName == 1 || iUnterschriftMitName == 3)
                {
                    // The prompt text counts as no name.
                    if (string.IsNullOrEmpty(strKundenText) || strKundenText == m_strMitarbeiterNameDummy)
                    {
                        ShowError(LNG.DE(46379/*Namen eingeben*/));
                        return;
                    }

                    using (CDbCursorSql tc = new CDbCursorSql())
                    {
                        // Single quotes are doubled for the SQL string literal, so a name such as
                        // O'Neil is stored as O''Neil.
                        string strKundenTextSql = strKundenText.Replace(NOWKT("'"), NOWKT("''"));
                        string strTourPosIDSql = (CBcSetup.Instance.m_strTourPosID ?? string.Empty).Replace(NOWKT("'"), NOWKT("''"));
                        string strSQL = string.Format(CWKLNG.NOWKT("UPDATE Tourstation SET TOURPOS_ANSPRECH1 = '{0}' WHERE TOURPOS_ID = '{1}'"), strKundenTextSql, strTourPosIDSql);

                        if (m_iGasRueckerfassung == 8)
                        {
                            DB_KUNDEN_DATEN kunden = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
                            // TG#435344-4539 20230331 Vergleich auf englische ASCII-Konstanten klammern (Fall mit "i" im Türkischen)
                            if (kunden.strLand == NOWKT("ITA") || kunden.strLand == NOWKT("IT") || kunden.strLand == NOWKT("I"))
                                strSQL = string.Format(CWKLNG.NOWKT("UPDATE Tourstation SET TOURPOS_ANSPRECH2 = '{0}' WHERE TOURPOS_ID = '{1}'"), strKundenTextSql, strTourPosIDSql);
                        }

                        tc.SQLExecute(strSQL);
                    }
                }

                if (iUnterschriftMitName != 3)
                {
                    Unterschrift = GetKoordinaten();

                    // With four characters per point plus the "X", a length of at least 150 needs
                    // 38 encoded points; 37 points give only 149 characters. The hint offers
                    // Löschen, which clears the field.
                    if (Unterschrift.Length < 150)
                    {
                        ShowMessageBoxHinweis(LNG.DE(21904/*Sonstige Fehler*/), LNG.DE(73226/*Sie haben keine ausreichende Unterschrift geleistet.*/) + CR + LNG.DE(73227/*Bitte unterschreiben Sie erneut*/),
                            LNG.DE(22799/*Löschen*/),
                            delegate(object s, EventArgs r) { OnClear(sender, args); });

                        return;
                    }

                    // With a background that can render itself, the signature is drawn onto the
                    // background content at its scroll offset, with a negative Y clamped to 0;
                    // otherwise the signature alone is saved to the given file.
                    if (!string.IsNullOrEmpty(m_imageFileNameToSave))
                    {
                        IWkLineCashe lc = (IWkLineCashe)GetElement(NOWKT("UNTERSCHRIFT"));
                        if ((m_backGround != null) && (m_backGround is Interfaces.IWkContentToImg))
                        {
                            int scrollX = 0;
                            int scrollY = 0;
                            if (m_backGround is Interfaces.IWkScroll)
                            {
                                scrollX = ((Interfaces.IWkScroll)m_backGround).ScrollX;
                                scrollY = ((Interfaces.IWkScroll)m_backGround).ScrollY;
                                if (scrollY < 0)
                                    scrollY = 0;
                            }
                            ((Interfaces.IWkContentToImg)m_backGround).SaveContentAsImage(m_imageFileNameToSave, lc, scrollX, scrollY);
                        }
                        else
                            ((Interfaces.IWkImage)lc).SaveImage(m_imageFileNameToSave, lc);
                    }
                    else
                    {
                        IWkLineCashe lc = (IWkLineCashe)GetElement(NOWKT("UNTERSCHRIFT"));
                        // Without a file name, a bitmap is written to the log directory, named
                        // from the cleaned tour position ID.
                        string strLogname = WkEnvironment.Instance.GetLogDir() + NOWKT("signature") + TourenUtils.CleanForFile(CBcSetup.Instance.m_strTourPosID) + NOWKT(".bmp");
                        ((Interfaces.IWkImage)lc).SaveImage(strLogname, lc);
                    }
                }
            }

            // In setting 11, a tour position with batch duty needs the driver to type the driver
            // number. A mismatch shows an error and returns to this page, as cancel does. The
            // return after the dialog keeps DialogBeenden from running before the confirmation.
            if (m_iGasRueckerfassung == 11 && TourenUtils.GetChargenPflicht(CBcSetup.Instance.m_strTourPosID))
            {
                string strEingabeStufe1 = LNG.DE(362/*Gefahrgutmeldung*/);
                string strFahrerName = TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false);
                string strEingabeText = string.Format(LNG.DE(92600/*Bitte bestätigen Sie die Eingabe, indem Sie Ihre Fahrernummer nochmals eingeben (Fahrer: {0}).*/), strFahrerName);

                CMengeEingabe.ShowDialog(m_GrafikAdapter, this, strEingabeStufe1, strEingabeText, "", 0.6, true, true/*SHOWKEYBOARD*/, true).
                        DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
                        {
                            CMengeEingabe dlgResults = (CMengeEingabe)s;
                            if (r.Status == WkModalDlgResult.OK)
                            {
                                if (dlgResults.m_strMenge != CBcSetup.Instance.m_strFahrer)
                                {
                                    ShowError(LNG.DE(92599/*Ungültige Fahrernummer!*/));
                                    s.ReturnToParent();
                                    return;
                                }
                                DialogBeenden();
                                return;
                            }
                            s.ReturnToParent();
                        });

                return;
            }

            DialogBeenden();
        }

        /// <summary>
        /// Disposes the signature element before the handler runs, then reports Ok and disposes the
        /// page. Without a handler it shows an error and returns to the parent instead.
        /// </summary>
        public void DialogBeenden()
        {
            if (ExistsElement(NOWKT("UNTERSCHRIFT")))
            {
                GetElement(NOWKT("UNTERSCHRIFT")).Dispose();
            }

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182/*NA. Event nicht gesetzt in [{0}]*/, GetType().Name));
                ReturnToParent();
                return;
            }

            m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
            Dispose();
        }

        /// <summary>
        /// Reports Cancel to the handler, or shows an error when none is set; the page is disposed
        /// in both cases.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182/*NA. Event nicht gesetzt in [{0}]*/, GetType().Name));
                ReturnToParent();
            }
            else
                m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
            
            Dispose();
        }

        /// <summary>
        /// Clears the strokes or the text, depending on what the element supports. In mode 3 there
        /// is no signature element, so nothing happens.
        /// </summary>
        private void OnClear(object sender, EventArgs args)
        {
            if (!ExistsElement(NOWKT("UNTERSCHRIFT")))
                return;

            object thisElement = GetElement(NOWKT("UNTERSCHRIFT"));
            if (thisElement is IWkLineCashe)
            {
                ((IWkLineCashe)thisElement).Clear();
                return;
            }
            else if (thisElement is IWkHasText)
            {
                ((Interfaces.IWkHasText)thisElement).Text = string.Empty;
                return;
            }
        }

        public void OnFotoverwaltung(object sender, EventArgs args)
        {
            // Photos belong to the first order of the tour position; without one, nothing opens.
            string strVEID = TourenUtils.GetFirstOrderID(CBcSetup.Instance.m_strTourPosID, false);
            if (string.IsNullOrEmpty(strVEID))
                return;

            MobileMain.GetOsAdapter().WaitCursor().Start(WKT_(77786) + NOWKT(" ..."), 60,
                delegate(object s, EventArgs r)
                {
                    CFotoVerwaltung.ShowDialog(m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_VE_ID, strVEID, null);
                });
        }

        /// <summary>
        /// The info icon stays tappable even when shrunk, but the dialog opens only when info is
        /// found.
        /// </summary>
        protected void ShowVKSTInfo(object sender, EventArgs args)
        {
            string strVKSTInfo1;
            string strVKSTInfo2;
            if (TourenUtils.GetVKSTInfo(CBcSetup.Instance.m_strTourPosID, out strVKSTInfo1, out strVKSTInfo2))
            {
                CVKSTInfo.ShowDialog(m_GrafikAdapter, this, strVKSTInfo1, strVKSTInfo2, NOWKT(""),
                    delegate(IWkModalDlg s, WkModalDlgResult r)
                    {
                        s.ReturnToParent();
                    });
            }
        }

        #region IWkModalDlg Members

        /// <summary>
        /// Explicit interface member that forwards to the page's ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }

        #endregion
    }
}
