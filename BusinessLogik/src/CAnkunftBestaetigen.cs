/*
 * A page that shows the target address of the current tour position and lets the user adjust an
 * expected arrival delay in minutes with minus and plus buttons, showing the resulting arrival
 * clock time. The caller builds it with ShowDialog and then registers a result handler with
 * DoModalNotBlocking. Each button press recomputes the minute count and refreshes both text
 * labels. OK and cancel report the result to that handler and then dispose the page.
 */
using System;

using Interfaces;

using JalreRio;

namespace BusinessLogik
{
    public class CAnkunftBestaetigen : PrabordBasePage, IWkModalDlg
    {
        public int m_iMinuten;
        public COleDateTime m_odtAnkunftZeit;
        string m_strAdresse;
        private IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// Only constructs and lays out the page; no handler is registered yet, so the caller must
        /// chain DoModalNotBlocking.
        /// </summary>
        public static CAnkunftBestaetigen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iMinuten)
        {
            return new CAnkunftBestaetigen(grafikAdapter, parent, iMinuten);
        }

        /// <summary>
        /// Returns the page itself so the caller can display it. Without a stored handler, OK and
        /// cancel show an error and return to the parent instead of reporting a result.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;

            return this;
        }

        public CAnkunftBestaetigen(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iMinuten) : base(306, grafikAdapter, parent, true)
        {
            m_iMinuten = iMinuten;
            m_odtAnkunftZeit = COleDateTime.Current();
            m_strAdresse = TourenUtils.GetTargetAdress(CBcSetup.Instance.m_strTourPosID, true);
            InitializePage();
        }

        public override void SetActionBar(string dlgtitel)
        {
            CreateOkActionBar(dlgtitel, PrabordIcons.IDI_OK,
            new EventHandler(OnOk)).SetActionBar();
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            // The IDs ANKUNFT_H_MIN and IDC_ANKUNFT_UHRZEIT given to the empty labels here are
            // looked up by name in UpdateAnkunftsZeit, so they must match.
            AddLabel(CWKLNG.NOWKT("IDC_ADRESSE"), PageBase.CMDEPage.PlaceNotSpecified, Size_WrapContent, m_strAdresse, NullWkEventHandler);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddLabel(CWKLNG.NOWKT("ANKUNFT_H_MIN"), BelowPreviousElement, Size_WrapContent, "", NullWkEventHandler);
            AddButton(CWKLNG.NOWKT("IDC_MINUS"), BelowPreviousElement, SizeWidth(0.5), CWKLNG.NOWKT("-"), new WkEventHandler(OnClickMinus));
            AddButton(CWKLNG.NOWKT("IDC_PLUS"), LocateRightOfPreviousElement, SizeWidth(0.5), CWKLNG.NOWKT("+"), new WkEventHandler(OnClickPlus));
            AddLabel(CWKLNG.NOWKT("IDC_ANKUNFT_UHRZEIT"), BelowPreviousElement, Size_WrapContent, "", NullWkEventHandler);

            ResumePageLayout(RootElement);
            // Fills the two empty labels once the layout has been resumed.
            UpdateAnkunftsZeit();
        }

        void UpdateAnkunftsZeit()
        {
            // Splits the minute count into hours and remaining minutes, e.g. 135 gives 2 hours 15
            // minutes.
            m_GrafikAdapter.UpdateText(GetElement("ANKUNFT_H_MIN"), string.Format(LNG.DE("Die Ankunftszeit wird sich voraussichtlich verschieben auf {0} Stunden {1} Minuten!"), m_iMinuten / 60, m_iMinuten % 60));
            // The arrival time is rebuilt from the current time on every update, so each change is
            // measured from now rather than added to the previous value.
            m_odtAnkunftZeit = COleDateTime.Current();
            m_odtAnkunftZeit.AddMinutes(m_iMinuten);
            m_GrafikAdapter.UpdateText(GetElement("IDC_ANKUNFT_UHRZEIT"), string.Format(LNG.DE("Ihre Ankunftszeit am naechsten Ziel (Uhrzeit): {0}"), m_odtAnkunftZeit.GetDateTime().ToString("HH:mm")));
        }

        protected void OnClickPlus(object sender, EventArgs args)
        {
            UpdateAnkunftMinuten(1);
        }

        protected void OnClickMinus(object sender, EventArgs args)
        {
            UpdateAnkunftMinuten(-1);
        }

        void UpdateAnkunftMinuten(int iFktVorzeichen)
        {
            // Snaps the count to a multiple of five in the chosen direction. Example: from 12,
            // plus gives r = 2 and adds 3 to reach 15, while minus subtracts 2 to reach 10. From
            // 15 the count moves by a full 5 either way.
            int r = 0;
            if ((r = (m_iMinuten % 5)) == 0)
            {
                m_iMinuten += (5 * iFktVorzeichen);
            }
            else
            {
                if (iFktVorzeichen == 1)
                {
                    m_iMinuten += (5 - r) * iFktVorzeichen;
                }
                else
                {
                    m_iMinuten += r * iFktVorzeichen;
                }
            }
            UpdateAnkunftsZeit();
        }

        /// <summary>
        /// Dispose runs in both branches, so the page is torn down whether or not a handler was
        /// registered.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Modaldialog ohne Event ist nicht erlaubt: %s", GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            Dispose();
        }

        private void OnOk(object sender, EventArgs args)
        {
            // A negative delay is refused with a hint. The page stays open and the handler is not
            // called.
            if (m_iMinuten < 0)
            {
                ShowMessageBoxHinweis("", LNG.DE("Bitte holen Sie sich die Freigabe, oder mindestens einen positiven Wert fuer die voraussichtliche Verspaetung!"), LNG.DE("TEXT_OK"), null);
                return;
            }
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Modaldialog ohne Event ist nicht erlaubt: %s", GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Ok);
            Dispose();
        }

        /// <summary>
        /// The explicit interface member forwards to the page's own ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
