/*
 * Shows a modal summary page listing each loading article with the orders under it and their
 * planned quantities, and reports OK or Cancel to a result handler. The constructor stores the
 * caller's list, builds three text styles and then lays out the page. The caller registers the
 * handler through DoModalNotBlocking. If no handler is registered when the page is closed, an
 * error is shown and control returns to the parent instead. After OK or Cancel has been handled,
 * the page disposes itself.
 */
using System.Collections.Generic;

using JalreRio;
using Interfaces;
using WkBase;


namespace   BusinessLogik
{

//	===============================================================================
//
//	Das Dialogfenster zeigt alle Artikel

//	===============================================================================
public partial class CBrennTreibstoffeLadenZusammenfassung : PrabordBasePage, IWkModalDlg
{
	// Anzeige an der ausgewaehlten Total
	WkElementProperties m_eleTextBOLD;
	/// <summary>
	/// The green and blue styles share font, size and bold weight and differ only in colour and
	/// colour key, so order rows are told apart by colour alone.
	/// </summary>
	WkElementProperties m_eleTextGREEN;
	WkElementProperties m_eleTextBLUE;

	/// <summary>
	/// Only the reference is stored. The layout loop walks this list, so it must not be null when
	/// the constructor runs.
	/// </summary>
	List<LADEN_ARTIKEL> m_aListLadenArtikel_Zusammenfassung = null;

	/// <summary>
	/// Stays null until DoModalNotBlocking is called. OnOk and OnCancel both test it before
	/// reporting a result.
	/// </summary>
	IWkModalDlgEventHandler m_ModalEvent;


	//-------------------------------------------------------------------------------CBrennTreibstoffeLadenZusammenfassung
	// Konstruktor
	//-------------------------------------------------------------------------------
	public CBrennTreibstoffeLadenZusammenfassung ( IWkGrafik grafikAdapter, IWkBasicDialog parent, List<LADEN_ARTIKEL> aListLaden )
		: base( 724, grafikAdapter, parent, true )
	{
		m_aListLadenArtikel_Zusammenfassung = aListLaden;

		// Must run before InitializePage, because the layout passes these styles to every label;
		// built in the other order, the labels would get null styles.
		InitializeData();

		InitializePage();
	}

	//-------------------------------------------------------------------------------DoModalNotBlocking IWk.BasicDialog
	/// <summary>
	/// Merkt sich den Handler fuer das Ergebnis des modalen Dialogs
	/// und gibt diesen Dialog zurueck.
	/// </summary>
	public PageBase.WkBasicDialog DoModalNotBlocking ( IWkModalDlgEventHandler weiter )
	{
		// Replaces any earlier handler. Returning this lets the caller chain the call onto
		// ShowDialog.
		m_ModalEvent = weiter;

		return this;
	}

	//-------------------------------------------------------------------------------InitializeData
	// Initialisierung der Schriftdarstellungen
	//-------------------------------------------------------------------------------
	void InitializeData()
	{
		m_eleTextBOLD = WkElementProperties.CreateSize( 1 );
		m_eleTextBOLD.SetTextSize( WkEnvironment.Instance.PreferredTextSizeHuge );
		m_eleTextBOLD.SetFontStyle( "Bold".NOWKT() );

		m_eleTextGREEN = WkElementProperties.CreateSize( 0.3 );
		m_eleTextGREEN.SetFontFamily( "Courier New" );
		m_eleTextGREEN.SetTextColor( m_GrafikAdapter.GetColor( m_GrafikAdapter.WkColor.DarkGreen ) );
		m_eleTextGREEN.SetTextColorKey( m_GrafikAdapter.WkResources.Tetra4GreenColorKey );
		m_eleTextGREEN.SetTextSize( WkEnvironment.Instance.PreferredTextSizeHuge );
		m_eleTextGREEN.SetFontStyle( "Bold".NOWKT() );

		m_eleTextBLUE = WkElementProperties.CreateSize( 0.3 );
		m_eleTextBLUE.SetFontFamily( "Courier New" );
		m_eleTextBLUE.SetTextColor( m_GrafikAdapter.GetColor( m_GrafikAdapter.WkColor.DarkBlue ) );
		m_eleTextBLUE.SetTextColorKey( m_GrafikAdapter.WkResources.Tetra4BlueColorKey );
		m_eleTextBLUE.SetTextSize( WkEnvironment.Instance.PreferredTextSizeHuge );
		m_eleTextBLUE.SetFontStyle( "Bold".NOWKT() );
	}

	//-------------------------------------------------------------------------------InitializePage
	// OK on top, below it the articles with their deliveries
	//-------------------------------------------------------------------------------
	public override void InitializePage()
	{
		EnableBackButtonWithoutMessage();
		SetDefaultOrientationMode();

		SetTitel( string.Empty );

		// The top button is wired to OnOk, which reports Ok and then disposes the page.
		AddTopButton( LNG.DE( CWKLNG.WKT_( 282 ) ), new WkEventHandler( OnOk ), true ); // Ok
		SetHeader();

		// Empty label whose right edge is the quantity column that InitializePage_Absaugung
		// aligns every row to.
		AddLabel( "SPALTE2".NOWKT(), BelowPreviousElement, WkElementProperties.CreateSize( 0.6 ), "", NullWkEventHandler );

		InitializePage_Absaugung();
	}

