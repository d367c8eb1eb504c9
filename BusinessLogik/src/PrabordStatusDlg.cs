/*
 * Builds a status page that shows GPS state, counts of outgoing and incoming messages, and the
 * connection state, with a control for starting a connection attempt. The constructor builds the
 * whole page by calling InitializePage, which reads the initial values, lays out the elements and
 * then registers four scheduler listeners. Those listeners later find the elements by their string
 * IDs and update their text, colour or visibility, so the IDs used in the layout and in the
 * handlers must stay identical. Tapping a connection icon shows the current connection message,
 * and cancel returns to the parent.
 */
using System;

using Interfaces;
using JalreRio;
using PageBase;

namespace BusinessLogik
{
    public class PrabordStatusDlg : PrabordBasePage
    {
        /// <summary>
        /// Creating the instance is enough to show the page, because the constructor builds it
        /// completely, so callers may ignore the returned object.
        /// </summary>
        public static PrabordStatusDlg ShowPage(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new PrabordStatusDlg(grafikAdapter, parent);
        }
        public PrabordStatusDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent) : base(2, grafikAdapter, parent, false)
        {
            this.InitializeData();
            // InitializePage runs inside the constructor, so everything it uses must already be
            // set up by the base constructor and InitializeData.
            this.InitializePage();
        }

        private void InitializeData()
        {
        }

