/*
 * Shows, with no input, the orders handed in by the caller, one line each with article, summed
 * delivered and flushing quantity and unit. OK and Back change nothing; they only report Ok or
 * Cancel through the callback set by DoModalNotBlocking.
 */
using System;
using System.Collections.Generic;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Read-only summary of the fuel deliveries of the stop (from the signature page): one line per
    /// order with article, delivered quantity (including flushing) and unit.
    /// </summary>
    public class CBrennTreibstoffeLiefernZusammenfassung : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// The caller's list is kept, not copied; the lines show the quantities as they are when
        /// InitializePage runs.
        /// </summary>
        List<LIEFERN_AUFTRAG> m_aListLiefernAuftraege;

        IWkModalDlgEventHandler m_ModalEvent;

        public static CBrennTreibstoffeLiefernZusammenfassung ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, List<LIEFERN_AUFTRAG> aListLiefernAuftraege)
        {
            return new CBrennTreibstoffeLiefernZusammenfassung(grafikAdapter, parent, aListLiefernAuftraege);
        }

        public CBrennTreibstoffeLiefernZusammenfassung(IWkGrafik grafikAdapter, IWkBasicDialog parent, List<LIEFERN_AUFTRAG> aListLiefernAuftraege)
            : base(725, grafikAdapter, parent, true)
        {
            m_aListLiefernAuftraege = aListLiefernAuftraege;

            InitializePage();
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            // An empty list gives a page with only the OK button.
            foreach (LIEFERN_AUFTRAG auftrag in m_aListLiefernAuftraege)
            {
                AddLabel(AutoID, BelowPreviousElement, WkElementProperties.CreateSize(0.6), auftrag.strArtikelNr + CWKLNG.NOWKT(" | ") + StammdatenUebersetzung(100, auftrag.strArtikelNr, auftrag.strArtikelName), NullWkEventHandler);
                // Delivered plus flushing, e.g. 1500 + 50 shown as 1550, the same sum
                // SendeSA130AnZentrale sends.
                AddLabel(AutoID, LocateRightOfPreviousElement, WkElementProperties.CreateSize(0.4), CBrennTreibstoffeLaden.FormatiereWertRechtsbuendig(auftrag.dLiefermengeIst + auftrag.dSpuelmengeIst) + CWKLNG.BL + auftrag.strEinheit, NullWkEventHandler);
            }

            ResumePageLayout(RootElement);
        }

        public void OnOk(object sender, EventArgs args)
        {
            Beenden(WkModalDlgResult.Ok);
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            Beenden(WkModalDlgResult.Cancel);
        }

        void Beenden(WkModalDlgResult result)
        {
            // Without a callback an error is shown and the page returns itself; with one, the
            // callback navigates. Dispose follows in both cases.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, result);
            Dispose();
        }
    }
}
