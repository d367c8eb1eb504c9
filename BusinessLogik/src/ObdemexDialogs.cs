/*
 * Two modal input pages that hand their result back through a callback. Each page is built in its
 * constructor and returned by ShowDialog, and DoModalNotBlocking then stores the callback. OK and
 * Cancel call that callback with Ok or Cancel; if no callback was stored, they show an error
 * naming the page type and return to the parent instead. Either way the page then disposes itself.
 * CVKSTKommentar records a reason, taken from one of two fixed buttons or typed into a text entry
 * page. CEingabeLotNr collects a lot number and a production date, plus a delivery note number and
 * a loading date for longer customer numbers, and checks them before reporting OK.
 */
using System;
using JalreRio;
using Interfaces;
using CommonUtilities;

namespace BusinessLogik
{
    // *******************************************************************************************************
    /// <summary>		
    /// Bildschirmseite für den Kommentar zur Verletzung der Vorabkühlzeit
    /// </summary>
    // ******************************************************************************************************* 
    public class CVKSTKommentar : ObdemexBasePage, IWkModalDlg
    {
        /// <summary>
        /// Set only just before OnOk runs, so when the callback receives Ok it holds either a
        /// button's label text or the typed text; on Cancel it keeps its previous value, which is
        /// null if nothing was chosen.
        /// </summary>
        public string m_strGrund;
        /// <summary>
        /// Null until DoModalNotBlocking stores it; OnOk and OnCancel use it to decide whether a
        /// caller gets the result.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        public CVKSTKommentar( IWkGrafik grafikAdapter, IWkBasicDialog parent )
            : base( (int)VISU_KONSTANTEN.BC_VKST_ABWEICHUNG, grafikAdapter, parent, true )
        {
            // The page is fully laid out inside the constructor, so ShowDialog returns a ready
            // page.
            InitializePage();
        }

        /// <summary>
        /// Only constructs the page; the caller must chain DoModalNotBlocking, or OK and Cancel end
        /// in the missing-handler error.
        /// </summary>
        public static CVKSTKommentar ShowDialog( IWkGrafik grafikAdapter, IWkBasicDialog parent )
        {
            return new CVKSTKommentar( grafikAdapter, parent );
        }
        /// <summary>
        /// Returning this lets the call be chained directly after ShowDialog.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking( IWkModalDlgEventHandler weiter )
        {
            m_ModalEvent = weiter;
            return this;
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            // The cancel menu entry leads to OnCancel, which reports Cancel to the stored
            // callback.
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddFiller(AutoID, PlaceNotSpecified, 1);
            // One size object is shared by all three reason buttons: 1.0 wide and 0.12 high in
            // CreateSize's units.
            WkElementProperties props = WkElementProperties.CreateSize(1.0, 0.12);
            // The button label uses the same text id that its handler stores, so the reported
            // reason equals the visible label.
            AddButton(AutoID, BelowPreviousElement, props, LNG.DE(CWKLNG.WKT_(86928)), new WkEventHandler(OnBarcodeNichtVorhanden));
            AddFiller(AutoID, BelowPreviousElement, 1);
            AddButton(AutoID, BelowPreviousElement, props, LNG.DE(CWKLNG.WKT_(86929)), new WkEventHandler(OnBarcodeNichtLesbar));
            AddFiller(AutoID, BelowPreviousElement, 1);
            AddButton(AutoID, BelowPreviousElement, props, LNG.DE(CWKLNG.WKT_(77505)), new WkEventHandler(OnAndererGrund));
            ResumePageLayout(RootElement);
        }

        /***************************************************************************
		// OnBarcodeNichtVorhanden()
		//
		// Aufruf beim Drücken des Grundkomments
		****************************************************************************/
		[BCMethod( )] 
        private void OnBarcodeNichtVorhanden( object sender, EventArgs args )
        {
            // The reason is stored as the localised text, not as the text id.
            m_strGrund = LNG.DE( CWKLNG.WKT_(86928) );
            OnOk( sender, args );
        }