        public override void InitializePage()
        {
            // Die Seite nur im Portrait-Modus darstellen.
            SetDefaultOrientationMode();

            EnableBackButtonWithoutMessage();
            SetTitel(CWKLNG.NOWKT("PraBord Status"));

            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            //=========================================================
            int offeneNachrichten = 0;
            // The count of rows in Nachrichtenausgang is read once here; if the cursor has no
            // first row, the label shows 0.
            CDbCursorSql cursor = new CDbCursorSql();
            cursor.Open(PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Nachrichtenausgang"));
            if (cursor.MoveFirst() == true)
            {
                offeneNachrichten = cursor.GetInt(CWKLNG.NOWKT("ANZ"));
            }
            //=========================================================

            // Hauptlayout festlegen
            RootElement = AddSpacer(AutoID, CMDEPage.PlaceNotSpecified, 1);

            // Most elements are placed relative to the element added just before them, so
            // reordering these calls moves elements on the page.
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddSpacer(AutoID, BelowPreviousElement, 1);

            WkElementProperties iconProps = DefaultIconSize;
            // The two GPS icons share one position and only one is shown at a time;
            // LocationListener swaps them, and until its first call the plain icon is visible.
            AddDrawable(CWKLNG.NOWKT("IDC_GPS_DATEN"), BelowPreviousElement, iconProps, PrabordIcons.IDI_GPS_DATEN, NullWkEventHandler);
            AddDrawable(CWKLNG.NOWKT("IDC_GPS_DATEN_OK"), LocateSameAsPreviousElement, iconProps, PrabordIcons.IDI_GPS_DATEN_OK, NullWkEventHandler)
                .Visible(false);

            WkElementProperties editProps = EditTextProps(0.7);
            AddLabel(AutoID, LocateRightOfPreviousElement, editProps,
                CWKLNG.BL + CWKLNG.WKT_(79971) + CWKLNG.COLONBL, NullWkEventHandler);
            // Shows "--" until the first location event, after which LocationListener writes the
            // capped accuracy value here.
            AddLabel(CWKLNG.NOWKT("IDC_ANZ_SATELLIT"), LocateRightOfPreviousElement, CMDEPage.Size_WrapContent,
                CWKLNG.NOWKT("--"), NullWkEventHandler);

            // Nachrichten
            AddSpacer(AutoID, BelowPreviousElement, 1);
            AddDrawable(AutoID, BelowPreviousElement, iconProps, PrabordIcons.IDI_DATAOUT, NullWkEventHandler);
            AddLabel(AutoID, LocateRightOfPreviousElement, editProps,
                CWKLNG.BL + CWKLNG.WKT_(79972) + CWKLNG.COLONBL, NullWkEventHandler);
            AddLabel(CWKLNG.NOWKT("IDC_OFFEN"), LocateRightOfPreviousElement, CMDEPage.Size_WrapContent,
                offeneNachrichten.ToString(), NullWkEventHandler);
            
            AddSpacer(AutoID, BelowPreviousElement, 1);
            AddDrawable(AutoID, BelowPreviousElement, iconProps, PrabordIcons.IDI_DATAIN, NullWkEventHandler);
            AddLabel(AutoID, LocateRightOfPreviousElement, editProps,
                CWKLNG.BL + CWKLNG.WKT_(79973) + CWKLNG.COLONBL, NullWkEventHandler);
            // Unlike the outgoing count, the incoming count comes from
            // WkNachrichtenEingang.GetAnzahl rather than from a SQL query.
            AddLabel(CWKLNG.NOWKT("IDC_ANZ_NA_VERARB"), LocateRightOfPreviousElement, CMDEPage.Size_WrapContent,
                WkNachrichtenEingang.GetAnzahl().ToString(), NullWkEventHandler);


            // Verbindung
            AddSpacer(AutoID, BelowPreviousElement, 1);

            // The status is read once and compared as an integer, so the three icons below depend
            // on the numeric order of the EInstanzState values, with values above NetworkBusy
            // treated as error.
            int verbindungsStatus = WkVerbindungsStatus.GetCurrentStatus();
            // The three connection icons occupy one spot, and their visibility conditions are
            // meant to leave one of them visible: this one for Connected, NetworkConnecting or
            // Uploading.
            IWkGrafikElement element = AddDrawable(CWKLNG.NOWKT("IDC_GPRS_VERBINDUNG"), BelowPreviousElement, iconProps, PrabordIcons.IDI_GPRS_VERBINDUNG, new WkEventHandler(ShowGPRSVerbindungHandler));
            element.Visible(
                verbindungsStatus == WkVerbindungsStatus.EInstanzState.Connected ||
                verbindungsStatus == WkVerbindungsStatus.EInstanzState.NetworkConnecting ||
                verbindungsStatus == WkVerbindungsStatus.EInstanzState.Uploading );

            AddDrawable(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG_ERR"), LocateSameAsPreviousElement, iconProps, PrabordIcons.IDI_GPRS_KEINE_VERBINDUNG_ERR, new WkEventHandler(ShowGPRSVerbindungHandler))
                .Visible( verbindungsStatus > WkVerbindungsStatus.EInstanzState.NetworkBusy );
            // Shown for any status up to NetworkBusy that is not one of the three states that show
            // the connected icon.
            AddDrawable(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG"), LocateSameAsPreviousElement, iconProps, PrabordIcons.IDI_GPRS_KEINE_VERBINDUNG, new WkEventHandler(ShowGPRSVerbindungHandler))
                .Visible(
                    ( verbindungsStatus <= WkVerbindungsStatus.EInstanzState.NetworkBusy ) &&
                    ( verbindungsStatus != WkVerbindungsStatus.EInstanzState.Connected ) &&
                    ( verbindungsStatus != WkVerbindungsStatus.EInstanzState.NetworkConnecting )  &&
                    ( verbindungsStatus != WkVerbindungsStatus.EInstanzState.Uploading ) );

            // Placed right of the last connection icon, which shares its spot with the other two,
            // so the label sits beside the icon stack.
            AddLabel(AutoID, LocateRightOfPreviousElement, editProps,
                CWKLNG.BL + CWKLNG.WKT_(79974) + CWKLNG.COLONBL, NullWkEventHandler);
            AddLabel(CWKLNG.NOWKT("IDC_STATUS_VERBINDUNG"), LocateRightOfPreviousElement, CMDEPage.Size_WrapContent,
                WkVerbindungsStatus.GetCurrentStatus().ToString(), NullWkEventHandler);
            // Positioned under the numeric status label and aligned to the right edge of
            // MAINLAYOUT, not relative to the previous element.
            AddLabel(CWKLNG.NOWKT("IDC_STATUS_VERBINDUNG_TEXT"), 
                Place_at(Locate.Below, CWKLNG.NOWKT("IDC_STATUS_VERBINDUNG"), Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")), CMDEPage.Size_WrapContent,
                 WkVerbindungsStatus.GetStatusText(), NullWkEventHandler);

            AddSpacer(AutoID, BelowPreviousElement, 1);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // Verbindungsversuch
            WkEventHandler vEvent = new WkEventHandler(
                (s, r) =>
                {
                        // A retry only resumes the service when the status is above NetworkBusy;
                        // otherwise the tap just disables the control.
                        if (WkVerbindungsStatus.GetCurrentStatus() > WkVerbindungsStatus.EInstanzState.NetworkBusy) { PrabordService.Instance.Resume(); }

                    IWkGrafikElement button = (IWkGrafikElement)s;
                    // The tapped control is disabled and greyed regardless of the status, so
                    // repeated taps are ignored until VerbindusgstatusListener enables it again.
                    button.SetEnabled(false);
                    ((IWkHasText)button).SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray));
                });
            // Under XForm the retry control is a styled button; otherwise it is a clickable label
            // padded with line breaks and centred in MAINLAYOUT, and both use the same ID and
            // handler.
            if (WkEnvironment.Instance.IsXForm)
            {
                WkElementProperties btnElementProps = WkElementProperties.CreateSize(1, 0.1);
				btnElementProps.SetBgColorKey(m_GrafikAdapter.WkResources.ActiveColorKey);
				btnElementProps.SetTextColorKey(m_GrafikAdapter.WkResources.TextLightColorKey);
				btnElementProps.CornerRadius = m_GrafikAdapter.WkResources.PrimaryCornerRadius;
                btnElementProps.Margin = new Offset(12, 6);
                AddButton(CWKLNG.NOWKT("IDC_STATUS_VERBINDUNG_VERSUCH"), BelowPreviousElement, btnElementProps,
                     CWKLNG.WKT_(93321), vEvent);
            }
            else
            {
                AddLabel(CWKLNG.NOWKT("IDC_STATUS_VERBINDUNG_VERSUCH"),
                BelowPreviousElement + Place_at(Locate.CenterHorizontal, CWKLNG.NOWKT("MAINLAYOUT")), CMDEPage.Size_WrapContent,
                CWKLNG.CRLF + CWKLNG.WKT_(93321) + CWKLNG.CRLF, vEvent);
            }
            // The control starts disabled when the status is at or below NetworkBusy, matching the
            // rule VerbindusgstatusListener applies on later changes.
            if (WkVerbindungsStatus.GetCurrentStatus() <= WkVerbindungsStatus.EInstanzState.NetworkBusy)
            {
                IWkGrafikElement versuchElement = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_STATUS_VERBINDUNG_VERSUCH"));
                versuchElement.SetEnabled(false);
                ((IWkHasText)versuchElement).SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray));
            }


            
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            //=======================================================
            // Fertigstellung der Seite und Übergabe an die Library
            ResumePageLayout(RootElement);


            //=======================================================
            //Event-Region
            WkScheduler<IWkLocation>.Instance.AddListener(LocationListener);
            // Listeners are registered after ResumePageLayout, so the elements they look up
            // already exist when the first events arrive.
            WkScheduler<WkNachrichtenEingang>.Instance.AddListener(NachrichtenEingangListener);
            WkScheduler<WkNachrichtenAusgang>.Instance.AddListener(NachrichtenAusgangListener);
            WkScheduler<WkVerbindungsStatus>.Instance.AddListener(VerbindusgstatusListener);

        }

