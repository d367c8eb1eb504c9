/*
 * Asks for a date, with an optional time, and hands it back through m_odtDatum. The shorter
 * ShowDialog overload passes false for time entry. The constructor stores the inputs and builds
 * the page, and the caller chains DoModalNotBlocking to register its handler. OK calls SetDateTime
 * on m_odtDatum with the picked values before reporting Ok, while Cancel reports Cancel without
 * that call. Both fall back to an error and a return to the parent when no handler was set, and
 * both dispose the page.
 */
using System;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    public class CDatumEingabe : PrabordBasePage, IWkModalDlg
    {
        private IWkModalDlgEventHandler m_ModalEvent;
        string m_strText;
        /// <summary>
        /// Read by the handler after OK. Within this class only the constructor assigns it.
        /// </summary>
        public JalreRio.COleDateTime m_odtDatum { get; private set; }
        bool m_bMitZeit;

        /// <summary>
        /// Standarddialog zur Datumsabfrage 
        /// </summary>
        /// <param name="strText">Fenstertext</param>
        /// <param name="odtDatum">mit diesem Datum wird gearbeitet</param>
        public static CDatumEingabe ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strText, JalreRio.COleDateTime odtDatum)
        {
            return new CDatumEingabe(grafikAdapter, parent, strText, odtDatum, false);
        }

        /// <summary>
        /// Standarddialog zur Datumseingabe ggf. mit Uhrzeit
        /// </summary>
        /// <param name="strText">Fenstertext</param>
        /// <param name="odtDatum">mit diesem Datum wird gearbeitet</param>
        /// <param name="bMitZeit">true, Zeiteingabe</param>
        public static CDatumEingabe ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strText, JalreRio.COleDateTime odtDatum, bool bMitZeit)
        {
            return new CDatumEingabe(grafikAdapter, parent, strText, odtDatum, bMitZeit);
        }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CDatumEingabe(IWkGrafik grafikAdapter,
                                IWkBasicDialog parent,
                                String strText,
                                JalreRio.COleDateTime odtDatum,
                                bool bMitZeit) : base((int)WkFensterGrService.DatumEingabe, grafikAdapter, parent, true)
        {
            m_strText = strText;
            m_odtDatum = odtDatum;
            m_bMitZeit = bMitZeit;

            InitializePage();
        }

        /// <summary>
        /// Date picker IDC_DATUM and, with time entry, time picker IDC_ZEIT, both starting at the
        /// given date (now when it is not valid).
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(m_strText);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            // An invalid incoming date falls back to the current moment, and both pickers start
            // from the same value.
            DateTime dtStart = JalreRio.COleDateTime.IsValid(m_odtDatum) ? m_odtDatum.GetDateTime() : DateTime.Now;

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddDatePicker(CWKLNG.NOWKT("IDC_DATUM"), BelowPreviousElement, BelowPreviousElement, dtStart, EditTextProps(1));
            if (m_bMitZeit)
            {
                AddTimePicker(CWKLNG.NOWKT("IDC_ZEIT"), BelowPreviousElement, BelowPreviousElement, dtStart, EditTextProps(1));
            }

            ResumePageLayout(RootElement);
        }

        public void OnOk(object sender, EventArgs e)
        {
            // Only the year, month and day are taken from the date picker; any time part of its
            // value is dropped.
            DateTime dtAuswahl = ((IWkHasDate)GetElement("IDC_DATUM")).dateTime;
            if (!m_bMitZeit)
            {
                // Without time entry the result is midnight of the picked day.
                m_odtDatum.SetDateTime(dtAuswahl.Year, dtAuswahl.Month, dtAuswahl.Day, 0, 0, 0);
            }
            else
            {
                // With time entry the hours and minutes come from IDC_ZEIT and the seconds are
                // always 0, so a pick of 14 and 30 gives 14:30:00.
                int iHours = ((IWkHasTime)GetElement("IDC_ZEIT")).hours;
                int iMinutes = ((IWkHasTime)GetElement("IDC_ZEIT")).minutes;

                m_odtDatum.SetDateTime(dtAuswahl.Year, dtAuswahl.Month, dtAuswahl.Day,
                        iHours, iMinutes, 0);
            }
            // The handler runs only after SetDateTime, so it sees the new value.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Versehentlich ohne Modal-EventHandler aufgerufen: {0}", GetType().Name));

                base.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            Dispose();
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            // Cancel skips the SetDateTime calls, so m_odtDatum keeps the value passed to the
            // constructor.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Versehentlich ohne Modal-EventHandler aufgerufen: {0}", GetType().Name));

                base.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
			
        }

        /// <summary>
        /// An explicit IWkModalDlg member that forwards to the base, so handlers can return this
        /// page to its parent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