        /***************************************************************************
		// OnBarcodeNichtLesbar()
		//
		// Aufruf beim Drücken des Grundkomments
		****************************************************************************/
		[BCMethod( )] 
        private void OnBarcodeNichtLesbar(object sender, EventArgs args)
        {
            m_strGrund = LNG.DE(CWKLNG.WKT_(86929));

            OnOk(sender, args);
        }
        /***************************************************************************
		// OnAndererGrund()
		//
		// Aufruf beim Drücken Andere Gründe
		****************************************************************************/
		[BCMethod( )]
        private void OnAndererGrund(object sender, EventArgs args)
        {
            // The prompt is the "other reason" text followed by a colon.
            string strLabel = LNG.DE(CWKLNG.WKT_(77505)) + CWKLNG.NOWKT(":");
           

            // Opens a text entry page with empty initial text. Cancel returns from it to this page
            // and leaves m_strGrund unchanged. OK copies the typed text and completes this page
            // through OnOk.
            CTextEingabe.ShowDialog(m_GrafikAdapter, this, strLabel, "", 10).DoModalNotBlocking((s, r) =>
                    {
                        if (r.Status == WkModalDlgResult.CANCEL)
                        {
                            // Passing true asks for this page to be refreshed on return.
                            s.ReturnToParent(true);
                            return;
                        }
                        CTextEingabe txtEingabe = (CTextEingabe)s;
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            m_strGrund = txtEingabe.m_strText;
                            OnOk(sender, args);
                        }
                    });
        }
        /// <summary>
        /// Behandlung des Drückens des Abbrechen-Knopfes
        /// </summary>
        [BCIgnore]
        public override void OnCancel(Object sender, EventArgs args)
        {
            // With no stored callback nobody receives the result, so the page shows an error
            // naming its type and returns to its parent itself.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            // Disposed in both branches, so the page cannot be reused after a cancel.
            Dispose();
        }
        /// <summary>
        /// The explicit interface member forwards to the base class, so a callback holding the page
        /// only as IWkModalDlg can still return to the parent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
        /// <summary>	
        /// Behandlung des Drückens des OK-Knopfes
        /// </summary>
        [BCMethod]
        public void OnOk(Object sender, EventArgs e)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }
    }

    // *******************************************************************************************************
    /// <summary>		
    /// Bildschirmseite für die Eingabe von LotNr und Prod-Datum
    /// </summary>
    // ******************************************************************************************************* 
    public class CEingabeLotNr : ObdemexBasePage, IWkModalDlg
    {
        /// <summary>
        /// Customer numbers longer than this get the extra fields, e.g. "1234" shows two fields and
        /// "12345" shows four. InitializePage and CheckDaten use the same test, so validation reads
        /// only fields that were created.
        /// </summary>
        public static readonly int MIN_LAENGE_KDNR = 4;

        private IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// Filled by InitializeData from the current tour position; decides the page layout.
        /// </summary>
        private string          m_strKdNr = "";
        public String           m_strLotNr = "";
        public String           m_strLiefernNr = "";
        /// <summary>
        /// Both dates start at construction time, so an unchanged date is in the past when checked
        /// and passes CheckDatum.
        /// </summary>
        public COleDateTime     m_odtProdDatum = COleDateTime.Current();
        public COleDateTime     m_odtVerladeDatum = COleDateTime.Current();
        private IWkScannerHandler m_ScannerHandler = MobileMain.GetOsAdapter().GetScannerHandler();

        public CEingabeLotNr( IWkGrafik grafikAdapter, IWkBasicDialog parent )
            : base( (int)VISU_KONSTANTEN.BC_TEILELIEFERNUMMER_EINGABE, grafikAdapter, parent, true )
        {
            // InitializeData must run first because InitializePage reads m_strKdNr to choose the
            // layout.
            InitializeData();
            InitializePage();
        }
        public static CEingabeLotNr ShowDialog( IWkGrafik grafikAdapter, IWkBasicDialog parent )
        {
            return new CEingabeLotNr( grafikAdapter, parent );
        }
        public PageBase.WkBasicDialog DoModalNotBlocking( IWkModalDlgEventHandler weiter )
        {
            m_ModalEvent = weiter;
            return this;
        }
        /***************************************************************************
        // Initialisieren der Daten für die Page
        ****************************************************************************/
        private void InitializeData()
        {
            String strDummy;
            TourenUtils.GetKundenNummerUndArt( CBcSetup.Instance.m_strTourPosID, out m_strKdNr, out strDummy );
        }
        /// <summary>
        /// Lot number IDC_EDIT_TDN and production date IDC_PROD_DATUM; for long customer numbers
        /// also delivery note IDC_EDIT_LIEF_NR and loading date IDC_VELRADE_DATUM (see CheckDaten).
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel( string.Empty );

            // The top button is the only way to reach OnOk and its validation.
            AddTopButton( LNG.DE( CWKLNG.WKT_(282) ), new WkEventHandler( OnOk ), true );
            SetHeader();

            AddFiller( AutoID, BelowPreviousElement, 1 );
            // The lot number box takes focus first because it is the first value CheckDaten
            // checks.
            AddEditBox( CWKLNG.NOWKT( "IDC_EDIT_TDN" ), BelowPreviousElement, EditTextProps( 1 ), m_strLotNr, NullWkEventHandler ).DoFocus();

            AddLabel( AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE( CWKLNG.WKT_(83338) ) + CWKLNG.COLONBL, NullWkEventHandler );
            // The date is a label, not an edit box: tapping it opens a date page, and the text is
            // shown as dd.MM.yyyy.
            AddLabel( CWKLNG.NOWKT( "IDC_PROD_DATUM" ), BelowPreviousElement, EditTextProps( 1 ), m_odtProdDatum.ToString( CWKLNG.NOWKT( "dd.MM.yyyy" ) ), new WkEventHandler( OnEingabeProdDatum ) );

            if ( m_strKdNr.Length > MIN_LAENGE_KDNR )
            {
                AddLine( AutoID, BelowPreviousElement, NullWkEventHandler );
                AddEditBox( CWKLNG.NOWKT( "IDC_EDIT_LIEF_NR" ), BelowPreviousElement, EditTextProps( 1 ), m_strLiefernNr, NullWkEventHandler );
                AddLabel( AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE( CWKLNG.WKT_(83339) ) + CWKLNG.COLONBL, NullWkEventHandler );
                AddLabel( CWKLNG.NOWKT( "IDC_VELRADE_DATUM" ), BelowPreviousElement, EditTextProps( 1 ), m_odtVerladeDatum.ToString( CWKLNG.NOWKT( "dd.MM.yyyy" ) ), new WkEventHandler( OnEingabeVerladeDatum ) );
            }

            ResumePageLayout( RootElement );
        }
        /***************************************************************************
        // EingabeProdDatum()
        //
        // Bei Klick aufs Datum
        ****************************************************************************/
        [BCMethod()]
        protected void OnEingabeProdDatum( object sender, EventArgs args )
        {
            string strTitel = CWKLNG.WKT_(83338);
            // The date page starts at the current production date. Cancel returns and keeps the
            // old date; OK stores the new date, rewrites the label and returns.
            CDatumEingabe.ShowDialog( m_GrafikAdapter, this, strTitel, m_odtProdDatum ).DoModalNotBlocking(
                (s, r) =>
                {
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(false);
                        return;
                    }
                    CDatumEingabe dlg = (CDatumEingabe)s;
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        m_odtProdDatum = dlg.m_odtDatum;
                        // The label was created with the old text, so it must be updated
                        // explicitly after the field changes.
                        m_GrafikAdapter.UpdateText( GetElement( CWKLNG.NOWKT( "IDC_PROD_DATUM" ) ), m_odtProdDatum.ToString( CWKLNG.NOWKT( "dd.MM.yyyy" ) ) );
                        s.ReturnToParent(false);
                    }
                });
        }
        /***************************************************************************
        // EingabeVerladeDatum()
        //
        // Bei Klick auf Datum
        ****************************************************************************/
        [BCMethod()]
        protected void OnEingabeVerladeDatum( object sender, EventArgs args )
        {
            string strTitel = CWKLNG.WKT_(83339);
            // Same flow as for the production date, applied to the loading date and its label.
            CDatumEingabe.ShowDialog( m_GrafikAdapter, this, strTitel, m_odtVerladeDatum ).DoModalNotBlocking(
                (s, r) =>
                {
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(false);
                        return;
                    }
                    CDatumEingabe dlg = (CDatumEingabe)s;
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        m_odtVerladeDatum = dlg.m_odtDatum;
                        m_GrafikAdapter.UpdateText( GetElement( CWKLNG.NOWKT( "IDC_VELRADE_DATUM" ) ), m_odtVerladeDatum.ToString( CWKLNG.NOWKT( "dd.MM.yyyy" ) ) );
                        s.ReturnToParent(false);
                    }
                });
        }
        /// <summary>
        /// Behandlung des Drückens des Abbrechen-Knopfes
        /// </summary>
        [BCIgnore]
        public override void OnCancel( Object sender, EventArgs args )
        {
            if ( m_ModalEvent == null )
            {
                ShowError( LNG.DE( CWKLNG.WKT_(74182), this.GetType().Name ) );
                ReturnToParent( false );
            }
            else
            {
                m_ModalEvent( this, WkModalDlgResult.Cancel );
            }
            Dispose(); 
        }
        /// <summary>	
        /// Behandlung des Drückens des Weiterknopfes
        /// </summary>
        [BCMethod]
        private void OnOk( Object sender, EventArgs args )
        {
            // The soft keyboard is hidden before validation, so it is hidden even when the page
            // stays open.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // On failure CheckDaten has already shown the error, so the page simply stays open.
            if ( !CheckDaten() )
            {
                return;
            }

            if ( m_ModalEvent == null )
            {
                ShowError( LNG.DE( CWKLNG.WKT_(74182), this.GetType().Name ) );
                ReturnToParent( false );
            }
            else
            {
                m_ModalEvent( this, WkModalDlgResult.Ok );
            }
            Dispose(); 
        }

        /// <summary>	
        /// Prüfen der eingegebenen Daten (Plausibilität)
        /// </summary>
        private bool CheckDaten()
        {
            // The field is not bound to the edit box, so the text is read back here. After
            // trimming, whitespace-only input counts as empty.
            m_strLotNr = ((IWkHasText)(GetElement(CWKLNG.NOWKT("IDC_EDIT_TDN")))).Text;
            m_strLotNr = m_strLotNr.Trim();
            if ( String.IsNullOrEmpty(m_strLotNr) )
            {
                ShowError( LNG.DE( CWKLNG.WKT_(77893 )));
                GetElement(CWKLNG.NOWKT("IDC_EDIT_TDN")).DoFocus(0);
                return false;
            }
            // Checks run in order and stop at the first failure, so only one error message appears
            // per press.
            if (!CheckDatum(m_odtProdDatum))
            {
                return false;
            }

            if ( m_strKdNr.Length > MIN_LAENGE_KDNR )
            {
                // This edit box exists only when the same length test held in InitializePage.
                m_strLiefernNr = ((IWkHasText)(GetElement(CWKLNG.NOWKT("IDC_EDIT_LIEF_NR")))).Text;
                m_strLiefernNr = m_strLiefernNr.Trim();
                if (String.IsNullOrEmpty(m_strLiefernNr))
                {
                    ShowError(LNG.DE(CWKLNG.WKT_(77982)));
                    GetElement(CWKLNG.NOWKT("IDC_EDIT_LIEF_NR")).DoFocus(0);
                    return false;
                }
                if (!CheckDatum(m_odtVerladeDatum))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>	
        /// Prüfen eines Datum
        /// </summary>
        private bool CheckDatum(COleDateTime odtDatum)
        {
            // A date fails if it does not pass IsValid with WkUtil.DATETIME_2002 or if it lies
            // after now; for example, a date one day ahead gives TotalDays of about -1 and is
            // rejected with error 6130.
            TimeSpan tsSpanne = new TimeSpan();
            bool bValid = true;
            COleDateTime odtCurrDate = COleDateTime.Current();

            if (COleDateTime.IsValid(odtDatum, WkUtil.DATETIME_2002))
            {
                tsSpanne = odtCurrDate.GetDateTime() - odtDatum.GetDateTime();
                if (tsSpanne.TotalDays < 0)
                {
                    bValid = false;
                }
            }
            else
            {
                bValid = false;
            }

            if (!bValid)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(6130)));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Forwards to the base class in the same way as in CVKSTKommentar.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
   }


} // namespace
