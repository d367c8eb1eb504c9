/*
 * Shows the article and the quantity loaded at the source and lets the user print the bill of
 * loading for the current tour position before confirming. A caller creates the dialog with
 * ShowDialog and must then call DoModalNotBlocking, because OK and Cancel report their result
 * through the handler stored there. Printing sets a flag that OnOk reads: if nothing was printed,
 * OK first asks whether to print now, and only a "no" closes the dialog with Ok. Both OK and
 * Cancel dispose the dialog after raising the result.
 */
using System;
using System.Text;
using Interfaces;
using JalreRio;
using PageBase;

namespace BusinessLogik
{
    /// <summary>
    /// Dialogklasse "Quelle drucken" Lademenge
    /// </summary>
    public class CLademengeQuelleDrucken : ObdemexBasePage, Interfaces.IWkModalDlg
    {
        /// <summary>
        /// Gas data whose article name, number, quantity and unit fill the title and labels; the
        /// constructor replaces it with the caller's object.
        /// </summary>
        private DTO_GAS m_aGasDaten= new DTO_GAS();

        /// <summary>
        /// Set only inside the print callback in OnDrucken and read by OnOk to decide whether to
        /// ask about printing before closing.
        /// </summary>
        private bool m_DokumentWurdeGedruckt;

        /// <summary>
        /// Result handler from DoModalNotBlocking; while it is null, OK and Cancel show an error
        /// and return to the parent instead of reporting a result.
        /// </summary>
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent;


        /// <summary>
        /// Only constructs the dialog; no result can be reported until DoModalNotBlocking has
        /// stored the handler.
        /// </summary>
        public static CLademengeQuelleDrucken ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent,
                                                        DTO_GAS aGasDaten)
        {
            return new  CLademengeQuelleDrucken(grafikAdapter, parent, aGasDaten);
        }

