
namespace BusinessLogik
{
public class LIEFERN_AUFTRAG
{
	// Enum fuer den Statusverlauf der Lieferung
	public enum StatusLieferung { eInBearbeitung, eAbladenBeendet, eKeineLieferungMoeglich };
	/// <summary>
	/// Every new order starts in processing, and a reset returns it to that state.
	/// </summary>
	public StatusLieferung	eStatusLieferung	= StatusLieferung.eInBearbeitung;
	// VE - Buttons der Spezialartikel
	public string	strControlID		= "";
	/// <summary>
	/// Planning and identity data in this block are not touched by EingabeZuruecksetzen.
	/// </summary>
	public bool		bPlanVersorgt		= false;
	public string	strAuftragNr		= "";
	public bool		bAbsaugungLiefern	= false;
	public int		iAufwandMinuten		= 0;

	// Enum fuer ein kurzes / ein langes Schlauchpaket
	public enum SchlauchLaenge { eNormal, eGT50, eGT70 }

	public string	strPosIDLaden		= "";
	public string	strPosIDEntladen	= "";

	public string	strArtikelNr		= "";
	public string	strArtikelName		= "";

	// Spuelung
	public bool		bSpuelungErweitert		= false;
	public string	strSpuelungArtikelNr	= "";
	public string	strSpuelungArtikelName	= "";

	/// <summary>
	/// Litres are the default unit when planning gives none.
	/// </summary>
	public string	strEinheit		= "L";
	/// <summary>
	/// A factor of 1 leaves a quantity unchanged when no conversion is set.
	/// </summary>
	public double	dFktKG2CBM		= 1;
	public double	dFktKG2LTR		= 1;
	public double	dMengeSoll		= 0;				// Soll-Wert aus der Planung (Zeile)
	public string	strFuelloption	= "";

	// Bei Tanklieferungen bestimmt der Tankinhalt, wieviel geliefert werden soll
	public double			dTankkapazitaet		= 0;
	public bool				bPlastikTank		= false;
	public SchlauchLaenge	eSchlauchLaenge		= SchlauchLaenge.eNormal;

	// MengenTipp wird beim Entlagen korrigiert. Enthaelt am Ende den real gelieferten Wert.
	public double	dLiefermenge_A	= 0;				// Ist-Angabe vom LKW-Fahrer (alt)
	public double	dLiefermenge_M	= 0;				// Mengeneingabe vor Nachlieferung (alt)
	public double	dSpuelmenge_A	= 0;				// Ist-Angabe vom LKW-Fahrer (alt)
	public double	dSpuelmenge_M	= 0;				// Mengeneingabe vor Nachlieferung (alt)

	public double	dSpuelmengeIst	= 0;

	/// <summary>
	/// The default status comes from the setup at construction time, and a reset reads it again.
	/// </summary>
	public int	iVEStatusID		= CBcSetup.Instance.m_nVEStatEntladenDefault;	// Entladestatus (NULL-nicht entladen, 2=vollstaendig, 5=zu wenig)

	public double	dLiefermengeIst	= 0;					// enth. die geladene Ist-Menge (unabhaengig ob Nachlieferung konfiguriert oder nicht)

	public double	dTankfuellstandDavor = 0;				// vom Zapfpunkt mitgeliefert
	public double	dMengeNachlieferung = 0;
	public bool		bTankVoll = false;

	/// <summary>
	/// These stay null until EingabeZuruecksetzen sets them to empty strings.
	/// </summary>
	public string strZaehlernummer;
	public string strModellNrLieferung;
	public string strModellNrSpuelung;

	//--------------------------------------------------
	// Konstruktor
	//--------------------------------------------------
	public LIEFERN_AUFTRAG()
	{
	}

	//--------------------------------------------------
	// Eingabe zuruecksetzen
	//--------------------------------------------------
	public void EingabeZuruecksetzen()
	{
		// Only driver entries and measured values are cleared here, while order number, article,
		// planned quantity and unit keep their values.
		eStatusLieferung 		= StatusLieferung.eInBearbeitung;

		dTankkapazitaet			= 0;
		bPlastikTank			= false;

		strSpuelungArtikelNr	= "";
		strSpuelungArtikelName	= "";
		bSpuelungErweitert		= false;

		dLiefermenge_A			= 0;
		dLiefermenge_M			= 0;
		dSpuelmenge_A			= 0;
		dSpuelmenge_M			= 0;
		dSpuelmengeIst			= 0;
		iVEStatusID				= CBcSetup.Instance.m_nVEStatEntladenDefault;
		dLiefermengeIst			= 0;

		dTankfuellstandDavor	= 0;
		dMengeNachlieferung		= 0.0;
		// After a reset the tank counts as full.
		bTankVoll				= true;

		eSchlauchLaenge			= SchlauchLaenge.eNormal;

		iAufwandMinuten			= 0;

		strZaehlernummer		= "";
		strModellNrLieferung	= "";
		strModellNrSpuelung		= "";
	}
}

}