	//-------------------------------------------------------------------------------InitializePage_Absaugung
	// Darstellung der Absaugungen
	//-------------------------------------------------------------------------------
	public void InitializePage_Absaugung()
	{
		// Vorhandene Laden aus der aufrufenden Seite uebernehmen
		foreach( LADEN_ARTIKEL laden in m_aListLadenArtikel_Zusammenfassung )
		{
			// Artikeldaten
			AddFiller( AutoID, BelowPreviousElement, 2 );

			// The name shown is the result of StammdatenUebersetzung, which receives the article
			// number and the stored name. The header then reads, for example, "4711 | name".
			string strArtikelName = StammdatenUebersetzung( 100, laden.strArtikelNr, laden.strArtikelName );

			// Unlike the row labels, the header uses the article's own strControlID as its element
			// ID.
			AddLabel( laden.strControlID,
					  LocateSameAsPreviousElement,
					  m_eleTextBOLD,
					  laden.strArtikelNr + " | " + strArtikelName,
					  NullWkEventHandler );

			// Each order adds one row: the order number as a new line, then its quantity on the
			// same line in the SPALTE2 column. An article with no orders shows only its header.
			foreach( LADEN_AUFTRAG lieferung in laden.aListLadenAuftraege )
			{
				// Alle Darstellungen auf der folgenden Zeile gruener Schrift
				WkElementProperties ele = m_eleTextGREEN;

				// Blaue Schrift bei Absauglieferungen
				if( !lieferung.bDalrelio )
				{
					// Orders with bDalrelio set stay green, and all others are drawn in blue.
					ele = m_eleTextBLUE;
				}

				// order number of this delivery
				AddLabel( AutoID,
						  BelowPreviousElement,
						  ele,
						  lieferung.strAuftragNr,
						  NullWkEventHandler );

				// Soll-Menge aus der Planung einblenden
				string strMengeNormalisiert = CBrennTreibstoffeLaden.FormatiereWertRechtsbuendig( lieferung.dMengeSoll );

				// Placed at the height of the order-number label and moved right of SPALTE2, so
				// quantities line up in one column. The text is the formatted quantity, the BL
				// separator and the unit.
				AddLabel( AutoID,
						  LocateSameAsPreviousElement + Place_at( Locate.RightOf, "SPALTE2".NOWKT() ),
						  ele,
						  strMengeNormalisiert + CWKLNG.BL + lieferung.strEinheit,
						  NullWkEventHandler );
			}
		}

		((PageBase.WkBasicDialog)this).ResumePageLayout( RootElement );
	}

	//-------------------------------------------------------------------------------OnOk
	// Modalfenster: OK gedrueckt
	//-------------------------------------------------------------------------------
	void OnOk( object sender, System.EventArgs args )
	{
		// Only OK hides the soft keyboard; OnCancel skips this step.
		m_GrafikAdapter.GetKbdManager().HideSoftKbd();

		// Without a handler, no result can be delivered, so the page reports the problem and
		// returns to its parent without refreshing it.
		if( m_ModalEvent == null )
		{
			ShowError( "{0}: ModalEvent kann nicht ausgewertet werden?!".LNGX( GetType().Name ) );
			ReturnToParent( false );
		}
		else
		{
			m_ModalEvent( this, WkModalDlgResult.Ok );
		}

		// Runs in both branches, after the handler has returned.
		Dispose();
	}

	//-------------------------------------------------------------------------------OnCancel
	// Modalfenster: Eingabe beenden, Zurueck
	//-------------------------------------------------------------------------------
	public override void OnCancel( object sender, System.EventArgs args )
	{
		if( m_ModalEvent == null )
		{
			ShowError( "{0}: ModalEvent kann nicht ausgewertet werden?!".LNGX( GetType().Name ) );
			ReturnToParent( false );
		}
		else
		{
			m_ModalEvent( this, WkModalDlgResult.Cancel );
		}

		Dispose();
	}

	/// <summary>
	/// The explicit interface member forwards to the base page, so callers holding only IWkModalDlg
	/// can close it.
	/// </summary>
	bool IWkModalDlg.ReturnToParent ( bool refreshDialog )
	{
		return base.ReturnToParent( refreshDialog );
	}

	//-------------------------------------------------------------------------------ShowDialog
	// Erzeugt den modalen Dialog
	//-------------------------------------------------------------------------------
	public static CBrennTreibstoffeLadenZusammenfassung ShowDialog ( IWkGrafik grafikAdapter, IWkBasicDialog parent, List<LADEN_ARTIKEL> aListLaden )
	{
		// Only constructs the page, which is already laid out at that point. A result handler
		// still has to be set through DoModalNotBlocking.
		return new CBrennTreibstoffeLadenZusammenfassung( grafikAdapter, parent, aListLaden );
	}
}

}