        /// <summary>
        /// Runs on the UI thread and re-applies the page's connection rules: enable state of the
        /// retry control, the status label, the status text and, outside XForm, the icons.
        /// </summary>
        private void VerbindusgstatusListener(WkVerbindungsStatus status)
        {
            if (InstanceIsInvalid) return;
            m_GrafikAdapter.RunOnUiThread(() =>
            {
                try
                {
                    IWkGrafikElement element;

                    element = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_STATUS_VERBINDUNG_VERSUCH"));
                    if (element != null)
                    {
                        // Status above NetworkBusy enables the retry control with black text;
                        // otherwise it is disabled and grey, as in InitializePage.
                        if (WkVerbindungsStatus.GetCurrentStatus() > WkVerbindungsStatus.EInstanzState.NetworkBusy)
                        {
                            element.SetEnabled(true);
                            ((IWkHasText)element).SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black));
                        }
                        else
                        {
                            element.SetEnabled(false);
                            ((IWkHasText)element).SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray));
                        }
                    }

                    element = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_STATUS_VERBINDUNG"));
                    if (element != null)
                    {
                        // From here on the label text comes from the event object's ToString, not
                        // from the integer shown at construction.
                        m_GrafikAdapter.UpdateText(element, status.ToString());
                    }
                    String statusText = WkVerbindungsStatus.GetStatusText();
                    // A null status text leaves the previous text on the page; otherwise the text
                    // is wrapped in BEB and BEE with a trailing blank.
                    if (statusText != null)
                    {
                        element = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_STATUS_VERBINDUNG_TEXT"));
                        if (element != null)
                        {
                            m_GrafikAdapter.UpdateText(element, CWKLNG.BEB + statusText + CWKLNG.BEE + CWKLNG.BL);
                        }
                    }

