using System;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Description of CBargeld.
    /// </summary>
    public class CBargeld : PrabordBasePage, IWkModalDlg
    {
        /// <summary>Values of iKontext: count the cash on hand, or take it as the start of the turnover.</summary>
        public enum Kontextmodus
        {
            eZaehlen = 0,
            eUmsatz = 1,
        }

        /// <summary>
        /// Zeigt diesen Dialog mit unterschiedlichen Titeln an, abhängig von iKontext.
        /// </summary>
        /// <param name="iKontext">0 = Kontext "Kassenbestand eingeben.
        ///                        1 = Kontext "Kassenbestand als Sarktzeitpunkt Umsatz bestimmen.
        /// </param>
        /// <returns>Der neu erstellte Dialog.</returns>
        public static CBargeld ShowDialog(Interfaces.IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext)
        {
            // The cashier number starts empty, so in context 1 the user must pick a cashier before
            // OK is accepted.
            return new CBargeld(grafikAdapter, parent, "", iKontext);
        }

        /// <summary>
        /// Löst diesen Dialog nicht blockierend aus.
        /// </summary>
        /// <param name="weiter"> IWkModalEventHandler weiter,  Callback der das Ergebnis des Dialogs erhält.
        /// </param>
        /// <returns>Rückgabewert vom Typ PageBase.WkBasicDialog.</returns>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // The callback is stored, not called; the dialog only reports its result later from
            // OnOk or OnCancel.
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="iKontext">0 = Kontext "Kassenbestand eingeben.
        ///                        1 = Kontext "Kassenbestand als Sarktzeitpunkt Umsatz bestimmen.
        /// </param>
        public CBargeld(Interfaces.IWkGrafik grafikAdapter, IWkBasicDialog parent, string strKassiererNr, int iKontext) : base(390, grafikAdapter, parent, true)
        {
            // The cashier number is kept across rebuilds, because RefreshDialog creates a new
            // instance and passes it back in.
            m_strKassiererNr = strKassiererNr;
            m_iKontext = iKontext;
            InitializePage();
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            // Any context other than 0 or 1 leaves the title unset and shows no cashier chooser.
            if (m_iKontext == 0)
            {
                m_strTitel = LNG.DE(CWKLNG.WKT_(82165)); // PRABDLG391_IDD_DIALOG1.TYP.Title =Bargeld als Wechselgeld
            }
            else
                if (m_iKontext == 1)
            {
                // Only context 1 changes the dialog number, so the takings variant is a separate
                // HTML page from the base number 390.
                m_DialogNummer = 391; // Für HTML muss der DialogNummer geändert werden
                m_strTitel = LNG.DE(CWKLNG.WKT_(82166)); // PRABDLG391_IDD_DIALOG2.TYP.Title =Bargeld als Umsatz
            }

            SetTitel( m_strTitel );

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ü: IDD14_ZURUECK 1008 =Ok
            SetHeader();

            AddFiller( AutoID, BelowPreviousElement, 1 );
            Interfaces.WkElementProperties props = Interfaces.WkElementProperties.CreateSizePx(0, 0);
            props.SetTextSize( WkEnvironment.Instance.PreferredTextSizeHuge );
            AddLabel( AutoID, BelowPreviousElement + Place_at( Locate.CenterInParent, CWKLNG.NOWKT("MAINLAYOUT") ), props, m_strTitel, NullWkEventHandler);
            AddFiller(AutoID, BelowPreviousElement, 1);

            props.SetTextSize(48);
            props.SetFontStyle(CWKLNG.NOWKT("Bold"));
            // The balance is read again on every build, so a refresh shows the current stock,
            // formatted with two decimals, for example "EUR 12.50".
            double dBargeld = TOURPOS_BARGELD_DATEN.GetBargeldBestand();
            string strCurrencyEntry = TourenUtils.GetCurrencySymbol( false );
            // The formatted text is kept so that OnOk writes the same amount into the message
            // record that the user saw.
            m_strBetrag = string.Format(CWKLNG.NOWKT("{0} {1:0.00}"), strCurrencyEntry, dBargeld);
            AddLabel( AutoID, BelowPreviousElement + Place_at( Locate.CenterHorizontal, CWKLNG.NOWKT("MAINLAYOUT") ), props, m_strBetrag, NullWkEventHandler);

            if( m_iKontext == 1 )
            {
                AddFiller( AutoID, BelowPreviousElement , 1 );
                AddLabel( AutoID, BelowPreviousElement, Size_WrapContent, 
                    CWKLNG.WKT_(99107) + CWKLNG.COLON,
                    NullWkEventHandler);

                AddLine( AutoID, BelowPreviousElement, NullWkEventHandler);

                Interfaces.WkElementProperties KassiererProps = Interfaces.WkElementProperties.CreateSize(1,0.11);
                KassiererProps.SetTextSize(20);
                // The name is looked up from the number on each build; after a cashier is picked,
                // the rebuild is what makes the new name appear.
                m_strKassiererName = TourenUtils.GetPersonNameVorname( m_strKassiererNr , false);
                AddChooser( CWKLNG.NOWKT("IDC_KASSIERER_NAME"), BelowPreviousElement, KassiererProps, 
                    m_GrafikAdapter.GetImage( PrabordBasePage.PrabordIcons.IDI_FAHRER ), 
                    m_strKassiererName + CWKLNG.BL, CWKLNG.WKT_(6578), new WkEventHandler(OnEingabeKassierer));
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }

            ResumePageLayout( RootElement );
        }

        void OnEingabeKassierer( object sender, EventArgs args )
        {
            CPersonAuswahl.ShowDialog( m_GrafikAdapter, this,  CBcSetup.Instance.m_strFahrer, 3 ).DoModalNotBlocking( ( s, r ) =>
            {
                if( r.Status == WkModalDlgResult.OK )
                {
                    // The picker returns an array with the cashier number at index 1; an array
                    // with only one element leaves the previous cashier unchanged.
                    string[] Aret = (string[]) r.Value;
                    if( Aret == null || Aret.Length == 0 )
                        return;

                    if( Aret.Length > 1 )
                    {
                        m_strKassiererNr = Aret[1];
                    }
                }

                // The dialog is rebuilt even after a cancel, so the page is redrawn in every case.
                RefreshDialog();
            } );
        }

        public override void RefreshDialog()
        {
     
            // This rebuilds the dialog as a new instance with the same context and cashier, then
            // disposes the old one. The callback must be carried over, or the new dialog could not
            // report its result.
            CBargeld dialog = new CBargeld( ((CMDEPage)m_Parent).m_GrafikAdapter , m_Parent, m_strKassiererNr, m_iKontext);
            dialog.m_ModalEvent = m_ModalEvent;              
            Dispose();
       
        }

        /// <summary>
        /// Eventhandler des Testbutton Ok, schliesst den CBargeld.
        /// </summary>
        /// <param name="sender">Objekttyp.n.a.</param>
        /// <param name="e"> n.a.</param>
        public void OnOk( object sender, EventArgs e )
        {
            if( m_iKontext == 1 )
            {
                // In takings mode nothing is written and the dialog stays open until a cashier has
                // been chosen.
                if( string.IsNullOrEmpty(m_strKassiererNr) )
                {
                    ShowInformation( LNG.DE(CWKLNG.WKT_(82189)) ); // "Bitte Kassiererficha eingeben mit Kartenleser oder Scanner", "Assist"
                    return;
                }
                string strDBInfo = CWKLNG.WKT_(82166) + CWKLNG.CRLF; 
                strDBInfo += CWKLNG.WKT_(16078) + CWKLNG.COLONBL + this.m_strBetrag + CWKLNG.CRLF; 

                // Kassierer einladen
                strDBInfo += CWKLNG.WKT_(82286) + CWKLNG.COLONBL + m_strKassiererName + CWKLNG.BL + CWKLNG.BRB 
                    + m_strKassiererNr + CWKLNG.BRE; // PRABDLG391_IDD_DIALOG2_KASSIERER1.TYP.Text =Kassierer;Name, Vorname, Personal Nr.
                // The record holds the title, the amount and "name (number)" of the cashier, and
                // is written before the callback runs.
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(ThreadData.Instance.m_nCurActivity, strDBInfo);
            }

            // With no callback the dialog was not opened modally, so it reports an error and
            // returns to its parent instead.
            if( m_ModalEvent == null )
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false); // normalerweise wird diese Klasse immer als modaler Dialog aufgerufen.
            }
            else
                m_ModalEvent( this, WkModalDlgResult.Ok );

            Dispose();
        }

        /// <summary>
        /// Eventhandler des Testbutton Cancel, schliesst den CBargeld.
        /// </summary>
        /// <param name="sender">Objekttyp.n.a.</param>
        /// <param name="e"> n.a.</param>
        public override void OnCancel( object sender, EventArgs args )
        {
            if( m_iKontext == 1 )
            {
                // Cancel is ignored in takings mode, so OK with a cashier is the only way out.
                return;  // kein zurück aus der Eingabe des Kassiererfahrers.
            }

            // The soft keyboard is hidden before the result is reported, so it does not stay over
            // the parent page.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if( m_ModalEvent == null )
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false); // normalerweise wird diese Klasse immer als modaler Dialog aufgerufen.
            }
            else
                m_ModalEvent( this, WkModalDlgResult.Cancel );

            Dispose();
        }

        /// <summary>
        /// Diese Funktion muss im IWkModal fast immer überschrieben werden.
        /// </summary>
        /// <param name="refreshDialog"> refreshDialog als bool, wenn true, wird der parent refreshed.</param>
        /// <returns>Ergebnis von ReturnToParent.</returns>
        bool IWkModalDlg.ReturnToParent( bool refreshDialog)
        {
            return ReturnToParent( refreshDialog );
        }

        int m_iKontext; // Wenn im Kontext 1 = Bargeld als Umsatz gewählt ist, muss der Kassierer eingegeben werden.
        string m_strTitel;
        string m_strBetrag;
        private string m_strKassiererName;
        private string m_strKassiererNr;
        IWkModalDlgEventHandler m_ModalEvent;
    }
}