        #region IWkModalDlg Members

        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            // Stores the handler that OnOk and OnCancel later call with Ok or Cancel.
            m_ModalEvent= weiter;
            return  this;
        }

        //--------------------------------------------------------------

        #endregion
        /// <summary>
        /// Konstruktor
        /// </summary>
       public CLademengeQuelleDrucken(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent,
                                       DTO_GAS aGasDaten)
       : base(534, grafikAdapter, parent, true)
       {
            // Must be set before InitializePage runs, since the title and both labels read from
            // it.
            m_aGasDaten= aGasDaten;

            InitializePage();
        }




         //--------------------------------------------------------------


         /// <summary>
         /// Drucken gedrückt
         /// </summary>
        /// <summary>
        /// The article and quantity loaded at the source, with the print button for the bill of
        /// loading and the OK button that asks to print when nothing was printed yet.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            // The title uses the first article name; the label below repeats it after the article
            // number.
            SetTitel(m_aGasDaten.strArtikelName1);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddMenueBarItem(PrabordIcons.IDI_PRINTER, VISIBLE, CWKLNG.NOWKT("OnDrucken"), new System.EventHandler(OnDrucken));

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_aGasDaten.strArtikelNr + CWKLNG.BL + m_aGasDaten.strArtikelName1, NullWkEventHandler);
            // Formats with at most three decimals and no trailing zeros, so 12.5 shows as "12.5"
            // and 3.0 as "3", followed by the unit.
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_aGasDaten.dMengeKG.ToString(CWKLNG.NOWKT("0.###")) + CWKLNG.BL + m_aGasDaten.strEinheit, NullWkEventHandler);

            ResumePageLayout(RootElement);
        }

        public void OnDrucken(object sender, System.EventArgs args)
        {
            base.m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // Printer name from the "Drucken" section, key "Drucker", with an empty string as
            // default.
            string name= WkSessionData.Instance.INI_System.GetString(LNG.NOLNG("Drucken"), LNG.NOLNG("Drucker"), "");

            byte[] buf= new byte[50000];

            CStringArray sa= new CStringArray();
            // Fills the string array with the bill of loading for the tour and tour position held
            // in CBcSetup; the returned count is passed on to PrintPage together with the array.
            int num= PrabordPrinterUtils.CAuswahlNeuesZiel_PrintBillOfLoading(sa, buf,
                CBcSetup.Instance.m_strTourID,
                CBcSetup.Instance.m_strTourPosID);
            // Path of the text listing in the application directory, handed to PrintPage alongside
            // the printer name.
            string listingName= WkEnvironment.Instance.GetApplicationDir() + LNG.NOLNG("BillOfLoadingAusdruck.txt");
            PrabordPrinterHandler.PrintPage(this, name, sa, num,
                listingName, null,
                delegate(object s, System.EventArgs r)
                {
                    // Marks the document as printed before asking the user, so a later OK closes
                    // without the print question.
                    m_DokumentWurdeGedruckt= true;
                    m_GrafikAdapter.ShowQuestion(
                                                 LNG.DE("Was the print stored fine ? ")
                                                 ,
                                                 delegate(object s3, System.EventArgs r3) //War der Ausdruck in Ordnung
                                                 {
                                                     // Answering that the print was fine needs no further
                                                     // action.
                                                     return;
                                                 },
                                                 delegate(object s1, System.EventArgs r1)
                                                 {
                                                     // Otherwise a wait cursor is started with a value of
                                                     // 30, and its callback reprints through the handler
                                                     // passed as sender, then cancels the cursor.
                                                     IWkWaitCursor cur= MobileMain.GetOsAdapter().WaitCursor();
                                                     cur.Start(LNG.DE("The print is outputted again...") + LNG.NOLNG(" ..."), 30,
                                                               delegate(object s2, System.EventArgs r2) //nochmals drucken
                                                               {
                                                                   ((CommonUtilities.PrinterHandler) s).PrintAgain();
                                                                   cur.Cancel();
                                                               });
                                                 }
                                                 );
                });
        }

        public void OnOk(object sender, System.EventArgs e)
        {
            base.m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // DoModalNotBlocking was not called, so there is no handler to report to.
            if (m_ModalEvent == null)
            {
                base.ShowError(LNG.DE("The event to be raised has not been registered at the %1 instance", this.GetType().Name));
                base.ReturnToParent(false);
                return;
            }
            if (!m_DokumentWurdeGedruckt)
            {
                string frage= LNG.DE("You have not printed the delivery. Do you want to print it now?");
                //Wurde Lieferung noch nicht gedruckt,  frage soll noch gedruckt werden, ansonsten bearbeiter bereit gibt es frei
                base.ShowQuestion(
                                     frage,
                                     delegate(object s1, System.EventArgs r1)
                                     {
                                         // Starting a print leaves the dialog open; the user must
                                         // press OK again, and this time the print flag is already
                                         // set.
                                         OnDrucken(sender, e);
                                     },
                                     delegate(object s2, System.EventArgs r2)
                                     {
                                         // Declining to print still confirms with Ok and closes
                                         // the dialog.
                                         m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
                                         Dispose();
                                     }
                     );
            }
            else
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
                Dispose();
            }
        }

        /// <summary>
        /// Abbrechen gedrückt
        /// </summary>
        public override void OnCancel(object sender, System.EventArgs args)
        {
            base.m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_ModalEvent == null)
            {
                base.ShowError(LNG.DE("The event to be raised has not been registered at the %1 instance", this.GetType().Name));
                base.ReturnToParent(false);
            }
            else
            {
                // Reports Cancel to the caller; in both branches the dialog is disposed
                // afterwards.
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        //--------------------------------------------------------------


        #region IWkModalDlg

        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            // Explicit interface implementation that passes the call to the page's own
            // ReturnToParent.
            return base.ReturnToParent(refreshDialog);
        }

        #endregion
    }
}