                    // The icons are switched only outside XForm, and a status that is neither an
                    // error nor OK leaves them as they were.
                    if (!WkEnvironment.Instance.IsXForm)
                    {
						if (status.VerbindungErr())
						{
                            GetElement(CWKLNG.NOWKT("IDC_GPRS_VERBINDUNG")).Visible(false);
                            GetElement(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG_ERR")).Visible(true);
                            GetElement(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG")).Visible(false);
						}
						else if (status.VerbindungOk())
						{
                            GetElement(CWKLNG.NOWKT("IDC_GPRS_VERBINDUNG")).Visible(true);
                            GetElement(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG_ERR")).Visible(false);
                            GetElement(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG")).Visible(false);
						}
					}
                }
                catch (Exception e)
                {
                    // Any exception inside the UI update is caught here, so the remaining updates
                    // in this block are skipped and nothing is propagated.
                    e.ToString();
                }
            });

        }

        /// <summary>
        /// Shared by all three connection icons; with a null or empty message nothing is shown,
        /// otherwise the message appears in an error box.
        /// </summary>
        private void ShowGPRSVerbindungHandler(Object sender, EventArgs args)
        {
            String message = WkVerbindungsStatus.GetMessage();
            if (String.IsNullOrEmpty(message))
                return;

            ShowMessageBoxFehler(LNG.DE(CWKLNG.WKT_(73154)), message, LNG.DE(CWKLNG.WKT_(22799)), null, null, null, null, null);
        }


        /// <summary>
        /// Writes the new outgoing count directly, without RunOnUiThread, and does nothing if the
        /// IDC_OFFEN element is not found.
        /// </summary>
        private void NachrichtenAusgangListener(WkNachrichtenAusgang anzahl)
        {
            if (InstanceIsInvalid) return;
            IWkGrafikElement element = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_OFFEN"));
            if (element != null)
            {
                m_GrafikAdapter.UpdateText(element, anzahl.ToString());
            }
        }

        /// <summary>
        /// Same pattern as the outgoing listener, for the IDC_ANZ_NA_VERARB label.
        /// </summary>
        private void NachrichtenEingangListener(WkNachrichtenEingang anzahl)
        {
            if (InstanceIsInvalid) return;
            IWkGrafikElement element = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_ANZ_NA_VERARB"));
            if (element != null)
            {
                m_GrafikAdapter.UpdateText(element, anzahl.ToString());
            }
        }


        private void LocationListener(IWkLocation location)
        {
            if (InstanceIsInvalid) return;

            m_GrafikAdapter.RunOnUiThread(() =>{
                IWkGrafikElement element = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_ANZ_SATELLIT"));

                // An invalid fix shows the plain GPS icon and writes "0" into the label.
                if (!location.IsValid)
                {
                    GetElement(CWKLNG.NOWKT("IDC_GPS_DATEN_OK")).Visible(false);
                    GetElement(CWKLNG.NOWKT("IDC_GPS_DATEN")).Visible(true);

                    if (element != null)
                    {
                        m_GrafikAdapter.UpdateText(element, CWKLNG.NOWKT("0"));
                    }
                }
                else
                {
                    GetElement(CWKLNG.NOWKT("IDC_GPS_DATEN_OK")).Visible(true);
                    GetElement(CWKLNG.NOWKT("IDC_GPS_DATEN")).Visible(false);

                    // Accuracy is truncated to an integer and capped at 999, so 12.9 shows 12 and
                    // 1234.7 shows 999.
                    int val = (int)location.Accuracy;

                    if (val > 999)
                        val = 999;

                    if (element != null)
                    {
                        m_GrafikAdapter.UpdateText(element, val.ToString());
                    }
                }
            });     
        }

        public override void OnCancel(Object sender, EventArgs args)
        {
            // Cancelling returns straight to the parent page.
            ReturnToParent(true);
        }
    }
}
