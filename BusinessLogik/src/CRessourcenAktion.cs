/*
 * Records at one tour position what happens to the truck, the trailer and two swap bodies (pickup,
 * drop or swap), their seals, and the driver and co-driver. Three TourRessourcenHandler objects
 * hold the planned state, the actual state from the setup and the working entry, while the
 * per-slot done flags sit on CBcSetup.Instance. InitializeData derives visibility, swap, foreign
 * and seal state, InitializePage draws the rows, and taps or scans change the entry and rebuild
 * the page through RefreshDialog. OK checks the combination, may ask for the mileage, books the
 * changes into a static per-position history and the setup, sends the records and closes.
 */
using System;
using System.Collections.Generic;
using Interfaces;
using CommonUtilities;
using DialogUtilities;
using PageBase;
using WkBase;
using JalreRio;

namespace BusinessLogik
{
	/// <summary>
	/// A caller opens the page with ShowDialog, registers its handler with DoModalNotBlocking, and
	/// gets Ok from DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe or Cancel from OnCancel.
	/// Every close path first checks for a registered handler. Without one it shows an error and
	/// returns to the parent itself, so the page is still closed even when nobody listens.
	/// </summary>
	public class CRessourcenAktion : PrabordBasePage, IWkModalDlg
	{
		////////////////////////////////////////////////////////
		// statics
		//
		#region Statics

		public static readonly string KEINE_VORGABE = "KEINE_VORGABE".NOWKT();
		/// <summary>
		/// This list is shared by all instances and survives RefreshDialog. It is emptied only by
		/// ClearStaticMembers.
		/// </summary>
		protected static List<RESSOURCE_DATEN> aRessourceAktionenTourPos = new List<RESSOURCE_DATEN>();

		/// <summary>
		/// Passed as the argument of the handlers' plate and name getters when the choosers and the
		/// planned labels are built. The same value is used for the chooser text and for the
		/// planned part of the change dialog's label.
		/// </summary>
		private static readonly string Empty = ("-----").NOWKT();

		/// <summary>
		/// These icon keys also serve as action codes. GetRessourceAktionICO returns one of them,
		/// and OnAuswahlRessourceAktion, OnScan and the DoAktion methods compare the returned
		/// string against them to choose between pickup, swap and drop.
		/// </summary>
		private static readonly string Aufnehmen = PrabordIcons.IDI_RESUP;
		private static readonly string Tauschen = PrabordIcons.IDI_RESCHANGE;
		private static readonly string Abstellen = PrabordIcons.IDI_RESDOWN;

		/// <summary>
		/// GruenerHaken is what a done slot returns, and it opens the reset question in
		/// OnAuswahlRessourceAktion. KeineAktion means nothing can be chosen:
		/// OnAuswahlRessourceAktion returns at once, and the chooser handlers turn it into the
		/// change-the-tour question instead.
		/// </summary>
		private static readonly string GruenerHaken = PrabordIcons.IDI_OK;
		private static readonly string KeineAktion = PrabordIcons.IDI_LEER;

		/// <summary>
		/// RFID and OCR are both shown as scan icons, depending on m_bOCR_Available. OnScan also
		/// uses them as scan-mode values in strScanArt: RFID runs the slot's action at once, while
		/// OCR starts recognition and waits for the result.
		/// </summary>
		private static readonly string RFID = PrabordIcons.IDI_RFID_DARK;
		private static readonly string OCR = PrabordIcons.IDI_OCR;
		private static readonly string EDIT = PrabordIcons.IDI_CHANGE;

		/// <summary>
		/// The seal icon of a row shows the closed lock when the seal number kept for that slot is
		/// non-empty. Otherwise it shows the open lock. The icon is chosen only when the page is
		/// built, so a new seal shows after the next rebuild.
		/// </summary>
		private static readonly string PlombeGeschlossen = PrabordIcons.IDI_LOCK_CLOSED;
		private static readonly string PlombeOffen = PrabordIcons.IDI_LOCK_OPEN;

		#endregion

		////////////////////////////////////////////////////////
		// instance fields
		//
		#region Fields

		private bool m_bOCR_Available;
		/// <summary>
		/// Unplanned mode. It is set when no planned handler is passed, by the menu item through
		/// OnUngeplanteAktionen, or when CheckKonstellation returns a negative value in OnOk. It
		/// skips the planned done checks and visibility rules and changes how actions are offered.
		/// RefreshDialog hands it on to the new instance.
		/// </summary>
		protected bool m_bUngeplanteRessourcenActionen;
		/// <summary>
		/// Computed at the end of InitializeData. When true, InitializePage adds the button that
		/// finishes the task, and only then does OnOk book anything. If OK is pressed while it is
		/// false, OnOk does nothing beyond the constellation check.
		/// </summary>
		protected bool m_bDoneAll;
		/// <summary>
		/// Main leg flag, recomputed in every InitializeData. It changes the seal rules: which
		/// slots need a seal, and whether a missing seal blocks m_bDoneAll.
		/// </summary>
		protected bool m_bTourHauptlauf;
		/// <summary>
		/// Actual state, loaded from the setup by ShowDialog or passed in by RefreshDialog. The
		/// drop records and the change checks in VerarbeiteRessourcen compare the entry against it.
		/// </summary>
		protected TourRessourcenHandler m_RessourcenIst;
		/// <summary>
		/// Planned state. It is replaced by an empty handler when null. Some handlers change its
		/// swap body plan and planned-action flags while the page is open, and RefreshDialog passes
		/// the same object on, so these changes survive a rebuild.
		/// </summary>
		protected TourRessourcenHandler m_RessourcenSoll;
		/// <summary>
		/// Working entry that taps and scans change. It starts as a copy of the actual state.
		/// RefreshDialog passes the same object to the new instance, so input survives every
		/// rebuild until OK or cancel.
		/// </summary>
		protected TourRessourcenHandler m_RessourcenEingabe;
		/// <summary>
		/// Parking places chosen in CFahrzeugAbstellen, one per slot. VerarbeiteRessourcen writes
		/// them into the drop records. The constructor does not take them, so RefreshDialog copies
		/// them by hand.
		/// </summary>
		protected string m_strFahrzeugStellplatz;
		protected string m_strTrailerStellplatz;
		protected string m_strWABFahrzeugStellplatz;
		protected string m_strWABTrailerStellplatz;
		/// <summary>
		/// Tour and position of this page. The position selects the cached history, the encounter
		/// lookup, the depot flags and the shipping unit query. Done checks, SetRessourceAktion and
		/// the driver setup read the setup's tour ID instead.
		/// </summary>
		protected string m_strTourID;
		protected string m_strTourPosID;
		/// <summary>
		/// Read-only mode. It adds no top buttons, no position menu items and no scan listener, and
		/// most handlers return at their first line when it is set.
		/// </summary>
		protected bool m_bShowOnly;

		/// <summary>
		/// Seal numbers shown per slot. InitializeData takes them from the entry. They decide the
		/// seal icon and, with the static seal states, whether a missing seal keeps m_bDoneAll
		/// false.
		/// </summary>
		private string m_strPlombeFahrzeug = "";
		private string m_strPlombeTrailer = "";
		private string m_strPlombeWABFahrzeug = "";
		private string m_strPlombeWABTrailer = "";
		/// <summary>
		/// Visibility per slot, computed in InitializeData. A hidden slot gets no row.
		/// VerarbeiteScanResult ignores truck and trailer scans for hidden slots, and
		/// CheckKonstellation turns combinations that involve a hidden slot into -1.
		/// </summary>
		private bool m_bVisibleFahrzeug;
		private bool m_bVisibleTrailer;
		private bool m_bVisibleWAB1;
		private bool m_bVisibleWAB2;
		/// <summary>
		/// These statics keep the first planned swap body values seen during a stop. Later
		/// instances restore the planned value from them after a rack vehicle is selected or an
		/// action is reset.
		/// </summary>
		private static string strRessourcenSollWABFahrzeugInitial = "";
		private static string strRessourcenSollWABTrailerInitial = "";
		/// <summary>
		/// Seal state per slot: 0 means no seal is required, 1 means a seal is required but not yet
		/// entered, and 2 means a seal has been entered. These values are static so they survive
		/// the rebuild done by RefreshDialog.
		/// </summary>
		private static int iPlombeFahrzeugScan = 0;
		private static int iPlombeTrailerScan = 0;
		private static int iPlombeWABFahrzeugScan = 0;
		private static int iPlombeWABTrailerScan = 0;
		/// <summary>
		/// Swap flags, set in InitializeData from the slot codes that IstBegegnungsposition
		/// returns. While a swap flag is set, the slot stays open until its
		/// m_bDoneAktion...Getauscht flag on the setup is also set. Confirming an action then sets
		/// both flags.
		/// </summary>
		private bool m_bTauschFahrzeug;
		private bool m_bTauschTrailer;
		private bool m_bTauschWABFahrzeug;
		private bool m_bTauschWABTrailer;
		/// <summary>
		/// Foreign flags per slot, set in InitializeData from the planned IDs. They choose the
		/// capture dialog over the selection list, the Tauschen icon for equal IDs, and iEigenFremd
		/// 1 in SetRessourceAktion. A foreign swap also triggers the mileage step on OK.
		/// </summary>
		private bool m_bFahrzeugFremd;
		private bool m_bTrailerFremd;
		private bool m_bWAB1Fremd;
		private bool m_bWAB2Fremd;
		/// <summary>
		/// Stays true because nothing in this class changes it. The swap body pickup therefore
		/// opens the selection list even for a foreign swap body, and the CRessourceErfassen branch
		/// of DoAktionWABFahrzeug and DoAktionWABTrailer is not reached.
		/// </summary>
		private bool m_bIgnoreFremdWAB = true;
		/// <summary>
		/// Second-generation swap mode. This private field is not changed in this class, so every
		/// branch on it takes the first path. In that path, seals come only from the entry, only a
		/// pickup opens selection, and a done slot can be redone while its entry differs from the
		/// plan.
		/// </summary>
		private bool m_bRessourcenWechsel2 = true;
		/// <summary>
		/// Position and tour context, computed in InitializeData. The start depot changes the
		/// mileage values written. The destination depot keeps loaded slots visible and blocks
		/// action changes. Tour completion (setup status 3) blocks cancel and requires all four
		/// slots done.
		/// </summary>
		private bool m_bStartLager;
		private bool m_bZielLager;
		private bool m_bTourAbschluss;

		#endregion

		////////////////////////////////////////////////////////
		// delegates
		//
		#region Delegates

		protected IWkModalDlgEventHandler m_ModalEvent;
		#endregion

		////////////////////////////////////////////////////////
		// properties
		//
		#region Properties

		protected bool KontextAufgaben
		{
			// True when the parent page is the task list CAufgaben. It adds the menu item that
			// shows all tabs, changes the reset question, and lets unplanned actions show their
			// action icon and enter the history list in SetRessourceAktion.
			get { return m_Parent is CAufgaben; }
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////
		// Static methods
		//
		#region Static Methods

		public static CRessourcenAktion ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strTourID, string strTourPosID, TourRessourcenHandler ressourcenSoll)
		{
			// The actual state is loaded from the setup. The planned state is passed through and
			// may be null, which switches the page to unplanned mode.
			var ressourcenIst = new TourRessourcenHandler( );
			ressourcenIst.LoadIstFromSetUp( );
			// The entry is passed as null, so InitializeData starts the entry as a copy of the
			// actual state. Unplanned mode starts as false here and is switched on by the
			// constructor only when no planned handler is given.
			return new CRessourcenAktion(grafikAdapter, parent, showOnly, strTourID, strTourPosID, ressourcenIst, ressourcenSoll, null, false);
		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a quoted SQL literal. Null passes
		/// through as null.
		/// </summary>
		private static string EscapeSql(string strValue)
		{
			// For example, O'Neil becomes O''Neil. The escaped value goes into the
			// string-formatted SQL statements of this class between single quotes.
			return strValue == null ? null : strValue.Replace("'", "''");
		}
		#endregion

		private void ScanTest(object sender, EventArgs args)
		{
			string str;

			str = "0001034744".NOWKT();

			str = "0001030333".NOWKT();

			str = "0001023427".NOWKT();

			VerarbeiteScanResult(str);
		}

		/// <summary>
		/// Registered by InitializePage through AddScanListener and removed when the task is
		/// finished. OCR results are routed by the control ID that OnScan passed to StartOCR. Every
		/// other result goes as a barcode string to VerarbeiteScanResult.
		/// </summary>
		protected void OnProcessScanning(IWkScanResult scanResult)
		{
			// Scans are ignored in read-only mode and while another page is in front.
			if (m_bShowOnly) return;
			if (scanResult == null || !IamForeground()) return;

			if (scanResult is WkOCRResult)
			{
				WkOCRResult wkOCRResult = (WkOCRResult)scanResult;
				// SenderIDC is the ID that OnScan handed to StartOCR, so it names the slot whose
				// scan icon was tapped. An ID that matches no case is ignored.
				var controlId = wkOCRResult.SenderIDC;
				switch (controlId)
				{
					case "IDC_TRUCK_SCAN_ICO":

						// The slot code passed on (0, 1, 2 or 5) matches the slot. If the OCR text
						// cannot be resolved to an ID, the raw decoded text is stored instead.
						m_RessourcenEingabe.strFahrzeug = TourenUtils.GetFahrzeugID(wkOCRResult.DecodedData, 0);
						if(string.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug))
						{
							m_RessourcenEingabe.strFahrzeug = wkOCRResult.DecodedData;
						}
						// Only the truck result triggers a refresh. The other slots show their new
						// value at the next refresh.
						RefreshDialog();
						return;

					case "IDC_TRAILER_SCAN_ICO":

						m_RessourcenEingabe.strTrailer = TourenUtils.GetFahrzeugID(wkOCRResult.DecodedData, 1);
						if (string.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
						{
							m_RessourcenEingabe.strTrailer = wkOCRResult.DecodedData;
						}
						return;

					case "IDC_WABTRUCK_SCAN_ICO":

						m_RessourcenEingabe.strWABFahrzeug = TourenUtils.GetFahrzeugID(wkOCRResult.DecodedData, 2);
						if (string.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
						{
							m_RessourcenEingabe.strWABFahrzeug = wkOCRResult.DecodedData;
						}
						return;

					case "IDC_WABTRAILER_SCAN_ICO":

						m_RessourcenEingabe.strWABTrailer = TourenUtils.GetFahrzeugID(wkOCRResult.DecodedData, 5);
						if (string.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
						{
							m_RessourcenEingabe.strWABTrailer = wkOCRResult.DecodedData;
						}
						return;
				}
				// unbekannt
				return;
			}

			// RFID, barcode
			string strScanResult = scanResult.Barcode;
			// The barcode is tried against the truck, trailer and swap body tables in turn by
			// VerarbeiteScanResult, which gives an error sound if none of them knows it.
			VerarbeiteScanResult(strScanResult);

		}

		/// <summary>
		/// The order matters: the fields are set first, null handlers are replaced, and the initial
		/// swap body plans are captured before InitializeData computes the flags that
		/// InitializePage then reads to build the rows.
		/// </summary>
		public CRessourcenAktion(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strTourID, string strTourPosID, TourRessourcenHandler ressourcenIst, TourRessourcenHandler ressourcenSoll, TourRessourcenHandler ressourcenEingabe, bool bUngeplanteRessourcenActionen)
			: base(TourPageIndex.RESSOURCEN_AKTION, grafikAdapter, parent, true)
		{
			m_strTourID = strTourID;
			m_strTourPosID = strTourPosID;
			m_bShowOnly = showOnly;
			m_bUngeplanteRessourcenActionen = bUngeplanteRessourcenActionen;

			m_RessourcenIst = ressourcenIst;
			if (m_RessourcenIst == null)
			{
				// A null actual state is replaced by an empty handler, so the later comparisons
				// and copies never see null.
				m_RessourcenIst = new TourRessourcenHandler();
			}
			m_RessourcenSoll = ressourcenSoll;
			if (m_RessourcenSoll == null)
			{
				m_RessourcenSoll = new TourRessourcenHandler();
				// Nur erfassen auf der Tour
				m_bUngeplanteRessourcenActionen = true;
			}

			// The value is only captured while it is still empty. A refreshed instance does not
			// overwrite it with a planned value that was already changed in this dialog.
			if(String.IsNullOrEmpty( strRessourcenSollWABFahrzeugInitial))
			{
				strRessourcenSollWABFahrzeugInitial = m_RessourcenSoll.strWABFahrzeug;
			}

			if(String.IsNullOrEmpty( strRessourcenSollWABTrailerInitial))
			{
				strRessourcenSollWABTrailerInitial = m_RessourcenSoll.strWABTrailer;
			}
			
			// Null from ShowDialog. InitializeData then copies the actual state into it.
			// RefreshDialog passes the live entry instead.
			m_RessourcenEingabe = ressourcenEingabe;

			// InitializeData must run before InitializePage, because the rows, the icons and the
			// buttons depend on the visibility, done and seal state it computes.
			InitializeData();
			InitializePage();
		}

		/// <summary>
		/// Returns the cached list for whichever position was loaded last, without checking the
		/// position or filtering by context.
		/// </summary>
		public static List<RESSOURCE_DATEN> GetRessourceAktionenTourPos()
		{
			return aRessourceAktionenTourPos;
		}

		/// <summary>
		/// Position whose history is in the static list. It starts null and ClearStaticMembers
		/// empties it, so the next load for a non-empty position reads the database again.
		/// </summary>
		static string m_CurrentRessourceAktionenTourPos;
		public static List<RESSOURCE_DATEN> GetRessourceAktionenTourPos(string strTourPosID, int iKontext)
		{
			// The history is reloaded only when the tour position changes. Repeated calls for the
			// same position return the same cached static list, including any unsaved additions.
			if (strTourPosID != m_CurrentRessourceAktionenTourPos)
			{
				// A reload replaces the list object. A list returned earlier for context 0 keeps
				// pointing to the old object and no longer sees later changes.
				aRessourceAktionenTourPos = RESSOURCE_DATEN.LoadRessourceAktionenHistory(strTourPosID);
				m_CurrentRessourceAktionenTourPos = strTourPosID;
			}

			// Context 0 returns the shared list itself, so callers that change it change the
			// cache. Any other context gets a new filtered list.
			if (iKontext == 0)
			{
				return aRessourceAktionenTourPos;
			}

			// A new list is made on each call, so adding or removing entries here does not touch
			// the cache. The entries are the same objects as in the cache, so changing a field of
			// one changes the cached entry, as Abschliessen does with the seal number.
			List<RESSOURCE_DATEN> aRessourceAktionenKontext = new List<RESSOURCE_DATEN>();

			foreach (RESSOURCE_DATEN rd in aRessourceAktionenTourPos)
			{
				// Entries with iVorgabe 0 or 2 are left out of context 1, and all other entries
				// are left out of context 2. For example, an entry with iVorgabe 1 appears in
				// contexts 0 and 1 only.
				if (rd.iVorgabe == 0 || rd.iVorgabe == (int)RESSOURCE_DATEN.Vorgabe.ABLADEN)
				{
					if (iKontext != 1)
					{
						aRessourceAktionenKontext.Add(rd);
					}
				}
				else
				{
					if (iKontext != 2)
					{
						aRessourceAktionenKontext.Add(rd);
					}
				}
			}

			return aRessourceAktionenKontext;
		}

		/// <summary>
		/// Does nothing until some history has been loaded. Otherwise it deletes every stored row
		/// for the cached position and rewrites them all from the cached list.
		/// </summary>
		public static void SaveHistory()
		{
			if (String.IsNullOrEmpty(m_CurrentRessourceAktionenTourPos))
			{
				return;
			}

			// Every stored row of the cached position is deleted first.
			// SaveRessourceAktionenHistory then writes the whole cached list, so an empty list
			// leaves no rows for that position.
			String strSQL = String.Format("DELETE FROM TourRessourcenHist WHERE TOUR_RESSOURCEHIST_TOURPOSID = '{0}'".NOWKT(), EscapeSql(m_CurrentRessourceAktionenTourPos));
			using (CDbCursorSql cDbCursor = new CDbCursorSql())
			{
				cDbCursor.SQLExecute(strSQL);
			}

			RESSOURCE_DATEN.SaveRessourceAktionenHistory(aRessourceAktionenTourPos);
		}

		/// <summary>
		/// Loads the history for this position when needed, then derives the state in a fixed
		/// order: main leg, depots, swap slots, foreign flags, done flags, seal numbers,
		/// visibility, seal requirements, shipping units and m_bDoneAll. Each later step reads
		/// flags set by an earlier one, so the order must be kept.
		/// </summary>
		private void InitializeData()
		{
			if (m_strTourPosID != m_CurrentRessourceAktionenTourPos)
			{
				aRessourceAktionenTourPos = RESSOURCE_DATEN.LoadRessourceAktionenHistory(m_strTourPosID);
				m_CurrentRessourceAktionenTourPos = m_strTourPosID;
			}

			if (m_RessourcenEingabe == null)
			{
				// Entry starts as a copy of the actual state. OnCancel and OnOk compare the two to
				// detect whether anything changed.
				m_RessourcenEingabe = m_RessourcenIst.Copy();
			}

			// Reset on each build, so a refreshed instance recomputes the flag from the tour type
			// instead of carrying it over.
			m_bTourHauptlauf = false;
			// On the main leg, seals are only required for rack vehicles and for slots where a
			// seal is planned.
			string strFirma = WkSessionData.Instance.INI_Ablauf.GetString(("Allgemein").NOWKT(), ("Firma").NOWKT(), ("VALRALIX").NOWKT());
			// The tour type is checked for its main leg type only when the configured Firma value
			// equals the one compared here. A missing key yields the default value, which fails
			// this test.
			if (strFirma == "RENVIVO".NOWKT())
			{
				m_bTourHauptlauf = (TourenUtils.GetTourTyp(CBcSetup.Instance.m_strTourID) == TourenUtils.TourType.RENVIVO_Hauptlauf);
			}
			// A tour of the Fremdanlieferung type is also treated as the main leg, whatever the
			// configured company.
			m_bTourHauptlauf |= (TourenUtils.GetTourTyp(CBcSetup.Instance.m_strTourID) == TourenUtils.TourType.Fremdanlieferung);

			// Both flags are looked up for this page's position. Tour status 3 on the setup counts
			// as tour completion.
			m_bStartLager = TourenUtils.IstStartLager(m_strTourPosID);
			m_bZielLager = TourenUtils.IstZielLager(m_strTourPosID);
			m_bTourAbschluss = (CBcSetup.Instance.m_iTourStatus == 3);

			// The swap flags are cleared before the encounter lookup, because only the indexes it
			// returns may set them.
			m_bTauschFahrzeug = false;
			m_bTauschTrailer = false;
			m_bTauschWABFahrzeug = false;
			m_bTauschWABTrailer = false;

			// The returned indexes name the slots that are swapped at this encounter position.
			// They use the same 0, 1, 2 and 5 codes as the slot types.
			CStringArray strIndexes = new CStringArray();
			// The return value is not used; only the filled strIndexes counts. For example,
			// indexes "1" and "5" set the trailer swap and the second swap body swap.
			TourenUtils.IstBegegnungsposition(m_strTourID, m_strTourPosID, strIndexes);

			for (int i = 0; i < strIndexes.Count; i++)
			{
				String strIndex = strIndexes.GetAt(i);

				if (strIndex == "0".NOWKT())
				{
					m_bTauschFahrzeug = true;
				}
				if (strIndex == "1".NOWKT())
				{
					m_bTauschTrailer = true;
				}
				if (strIndex == "2".NOWKT())
				{
					m_bTauschWABFahrzeug = true;
				}
				if (strIndex == "5".NOWKT())
				{
					m_bTauschWABTrailer = true;
				}
			}

			// The foreign flags are cleared before the planned IDs are checked. Only the rules
			// below can set them again.
			m_bFahrzeugFremd = false;
			m_bTrailerFremd = false;
			m_bWAB1Fremd = false;
			m_bWAB2Fremd = false;

			// These records are filled by the lookups below. The swap body record is reused for
			// both swap bodies.
			FAHRZEUG_DATEN aDBFahrzeugDatenSoll = new FAHRZEUG_DATEN();
			TRAILER_DATEN aDBTrailerDatenSoll = new TRAILER_DATEN();
			WAB_DATEN aDBWABDatenSoll = new WAB_DATEN();

			// An empty planned truck together with an actual foreign number comes from a second
			// encounter, so the truck stays flagged as foreign.
			if (String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug) && !String.IsNullOrEmpty(m_RessourcenIst.strFahrzeugNrFremd))
			{
				// Aus zweiter Begegnung, Wechsel / Tauschikone
				m_bFahrzeugFremd = true;
			}

			// A planned ID that is not found in the vehicle table is treated as foreign. So is a
			// vehicle with iEigenFremd 1.
			if (!String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug) && m_RessourcenSoll.strFahrzeug != KEINE_VORGABE)
			{
				if (!TourenUtils.GetFahrzeugDaten(m_RessourcenSoll.strFahrzeug, aDBFahrzeugDatenSoll))
				{
					m_bFahrzeugFremd = true;
				}
				else
				{
					if (aDBFahrzeugDatenSoll.iEigenFremd == 1)
					{
						m_bFahrzeugFremd = true;
					}
				}
			}

			// Same rule as for the truck: an empty planned trailer with an actual foreign number
			// comes from a second encounter and counts as foreign.
			if (String.IsNullOrEmpty(m_RessourcenSoll.strTrailer) && !String.IsNullOrEmpty(m_RessourcenIst.strTrailerNrFremd))
			{
				m_bTrailerFremd = true;
			}

			if (!String.IsNullOrEmpty(m_RessourcenSoll.strTrailer) && m_RessourcenSoll.strTrailer != KEINE_VORGABE)
			{
				if (!TourenUtils.GetTrailerDaten(m_RessourcenSoll.strTrailer, aDBTrailerDatenSoll))
				{
					m_bTrailerFremd = true;
				}
				else
				{
					if (aDBTrailerDatenSoll.iEigenFremd == 1)
					{
						m_bTrailerFremd = true;
					}
				}
			}

			// Swap bodies have no second-encounter rule. Only a failed lookup or iEigenFremd 1
			// makes them foreign.
			if (!String.IsNullOrEmpty(m_RessourcenSoll.strWABFahrzeug) && m_RessourcenSoll.strWABFahrzeug != KEINE_VORGABE)
			{
				if (!TourenUtils.GetWechselbrueckeDaten(m_RessourcenSoll.strWABFahrzeug, aDBWABDatenSoll))
				{
					m_bWAB1Fremd = true;
				}
				else
				{
					if (aDBWABDatenSoll.iEigenFremd == 1)
					{
						m_bWAB1Fremd = true;
					}
				}
			}

			if (!String.IsNullOrEmpty(m_RessourcenSoll.strWABTrailer) && m_RessourcenSoll.strWABTrailer != KEINE_VORGABE)
			{
				if (!TourenUtils.GetWechselbrueckeDaten(m_RessourcenSoll.strWABTrailer, aDBWABDatenSoll))
				{
					m_bWAB2Fremd = true;
				}
				else
				{
					if (aDBWABDatenSoll.iEigenFremd == 1)
					{
						m_bWAB2Fremd = true;
					}
				}
			}

			// These flags live on the shared setup, so a slot that is already done stays done
			// across refreshes. The checks only ever set a slot done, except for a pending swap.
			if (!m_bUngeplanteRessourcenActionen)
			{
				// Example: planned truck "A" with the action flag set and entry "A" makes the
				// third clause true, so the slot is done. With planned "A" and an empty entry
				// nothing matches, and the slot stays open unless both planned and actual are
				// empty.
				if (!CBcSetup.Instance.m_bDoneAktionFahrzeug)
				{
					// Inkl. Wechsel
					if (!m_RessourcenSoll.bSetOrRemoveFahrzeug || (String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug) && String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug) && !m_RessourcenSoll.bSetOrRemoveFahrzeug) || (!String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug) && m_RessourcenSoll.strFahrzeug == m_RessourcenEingabe.strFahrzeug))
					{
						CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
					}

					// A swap keeps the slot open until the swap itself has been confirmed, even if
					// the check above marked it done.
					if (m_bTauschFahrzeug && !CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht)
					{
						// Tausch
						CBcSetup.Instance.m_bDoneAktionFahrzeug = false;
					}
					else
					{
						if (String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug) && String.IsNullOrEmpty(m_RessourcenIst.strFahrzeug))
						{
							// Abstellen
							// Nichts zu tun (beim Abstellen ist das Fahrzeug in der Tour die letzte Ressource)
							CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
						}
					}
				}

				// Same rule for the trailer, using the trailer's planned action flag and the swap
				// and swapped flags for that slot.
				if (!CBcSetup.Instance.m_bDoneAktionTrailer)
				{
					// Inkl. Wechsel
					if (!m_RessourcenSoll.bSetOrRemoveTrailer || (String.IsNullOrEmpty(m_RessourcenSoll.strTrailer) && String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer) && !m_RessourcenSoll.bSetOrRemoveTrailer) || (!String.IsNullOrEmpty(m_RessourcenSoll.strTrailer) && m_RessourcenSoll.strTrailer == m_RessourcenEingabe.strTrailer))
					{
						CBcSetup.Instance.m_bDoneAktionTrailer = true;
					}

					if (m_bTauschTrailer && !CBcSetup.Instance.m_bDoneAktionTrailerGetauscht)
					{ // Tausch
						CBcSetup.Instance.m_bDoneAktionTrailer = false;
					}
					else
					{
						if (String.IsNullOrEmpty(m_RessourcenSoll.strTrailer) && String.IsNullOrEmpty(m_RessourcenIst.strTrailer))
						{ // Abstellen
							CBcSetup.Instance.m_bDoneAktionTrailer = true;
						}
					}
				}

				// Same rule for the first swap body, carried by the truck.
				if (!CBcSetup.Instance.m_bDoneAktionWABFahrzeug)
				{
					// Inkl. Wechsel
					if (!m_RessourcenSoll.bSetOrRemoveWABFahrzeug || (String.IsNullOrEmpty(m_RessourcenSoll.strWABFahrzeug) && String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug) && !m_RessourcenSoll.bSetOrRemoveWABFahrzeug) || (!String.IsNullOrEmpty(m_RessourcenSoll.strWABFahrzeug) && m_RessourcenSoll.strWABFahrzeug == m_RessourcenEingabe.strWABFahrzeug))
					{
						CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
					}

					if (m_bTauschWABFahrzeug && !CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht)
					{ // Tausch
						CBcSetup.Instance.m_bDoneAktionWABFahrzeug = false;
					}
					else
					{
						if (String.IsNullOrEmpty(m_RessourcenSoll.strWABFahrzeug) && String.IsNullOrEmpty(m_RessourcenIst.strWABFahrzeug))
						{ // Abstellen
							CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
						}
					}
				}

				// Same rule for the second swap body, carried by the trailer.
				if (!CBcSetup.Instance.m_bDoneAktionWABTrailer)
				{
					// Inkl. Wechsel
					if (!m_RessourcenSoll.bSetOrRemoveWABTrailer || (String.IsNullOrEmpty(m_RessourcenSoll.strWABTrailer) && String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer) && !m_RessourcenSoll.bSetOrRemoveWABTrailer) || (!String.IsNullOrEmpty(m_RessourcenSoll.strWABTrailer) && m_RessourcenSoll.strWABTrailer == m_RessourcenEingabe.strWABTrailer))
					{
						CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
					}

					if (m_bTauschWABTrailer && !CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht)
					{ // Tausch
						CBcSetup.Instance.m_bDoneAktionWABTrailer = false;
					}
					else
					{
						if (String.IsNullOrEmpty(m_RessourcenSoll.strWABTrailer) && String.IsNullOrEmpty(m_RessourcenIst.strWABTrailer))
						{ // Abstellen
							CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
						}
					}
				}
			}

			// Because second-generation mode is on, the seals come only from the entry. A null
			// entry seal stays null here instead of falling back to the actual seal.
			if (m_bRessourcenWechsel2)
			{
				m_strPlombeFahrzeug = m_RessourcenEingabe.strPlombennummer_Fahrzeug;
				m_strPlombeTrailer = m_RessourcenEingabe.strPlombennummer_Trailer;
				m_strPlombeWABFahrzeug = m_RessourcenEingabe.strPlombennummer_WABFahrzeug;
				m_strPlombeWABTrailer = m_RessourcenEingabe.strPlombennummer_WABTrailer;
			}
			else
			{
				m_strPlombeFahrzeug = m_RessourcenEingabe.strPlombennummer_Fahrzeug == null ? m_RessourcenIst.strPlombennummer_Fahrzeug : m_RessourcenEingabe.strPlombennummer_Fahrzeug;
				m_strPlombeTrailer = m_RessourcenEingabe.strPlombennummer_Trailer == null ? m_RessourcenIst.strPlombennummer_Trailer : m_RessourcenEingabe.strPlombennummer_Trailer;
				m_strPlombeWABFahrzeug = m_RessourcenEingabe.strPlombennummer_WABFahrzeug == null ? m_RessourcenIst.strPlombennummer_WABFahrzeug : m_RessourcenEingabe.strPlombennummer_WABFahrzeug;
				m_strPlombeWABTrailer = m_RessourcenEingabe.strPlombennummer_WABTrailer == null ? m_RessourcenIst.strPlombennummer_WABTrailer : m_RessourcenEingabe.strPlombennummer_WABTrailer;
			}

			// Every slot starts visible. Only planned mode narrows this set below, and the later
			// rules can show a slot again.
			m_bVisibleFahrzeug = true;
			m_bVisibleTrailer = true;
			m_bVisibleWAB1 = true;
			m_bVisibleWAB2 = true;

			if (!m_bUngeplanteRessourcenActionen)
			{
				// With a plan in place, a slot is shown only if it has a planned action or a
				// planned ID. At a destination depot it is also shown while it still carries
				// something.
				m_bVisibleFahrzeug = m_RessourcenSoll.bSetOrRemoveFahrzeug || !String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug) || m_bZielLager && !String.IsNullOrEmpty(m_RessourcenIst.strFahrzeug);
				m_bVisibleTrailer = m_RessourcenSoll.bSetOrRemoveTrailer || !String.IsNullOrEmpty(m_RessourcenSoll.strTrailer) || m_bZielLager && !String.IsNullOrEmpty(m_RessourcenIst.strTrailer);
				m_bVisibleWAB1 = m_RessourcenSoll.bSetOrRemoveWABFahrzeug || !String.IsNullOrEmpty(m_RessourcenSoll.strWABFahrzeug) || m_bZielLager && !String.IsNullOrEmpty(m_RessourcenIst.strWABFahrzeug);
				m_bVisibleWAB2 = m_RessourcenSoll.bSetOrRemoveWABTrailer || !String.IsNullOrEmpty(m_RessourcenSoll.strWABTrailer) || m_bZielLager && !String.IsNullOrEmpty(m_RessourcenIst.strWABTrailer);
			}

			// A visible carrier that is loaded with a swap body forces the swap body slot to show.
			// If a truck is entered as well, the swap body takes over the truck's done state.
			if (m_bVisibleFahrzeug && !m_bVisibleWAB1 && !String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
			{
				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug))
				{
					CBcSetup.Instance.m_bDoneAktionWABFahrzeug = CBcSetup.Instance.m_bDoneAktionFahrzeug;
				}
				m_bVisibleWAB1 = true;
			}

			if (m_bVisibleTrailer && !m_bVisibleWAB2 && !String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
			{
				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
				{
					CBcSetup.Instance.m_bDoneAktionWABTrailer = CBcSetup.Instance.m_bDoneAktionTrailer;
				}
				m_bVisibleWAB2 = true;
			}

			// An actual swap body on a visible carrier also shows its row. Unlike the entry rule
			// above, this does not copy the carrier's done state.
			if (!String.IsNullOrEmpty(m_RessourcenIst.strWABFahrzeug) && m_bVisibleFahrzeug)
			{
				m_bVisibleWAB1 = true;
			}

			if (!String.IsNullOrEmpty(m_RessourcenIst.strWABTrailer) && m_bVisibleTrailer)
			{
				m_bVisibleWAB2 = true;
			}

			if (!m_bUngeplanteRessourcenActionen)
			{
				// Empty slots are hidden unless tour resources exist for this slot or this is a
				// destination depot.
				if (m_bVisibleFahrzeug && String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug) && String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug))
				{
					// ExistTourRessourcen is asked with the slot code (0 truck, 1 trailer, 2 and 5
					// swap bodies). The row stays when the tour has resources of that code at this
					// position or when this is a destination depot.
					if (!RESSOURCE_DATEN.ExistTourRessourcen(CBcSetup.Instance.m_strTourID, m_strTourPosID, 0) && !m_bZielLager)
					{
						m_bVisibleFahrzeug = false;
					}
				}
				if (m_bVisibleTrailer && String.IsNullOrEmpty(m_RessourcenSoll.strTrailer) && String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
				{
					if (!RESSOURCE_DATEN.ExistTourRessourcen(CBcSetup.Instance.m_strTourID, m_strTourPosID, 1) && !m_bZielLager)
					{
						m_bVisibleTrailer = false;
					}
				}
				if (m_bVisibleWAB1 && String.IsNullOrEmpty(m_RessourcenSoll.strWABFahrzeug) && String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
				{
					if (!RESSOURCE_DATEN.ExistTourRessourcen(CBcSetup.Instance.m_strTourID, m_strTourPosID, 2) && !m_bZielLager)
					{
						m_bVisibleWAB1 = false;
					}
				}
				if (m_bVisibleWAB2 && String.IsNullOrEmpty(m_RessourcenSoll.strWABTrailer) && String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
				{
					if (!RESSOURCE_DATEN.ExistTourRessourcen(CBcSetup.Instance.m_strTourID, m_strTourPosID, 5) && !m_bZielLager)
					{
						m_bVisibleWAB2 = false;
					}
				}
			}

			if (m_bTourHauptlauf)
			{
				// On the main leg a seal is required for a loaded swap body. For a swap, it is
				// required only once the exchange has been done.
				if (m_bVisibleWAB1 && iPlombeWABFahrzeugScan == 0 && !String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
				{
					if (m_bTauschWABFahrzeug)
					{
						// While the swap is not yet confirmed, the state stays 0. The next rebuild
						// after the swap is confirmed sets it to 1.
						if (CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht) iPlombeWABFahrzeugScan = 1;
					}
					else
					{
						iPlombeWABFahrzeugScan = 1;
					}
				}
				if (m_bVisibleWAB2 && iPlombeWABTrailerScan == 0 && !String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
				{
					if (m_bTauschWABTrailer)
					{
						if (CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht) iPlombeWABTrailerScan = 1;
					}
					else
					{
						iPlombeWABTrailerScan = 1;
					}
				}
				// A truck or trailer needs its own seal only when it is a single vehicle ("0") and
				// no seal is required for the swap body it carries.
				if (m_bVisibleFahrzeug && iPlombeFahrzeugScan == 0 && iPlombeWABFahrzeugScan == 0 && !String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug))
				{
					// The truck's seal depends on the entered vehicle's record. A vehicle missing
					// from the table, or a rack vehicle, adds no seal requirement here.
					FAHRZEUG_DATEN aDBFahrzeugDaten = new FAHRZEUG_DATEN();
					if (TourenUtils.GetFahrzeugDaten(m_RessourcenEingabe.strFahrzeug, aDBFahrzeugDaten))
					{
						if (aDBFahrzeugDaten.strGestellFahrzeug == "0".NOWKT())
						{
							if (m_bTauschFahrzeug)
							{
								if (CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht) iPlombeFahrzeugScan = 1;
							}
							else
							{
								iPlombeFahrzeugScan = 1;
							}
						}
					}
				}
				if (m_bVisibleTrailer && iPlombeTrailerScan == 0 && iPlombeWABTrailerScan == 0 && !String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
				{
					TRAILER_DATEN aDBTrailerDaten = new TRAILER_DATEN();
					if (TourenUtils.GetTrailerDaten(m_RessourcenEingabe.strTrailer, aDBTrailerDaten))
					{
						if (aDBTrailerDaten.strGestellFahrzeug == "0".NOWKT())
						{
							if (m_bTauschTrailer)
							{
								if (CBcSetup.Instance.m_bDoneAktionTrailerGetauscht) iPlombeTrailerScan = 1;
							}
							else
							{
								iPlombeTrailerScan = 1;
							}
						}
					}
				}
			}

			// Shipping units loaded at this position with marker 312, a loading status above 0 and
			// a resource number force their slot to show. They also require a seal if none is
			// tracked yet.
			String strSQL = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_KENNZEICHEN2, VE_LADEN_STATUS, VE_TOUR_RESSOURCE_TYP, VE_TOUR_RESSOURCE_NR FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}'"), EscapeSql(m_strTourPosID));
			using (CDbCursorSql cDbCursor = new CDbCursorSql())
			{
				cDbCursor.Open(strSQL);
				// An empty result skips the loop, so nothing is forced visible and no seal is
				// required.
				if (cDbCursor.MoveFirst())
				{
					do
					{
						if (cDbCursor.GetInt("VE_KENNZEICHEN2".NOWKT()) == 312)
						{
							if (cDbCursor.GetInt("VE_LADEN_STATUS".NOWKT()) > 0)
							{
								if (!String.IsNullOrEmpty(cDbCursor.GetString("VE_TOUR_RESSOURCE_NR".NOWKT())))
								{
									// Only type codes 0, 1, 2 and 5 map to slots; other codes are
									// ignored. A seal state is raised from 0 to 1 only, so an
									// entered seal (state 2) is kept.
									int iResTyp = cDbCursor.GetInt("VE_TOUR_RESSOURCE_TYP".NOWKT());
									if (iResTyp == 0)
									{
										m_bVisibleFahrzeug = true;
										if (iPlombeFahrzeugScan == 0) iPlombeFahrzeugScan = 1;
									}
									else if (iResTyp == 1)
									{
										m_bVisibleTrailer = true;
										if (iPlombeTrailerScan == 0) iPlombeTrailerScan = 1;
									}
									else if (iResTyp == 2)
									{
										m_bVisibleWAB1 = true;
										if (iPlombeWABFahrzeugScan == 0) iPlombeWABFahrzeugScan = 1;
									}
									else if (iResTyp == 5)
									{
										m_bVisibleWAB2 = true;
										if (iPlombeWABTrailerScan == 0) iPlombeWABTrailerScan = 1;
									}
								}
							}
						}

					}
					while (cDbCursor.MoveNext());
				}
			}

			// At tour completion all four slots must be done. Otherwise unplanned mode counts as
			// done, apart from any seal that is still missing.
			if (m_bTourAbschluss)
			{
				m_bDoneAll = (CBcSetup.Instance.m_bDoneAktionFahrzeug && CBcSetup.Instance.m_bDoneAktionTrailer && CBcSetup.Instance.m_bDoneAktionWABFahrzeug && CBcSetup.Instance.m_bDoneAktionWABTrailer);
			}
			else
			{
				// Example: unplanned mode off the main leg with trailer seal state 1 and no
				// trailer seal gives true from the first line, then false from the seal check
				// below.
				m_bDoneAll = (m_bUngeplanteRessourcenActionen || (CBcSetup.Instance.m_bDoneAktionFahrzeug && CBcSetup.Instance.m_bDoneAktionTrailer && CBcSetup.Instance.m_bDoneAktionWABFahrzeug && CBcSetup.Instance.m_bDoneAktionWABTrailer));
				if (m_bTourHauptlauf)
				{
					// On the main leg a missing seal blocks only when a seal is also planned for
					// that slot.
					if ((iPlombeFahrzeugScan == 1 && String.IsNullOrEmpty(m_strPlombeFahrzeug) && !String.IsNullOrEmpty(m_RessourcenSoll.strPlombennummer_Fahrzeug)) ||
						(iPlombeTrailerScan == 1 && String.IsNullOrEmpty(m_strPlombeTrailer) && !String.IsNullOrEmpty(m_RessourcenSoll.strPlombennummer_Trailer)) ||
						(iPlombeWABFahrzeugScan == 1 && String.IsNullOrEmpty(m_strPlombeWABFahrzeug) && !String.IsNullOrEmpty(m_RessourcenSoll.strPlombennummer_WABFahrzeug)) ||
						(iPlombeWABTrailerScan == 1 && String.IsNullOrEmpty(m_strPlombeWABTrailer) && !String.IsNullOrEmpty(m_RessourcenSoll.strPlombennummer_WABTrailer)))
					{
						m_bDoneAll = false;
					}
				}
				else
				{
					if (iPlombeFahrzeugScan == 1 && String.IsNullOrEmpty(m_strPlombeFahrzeug) ||
						iPlombeTrailerScan == 1 && String.IsNullOrEmpty(m_strPlombeTrailer) ||
						iPlombeWABFahrzeugScan == 1 && String.IsNullOrEmpty(m_strPlombeWABFahrzeug) ||
						iPlombeWABTrailerScan == 1 && String.IsNullOrEmpty(m_strPlombeWABTrailer))
					{
						m_bDoneAll = false;
					}
				}
			}
		}

		/// <summary>
		/// One row per resource shown (truck, trailer and the two swap bodies): the chooser with
		/// the entered number (IDC_TRUCK ...), the icon of the planned action (..._AKTION_ICO),
		/// the scan icon (..._SCAN_ICO) and the seal icon (..._PLOMBE_OFFEN_ICO); below them the
		/// driver and co-driver with their logout icons. OK checks and books the actions.
		/// </summary>
		public override void InitializePage()
		{
			// The back button closes through OnCancel without a message. The title is left empty.
			EnableBackButtonWithoutMessage();
			SetTitel(string.Empty);

			if (!m_bShowOnly)
			{
				// The OK button is always added for editable pages. The button that finishes the
				// task and moves to the next open one appears only when everything is done.
				AddTopButton(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_OK)), new WkEventHandler(OnOk), !m_bDoneAll);
				if (m_bDoneAll)
				{
					AddTopButton(LNG.DE(CWKLNG.WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
				}
				SetHeader();
				// The menu items for unplanned actions and for re-booking parking places exist
				// only in editable mode.
				AddMenueBarItem(PrabordIcons.IDI_NEU, VISIBLE, CWKLNG.NOWKT("OnUngeplanteAktionen"), new EventHandler(OnUngeplanteAktionen));
				AddMenueBarItem(PrabordIcons.IDI_RESCHANGE, VISIBLE, LNG.DE(WkT_.SETZESTELLPLATZUMBUCHEN), new EventHandler(OnStellplatz));
			}
			if (KontextAufgaben)
			{
				AddMenueBarItem(PrabordIcons.IDI_DETAILS, VISIBLE, CWKLNG.NOWKT("OnAlleRegisterAnzeigen"), new EventHandler(OnAlleRegisterAnzeigen));
			}
			AddMenueBarItem(PrabordIcons.IDI_EXTRAS, VISIBLE, LNG.DE(CWKLNG.WKT_(22411)), new EventHandler(OnExtras));

			// One property set is shared by all choosers, with 0.55 passed to EditTextProps.
			WkElementProperties props = EditTextProps(0.55);
			string strScanICO = m_bOCR_Available ? OCR : RFID;
			// Builds one row: a chooser named strIDC followed by three icons named with the
			// suffixes _AKTION_ICO, _SCAN_ICO and _PLOMBE_OFFEN_ICO. The handlers find the slot by
			// these names, so the names must match the ID strings in GetRessourceAktionICO,
			// OnScan, OnAuswahlRessourceAktion and DlgAuswahlPlombe.
			void AddRessource(string strIDC, string strIcon, string strBezeichner, string strText, string strSoll, string strEingabe, string strPlombe, WkEventHandler onAuswahl)
			{
				AddChooser(strIDC, BelowPreviousElement, props, m_GrafikAdapter.GetImage(strIcon), strText + CWKLNG.BL, strBezeichner, onAuswahl);
				// The action icon is computed once from planned and entered IDs when the row is
				// built. Changes show only after a rebuild.
				AddDrawable(strIDC + "_AKTION_ICO".NOWKT(), LocateRightOfPreviousElement, DefaultIconCtrlSize,
					GetRessourceAktionICO(strIDC + "_AKTION_ICO".NOWKT(), strSoll, strEingabe), new WkEventHandler(OnAuswahlRessourceAktion));
				AddDrawable(strIDC + "_SCAN_ICO".NOWKT(), LocateRightOfPreviousElement, DefaultIconCtrlSize, strScanICO, new WkEventHandler(OnScan));
				AddDrawable(strIDC + "_PLOMBE_OFFEN_ICO".NOWKT(), LocateRightOfPreviousElement, DefaultIconCtrlSize,
					String.IsNullOrEmpty(strPlombe) ? PlombeOffen : PlombeGeschlossen, new WkEventHandler(OnAuswahlPlombe));
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}

			// The rows follow a fixed order: truck, trailer, first swap body, second swap body.
			// Each row is added only when its visibility flag is set.
			if (m_bVisibleFahrzeug)
			{
				AddRessource("IDC_TRUCK".NOWKT(), PrabordIcons.IDI_FAHRZEUG, LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.ANGABEN_FAHRZEUG_BEZEICHNER)),
					m_RessourcenEingabe.GetFahrzeugKennzeichen(Empty), m_RessourcenSoll.strFahrzeug, m_RessourcenEingabe.strFahrzeug, m_strPlombeFahrzeug, new WkEventHandler(OnAuswahlFahrzeug));
			}
			if (m_bVisibleTrailer)
			{
				AddRessource("IDC_TRAILER".NOWKT(), PrabordIcons.IDI_HAENGER, LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.ANGABEN_TRAILER_BEZEICHNER)),
					m_RessourcenEingabe.GetTrailerKennzeichen(Empty), m_RessourcenSoll.strTrailer, m_RessourcenEingabe.strTrailer, m_strPlombeTrailer, new WkEventHandler(OnAuswahlTrailer));
			}
			if (m_bVisibleWAB1)
			{
				AddRessource("IDC_WABTRUCK".NOWKT(), PrabordIcons.IDI_WAB_FAHRZEUG, LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_WAB_FAHRZEUG)),
					m_RessourcenEingabe.GetWABFahrzeugBezeichnung(Empty), m_RessourcenSoll.strWABFahrzeug, m_RessourcenEingabe.strWABFahrzeug, m_strPlombeWABFahrzeug, new WkEventHandler(OnAuswahlWABFahrzeug));
			}
			if (m_bVisibleWAB2)
			{
				AddRessource("IDC_WABTRAILER".NOWKT(), PrabordIcons.IDI_WAB, LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_WAB_TRAILER)),
					m_RessourcenEingabe.GetWABTrailerBezeichnung(Empty), m_RessourcenSoll.strWABTrailer, m_RessourcenEingabe.strWABTrailer, m_strPlombeWABTrailer, new WkEventHandler(OnAuswahlWABTrailer));
			}

			// The driver and co-driver rows are always shown. Their logout icons are visible only
			// while an ID is entered.
			AddChooser("IDC_FAHRER_NAME".NOWKT(), BelowPreviousElement, props, m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER),
				m_RessourcenEingabe.GetFahrerNameVorname("") + CWKLNG.BL, null, new WkEventHandler(OnAuswahlFahrer));
			AddDrawable("IDC_FAHRER_ABMELDEN".NOWKT(), LocateRightOfPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_FAHRER_AB, new WkEventHandler(OnFahrerAbmelden))
				.Visible(!String.IsNullOrEmpty(m_RessourcenEingabe.strFahrerID));
			AddChooser("IDC_BEIFAHRER_NAME".NOWKT(), BelowPreviousElement, props, m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER),
				m_RessourcenEingabe.GetBeifahrerNameVorname("") + CWKLNG.BL, null, new WkEventHandler(OnAuswahlBeifahrer));
			AddDrawable("IDC_BEIFAHRER_ABMELDEN".NOWKT(), LocateRightOfPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_FAHRER_AB, new WkEventHandler(OnBeifahrerAbmelden))
				.Visible(!String.IsNullOrEmpty(m_RessourcenEingabe.strBeifahrerID));

			ResumePageLayout(RootElement);

			// The scan listener is added after the layout and only in editable mode. The task-done
			// path removes it before the page closes.
			if (!m_bShowOnly)
			{
				AddScanListener(OnProcessScanning);
			}
		}

		/// <summary>
		/// Stops any sound still playing, such as the fail sound of an unknown scan, when a child
		/// page returns here.
		/// </summary>
		public override void OnReturnToMe( )
		{
			MobileMain.GetOsAdapter().GetSoundGenerator().StopSound();
		}

		/// <summary>
		/// Stores the caller's handler and returns the page. Every close path checks the handler
		/// for null first.
		/// </summary>
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// Forwards to the page's ReturnToParent. The child dialogs' callbacks call
		/// ReturnToParent(true) on themselves, which brings back this page.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}

		// Im Navi-Menü Alle Register anzeigen
		private void OnAlleRegisterAnzeigen(object sender, EventArgs args)
		{
			// Sets the static show-all flag on CAufgaben, then asks the tab holder to rebuild its
			// tabs from this page.
			if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
			{
				CAufgaben.SetAlleRegisterAnzeigen(true);
				((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
			}
		}

		/// <summary>
		/// Decides the action for one slot from its planned and actual ID. No tour, or unplanned
		/// mode outside the task list, gives no action. A done slot gives the check mark. Otherwise
		/// the two IDs are compared. Only the chooser ID and the _AKTION_ICO ID match the done and
		/// foreign checks below; other IDs fall through to the comparison.
		/// </summary>
		private string GetRessourceAktionICO(string strCtrlID, string RessourceSoll, string RessourceIst)
		{
			if (String.IsNullOrEmpty(m_strTourID))
			{
				return KeineAktion;
			}

			// Keine Zuordnungsmöglichkeiten auf der Tour ...
			if (m_bUngeplanteRessourcenActionen && !KontextAufgaben)
			{
				return KeineAktion;
			}

			// Done slots show the check mark before any other rule is applied, so a completed
			// action can only be undone through the reset question.
			if (strCtrlID == "IDC_TRUCK_AKTION_ICO".NOWKT() || strCtrlID == "IDC_TRUCK".NOWKT())
			{
				if (CBcSetup.Instance.m_bDoneAktionFahrzeug)
				{
					return GruenerHaken;
				}
			}

			if (strCtrlID == "IDC_TRAILER_AKTION_ICO".NOWKT() || strCtrlID == "IDC_TRAILER".NOWKT())
			{
				if (CBcSetup.Instance.m_bDoneAktionTrailer)
				{
					return GruenerHaken;
				}
			}

			if (m_bRessourcenWechsel2)
			{
				if (strCtrlID == "IDC_WABTRUCK_AKTION_ICO".NOWKT() || strCtrlID == "IDC_WABTRUCK".NOWKT())
				{
					if (CBcSetup.Instance.m_bDoneAktionWABFahrzeug)
					{
						return GruenerHaken;
					}
				}

				if (strCtrlID == "IDC_WABTRAILER_AKTION_ICO".NOWKT() || strCtrlID == "IDC_WABTRAILER".NOWKT())
				{
					if (CBcSetup.Instance.m_bDoneAktionWABTrailer)
					{
						return GruenerHaken;
					}
				}
			}
			else
			{
				if (strCtrlID == "IDC_WABTRUCK_AKTION_ICO".NOWKT() || strCtrlID == "IDC_WABTRUCK".NOWKT())
				{
					if (CBcSetup.Instance.m_bDoneAktionWABFahrzeug)
					{
						return GruenerHaken;
					}
				}

				if (strCtrlID == "IDC_WABTRAILER_AKTION_ICO".NOWKT() || strCtrlID == "IDC_WABTRAILER".NOWKT())
				{
					if (CBcSetup.Instance.m_bDoneAktionWABTrailer)
					{
						return GruenerHaken;
					}
				}
			}

			// Example: planned "A" with entry "" gives Aufnehmen. Planned "" with entry "B" gives
			// Abstellen. Planned "A" with entry "B" gives Tauschen. Planned "A" with entry "A"
			// gives Tauschen for a foreign truck and KeineAktion for an own one.
			if (m_bRessourcenWechsel2)
			{
				//
				// Aufnehmen
				//
				if (!String.IsNullOrEmpty(RessourceSoll) && String.IsNullOrEmpty(RessourceIst))
				{
					return Aufnehmen;
				}
				//
				// Abstellen
				//
				else if (String.IsNullOrEmpty(RessourceSoll) && !String.IsNullOrEmpty(RessourceIst))
				{
					return Abstellen;
				}
				//
				// Tauschen, Fehler
				//
				else if (!String.IsNullOrEmpty(RessourceSoll) && !String.IsNullOrEmpty(RessourceIst))
				{
					// When there is no plan for the slot, a done slot still shows as done even
					// though both values are set.
					if (RessourceSoll == KEINE_VORGABE)
					{
						if (strCtrlID == "IDC_TRUCK_AKTION_ICO".NOWKT() && CBcSetup.Instance.m_bDoneAktionFahrzeug)
						{
							return GruenerHaken;
						}
						if (strCtrlID == "IDC_TRAILER_AKTION_ICO".NOWKT() && CBcSetup.Instance.m_bDoneAktionTrailer)
						{
							return GruenerHaken;
						}
						if (strCtrlID == "IDC_WABTRUCK_AKTION_ICO".NOWKT() && CBcSetup.Instance.m_bDoneAktionWABFahrzeug)
						{
							return GruenerHaken;
						}
						if (strCtrlID == "IDC_WABTRAILER_AKTION_ICO".NOWKT() && CBcSetup.Instance.m_bDoneAktionWABTrailer)
						{
							return GruenerHaken;
						}
					}
					// Different planned and actual IDs mean a swap. Equal IDs still show a swap
					// when the slot's resource is foreign.
					if (RessourceSoll != RessourceIst)
					{
						return Tauschen;
					}

					if (strCtrlID == "IDC_TRUCK_AKTION_ICO".NOWKT() || strCtrlID == "IDC_TRUCK".NOWKT())
					{
						if (m_bFahrzeugFremd)
						{
							return Tauschen;
						}
					}
					if (strCtrlID == "IDC_TRAILER_AKTION_ICO".NOWKT() || strCtrlID == "IDC_TRAILER".NOWKT() && m_bTrailerFremd)
					{
						return Tauschen;
					}
					if (strCtrlID == "IDC_WABTRUCK_AKTION_ICO".NOWKT() || strCtrlID == "IDC_WABTRUCK".NOWKT() && m_bWAB1Fremd)
					{
						return Tauschen;
					}
					if (strCtrlID == "IDC_WABTRAILER_AKTION_ICO".NOWKT() || strCtrlID == "IDC_WABTRAILER".NOWKT() && m_bWAB2Fremd)
					{
						return Tauschen;
					}
					// Fehler
					return (KeineAktion);
				}
				// Keine Aktion
				return (KeineAktion);
			}
			else
			{
				// In the older mode, the encounter swap flag wins first. Then an empty slot offers
				// a pickup even with nothing planned.
				if (strCtrlID == "IDC_TRUCK_AKTION_ICO".NOWKT() || strCtrlID == "IDC_TRUCK".NOWKT())
				{
					if (m_bTauschFahrzeug)
					{
						return Tauschen;
					}
				}
				if (strCtrlID == "IDC_TRAILER_AKTION_ICO".NOWKT() || strCtrlID == "IDC_TRAILER".NOWKT())
				{
					if (m_bTauschTrailer)
					{
						return Tauschen;
					}
				}
				if (strCtrlID == "IDC_WABTRUCK_AKTION_ICO".NOWKT() || strCtrlID == "IDC_WABTRUCK".NOWKT())
				{
					if (m_bTauschWABFahrzeug)
					{
						return Tauschen;
					}
				}
				if (strCtrlID == "IDC_WABTRAILER_AKTION_ICO".NOWKT() || strCtrlID == "IDC_WABTRAILER".NOWKT())
				{
					if (m_bTauschWABTrailer)
					{
						return Tauschen;
					}
				}
				// Ressourcen Aktions-Icon wird immer angezeigt
				//
				// Keine Ressourcen-Aufgabe
				//
				if (String.IsNullOrEmpty(RessourceSoll) && String.IsNullOrEmpty(RessourceIst))
				{
					return Aufnehmen;
				}
				//
				// Aufnehmen
				//
				else if (!String.IsNullOrEmpty(RessourceSoll) && String.IsNullOrEmpty(RessourceIst))
				{
					return Aufnehmen;
				}
				//
				// Abstellen
				//
				else if (String.IsNullOrEmpty(RessourceSoll) && !String.IsNullOrEmpty(RessourceIst))
				{
					return Abstellen;
				}
				//
				// Tauschen, Fehler
				//
				else if (!String.IsNullOrEmpty(RessourceSoll) && !String.IsNullOrEmpty(RessourceIst))
				{
					if (RessourceSoll != RessourceIst)
					{
						return Tauschen;
					}
					else
					{
						return KeineAktion;
					}
				}

				// Keine Aktion
				return (KeineAktion);
			}
		}

		/// <summary>
		/// Logs the concrete class name when the page is destroyed.
		/// </summary>
		public override void OnDestroy()
		{
			EventLog("Destroy - ".NOWKT() + GetType().ToString());
		}
		/// <summary>
		/// Cancel does nothing at tour completion. With unsaved changes the driver must confirm
		/// first. The reset of shared done flags and statics happens only after a confirmed cancel
		/// with a handler. A cancel without changes hands Cancel on without resetting anything.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
			if (m_bTourAbschluss)
			{
				return;
			}

			// Nicht readonly
			if (!m_RessourcenEingabe.Equals(m_RessourcenIst))
			{
				// The question is built from the standard cancel text with the page title and the
				// extra text. Answering no leaves the page open as it is.
				ShowQuestion(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.STD_ABBRUCH_FRAGE, CWKLNG.eLNG.DE), new object[] { Titel.Text }) + CWKLNG.CR + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.STD_ABBRUCH_FRAGE_ZUSATZ, CWKLNG.eLNG.DE), new object[] { }), new EventHandler((object s1, EventArgs r1) =>
				{
					if (m_ModalEvent == null)
					{
						ShowError(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_ERROR_NOT_IMPLEMENTED, CWKLNG.eLNG.DE), new object[] { GetType().Name }));
						ReturnToParent(false);
					}
					else
					{
						// The done and swapped flags and the static seal and plan state are reset
						// so the next opening starts fresh. The cached history list and its loaded
						// position are kept.
						CBcSetup.Instance.m_bDoneAktionFahrzeug = false;
						CBcSetup.Instance.m_bDoneAktionTrailer = false;
						CBcSetup.Instance.m_bDoneAktionWABFahrzeug = false;
						CBcSetup.Instance.m_bDoneAktionWABTrailer = false;
						CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = false;
						CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = false;
						CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = false;
						CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = false;

						iPlombeFahrzeugScan = 0;
						iPlombeTrailerScan = 0;
						iPlombeWABFahrzeugScan = 0;
						iPlombeWABTrailerScan = 0;
						strRessourcenSollWABFahrzeugInitial = String.Empty;
						strRessourcenSollWABTrailerInitial = String.Empty;

						m_ModalEvent(this, WkModalDlgResult.Cancel);
					}

					// The page is disposed after the confirmed question, with or without a
					// handler.
					Dispose();
				}), new EventHandler((object s2, EventArgs r2) =>
				{
				}));
			}
			else
			{
				if (m_ModalEvent == null)
				{
					ShowError(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_ERROR_NOT_IMPLEMENTED, CWKLNG.eLNG.DE), new object[] { GetType().Name }));
					ReturnToParent(false);
				}
				else
				{
					m_ModalEvent(this, WkModalDlgResult.Cancel);
				}
				Dispose();
			}
		}

		/// <summary>
		/// The page is refreshed by building a new instance from the current state and disposing
		/// this one. Parking places and the modal callback are copied over by hand because the
		/// constructor does not take them.
		/// </summary>
		public override void RefreshDialog()
		{
			// The entry state is passed on, so InitializeData does not copy the actual state over
			// the driver's input.
			CRessourcenAktion ressourcenAktion = new CRessourcenAktion(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_bShowOnly, m_strTourID, m_strTourPosID, m_RessourcenIst, m_RessourcenSoll, m_RessourcenEingabe, m_bUngeplanteRessourcenActionen);

			ressourcenAktion.m_strFahrzeugStellplatz = m_strFahrzeugStellplatz;
			ressourcenAktion.m_strTrailerStellplatz = m_strTrailerStellplatz;
			ressourcenAktion.m_strWABFahrzeugStellplatz = m_strWABFahrzeugStellplatz;
			ressourcenAktion.m_strWABTrailerStellplatz = m_strWABTrailerStellplatz;

			ressourcenAktion.m_ModalEvent = m_ModalEvent;

			// The new instance is built before this one is disposed. Code that runs after a
			// RefreshDialog call still runs on this disposed instance. OnOk relies on m_bDoneAll
			// being false at that point, so nothing more happens there.
			Dispose();
		}

		/// <summary>
		/// Logs out the driver stored on the setup after a question. The setup, actual and entry
		/// IDs are emptied, the label and logout icon are updated, the setup is written and Satzart
		/// 211 is sent with zero arguments.
		/// </summary>
		void OnFahrerAbmelden(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			if (String.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
			{
				return;
			}
			ShowQuestion(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.TOURENPROGRESS_FAHRER_ABMELDEN, CWKLNG.eLNG.DE), new object[] { }), new EventHandler((object s, EventArgs r) =>
			{
				CBcSetup.Instance.m_strFahrer = "";
				m_RessourcenIst.strFahrerID = "";
				m_RessourcenEingabe.strFahrerID = "";
				// The name chooser gets the now-empty actual ID as its text.
				m_GrafikAdapter.UpdateText(GetElement("IDC_FAHRER_NAME".NOWKT()), m_RessourcenIst.strFahrerID);
				GetElement("IDC_FAHRER_ABMELDEN".NOWKT()).Visible(false);
				// The setup field is written after it was cleared, so the stored driver becomes
				// empty.
				string strWhere = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRER_NR = '{0}'"), CBcSetup.Instance.m_strFahrer);
				CBcSetup.Instance.WriteSetup(strWhere);
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L, 0);

			}), new EventHandler((object s1, EventArgs r2) =>
			{
			}));
		}

		/// <summary>
		/// Same flow for the co-driver. The label text comes from the entry's name getter with a
		/// blank as its argument.
		/// </summary>
		void OnBeifahrerAbmelden(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			if (String.IsNullOrEmpty(CBcSetup.Instance.m_strBeifahrer))
			{
				return;
			}
			ShowQuestion(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.TOURENPROGRESS_BEIFAHRER_ABMELDEN, CWKLNG.eLNG.DE), new object[] { }), new EventHandler((object s, EventArgs r) =>
			{
				CBcSetup.Instance.m_strBeifahrer = "";
				m_RessourcenIst.strBeifahrerID = "";
				m_RessourcenEingabe.strBeifahrerID = "";
				m_GrafikAdapter.UpdateText(GetElement("IDC_BEIFAHRER_NAME".NOWKT()), m_RessourcenEingabe.GetBeifahrerNameVorname(CWKLNG.BL));
				GetElement("IDC_BEIFAHRER_ABMELDEN".NOWKT()).Visible(false);
				string strWhere = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_BEIFAHRER_NR = '{0}'"), CBcSetup.Instance.m_strBeifahrer);
				CBcSetup.Instance.WriteSetup(strWhere);
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L, 0);

			}), new EventHandler((object s1, EventArgs r2) =>
			{
			}));
		}

		/// <summary>
		/// Preselects the setup's driver. On OK only the entry and its label change. The driver is
		/// booked into the setup by VerarbeiteRessourcen on OK, after its checks.
		/// </summary>
		void OnAuswahlFahrer(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			CPersonAuswahl.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strFahrer).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
			{
				if (r.Status == WkModalDlgResult.OK)
				{
					CPersonAuswahl personAuswahl = (CPersonAuswahl)s;
					m_RessourcenEingabe.strFahrerID = personAuswahl.fa_nr;
					m_GrafikAdapter.UpdateText(GetElement("IDC_FAHRER_NAME".NOWKT()), m_RessourcenEingabe.GetFahrerNameVorname(""));
				}
				// The chooser returns here with a refresh in both outcomes, so the page shows its
				// current state again.
				s.ReturnToParent(true);
			}));
		}
		void OnAuswahlBeifahrer(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			CPersonAuswahl.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strBeifahrer).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
			{
				if (r.Status == WkModalDlgResult.OK)
				{
					CPersonAuswahl personAuswahl = (CPersonAuswahl)s;
					m_RessourcenEingabe.strBeifahrerID = personAuswahl.fa_nr;
					m_GrafikAdapter.UpdateText(GetElement("IDC_BEIFAHRER_NAME".NOWKT()), m_RessourcenEingabe.GetBeifahrerNameVorname(""));
				}
				s.ReturnToParent(true);
			}));
		}

		/// <summary>
		/// Tapping an action icon recomputes the action for that slot from planned and entered IDs.
		/// A pickup, drop or swap opens the change dialog. A check mark in planned mode offers a
		/// reset instead.
		/// </summary>
		void OnAuswahlRessourceAktion(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			// Actions cannot be changed at a destination depot or at tour completion.
			if (m_bZielLager || m_bTourAbschluss)
			{
				return;
			}
			// The sender's name is the icon ID built by AddRessource, so it tells which slot was
			// tapped.
			string strCtrlID = ((IWkGrafikElement)sender).Name;
			string strRessourceAktion = "";

			if (strCtrlID == "IDC_TRUCK_AKTION_ICO".NOWKT())
			{
				strRessourceAktion = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strFahrzeug, m_RessourcenEingabe.strFahrzeug);
			}
			else if (strCtrlID == "IDC_TRAILER_AKTION_ICO".NOWKT())
			{
				strRessourceAktion = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strTrailer, m_RessourcenEingabe.strTrailer);
			}
			else if (strCtrlID == "IDC_WABTRUCK_AKTION_ICO".NOWKT())
			{
				strRessourceAktion = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strWABFahrzeug, m_RessourcenEingabe.strWABFahrzeug);
			}
			else if (strCtrlID == "IDC_WABTRAILER_AKTION_ICO".NOWKT())
			{
				strRessourceAktion = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strWABTrailer, m_RessourcenEingabe.strWABTrailer);
			}

			// The icon string itself decides the action, so the comparisons rely on the icon
			// constants being distinct.
			if (strRessourceAktion == KeineAktion) return;
			// Only these three actions open the change dialog. A check mark in unplanned mode, or
			// any other value, does nothing.
			if (strRessourceAktion == Aufnehmen || strRessourceAktion == Abstellen || strRessourceAktion == Tauschen)
			{
				string ressourcenAktion = strRessourceAktion;
				string strIconSoll = "";
				string strKennzeichenSoll = "";
				string strKennzeichenIst = "";
				if (strCtrlID == "IDC_TRUCK_AKTION_ICO".NOWKT())
				{
					strIconSoll = PrabordIcons.IDI_FAHRZEUG;
					// The planned label joins the slot name, the planned-value word, a colon, the
					// planned plate and the closing text CWKLNG.BRE.
					strKennzeichenSoll = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.ANGABEN_FAHRZEUG_BEZEICHNER, CWKLNG.eLNG.DE), new object[] { }) + " (".NOWKT() + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_SOLL), new object[] { }) + CWKLNG.COLONBL + m_RessourcenSoll.GetFahrzeugKennzeichen(Empty) + CWKLNG.BRE;
					// The current label comes from the entry's plate getter, with the actual ID as
					// the argument.
					strKennzeichenIst = m_RessourcenEingabe.GetFahrzeugKennzeichen(m_RessourcenIst.strFahrzeug);
				}
				else if (strCtrlID == "IDC_TRAILER_AKTION_ICO".NOWKT())
				{
					strIconSoll = PrabordIcons.IDI_HAENGER;
					strKennzeichenSoll = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.ANGABEN_TRAILER_BEZEICHNER, CWKLNG.eLNG.DE), new object[] { }) + " (".NOWKT() + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_SOLL), new object[] { }) + CWKLNG.COLONBL + m_RessourcenSoll.GetTrailerKennzeichen(Empty) + CWKLNG.BRE;
					strKennzeichenIst = m_RessourcenEingabe.GetTrailerKennzeichen(m_RessourcenIst.strTrailer);
				}
				else if (strCtrlID == "IDC_WABTRUCK_AKTION_ICO".NOWKT())
				{
					strIconSoll = PrabordIcons.IDI_WAB_FAHRZEUG;
					strKennzeichenSoll = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_WAB_FAHRZEUG, CWKLNG.eLNG.DE), new object[] { }) + " (".NOWKT() + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_SOLL), new object[] { }) + CWKLNG.COLONBL + m_RessourcenSoll.GetWABFahrzeugBezeichnung(Empty) + CWKLNG.BRE;
					strKennzeichenIst = m_RessourcenEingabe.GetWABFahrzeugBezeichnung(m_RessourcenIst.strWABFahrzeug);
				}
				else if (strCtrlID == "IDC_WABTRAILER_AKTION_ICO".NOWKT())
				{
					strIconSoll = PrabordIcons.IDI_WAB;
					strKennzeichenSoll = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_WAB_TRAILER, CWKLNG.eLNG.DE), new object[] { }) + " (".NOWKT() + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_SOLL), new object[] { }) + CWKLNG.COLONBL + m_RessourcenSoll.GetWABTrailerBezeichnung(Empty) + CWKLNG.BRE;
					strKennzeichenIst = m_RessourcenEingabe.GetWABTrailerBezeichnung(m_RessourcenIst.strWABTrailer);
				}
				else
				{
					return;
				}

				// The chosen action is passed through as the icon string. The callback reads the
				// dialog's flags on OK.
				CRessourcenAktionAendern.ShowDialog(m_GrafikAdapter, this, strIconSoll, ressourcenAktion, strKennzeichenSoll, strKennzeichenIst).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
				{
					CRessourcenAktionAendern d = (CRessourcenAktionAendern)s;
					if (r.Status == WkModalDlgResult.OK)
					{
						if (strCtrlID == "IDC_TRUCK_AKTION_ICO".NOWKT())
						{
							// OK marks the slot done. Unless the dialog reports that no resource
							// changed, a reported drop empties the entry, and a swap slot is also
							// marked swapped. The entry never receives a new ID here.
							CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
							// m_bKeinRessourcenWechsel marks the action as done without changing
							// any resource.
							if (!d.m_bKeinRessourcenWechsel)
							{
								if (d.m_bAbgestellt)
								{
									m_RessourcenEingabe.strFahrzeug = "";
								}
								if (m_bTauschFahrzeug)
								{
									CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = true;
								}
							}
						}
						else if (strCtrlID == "IDC_TRAILER_AKTION_ICO".NOWKT())
						{
							CBcSetup.Instance.m_bDoneAktionTrailer = true;
							if (!d.m_bKeinRessourcenWechsel)
							{
								if (d.m_bAbgestellt)
								{
									m_RessourcenEingabe.strTrailer = "";
								}
								if (m_bTauschTrailer)
								{
									CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = true;
								}
							}
						}
						else if (strCtrlID == "IDC_WABTRUCK_AKTION_ICO".NOWKT())
						{
							CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
							if (!d.m_bKeinRessourcenWechsel)
							{
								if (d.m_bAbgestellt)
								{
									m_RessourcenEingabe.strWABFahrzeug = "";
								}
								if (m_bTauschWABFahrzeug)
								{
									CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = true;
								}
							}
						}
						else if (strCtrlID == "IDC_WABTRAILER_AKTION_ICO".NOWKT())
						{
							CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
							if (!d.m_bKeinRessourcenWechsel)
							{
								if (d.m_bAbgestellt)
								{
									m_RessourcenEingabe.strWABTrailer = "";
								}
								if (m_bTauschWABTrailer)
								{
									CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = true;
								}
							}
						}
					}

					s.ReturnToParent(true);
				}));
			}
			else if (strRessourceAktion == GruenerHaken && !m_bUngeplanteRessourcenActionen)
			{
				// Resetting is offered only when the slot has some planned, entered or actual ID.
				bool bAktionZuruecksetzenMoeglich = AktionZuruecksetzenMoeglich(strCtrlID);

				if (bAktionZuruecksetzenMoeglich || m_bUngeplanteRessourcenActionen)
				{
					string strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_ZURUECKSETZEN_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_ZURUECKSETZEN_FRAGE_ZUSATZ, CWKLNG.eLNG.DE), new object[] { });
					if (m_bUngeplanteRessourcenActionen && KontextAufgaben)
					{
						if (bAktionZuruecksetzenMoeglich)
						{
							strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_ZURUECKSETZEN_UNGEPLANTEEINGABE_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_ZURUECKSETZEN_UNGEPLANTEEINGABE_FRAGE_ZUSATZ, CWKLNG.eLNG.DE), new object[] { });
						}
						else
						{
							strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_ZURUECKSETZEN_UNGEPLANTEEINGABE_FRAGE2, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_ZURUECKSETZEN_FRAGE_ZUSATZ, CWKLNG.eLNG.DE), new object[] { });
						}
					}
					else
					{
						strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_ZURUECKSETZEN_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_ZURUECKSETZEN_FRAGE_ZUSATZ, CWKLNG.eLNG.DE), new object[] { });
					}

					// After yes, the slot's action is undone and the page is rebuilt, so the icon
					// and the done state are derived again.
					ShowQuestion(strFrage, new EventHandler((object s1, EventArgs e1) =>
					{
						AktionZuruecksetzen(strCtrlID);
						RefreshDialog();
					}), new EventHandler((object s2, EventArgs e2) =>
					{
					}));
				}
			}
		}

		void OnAuswahlPlombe(object sender, EventArgs e)
		{
			string strCtrlID = ((IWkGrafikElement)sender).Name;
			// The icon ID selects which slot's seal is asked for.
			DlgAuswahlPlombe(strCtrlID);
		}

		/// <summary>
		/// Opens the seal capture for a slot whose seal state is below 2, including slots that have
		/// no seal requirement. On OK the captured number becomes the entry's seal and the state
		/// becomes 2. The return with refresh then shows the closed lock.
		/// </summary>
		private void DlgAuswahlPlombe(string strCtrlID)
		{
			string icon = "";
			string strBezeichnungSoll = "";
			string strKennzeichenSoll = "";

			// Once a seal has been entered (state 2), tapping the seal icon again does nothing.
			if (strCtrlID == "IDC_TRUCK_PLOMBE_OFFEN_ICO".NOWKT() && iPlombeFahrzeugScan < 2)
			{
				icon = PrabordIcons.IDI_FAHRZEUG;
				strBezeichnungSoll = m_RessourcenEingabe.GetFahrzeugKennzeichen(m_RessourcenEingabe.strFahrzeug);
				strKennzeichenSoll = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.ANGABEN_FAHRZEUG_BEZEICHNER, CWKLNG.eLNG.DE), new object[] { });
			}
			else if (strCtrlID == "IDC_TRAILER_PLOMBE_OFFEN_ICO".NOWKT() && iPlombeTrailerScan < 2)
			{
				icon = PrabordIcons.IDI_HAENGER;
				strBezeichnungSoll = m_RessourcenEingabe.GetTrailerKennzeichen(m_RessourcenEingabe.strTrailer);
				strKennzeichenSoll = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.ANGABEN_TRAILER_BEZEICHNER, CWKLNG.eLNG.DE), new object[] { });
			}
			else if (strCtrlID == "IDC_WABTRUCK_PLOMBE_OFFEN_ICO".NOWKT() && iPlombeWABFahrzeugScan < 2)
			{
				icon = PrabordIcons.IDI_FAHRZEUG;
				strBezeichnungSoll = m_RessourcenEingabe.GetWABFahrzeugBezeichnung(m_RessourcenEingabe.strWABFahrzeug);
				strKennzeichenSoll = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_WAB_FAHRZEUG, CWKLNG.eLNG.DE), new object[] { });
			}
			else if (strCtrlID == "IDC_WABTRAILER_PLOMBE_OFFEN_ICO".NOWKT() && iPlombeWABTrailerScan < 2)
			{
				icon = PrabordIcons.IDI_WAB;
				strBezeichnungSoll = m_RessourcenEingabe.GetWABTrailerBezeichnung(m_RessourcenEingabe.strWABTrailer);
				strKennzeichenSoll = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_WAB_TRAILER, CWKLNG.eLNG.DE), new object[] { });
			}
			else
			{
				// Ungültig
				return;
			}

			// The capture dialog is opened in seal mode with the slot icon, the entered plate or
			// name, and the slot label. It gets no preset value and is not foreign.
			CRessourceErfassen.ShowDialog(m_GrafikAdapter, this, CRessourceErfassen.RessourceArt.ePlombe, icon, strBezeichnungSoll, strKennzeichenSoll, "", false).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
			{
				if (r.Status == WkModalDlgResult.OK)
				{
					CRessourceErfassen d = (CRessourceErfassen)s;
					if (strCtrlID == "IDC_TRUCK_PLOMBE_OFFEN_ICO".NOWKT())
					{
						m_RessourcenEingabe.strPlombennummer_Fahrzeug = d.m_strRessourceNr;
						iPlombeFahrzeugScan = 2;
					}
					else if (strCtrlID == "IDC_TRAILER_PLOMBE_OFFEN_ICO".NOWKT())
					{
						m_RessourcenEingabe.strPlombennummer_Trailer = d.m_strRessourceNr;
						iPlombeTrailerScan = 2;
					}
					else if (strCtrlID == "IDC_WABTRUCK_PLOMBE_OFFEN_ICO".NOWKT())
					{
						m_RessourcenEingabe.strPlombennummer_WABFahrzeug = d.m_strRessourceNr;
						iPlombeWABFahrzeugScan = 2;
					}
					else if (strCtrlID == "IDC_WABTRAILER_PLOMBE_OFFEN_ICO".NOWKT())
					{
						m_RessourcenEingabe.strPlombennummer_WABTrailer = d.m_strRessourceNr;
						iPlombeWABTrailerScan = 2;
					}
				}
				s.ReturnToParent(true);
			}));
		}

		/// <summary>
		/// Handles the scan icons. Truck and trailer either run their action at once (RFID) or
		/// start recognition and wait for OnProcessScanning (OCR). A foreign swap body opens the
		/// capture dialog, and an own one runs its action.
		/// </summary>
		void OnScan(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			string strCtrlID = ((IWkGrafikElement)sender).Name;
			CRessourceErfassen.RessourceArt RessourceArt = CRessourceErfassen.RessourceArt.eUnbekannt;
			string strIconSoll = "";
			string strKennzeichenSoll = "";
			string strKennzeichenIst = "";
			string strRessourceAktion = "";
			bool bFremd = false;
			// RFID is the default scan mode. OCR is chosen only under the rules below.
			string strScanArt = RFID;

			//
			// Fahrzeug RFId-Icon
			//
			
			if (strCtrlID == "IDC_TRUCK_SCAN_ICO".NOWKT())
			{
				if (m_bOCR_Available)
				{
					// For the company named in the configuration, OCR is only used for foreign
					// vehicles. All others always scan by OCR when it is available.
					if (WkSessionData.Instance.INI_Ablauf.GetString(("Allgemein").NOWKT(), ("Firma").NOWKT(), ("VALRALIX").NOWKT()) == "RENVIVO".NOWKT())
					{
						// Nur für fremde Ressourcen OCR
						if (m_bFahrzeugFremd)
						{
							strScanArt = OCR;
						}
					}
					else
					{
						//alle anderen Kunden sollen OCR als Scanart haben
						strScanArt = OCR;
					}
				}
				if (strScanArt == RFID)
				{
					// The action is derived with the scan icon ID, which matches none of the done
					// or foreign checks in GetRessourceAktionICO, and is then run directly.
					string strRessourceAktionFahrzeug = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strFahrzeug, m_RessourcenEingabe.strFahrzeug);
					DoAktionFahrzeug(strRessourceAktionFahrzeug);
				}
				else if (strScanArt == OCR)
				{
					// The OCR result arrives later through OnProcessScanning. The control ID
					// passed here selects the slot there.
					MobileMain.GetOsAdapter().StartOCR("IDC_TRUCK_SCAN_ICO".NOWKT(), 5, null, null);
				}
			}
			//
			// Trailer RFId-Icon
			//
			else if (strCtrlID == "IDC_TRAILER_SCAN_ICO".NOWKT())
			{
				if (m_bOCR_Available)
				{
					if (WkSessionData.Instance.INI_Ablauf.GetString(("Allgemein").NOWKT(), ("Firma").NOWKT(), ("VALRALIX").NOWKT()) == "RENVIVO".NOWKT())
					{
						// Nur für fremde Ressourcen OCR
						if (m_bTrailerFremd)
						{
							strScanArt = OCR;
						}
					}
					else
					{
						//alle anderen Kunden sollen OCR als Scanart haben
						strScanArt = OCR;
					}
				}

				if (strScanArt == RFID)
				{
					string strRessourceAktionTrailer = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strTrailer, m_RessourcenEingabe.strTrailer);
					DoAktionTrailer(strRessourceAktionTrailer);
				}
				else if (strScanArt == OCR)
				{
					MobileMain.GetOsAdapter().StartOCR("IDC_TRAILER_SCAN_ICO".NOWKT(), 5, null, null);

				}
			}
			//
			// WAB Fahrzeug RFId-Icon
			//
			else if (strCtrlID == "IDC_WABTRUCK_SCAN_ICO".NOWKT())
			{
				if (m_bWAB1Fremd)
				{
					// The planned swap body's number and description are looked up to prefill the
					// capture dialog.
					WAB_DATEN aDBWABDatenSoll = new WAB_DATEN();
					TourenUtils.GetWechselbrueckeDaten(m_RessourcenSoll.strWABFahrzeug, aDBWABDatenSoll);
					RessourceArt = CRessourceErfassen.RessourceArt.eWABFahrzeug;
					strIconSoll = PrabordIcons.IDI_FAHRZEUG;
					strKennzeichenSoll = aDBWABDatenSoll.strNummer;
					strKennzeichenIst = aDBWABDatenSoll.strBezeichnung;
					strRessourceAktion = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strWABFahrzeug, m_RessourcenEingabe.strWABFahrzeug);
					bFremd = m_bWAB1Fremd;
				}
				else
				{
					string strRessourceAktionWABFahrzeug = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strWABFahrzeug, m_RessourcenEingabe.strWABFahrzeug);
					DoAktionWABFahrzeug(strRessourceAktionWABFahrzeug);
				}
			}
			else if (strCtrlID == "IDC_WABTRAILER_SCAN_ICO".NOWKT())
			{
				if (m_bWAB2Fremd)
				{
					WAB_DATEN aDBWABDatenSoll = new WAB_DATEN();
					TourenUtils.GetWechselbrueckeDaten(m_RessourcenSoll.strWABTrailer, aDBWABDatenSoll);
					RessourceArt = CRessourceErfassen.RessourceArt.eWABTRailer;
					strIconSoll = PrabordIcons.IDI_WAB;
					strKennzeichenSoll = aDBWABDatenSoll.strNummer;
					strKennzeichenIst = aDBWABDatenSoll.strBezeichnung;
					strRessourceAktion = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strWABTrailer, m_RessourcenEingabe.strWABTrailer);
					bFremd = m_bWAB2Fremd;
				}
				else
				{
					string strRessourceAktionWABTrailer = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strWABTrailer, m_RessourcenEingabe.strWABTrailer);
					DoAktionWABTrailer(strRessourceAktionWABTrailer);
				}
			}

			// Keine RFId-Icon
			if (RessourceArt == CRessourceErfassen.RessourceArt.eUnbekannt)
			{
				// The truck and trailer branches never set RessourceArt, and neither does an own
				// swap body, so each of those returns here.
				return;
			}

			// RFID-Icon
			CRessourceErfassen.ShowDialog(m_GrafikAdapter, this, RessourceArt, strIconSoll, strKennzeichenSoll, strKennzeichenIst, strRessourceAktion, bFremd).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
			{
				// On OK, the captured number becomes the slot's entry. The slot is marked done,
				// and also swapped when a swap is planned there.
				CRessourceErfassen dr = (CRessourceErfassen)s;
				if (r.Status == WkModalDlgResult.OK)
				{
					if (strCtrlID == "IDC_TRUCK_SCAN_ICO".NOWKT())
					{
						m_RessourcenEingabe.strFahrzeug = dr.m_strRessourceNr;
						CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
						if (m_bTauschFahrzeug)
						{
							CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = true;
						}
					}
					else if (strCtrlID == "IDC_TRAILER_SCAN_ICO".NOWKT())
					{
						m_RessourcenEingabe.strTrailer = dr.m_strRessourceNr;
						CBcSetup.Instance.m_bDoneAktionTrailer = true;
						if (m_bTauschTrailer)
						{
							CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = true;
						}
					}
					else if (strCtrlID == "IDC_WABTRUCK_SCAN_ICO".NOWKT())
					{
						m_RessourcenEingabe.strWABFahrzeug = dr.m_strRessourceNr;
						CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
						if (m_bTauschWABFahrzeug)
						{
							CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = true;
						}
					}
					else if (strCtrlID == "IDC_WABTRAILER_SCAN_ICO".NOWKT())
					{
						m_RessourcenEingabe.strWABTrailer = dr.m_strRessourceNr;
						CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
						if (m_bTauschWABTrailer)
						{
							CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = true;
						}
					}
				}
				s.ReturnToParent(true);
			}));
		}

		/// <summary>
		/// Handles taps on the truck chooser. With no action available, or in unplanned mode, the
		/// driver confirms changing the tour first. Otherwise the action from the icon logic runs
		/// directly.
		/// </summary>
		void OnAuswahlFahrzeug(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			// A slot whose entry already matches the plan ignores taps unless the page is in
			// unplanned mode.
			if ((CBcSetup.Instance.m_bDoneAktionFahrzeug == true) && m_bUngeplanteRessourcenActionen == false && (m_RessourcenSoll.strFahrzeug == m_RessourcenEingabe.strFahrzeug))
			{
				return;
			}
			string strCtrlID = ((IWkGrafikElement)sender).Name;
			// The action is derived with the chooser ID, which matches the done and foreign checks
			// in GetRessourceAktionICO.
			string ressourcenAktion = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strFahrzeug, m_RessourcenEingabe.strFahrzeug);

			// With no planned action, or in unplanned mode, the driver must confirm changing the
			// tour. The entry then decides between pickup (when empty) and drop.
			if (ressourcenAktion == KeineAktion || m_bUngeplanteRessourcenActionen)
			{
				// The question is asked only while the setup has a tour position, and only when
				// the entry is empty or the actual truck is set. Otherwise the derived action runs
				// unchanged.
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
				{
					if (String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug) || (!String.IsNullOrEmpty(m_RessourcenIst.strFahrzeug)))
					{
						string strFrage;
						// A planned truck gets the question with the planned-vehicle text. Without
						// a plan, the extra text differs for an empty and a filled entry.
						if (!String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug))
						{
							strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ, CWKLNG.eLNG.DE), new object[] { });
						}
						else
						{
							strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR;
							if (String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug))
							{
								strFrage += LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ1, CWKLNG.eLNG.DE), new object[] { });
							}
							else
							{
								strFrage += LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ2, CWKLNG.eLNG.DE), new object[] { });
							}
						}
						ShowQuestion(strFrage, new EventHandler((object s1, EventArgs e1) =>
						{
							// The action is decided by the entry at answer time: empty means
							// pickup, filled means drop.
							if (String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug))
							{
								ressourcenAktion = Aufnehmen;
							}
							if (!String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug))
							{
								ressourcenAktion = Abstellen;
							}
							DoAktionFahrzeug(ressourcenAktion);
						}), new EventHandler((object s2, EventArgs e2) =>
						{
						}));
						return;
					}
				}
			}
			// Reached when a plain action exists in planned mode, or when neither question
			// condition holds.
			DoAktionFahrzeug(ressourcenAktion);
		}

		/// <summary>
		/// Runs one truck action. A pickup opens the selection list for an own truck or the capture
		/// dialog for a foreign one. A drop either asks to remove the truck, when the position has
		/// no parking places, or opens CFahrzeugAbstellen.
		/// </summary>
		private void DoAktionFahrzeug(string ressourcenAktion)
		{
			// Second-generation swap mode allows a done slot to be redone while its entry differs
			// from the plan. The older mode blocks it once it is done.
			if (m_bRessourcenWechsel2)
			{
				if ((CBcSetup.Instance.m_bDoneAktionFahrzeug == true) && m_bUngeplanteRessourcenActionen == false && (m_RessourcenSoll.strFahrzeug == m_RessourcenEingabe.strFahrzeug))
				{
					return;
				}
			}
			else
			{
				if ((CBcSetup.Instance.m_bDoneAktionFahrzeug == true) && m_bUngeplanteRessourcenActionen == false)
				{
					return;
				}
			}

			FAHRZEUG_DATEN aDBFahrzeugDatenSoll = new FAHRZEUG_DATEN();
			// If the planned vehicle is not in the table, its raw ID is used as the number for the
			// capture dialog.
			if (!TourenUtils.GetFahrzeugDaten(m_RessourcenSoll.strFahrzeug, aDBFahrzeugDatenSoll) && m_RessourcenSoll.strFahrzeug != KEINE_VORGABE)
			{
				// FS-1798 Wenn aus den Zweiten Begegnungspositionen ausgewählt wird, ist es nicht möglich im Kennzeichenselektionsdialog nicht ausgewählt zu werden,
				// Es soll für diese Ressourcen (aus 2. Slot der begegnungsposition) der Wert direkt übergeben werden,
				// wenn der normal übergebene Weg nicht funktioniert
				aDBFahrzeugDatenSoll.strNummer = m_RessourcenSoll.strFahrzeug;
			}

			// In second-generation mode only a pickup opens selection. In the older mode anything
			// except a drop does.
			if (m_bRessourcenWechsel2 ? ressourcenAktion == Aufnehmen : ressourcenAktion != Abstellen)
			{
				// Eigene Ressource
				if (!m_bFahrzeugFremd)
				{
					// With KEINE_VORGABE the list gets no planned preselection.
					string strKennzeichenSoll = "";
					if (m_RessourcenSoll.strFahrzeug != KEINE_VORGABE)
					{
						strKennzeichenSoll = m_RessourcenSoll.strFahrzeug;
					}

					// The current value for the list is the entry in second-generation mode and
					// the actual truck otherwise.
					string strKennzeichenIst = m_bRessourcenWechsel2 ? m_RessourcenEingabe.strFahrzeug : m_RessourcenIst.strFahrzeug;
					// Slot code 0 selects trucks. The last argument is true when a current value
					// exists.
					CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, strKennzeichenSoll, strKennzeichenIst, 0, !String.IsNullOrEmpty(strKennzeichenIst)).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
					{
						if (r.Status == WkModalDlgResult.OK)
						{
							CTrailerAuswahl d = (CTrailerAuswahl)s;
							// On OK, the chosen ID becomes the entry and the planned seal is
							// copied into the entry seal. The slot is marked done, and also
							// swapped when a swap is planned.
							m_RessourcenEingabe.strFahrzeug = d.m_strSelectedRessourcenID;
							m_RessourcenEingabe.strPlombennummer_Fahrzeug = m_RessourcenSoll.strPlombennummer_Fahrzeug;
							CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
							if (m_bTauschFahrzeug)
							{
								CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = true;
							}

							FAHRZEUG_DATEN aDBFahrzeugDatenEingabe = new FAHRZEUG_DATEN();
							// Whether the chosen truck is a rack or a single vehicle decides the
							// swap body plan. A truck missing from the table leaves that plan
							// unchanged.
							if (TourenUtils.GetFahrzeugDaten(m_RessourcenEingabe.strFahrzeug, aDBFahrzeugDatenEingabe))
							{
								// A rack vehicle ("1") with no swap body entered brings the
								// planned swap body back. A single vehicle ("0") clears swap body
								// plan and entry and marks that slot done.
								if (aDBFahrzeugDatenEingabe.strGestellFahrzeug == "1".NOWKT())
								{
									// Gestellfahrzeug
									if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
									{
										// Example: with no planned truck, picking up a rack
										// vehicle with no swap body entered opens the swap body
										// slot again and sets its planned action flag. The planned
										// ID is then restored from the initial static value.
										if (String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug))
										{
											CBcSetup.Instance.m_bDoneAktionWABFahrzeug  = false; // WAB entfernt
											m_RessourcenSoll.bSetOrRemoveWABFahrzeug = true;
										}
										m_RessourcenSoll.strWABFahrzeug = strRessourcenSollWABFahrzeugInitial;
									}
								}
								else if (aDBFahrzeugDatenEingabe.strGestellFahrzeug == "0".NOWKT())
								{
									// Einzelfahrzeug
									CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
									m_RessourcenSoll.bSetOrRemoveWABFahrzeug = false;
									m_RessourcenSoll.strWABFahrzeug = "";
									m_RessourcenEingabe.strWABFahrzeug = "";
								}
							}
						}
						s.ReturnToParent(true);
					}));
				}
				else // Externe Ressource, OCR
				{
					// The foreign path prefills the planned number and plate. A planned truck
					// missing from the table carries its raw ID as number and counts as own in the
					// check below, so no foreign number is stored.
					CRessourceErfassen.ShowDialog(m_GrafikAdapter, this, CRessourceErfassen.RessourceArt.eFahrzeug, PrabordIcons.IDI_FAHRZEUG, aDBFahrzeugDatenSoll.strNummer, aDBFahrzeugDatenSoll.strKennzeichen, ressourcenAktion, m_bFahrzeugFremd).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
					{
						CRessourceErfassen d = (CRessourceErfassen)s;
						if (r.Status == WkModalDlgResult.OK)
						{
							if (aDBFahrzeugDatenSoll.iEigenFremd == 1)
							{
								// Fremd
								m_RessourcenEingabe.strFahrzeugNrFremd = aDBFahrzeugDatenSoll.strNummer;
								m_RessourcenEingabe.strFahrzeug = d.m_strRessourceNr;
							}
							else
							{
								m_RessourcenEingabe.strFahrzeug = d.m_strRessourceNr;
							}
							m_RessourcenEingabe.strPlombennummer_Fahrzeug = m_RessourcenSoll.strPlombennummer_Fahrzeug;

							CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
							if (m_bTauschFahrzeug)
							{
								CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = true;
							}
						}
						s.ReturnToParent(true);
					}));
				}
			}
			else
			{
				// Abstellen
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID) && !TourenUtils.TourpositionHatFahrzeugStellPlaetze(m_strTourPosID))
				{
					// Keine Abstellmöglichkeit, normales Fahrzeugabstellen und Ressource wieder freigeben
					if (String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug))
					{
						// Without parking places, an empty entry leaves nothing to drop.
						return;
					}

					// The question names the plate of the entered truck, looked up through the
					// actual handler.
					ShowQuestion(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_FAHRZEUGABSTELLEN_SCANENTFERNEN_FRAGE, CWKLNG.eLNG.DE), new object[] { m_RessourcenIst.GetFahrzeugKennzeichen(m_RessourcenEingabe.strFahrzeug) }), new EventHandler((object s1, EventArgs e1) =>
					{
						// In second-generation mode the drop finishes the slot only without a swap
						// and without a planned truck. Example: with planned "A" and actual "B",
						// dropping B leaves the slot open with an empty entry, so the next rebuild
						// offers picking up A.
						if (m_bRessourcenWechsel2)
						{
							if (!m_bTauschFahrzeug)
							{
								if (string.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug))
								{
									CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
								}
							}
						}
						else
						{
							CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
							if (m_bTauschFahrzeug)
							{
								CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = true;
							}
						}

						// The entry, its foreign number and its seal are cleared, and the seal
						// state goes back to no requirement.
						m_RessourcenEingabe.strFahrzeug = string.Empty;
						m_RessourcenEingabe.strFahrzeugNrFremd = string.Empty;
						m_RessourcenEingabe.strPlombennummer_Fahrzeug = string.Empty;
						iPlombeFahrzeugScan = 0;

						// Dropping a carrier also drops the swap body it carries. That slot counts
						// as done unless a swap is pending for it.
						if (!String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug) && !m_bUngeplanteRessourcenActionen)
						{
							m_RessourcenEingabe.strWABFahrzeug = string.Empty;
							m_RessourcenEingabe.strPlombennummer_WABFahrzeug = string.Empty;
							iPlombeWABFahrzeugScan = 0;
							
							if (!m_bTauschWABFahrzeug)
							{
								CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
							}
						}
						// The question does not return through a child dialog, so the page is
						// rebuilt here.
						RefreshDialog();
					}), new EventHandler((object s2, EventArgs e2) =>
					{
					}));
					return;
				}
				string strKundenID;
				string strKundenArt;
				strKundenID = null;
				strKundenArt = null;
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
				{
					// The customer number and type come from the setup's current position. Without
					// a position both stay null.
					TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out strKundenID, out strKundenArt);
				}
				// The parking dialog gets the actual truck, not the entry.
				CFahrzeugAbstellen.ShowDialog(m_GrafikAdapter, this, m_RessourcenIst.strFahrzeug, strKundenID, strKundenArt).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
				{
					if (r.Status == WkModalDlgResult.OK)
					{
						CFahrzeugAbstellen d = (CFahrzeugAbstellen)s;
						// The chosen parking place is kept for the drop record that
						// VerarbeiteRessourcen writes on OK.
						m_strFahrzeugStellplatz = d.m_StrStellpatz;
						m_RessourcenEingabe.strFahrzeug = "";
						CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
						if (m_bTauschFahrzeug)
						{
							CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = true;
						}

						if (!String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug) && !m_bUngeplanteRessourcenActionen)
						{
							m_RessourcenEingabe.strWABFahrzeug = "";
							CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
						}
					}
					s.ReturnToParent(true);
				}));
			}
		}

		/// <summary>
		/// Same flow as the truck chooser for the first swap body. The done guard here follows the
		/// swap mode, like DoAktionWABFahrzeug.
		/// </summary>
		void OnAuswahlWABFahrzeug(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			if (m_bRessourcenWechsel2)
			{
				if ((CBcSetup.Instance.m_bDoneAktionWABFahrzeug == true) && m_bUngeplanteRessourcenActionen == false && (m_RessourcenSoll.strWABFahrzeug == m_RessourcenEingabe.strWABFahrzeug))
				{
					return;
				}
			}
			else
			{
				if ((CBcSetup.Instance.m_bDoneAktionWABFahrzeug == true) && m_bUngeplanteRessourcenActionen == false)
				{
					return;
				}
			}

			string strCtrlID = ((IWkGrafikElement)sender).Name;
			string ressourcenAktion = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strWABFahrzeug, m_RessourcenEingabe.strWABFahrzeug);

			if (ressourcenAktion == KeineAktion || m_bUngeplanteRessourcenActionen)
			{
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
				{
					if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug) || (!String.IsNullOrEmpty(m_RessourcenIst.strWABFahrzeug)))
					{
						string strFrage;
						if (!String.IsNullOrEmpty(m_RessourcenSoll.strWABFahrzeug))
						{
							strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ, CWKLNG.eLNG.DE), new object[] { });
						}
						else
						{
							strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR;
							if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
							{
								strFrage += LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ1, CWKLNG.eLNG.DE), new object[] { });
							}
							else
							{
								strFrage += LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ2, CWKLNG.eLNG.DE), new object[] { });
							}
						}
						ShowQuestion(strFrage, new EventHandler((object s1, EventArgs e1) =>
						{
							if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
							{
								ressourcenAktion = Aufnehmen;
							}
							if (!String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
							{
								ressourcenAktion = Abstellen;
							}
							DoAktionWABFahrzeug(ressourcenAktion);
						}), new EventHandler((object s2, EventArgs e2) =>
						{
						}));
						return;
					}
				}
			}
			DoAktionWABFahrzeug(ressourcenAktion);
		}

		/// <summary>
		/// Runs a first swap body action like DoAktionFahrzeug, but without the rack check. A
		/// pickup refuses an ID already entered for the second swap body.
		/// </summary>
		private void DoAktionWABFahrzeug(string ressourcenAktion)
		{
			if (m_bRessourcenWechsel2)
			{
				if ((CBcSetup.Instance.m_bDoneAktionWABFahrzeug == true) && m_bUngeplanteRessourcenActionen == false && (m_RessourcenSoll.strWABFahrzeug == m_RessourcenEingabe.strWABFahrzeug))
				{
					return;
				}
			}
			else
			{
				if ((CBcSetup.Instance.m_bDoneAktionWABFahrzeug == true) && m_bUngeplanteRessourcenActionen == false)
				{
					return;
				}
			}

			WAB_DATEN aDBWABDatenSoll = new WAB_DATEN();
			if (!TourenUtils.GetWechselbrueckeDaten(m_RessourcenSoll.strWABFahrzeug, aDBWABDatenSoll) && m_RessourcenSoll.strWABFahrzeug != KEINE_VORGABE)
			{
				aDBWABDatenSoll.strNummer = m_RessourcenSoll.strWABFahrzeug;
			}

			if (m_bRessourcenWechsel2 ? ressourcenAktion == Aufnehmen : ressourcenAktion != Abstellen)
			{
				// Eigene Ressource
				if (!m_bWAB1Fremd || m_bIgnoreFremdWAB)
				{
					string strKennzeichenSoll = "";
					if (m_RessourcenSoll.strWABFahrzeug != KEINE_VORGABE)
					{
						strKennzeichenSoll = m_RessourcenSoll.strWABFahrzeug;
					}
					string strKennzeichenIst = m_bRessourcenWechsel2 ? m_RessourcenEingabe.strWABFahrzeug : m_RessourcenIst.strWABFahrzeug;
					// Slot code 2 selects swap bodies for the truck.
					CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, strKennzeichenSoll, strKennzeichenIst, 2, !String.IsNullOrEmpty(strKennzeichenIst)).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
					{
						if (r.Status == WkModalDlgResult.OK)
						{
							CTrailerAuswahl d = (CTrailerAuswahl)s;
							// The same swap body cannot be entered on both the truck and the
							// trailer.
							if (d.m_strSelectedRessourcenID == m_RessourcenEingabe.strWABTrailer)
							{
								ShowMessageBoxHinweis(CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_SCAN_ERROR), CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_DOPPELT_GESCANNT_AUSWAHL), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_OK), new object[] { }), null);
							}
							else
							{
								m_RessourcenEingabe.strWABFahrzeug = d.m_strSelectedRessourcenID;
								m_RessourcenEingabe.strPlombennummer_WABFahrzeug = m_RessourcenSoll.strPlombennummer_WABFahrzeug;
								CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
								if (m_bTauschWABFahrzeug)
								{
									CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = true;
								}
							}
						}
						s.ReturnToParent(true);
					}));
				}
				else // Externe Ressource, OCR
				{
					CRessourceErfassen.ShowDialog(m_GrafikAdapter, this, CRessourceErfassen.RessourceArt.eWABFahrzeug, PrabordIcons.IDI_FAHRZEUG, aDBWABDatenSoll.strNummer, aDBWABDatenSoll.strBezeichnung, ressourcenAktion, m_bWAB1Fremd).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
					{
						CRessourceErfassen d = (CRessourceErfassen)s;
						if (r.Status == WkModalDlgResult.OK)
						{
							if (d.m_strRessourceNr == m_RessourcenEingabe.strWABTrailer)
							{
								ShowMessageBoxHinweis(CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_SCAN_ERROR), CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_DOPPELT_GESCANNT_AUSWAHL), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_OK), new object[] { }), null);
							}
							else
							{
								CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
								if (m_bTauschWABFahrzeug)
								{
									CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = true;
								}
								m_RessourcenEingabe.strWABFahrzeug = d.m_strRessourceNr;
								m_RessourcenEingabe.strPlombennummer_WABFahrzeug = m_RessourcenSoll.strPlombennummer_WABFahrzeug;
							}
						}
						s.ReturnToParent(true);
					}));
				}
			}
			else
			{
				// Abstellen
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID) && !TourenUtils.TourpositionHatWABFahrzeugStellPlaetze(m_strTourPosID))
				{
					// Keine Abstellmöglichkeit, normales Fahrzeugabstellen und Ressource wieder freigeben
					if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
					{
						return;
					}
					// The question names the entered swap body.
					ShowQuestion(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_FAHRZEUGABSTELLEN_SCANENTFERNEN_FRAGE, CWKLNG.eLNG.DE), new object[] { m_RessourcenEingabe.GetWABFahrzeugBezeichnung(m_RessourcenEingabe.strWABFahrzeug) }), new EventHandler((object s1, EventArgs e1) =>
					{
						if (m_bRessourcenWechsel2)
						{
							if (!m_bTauschWABFahrzeug)
							{
								if (string.IsNullOrEmpty(m_RessourcenSoll.strWABFahrzeug))
								{
									CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
								}
							}
						}
						else
						{
							CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
							if (m_bTauschWABFahrzeug)
							{
								CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = true;
							}
						}

						string strKundenIDPos, strKundenArtPos;
						TourenUtils.GetKundenNummerUndArt(m_strTourPosID, out strKundenIDPos, out strKundenArtPos);

						m_RessourcenEingabe.strWABFahrzeug = string.Empty;
						m_RessourcenEingabe.strPlombennummer_WABFahrzeug = string.Empty;
						iPlombeWABFahrzeugScan = 0;
						RefreshDialog();
					}), new EventHandler((object s2, EventArgs e2) =>
					{
					}));
					return;
				}

				string strKundenID;
				string strKundenArt;
				strKundenID = null;
				strKundenArt = null;
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
				{
					TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out strKundenID, out strKundenArt);
				}
				// The parking dialog gets the actual first swap body.
				CFahrzeugAbstellen.ShowDialog(m_GrafikAdapter, this, m_RessourcenIst.strWABFahrzeug, strKundenID, strKundenArt).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
				{
					if (r.Status == WkModalDlgResult.OK)
					{
						CFahrzeugAbstellen d = (CFahrzeugAbstellen)s;
						m_strWABFahrzeugStellplatz = d.m_StrStellpatz;

						CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
						if (m_bTauschWABFahrzeug)
						{
							CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = true;
						}

						m_RessourcenEingabe.strWABFahrzeug = "";
					}
					s.ReturnToParent(true);
				}));
			}
		}

		/// <summary>
		/// Same flow as the truck chooser, for the trailer fields and the trailer question texts.
		/// </summary>
		void OnAuswahlTrailer(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			if ((CBcSetup.Instance.m_bDoneAktionTrailer == true) && m_bUngeplanteRessourcenActionen == false && (m_RessourcenSoll.strTrailer == m_RessourcenEingabe.strTrailer))
			{
				return;
			}
			string strCtrlID = ((IWkGrafikElement)sender).Name;
			string ressourcenAktion = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strTrailer, m_RessourcenEingabe.strTrailer);

			if (ressourcenAktion == KeineAktion || m_bUngeplanteRessourcenActionen)
			{
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
				{
					if (String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer) || (!String.IsNullOrEmpty(m_RessourcenIst.strTrailer)))
					{
						string strFrage;
						if (!String.IsNullOrEmpty(m_RessourcenSoll.strTrailer))
						{
							strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ, CWKLNG.eLNG.DE), new object[] { });
						}
						else
						{
							strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR;
							if (String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
							{
								strFrage += LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ1, CWKLNG.eLNG.DE), new object[] { });
							}
							else
							{
								strFrage += LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ2, CWKLNG.eLNG.DE), new object[] { });
							}
						}
						ShowQuestion(strFrage, new EventHandler((object s1, EventArgs e1) =>
						{
							if (String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
							{
								ressourcenAktion = Aufnehmen;
							}
							if (!String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
							{
								ressourcenAktion = Abstellen;
							}
							DoAktionTrailer(ressourcenAktion);
						}), new EventHandler((object s2, EventArgs e2) =>
						{
						}));
						return;
					}
				}
			}
			DoAktionTrailer(ressourcenAktion);
		}

		/// <summary>
		/// Same structure as DoAktionFahrzeug for the trailer. The list uses slot code 1, and the
		/// rack check acts on the second swap body.
		/// </summary>
		private void DoAktionTrailer(string ressourcenAktion)
		{
			if (m_bRessourcenWechsel2)
			{
				if ((CBcSetup.Instance.m_bDoneAktionTrailer == true) && m_bUngeplanteRessourcenActionen == false && (m_RessourcenSoll.strTrailer == m_RessourcenEingabe.strTrailer))
				{
					return;
				}
			}
			else
			{
				if ((CBcSetup.Instance.m_bDoneAktionTrailer == true) && m_bUngeplanteRessourcenActionen == false)
				{
					return;
				}
			}

			TRAILER_DATEN aDBTrailerDatenSoll = new TRAILER_DATEN();
			if (!TourenUtils.GetTrailerDaten(m_RessourcenSoll.strTrailer, aDBTrailerDatenSoll) && m_RessourcenSoll.strTrailer != KEINE_VORGABE)
			{
				aDBTrailerDatenSoll.strNummer = m_RessourcenSoll.strTrailer;
			}

			if (m_bRessourcenWechsel2 ? ressourcenAktion == Aufnehmen : ressourcenAktion != Abstellen)
			{

				// Eigene Ressource
				if (!m_bTrailerFremd)
				{
					string strKennzeichenSoll = "";
					if (m_RessourcenSoll.strTrailer != KEINE_VORGABE)
					{
						strKennzeichenSoll = m_RessourcenSoll.strTrailer;
					}

					string strKennzeichenIst = m_bRessourcenWechsel2 ? m_RessourcenEingabe.strTrailer : m_RessourcenIst.strTrailer;
					// Slot code 1 selects trailers.
					CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, strKennzeichenSoll, strKennzeichenIst, 1, !String.IsNullOrEmpty(strKennzeichenIst)).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
					{
						if (r.Status == WkModalDlgResult.OK)
						{
							CTrailerAuswahl d = (CTrailerAuswahl)s;
							m_RessourcenEingabe.strTrailer = d.m_strSelectedRessourcenID;
							m_RessourcenEingabe.strPlombennummer_Trailer = m_RessourcenSoll.strPlombennummer_Trailer;
							CBcSetup.Instance.m_bDoneAktionTrailer = true;
							if (m_bTauschTrailer)
							{
								CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = true;
							}

							TRAILER_DATEN aDBTrailerDatenEingabe = new TRAILER_DATEN();
							// A rack trailer restores the planned second swap body from the
							// initial static value. A single trailer clears that plan and entry
							// and marks the slot done.
							if (TourenUtils.GetTrailerDaten(m_RessourcenEingabe.strTrailer, aDBTrailerDatenEingabe))
							{
								if (aDBTrailerDatenEingabe.strGestellFahrzeug == "1".NOWKT())
								{
									// Gestellfahrzeug
									if (String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
									{
										CBcSetup.Instance.m_bDoneAktionWABTrailer = false; // WAB holen
										m_RessourcenSoll.bSetOrRemoveWABTrailer = true;
									}
									m_RessourcenSoll.strWABTrailer = strRessourcenSollWABTrailerInitial;
								}
								else if (aDBTrailerDatenEingabe.strGestellFahrzeug == "0".NOWKT())
								{
									// Einzelfahrzeug
									CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
									m_RessourcenSoll.bSetOrRemoveWABTrailer = false;
									m_RessourcenSoll.strWABTrailer = "";
									m_RessourcenEingabe.strWABTrailer = "";
								}
							}
						}
						s.ReturnToParent(true);
					}));
				}
				else // Externe Ressource, OCR
				{
					CRessourceErfassen.ShowDialog(m_GrafikAdapter, this, CRessourceErfassen.RessourceArt.eTrailer, PrabordIcons.IDI_HAENGER, aDBTrailerDatenSoll.strNummer, aDBTrailerDatenSoll.strKennzeichen, ressourcenAktion, m_bTrailerFremd).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
					{
						CRessourceErfassen d = (CRessourceErfassen)s;
						if (r.Status == WkModalDlgResult.OK)
						{
							if (aDBTrailerDatenSoll.iEigenFremd == 1)
							{
								// Fremd
								m_RessourcenEingabe.strTrailerNrFremd = aDBTrailerDatenSoll.strNummer;
								m_RessourcenEingabe.strTrailer = d.m_strRessourceNr;
							}
							else
							{
								m_RessourcenEingabe.strTrailer = d.m_strRessourceNr;
							}
							m_RessourcenEingabe.strPlombennummer_Trailer = m_RessourcenSoll.strPlombennummer_Trailer;
							CBcSetup.Instance.m_bDoneAktionTrailer = true;
							if (m_bTauschTrailer)
							{
								CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = true;
							}
						}
						s.ReturnToParent(true);
					}));
				}
			}
			else
			{
				// Abstellen
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID) && !TourenUtils.TourpositionHatTrailerStellPlaetze(m_strTourPosID))
				{
					// Keine Abstellmöglichkeit, normales Fahrzeugabstellen und Ressource wieder freigeben
					if (String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
					{
						return;
					}

					// The trailer uses its own question text for a position without trailer
					// places.
					ShowQuestion(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_FAHRZEUGABSTELLEN_KEINTRAILERPLATZ, CWKLNG.eLNG.DE), new object[] { m_RessourcenEingabe.GetTrailerKennzeichen(m_RessourcenEingabe.strTrailer) }), new EventHandler((object s1, EventArgs e1) =>
					{
						if (m_bRessourcenWechsel2)
						{
							if (!m_bTauschTrailer)
							{
								if (string.IsNullOrEmpty(m_RessourcenSoll.strTrailer))
								{
									CBcSetup.Instance.m_bDoneAktionTrailer = true;
								}
							}
						}
						else
						{
							CBcSetup.Instance.m_bDoneAktionTrailer = true;
							string strKundenIDPos, strKundenArtPos;
							TourenUtils.GetKundenNummerUndArt(m_strTourPosID, out strKundenIDPos, out strKundenArtPos);
							if (m_bTauschTrailer)
							{
								CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = true;
							}
						}

						m_RessourcenEingabe.strTrailer = string.Empty;
						m_RessourcenEingabe.strTrailerNrFremd = string.Empty;
						m_RessourcenEingabe.strPlombennummer_Trailer = string.Empty;
						iPlombeTrailerScan = 0;

						// Dropping the trailer also drops the second swap body it carries, unless
						// in unplanned mode. That slot counts as done unless a swap is pending for
						// it.
						if (!String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer) && !m_bUngeplanteRessourcenActionen)
						{
							m_RessourcenEingabe.strWABTrailer = string.Empty;
							m_RessourcenEingabe.strPlombennummer_WABTrailer = string.Empty;
							iPlombeWABTrailerScan = 0;

							if (!m_bTauschWABTrailer)
							{
								CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
							}
						}
						RefreshDialog();
					}), new EventHandler((object s2, EventArgs e2) =>
					{
					}));
					return;
				}
				string strKundenID;
				string strKundenArt;
				strKundenID = null;
				strKundenArt = null;
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
				{
					TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out strKundenID, out strKundenArt);
				}
				CFahrzeugAbstellen.ShowDialog(m_GrafikAdapter, this, m_RessourcenIst.strTrailer, strKundenID, strKundenArt).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
				{
					if (r.Status == WkModalDlgResult.OK)
					{
						CFahrzeugAbstellen d = (CFahrzeugAbstellen)s;
						m_strTrailerStellplatz = d.m_StrStellpatz;
						m_RessourcenEingabe.strTrailer = "";
						CBcSetup.Instance.m_bDoneAktionTrailer = true;
						if (m_bTauschTrailer)
						{
							CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = true;
						}

						if (!String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer) && !m_bUngeplanteRessourcenActionen)
						{
							m_RessourcenEingabe.strWABTrailer = "";
							CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
						}
					}
					s.ReturnToParent(true);
				}));
			}
		}

		/// <summary>
		/// Same flow as the first swap body chooser for the second swap body.
		/// </summary>
		void OnAuswahlWABTrailer(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			if (m_bRessourcenWechsel2)
			{
				if ((CBcSetup.Instance.m_bDoneAktionWABTrailer == true) && m_bUngeplanteRessourcenActionen == false && (m_RessourcenSoll.strWABTrailer == m_RessourcenEingabe.strWABTrailer))
				{
					return;
				}
			}
			else
			{
				if ((CBcSetup.Instance.m_bDoneAktionWABTrailer == true) && m_bUngeplanteRessourcenActionen == false)
				{
					return;
				}
			}
			string strCtrlID = ((IWkGrafikElement)sender).Name;
			string ressourcenAktion = GetRessourceAktionICO(strCtrlID, m_RessourcenSoll.strWABTrailer, m_RessourcenEingabe.strWABTrailer);

			if (ressourcenAktion == KeineAktion || m_bUngeplanteRessourcenActionen)
			{
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
				{
					if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer) || (!String.IsNullOrEmpty(m_RessourcenIst.strWABTrailer)))
					{
						string strFrage;
						if (!String.IsNullOrEmpty(m_RessourcenSoll.strWABTrailer))
						{
							strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ, CWKLNG.eLNG.DE), new object[] { });
						}
						else
						{
							strFrage = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FRAGE, CWKLNG.eLNG.DE), new object[] { }) + CWKLNG.CR;
							if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
							{
								strFrage += LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ1, CWKLNG.eLNG.DE), new object[] { });
							}
							else
							{
								strFrage += LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ2, CWKLNG.eLNG.DE), new object[] { });
							}
						}
						ShowQuestion(strFrage, new EventHandler((object s1, EventArgs e1) =>
						{
							if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
							{
								ressourcenAktion = Aufnehmen;
							}
							if (!String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
							{
								ressourcenAktion = Abstellen;
							}
							DoAktionWABTrailer(ressourcenAktion);
						}), new EventHandler((object s2, EventArgs e2) =>
						{
						}));
						return;
					}
				}
			}
			DoAktionWABTrailer(ressourcenAktion);
		}

		/// <summary>
		/// Runs a second swap body action like DoAktionWABFahrzeug. A pickup refuses an ID already
		/// entered for the first swap body. Without a setup position the drop goes straight to the
		/// parking dialog.
		/// </summary>
		private void DoAktionWABTrailer(string ressourcenAktion)
		{
			if (m_bRessourcenWechsel2)
			{
				if ((CBcSetup.Instance.m_bDoneAktionWABTrailer == true) && m_bUngeplanteRessourcenActionen == false && (m_RessourcenSoll.strWABTrailer == m_RessourcenEingabe.strWABTrailer))
				{
					return;
				}
			}
			else
			{
				if ((CBcSetup.Instance.m_bDoneAktionWABTrailer == true) && m_bUngeplanteRessourcenActionen == false)
				{
					return;
				}
			}
			WAB_DATEN aDBWABDatenSoll = new WAB_DATEN();
			if (!TourenUtils.GetWechselbrueckeDaten(m_RessourcenSoll.strWABTrailer, aDBWABDatenSoll) && m_RessourcenSoll.strWABTrailer != KEINE_VORGABE)
			{
				aDBWABDatenSoll.strNummer = m_RessourcenSoll.strWABTrailer;
			}

			if (m_bRessourcenWechsel2 ? ressourcenAktion == Aufnehmen : ressourcenAktion != Abstellen)
			{
				// Aufnehmen 
				// Eigene Ressource
				if (!m_bWAB2Fremd || m_bIgnoreFremdWAB)
				{
					string strKennzeichenSoll = "";
					if (m_RessourcenSoll.strWABTrailer != KEINE_VORGABE)
					{
						strKennzeichenSoll = m_RessourcenSoll.strWABTrailer;
					}
					string strKennzeichenIst = m_bRessourcenWechsel2 ? m_RessourcenEingabe.strWABTrailer : m_RessourcenIst.strWABTrailer;
					// Slot code 5 selects swap bodies for the trailer.
					CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, strKennzeichenSoll, strKennzeichenIst, 5, !String.IsNullOrEmpty(strKennzeichenIst)).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
					{
						if (r.Status == WkModalDlgResult.OK)
						{
							CTrailerAuswahl d = (CTrailerAuswahl)s;
							if (d.m_strSelectedRessourcenID == m_RessourcenEingabe.strWABFahrzeug)
							{
								ShowMessageBoxHinweis(CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_SCAN_ERROR), CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_DOPPELT_GESCANNT_AUSWAHL), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_OK), new object[] { }), null);
							}
							else
							{
								m_RessourcenEingabe.strWABTrailer = d.m_strSelectedRessourcenID;
								m_RessourcenEingabe.strPlombennummer_WABTrailer = m_RessourcenSoll.strPlombennummer_WABTrailer;

								CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
								if (m_bTauschWABTrailer)
								{
									CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = true;
								}
							}
						}
						s.ReturnToParent(true);
					}));
				}
				else // Externe Ressource, OCR
				{
					CRessourceErfassen.ShowDialog(m_GrafikAdapter, this, CRessourceErfassen.RessourceArt.eWABTRailer, PrabordIcons.IDI_WAB, aDBWABDatenSoll.strNummer, aDBWABDatenSoll.strBezeichnung, ressourcenAktion, m_bWAB2Fremd).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
					{
						CRessourceErfassen d = (CRessourceErfassen)s;
						if (r.Status == WkModalDlgResult.OK)
						{
							if (d.m_strRessourceNr == m_RessourcenEingabe.strWABFahrzeug)
							{
								ShowMessageBoxHinweis(CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_SCAN_ERROR), CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_DOPPELT_GESCANNT_AUSWAHL), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_OK), new object[] { }), null);
							}
							else
							{
								m_RessourcenEingabe.strWABTrailer = d.m_strRessourceNr;
								m_RessourcenEingabe.strPlombennummer_WABTrailer = m_RessourcenSoll.strPlombennummer_WABTrailer;

								CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
								if (m_bTauschWABTrailer)
								{
									CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = true;
								}
							}
						}
						s.ReturnToParent(true);
					}));
				}
			}
			else
			{
				// Abstellen
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
				{
					if (!TourenUtils.TourpositionHatWABTrailerStellPlaetze(m_strTourPosID))
					{
						// Keine Abstellmöglichkeit, normales Fahrzeugabstellen und Ressource wieder freigeben
						if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
						{
							return;
						}
						ShowQuestion(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_FAHRZEUGABSTELLEN_SCANENTFERNEN_FRAGE, CWKLNG.eLNG.DE), new object[] { m_RessourcenEingabe.GetWABTrailerBezeichnung(m_RessourcenEingabe.strWABTrailer) }), new EventHandler((object s1, EventArgs e1) =>
						{
							if (m_bRessourcenWechsel2)
							{
								if (!m_bTauschWABTrailer)
								{
									if (string.IsNullOrEmpty(m_RessourcenSoll.strWABTrailer))
									{
										CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
									}
								}
							}
							else
							{
								CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
								if (m_bTauschWABTrailer)
								{
									CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = true;
								}
							}

							string strKundenIDPos, strKundenArtPos;
							TourenUtils.GetKundenNummerUndArt(m_strTourPosID, out strKundenIDPos, out strKundenArtPos);
							m_RessourcenEingabe.strWABTrailer = string.Empty;
							m_RessourcenEingabe.strPlombennummer_WABTrailer = string.Empty;
							iPlombeWABTrailerScan = 0;
							RefreshDialog();
						}), new EventHandler((object s2, EventArgs e2) =>
						{
						}));
						return;
					}
				}
				string strKundenID;
				string strKundenArt;
				strKundenID = null;
				strKundenArt = null;
				if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
				{
					TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out strKundenID, out strKundenArt);
				}
				// The parking dialog gets the actual second swap body.
				CFahrzeugAbstellen.ShowDialog(m_GrafikAdapter, this, m_RessourcenIst.strWABTrailer, strKundenID, strKundenArt).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
				{
					if (r.Status == WkModalDlgResult.OK)
					{
						CFahrzeugAbstellen d = (CFahrzeugAbstellen)s;
						m_strWABTrailerStellplatz = d.m_StrStellpatz;
						CBcSetup.Instance.m_bDoneAktionWABTrailer = true;

						if (m_bTauschWABTrailer)
						{
							CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = true;
						}
						m_RessourcenEingabe.strWABTrailer = "";
					}
					s.ReturnToParent(true);
				}));
			}
		}

		/// <summary>
		/// Opens parking place re-booking for the customer of the setup's position. No callback is
		/// registered, so no result is read back.
		/// </summary>
		void OnStellplatz(object sender, EventArgs e)
		{
			if (m_bShowOnly) return;
			string strKundenID;
			string strKundenArt;
			strKundenID = null;
			strKundenArt = null;
			if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
			{
				TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out strKundenID, out strKundenArt);
			}
			CFahrzeugUmbuchen.ShowDialog(m_GrafikAdapter, this, strKundenID, strKundenArt);
		}

		/// <summary>
		/// Finishes the page with Ok. The scan listener is removed first, so no scan reaches the
		/// page while it closes.
		/// </summary>
		protected virtual void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
		{
			RemoveScanListener();
			// Only unplanned mode clears the done state here. Planned mode keeps it for the next
			// entry.
			if (!m_bShowOnly && m_bUngeplanteRessourcenActionen)
			{
				// Nach ungeplanten Rueckgabe von Aufgabenliste, Aktionsstate reseten
				// (Bei ungeplanter KontextRessourcen bleibt alles so für nächsten Eintrag
				CBcSetup.Instance.m_bDoneAktionFahrzeug = false;
				CBcSetup.Instance.m_bDoneAktionTrailer = false;
				CBcSetup.Instance.m_bDoneAktionWABFahrzeug = false;
				CBcSetup.Instance.m_bDoneAktionWABTrailer = false;
				CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = false;
				CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = false;
				CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = false;
				CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = false;
				ClearStaticMembers();
			}

			// Without a handler an error is shown and the page returns to its parent. In both
			// cases it is disposed.
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_ERROR_NOT_IMPLEMENTED, CWKLNG.eLNG.DE), new object[] { GetType().Name }));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Ok);
			}

			Dispose();
		}

		void OnOk(object sender, EventArgs args)
		{
			string strErrorMsg;
			// Example: an empty truck with trailer "T" in a visible row gives 1 and its message.
			// The same with the trailer row hidden gives -1.
			int iRes = CheckKonstellation(m_RessourcenEingabe.strFahrzeug,
				m_RessourcenEingabe.strTrailer,
				m_RessourcenEingabe.strWABFahrzeug,
				m_RessourcenEingabe.strWABTrailer,
				out strErrorMsg);

			// Positive results are errors. A negative result switches the page to unplanned mode
			// before continuing.
			if (iRes > 0)
			{
				ShowError(strErrorMsg + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_KONSTELLATION_FALSCH), new object[] { }));
				return;
			}
			else if (iRes < 0)
			{
				m_bDoneAll = false;
				m_bUngeplanteRessourcenActionen = true;
				RefreshDialog();
			}
			if (m_bDoneAll)
			{
				if (!m_bShowOnly)
				{
					// The mileage step runs when the entry changed, or when a confirmed swap
					// involved a foreign resource.
					if (!m_RessourcenEingabe.Equals(m_RessourcenIst))
					{
						// The mileage step gets Abschliessen as its continuation and books the
						// resources before calling it.
						KmStandManuell(Abschliessen);
					}
					else
					{
						if (m_bTauschFahrzeug && (!String.IsNullOrEmpty(m_RessourcenIst.strFahrzeug)) && CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht && m_bFahrzeugFremd)
						{
							KmStandManuell(Abschliessen);
						}
						else if (m_bTauschTrailer && (!String.IsNullOrEmpty(m_RessourcenIst.strTrailer)) && CBcSetup.Instance.m_bDoneAktionTrailerGetauscht && m_bTrailerFremd)
						{
							KmStandManuell(Abschliessen);
						}
						else if (m_bTauschWABFahrzeug && (!String.IsNullOrEmpty(m_RessourcenIst.strWABFahrzeug)) && CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht && m_bWAB1Fremd)
						{
							KmStandManuell(Abschliessen);
						}
						else if (m_bTauschWABTrailer && (!String.IsNullOrEmpty(m_RessourcenIst.strWABTrailer)) && CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht && m_bWAB2Fremd)
						{
							KmStandManuell(Abschliessen);
						}
						else
						{
							// Nothing changed and no foreign swap was confirmed, so the records
							// are sent without booking through VerarbeiteRessourcen.
							Abschliessen();
						}
					}
				}
				else
				{
					Abschliessen();
				}
			}

			// The records go out and the page closes once the resources are booked; where the
			// odometer is asked for, that waits for the odometer page.
			void Abschliessen()
			{
				// The process-context entries of the cached history are sent as Satzart 129
				// records.
				foreach (RESSOURCE_DATEN rd in GetRessourceAktionenTourPos(m_strTourPosID, (int)RESSOURCE_DATEN.Kontext.KONTEXT_ABLAUF))
				{
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart129(rd);
				}

				// The supply-context entries are sent next.
				foreach (RESSOURCE_DATEN rd in GetRessourceAktionenTourPos(m_strTourPosID, (int)RESSOURCE_DATEN.Kontext.KONTEXT_ZUFUHR))
				{
					
					// FS-1330 empty result when scanning plombe
					if (!String.IsNullOrEmpty(rd.strPlombennummer) && rd.iVorgabe == (int)RESSOURCE_DATEN.Vorgabe.AUFLADEN )
					{
						// A pickup entry with a seal is sent with an empty seal. The seal is then
						// put back, so the cached entry keeps it.
						string tempStrPlombennumer = rd.strPlombennummer;
						rd.strPlombennummer = string.Empty;
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart129(rd);
						rd.strPlombennummer = tempStrPlombennumer;
					}
					else
					{
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart129(rd);
					}
					
				}

				// Closes through the task-done path with the sender and arguments that OnOk
				// received.
				DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(sender, args);
			}
		}

		/// <summary>
		/// Books the resources and then calls weiter. When the configuration asks for the mileage
		/// and a vehicle or swap body changed, the odometer page is shown first. Booking and weiter
		/// then wait for its confirmation.
		/// </summary>
		private void KmStandManuell(Action weiter)
		{
			double dKmStandManuell = -1.0;
			// Mileage is asked only when enabled in the configuration and a vehicle or swap body
			// actually changed. -1 means no manual value.
			if (WkSessionData.Instance.INI_Ablauf.GetString("RessourcenVerwaltung".NOWKT(), "RessourcenWechselEingabeKM".NOWKT(), "0".NOWKT()) == "1".NOWKT())
			{
				if (m_RessourcenEingabe.strFahrzeug != m_RessourcenIst.strFahrzeug ||
                    m_RessourcenEingabe.strWABFahrzeug != m_RessourcenIst.strWABFahrzeug ||
                    m_RessourcenEingabe.strTrailer != m_RessourcenIst.strTrailer ||
                    m_RessourcenEingabe.strWABTrailer != m_RessourcenIst.strWABTrailer)
				{
					// The input type stays 0, so the page's first flag is false.
					int iEingabeTyp = 0;
					// 1. Hole Vorschlagswert 
					CKilometerBearb.ShowPage(m_GrafikAdapter, this, iEingabeTyp == 2, TourenUtils.GetKmManuell()).DoModalNotBlocking(((IWkModalDlg s, WkModalDlgResult r) =>
					{
						m_GrafikAdapter.GetKbdManager().HideSoftKbd();
						dKmStandManuell = ((CKilometerBearb)s).dKmStandManuell;
						bool ok = ((CKilometerBearb)s).bOk;

						// Cancel or a rejected value returns to this page without booking or going
						// on, so the page stays open.
						if (r.Status == WkModalDlgResult.CANCEL || !ok)
						{
							s.ReturnToParent(true);
						}
						else
						{
							// The value is stored for the next suggestion, the resources are
							// booked with it, and the page goes on.
							TourenUtils.SetKmManuell(dKmStandManuell);

							VerarbeiteRessourcen(dKmStandManuell);
							weiter();
						}
					}));
					// The return keeps weiter from being called a second time after the
					// asynchronous path.
					return;
				}
				else
				{
					VerarbeiteRessourcen(dKmStandManuell);
				}
			}
			else
			{
				VerarbeiteRessourcen(dKmStandManuell);
			}
			weiter();
		}

		/// <summary>
		/// Books the entry. The personnel checks may stop it early. Then the setup is updated, swap
		/// and changed slots become drop and pickup records, entered seals are written to the tour
		/// resources, and the history is saved.
		/// </summary>
		private void VerarbeiteRessourcen(double dKmStandManuell)
		{
			string strMesswert = "";
			bool bPersonalSave = false;
			// A changed driver may not be empty. Logging out goes through the logout icon instead.
			if (m_RessourcenEingabe.strFahrerID != m_RessourcenIst.strFahrerID)
			{
				if (String.IsNullOrEmpty(m_RessourcenEingabe.strFahrerID))
				{
					ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_FEHLER, CWKLNG.eLNG.DE), new object[] { }), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_FAHRERAUSWAHL_FEHLER), new object[] { }), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_OK), new object[] { }), null);
					return;
				}
				else
				{
					bPersonalSave = true;
					// The name text is built from the ID. A name equal to an ID shorter than 16
					// characters counts as a scan error. For example, an ID "12345" whose name
					// text is also "12345" is rejected.
					strMesswert = m_RessourcenEingabe.GetFahrerNameVorname("");
					// IDC_FAHRER_NAME, Scan
					if (m_RessourcenEingabe.strFahrerID.Length < 16 && strMesswert == m_RessourcenEingabe.strFahrerID)
					{
						ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_FEHLER, CWKLNG.eLNG.DE), new object[] { }), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_FAHRERAUSWAHL_SCANFEHLER), new object[] { }), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_OK), new object[] { }), null);
						return;
					}
				}
			}

			if (m_RessourcenEingabe.strBeifahrerID != m_RessourcenIst.strBeifahrerID)
			{
				// A changed co-driver may be empty, but must not equal the driver.
				bPersonalSave = true;
				string strBeifahrer = m_RessourcenEingabe.GetBeifahrerNameVorname("");
				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strBeifahrerID))
				{
					if (m_RessourcenEingabe.strFahrerID == m_RessourcenEingabe.strBeifahrerID)
					{
						ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_FEHLER, CWKLNG.eLNG.DE), new object[] { }), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_BEIFAHRERAUSWAHL_FAHRERIDENTISCH_FEHLER), new object[] { }), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_OK), new object[] { }), null);
						return;
					}
					else
					{
						if (m_RessourcenEingabe.strBeifahrerID.Length < 16 && strBeifahrer == m_RessourcenEingabe.strBeifahrerID)
						{
							ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_FEHLER, CWKLNG.eLNG.DE), new object[] { }), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_BEIFAHRERAUSWAHL_SCANFEHLER), new object[] { }), LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_OK), new object[] { }), null);
							return;
						}
					}
				}
			}

			// Driver and co-driver are written to the setup together. Satzart 211 is then sent,
			// and the driver label of the main dialog is updated.
			if (bPersonalSave)
			{
				CBcSetup.Instance.m_strFahrer = m_RessourcenEingabe.strFahrerID;
				// Fahrer und Beifahrer gemeinsam fuer Success fenster in Personal speichern...
				String strWhere = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRER_NR = '{0}'"), EscapeSql(m_RessourcenEingabe.strFahrerID));
				CBcSetup.Instance.WriteSetup(strWhere);

				CBcSetup.Instance.m_strBeifahrer = m_RessourcenEingabe.strBeifahrerID;
				strWhere = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_BEIFAHRER_NR = '{0}'"), EscapeSql(m_RessourcenEingabe.strBeifahrerID));
				CBcSetup.Instance.WriteSetup(strWhere);

				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L, 0);

				IWkGrafik grafikAdapter = ((WkBasicDialog)WkSessionData.Instance.m_PrabordDlg).m_GrafikAdapter;
				grafikAdapter.UpdateText(grafikAdapter.GetElement("IDC_FAHRER".NOWKT()), strMesswert);
			}

			// Example: away from a start depot, with manual 1200 and running 1250, the truck
			// pickup records 1200, other pickups record 1250 and drops record 1250. At a start
			// depot pickups record 0 and drops record the running value.
			double dKmStandSoll = 0.0;
            double dKmStandIst = 0.0;
			double dKmStandAbfahrt = 0.0;
			// At a start depot, pickups record 0 and drops record the running mileage. Elsewhere a
			// manual value, if given, goes on the truck pickup.
			if (m_bStartLager)
			{
				dKmStandSoll = 0.0;
                dKmStandIst = 0.0;
				dKmStandAbfahrt = ThreadData.Instance.m_dLaufendeKM;
			}
			else
			{
				if (dKmStandManuell == -1.0)
				{
					dKmStandSoll = 0.0;
					dKmStandIst = ThreadData.Instance.m_dLaufendeKM;
					dKmStandAbfahrt = ThreadData.Instance.m_dLaufendeKM;
				}
				else
				{
					dKmStandSoll = dKmStandManuell;
					dKmStandIst = ThreadData.Instance.m_dLaufendeKM;
					dKmStandAbfahrt = ThreadData.Instance.m_dLaufendeKM;
				}
			}
			// Ressourcen
			if (m_bTauschFahrzeug && !String.IsNullOrEmpty(m_RessourcenIst.strFahrzeug) && CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht)
			{
				// The swap block writes the drop of the old truck only after a confirmed swap that
				// changed the ID or involves a foreign truck. The matching pickup comes from the
				// change block below.
				if (m_RessourcenEingabe.strFahrzeug != m_RessourcenIst.strFahrzeug || m_bFahrzeugFremd)
				{
					string strFahrzeugKennzeichen = m_RessourcenIst.GetFahrzeugKennzeichen(m_RessourcenIst.strFahrzeug);
					string strFahrzeugNr = m_RessourcenIst.strFahrzeug;
					// Herkunft durch m_bFahrzeugFremd bekannt
					if (m_bFahrzeugFremd)
					{
						strFahrzeugKennzeichen = m_RessourcenIst.strFahrzeugNrFremd;
					}
					else
					{
						strFahrzeugKennzeichen = m_RessourcenIst.strFahrzeug;
					}

					// For a drop, the number field gets the foreign number for a foreign truck and
					// the actual ID otherwise. The plate field gets the actual ID. The record also
					// carries the parking place, the actual seal and the departure mileage.
					SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.ABLADEN, (int)RESSOURCE_DATEN.Ressource.Fahrzeug, m_bTauschFahrzeug, strFahrzeugKennzeichen, strFahrzeugNr, m_strFahrzeugStellplatz,
						m_RessourcenIst.strPlombennummer_Fahrzeug,
						dKmStandAbfahrt);
					CBcSetup.Instance.m_strFahrzeug = "";
					CBcSetup.Instance.m_strFahrzeugNrFremd = "";
					CBcSetup.Instance.m_strPlombennummer_Fahrzeug = "";
				}
			}
			if (m_bTauschTrailer && !String.IsNullOrEmpty(m_RessourcenIst.strTrailer) && CBcSetup.Instance.m_bDoneAktionTrailerGetauscht)
			{
				if (m_RessourcenEingabe.strTrailer != m_RessourcenIst.strTrailer || m_bTrailerFremd)
				{
					string strFahrzeugKennzeichen = m_RessourcenIst.GetTrailerKennzeichen(m_RessourcenIst.strTrailer);
					string strFahrzeugNr = m_RessourcenIst.strTrailer;
					// Herkunft durch m_bTrailerFremd bekannt
					if (m_bTrailerFremd)
					{
						strFahrzeugKennzeichen = m_RessourcenIst.strTrailerNrFremd;
					}
					else
					{
						strFahrzeugKennzeichen = m_RessourcenIst.strTrailer;
					}

					SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.ABLADEN, (int)RESSOURCE_DATEN.Ressource.Trailer, m_bTauschTrailer, strFahrzeugKennzeichen, strFahrzeugNr, m_strTrailerStellplatz,
						m_RessourcenIst.strPlombennummer_Trailer,
						dKmStandAbfahrt);
					CBcSetup.Instance.m_strTrailer = "";
					CBcSetup.Instance.m_strTrailerNrFremd = "";
					CBcSetup.Instance.m_strPlombennummer_Trailer = "";
				}
			}

			if (m_bTauschWABFahrzeug && !String.IsNullOrEmpty(m_RessourcenIst.strWABFahrzeug) && CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht)
			{
				if (m_RessourcenEingabe.strWABFahrzeug != m_RessourcenIst.strWABFahrzeug || m_bWAB1Fremd)
				{
					// Swap bodies pass their ID as the number and their name as the plate.
					string strFahrzeugeBezeichnung = m_RessourcenIst.GetWABFahrzeugBezeichnung(m_RessourcenIst.strWABFahrzeug);
					SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.ABLADEN, (int)RESSOURCE_DATEN.Ressource.WABFahrzeug, m_bTauschWABFahrzeug, m_RessourcenIst.strWABFahrzeug, strFahrzeugeBezeichnung, m_strWABFahrzeugStellplatz,
						m_RessourcenIst.strPlombennummer_WABFahrzeug,
						dKmStandAbfahrt);
					CBcSetup.Instance.m_strWABFahrzeug = "";
					CBcSetup.Instance.m_strPlombennummer_WABFahrzeug = "";
				}
			}
			if (m_bTauschWABTrailer && !String.IsNullOrEmpty(m_RessourcenIst.strWABTrailer) && CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht)
			{
				if (m_RessourcenEingabe.strWABTrailer != m_RessourcenIst.strWABTrailer || m_bWAB2Fremd)
				{
					string strFahrzeugeBezeichnung = m_RessourcenIst.GetWABTrailerBezeichnung(m_RessourcenIst.strWABTrailer);
					SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.ABLADEN, (int)RESSOURCE_DATEN.Ressource.WABTrailer, m_bTauschWABTrailer, m_RessourcenIst.strWABTrailer, strFahrzeugeBezeichnung, m_strWABTrailerStellplatz,
						m_RessourcenIst.strPlombennummer_WABTrailer,
						dKmStandAbfahrt);
					CBcSetup.Instance.m_strWABTrailer = "";
					CBcSetup.Instance.m_strPlombennummer_WABTrailer = "";
				}
			}

			// Runs when the entry differs from the actual truck, or after a confirmed foreign
			// swap. Without a swap the old truck is dropped first. A filled entry is then picked
			// up, and the setup fields are written in every case. Example: actual "A" with an
			// empty entry drops A and writes empty setup values.
			if (m_RessourcenEingabe.strFahrzeug != m_RessourcenIst.strFahrzeug || (m_bTauschFahrzeug && CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht && m_bFahrzeugFremd))
			{
				if (!m_bTauschFahrzeug)
				{
					if (!String.IsNullOrEmpty(m_RessourcenIst.strFahrzeug))
					{
						string strFahrzeugKennzeichen;
						string strFahrzeugNr = m_RessourcenIst.strFahrzeug;
						if (m_bFahrzeugFremd)
						{
							strFahrzeugKennzeichen = m_RessourcenIst.strFahrzeugNrFremd;
						}
						else
						{
							strFahrzeugKennzeichen = m_RessourcenIst.strFahrzeug;
						}

						SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.ABLADEN, (int)RESSOURCE_DATEN.Ressource.Fahrzeug, m_bTauschFahrzeug, strFahrzeugKennzeichen, strFahrzeugNr, m_strFahrzeugStellplatz,
							m_RessourcenIst.strPlombennummer_Fahrzeug,
							dKmStandAbfahrt);
						CBcSetup.Instance.m_strFahrzeug = "";
						CBcSetup.Instance.m_strFahrzeugNrFremd = "";
						CBcSetup.Instance.m_strPlombennummer_Fahrzeug = "";
					}
				}

				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug))
				{
					// Aus Abbruch hole ScanErgebnis oder bei Ok aus Sollvorgabe als aktuellen Eintrag
					string strKennzeichen = m_RessourcenEingabe.GetFahrzeugKennzeichen(m_RessourcenEingabe.strFahrzeug);
					string strFahrzeugNr = m_RessourcenEingabe.strFahrzeug;
					if (m_bFahrzeugFremd)
					{
						strKennzeichen = m_RessourcenEingabe.strFahrzeugNrFremd;
					}
					else
					{
						// For own vehicles the number and the plate are exchanged, so the resource
						// number parameter receives the plate.
						string s = strKennzeichen;
						strKennzeichen = strFahrzeugNr;
						strFahrzeugNr = s;
					}

					// An entered seal wins. Without one, the planned seal is used only when the
					// entry matches the plan.
					string strPlombennummer = m_RessourcenEingabe.strPlombennummer_Fahrzeug;
					// If no seal was entered and the entry matches the plan, the planned seal is
					// used.
					if (String.IsNullOrEmpty(strPlombennummer))
					{
						if (m_RessourcenEingabe.strFahrzeug == m_RessourcenSoll.strFahrzeug)
						{
							// Outbound VE Plombennummer fehlt
							strPlombennummer = m_RessourcenSoll.strPlombennummer_Fahrzeug;
						}
					}
					// The truck pickup records dKmStandSoll. The trailer and swap body pickups
					// below record dKmStandIst.
					SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.AUFLADEN, (int)RESSOURCE_DATEN.Ressource.Fahrzeug, m_bTauschFahrzeug, strKennzeichen, strFahrzeugNr, "", strPlombennummer, dKmStandSoll);
					CBcSetup.Instance.m_strFahrzeug = m_RessourcenEingabe.strFahrzeug;
					// The foreign number is kept on the setup only for a foreign truck.
					CBcSetup.Instance.m_strFahrzeugNrFremd = m_bFahrzeugFremd ? m_RessourcenEingabe.strFahrzeugNrFremd : string.Empty;
					CBcSetup.Instance.m_strPlombennummer_Fahrzeug = strPlombennummer;
				}
				// One setup write covers the truck, its seal and its foreign number, all escaped.
				String strWhere = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRZEUG = '{0}', SETUP_PLOMBE_FAHRZEUG = '{1}', SETUP_FAHRZEUG_NRFREMD = '{2}'"), EscapeSql(CBcSetup.Instance.m_strFahrzeug), EscapeSql(CBcSetup.Instance.m_strPlombennummer_Fahrzeug), EscapeSql(CBcSetup.Instance.m_strFahrzeugNrFremd));
				CBcSetup.Instance.WriteSetup(strWhere);
			}

			// Same change block for the trailer. The setup columns carry the HAENGER names.
			if (m_RessourcenEingabe.strTrailer != m_RessourcenIst.strTrailer || (m_bTauschTrailer && CBcSetup.Instance.m_bDoneAktionTrailerGetauscht && m_bTrailerFremd))
			{
				if (!m_bTauschTrailer)
				{
					if (!String.IsNullOrEmpty(m_RessourcenIst.strTrailer))
					{
						string strFahrzeugKennzeichen;
						string strFahrzeugNr = m_RessourcenIst.strTrailer;
						if (m_bTrailerFremd)
						{
							strFahrzeugKennzeichen = m_RessourcenIst.strTrailerNrFremd;
						}
						else
						{
							strFahrzeugKennzeichen = m_RessourcenIst.strTrailer;
						}

						SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.ABLADEN, (int)RESSOURCE_DATEN.Ressource.Trailer, m_bTauschTrailer, strFahrzeugKennzeichen, strFahrzeugNr, m_strTrailerStellplatz,
							m_RessourcenIst.strPlombennummer_Trailer,
							dKmStandAbfahrt);
						CBcSetup.Instance.m_strTrailer = "";
						CBcSetup.Instance.m_strTrailerNrFremd = "";
						CBcSetup.Instance.m_strPlombennummer_Trailer = "";
					}
				}

				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
				{
					// Aus Abbruch hole ScanErgebnis oder bei Ok aus Sollvorgabe als aktuellen Eintrag
					string strKennzeichen = m_RessourcenEingabe.GetTrailerKennzeichen(m_RessourcenEingabe.strTrailer);
					string strFahrzeugNr = m_RessourcenEingabe.strTrailer;
					if (m_bTrailerFremd)
					{
						strKennzeichen = m_RessourcenEingabe.strTrailerNrFremd;
					}
					else
					{
						string s = strKennzeichen;
						strKennzeichen = strFahrzeugNr;
						strFahrzeugNr = s;
					}

					string strPlombennummer = m_RessourcenEingabe.strPlombennummer_Trailer;
					if (String.IsNullOrEmpty(strPlombennummer))
					{
						if (m_RessourcenEingabe.strTrailer == m_RessourcenSoll.strTrailer)
						{
							// Outbound VE Plombennummer fehlt
							strPlombennummer = m_RessourcenSoll.strPlombennummer_Trailer;
						}
					}
					SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.AUFLADEN, (int)RESSOURCE_DATEN.Ressource.Trailer, m_bTauschTrailer, strKennzeichen, strFahrzeugNr, "", strPlombennummer, dKmStandIst);
					CBcSetup.Instance.m_strTrailer = m_RessourcenEingabe.strTrailer;
					CBcSetup.Instance.m_strTrailerNrFremd = m_bTrailerFremd ? m_RessourcenEingabe.strTrailerNrFremd : string.Empty;
					CBcSetup.Instance.m_strPlombennummer_Trailer = strPlombennummer;
				}
				String strWhere = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_HAENGER= '{0}', SETUP_PLOMBE_HAENGER= '{1}', SETUP_HAENGER_NRFREMD= '{2}'"), EscapeSql(CBcSetup.Instance.m_strTrailer), EscapeSql(CBcSetup.Instance.m_strPlombennummer_Trailer), EscapeSql(CBcSetup.Instance.m_strTrailerNrFremd));
				CBcSetup.Instance.WriteSetup(strWhere);
			}

			// Same change block for the first swap body, without a foreign number field.
			if (m_RessourcenEingabe.strWABFahrzeug != m_RessourcenIst.strWABFahrzeug || (m_bTauschWABFahrzeug && CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht && m_bWAB1Fremd))
			{
				if (!m_bTauschWABFahrzeug)
				{
					if (!String.IsNullOrEmpty(m_RessourcenIst.strWABFahrzeug))
					{
						string strFahrzeugeBezeichnung = m_RessourcenIst.GetWABFahrzeugBezeichnung(m_RessourcenIst.strWABFahrzeug);
						SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.ABLADEN, (int)RESSOURCE_DATEN.Ressource.WABFahrzeug, m_bTauschWABFahrzeug, m_RessourcenIst.strWABFahrzeug, strFahrzeugeBezeichnung, m_strWABFahrzeugStellplatz,
							m_RessourcenIst.strPlombennummer_WABFahrzeug,
							dKmStandAbfahrt);
						CBcSetup.Instance.m_strWABFahrzeug = "";
						CBcSetup.Instance.m_strPlombennummer_WABFahrzeug = "";
					}
				}

				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
				{
					// Aus Abbruch hole ScanErgebnis oder bei Ok aus Sollvorgabe als aktuellen Eintrag
					string strFahrzeugTyp = m_RessourcenEingabe.GetWABFahrzeugBezeichnung(m_RessourcenEingabe.strWABFahrzeug);
					string strPlombennummer = m_RessourcenEingabe.strPlombennummer_WABFahrzeug;
					if (String.IsNullOrEmpty(strPlombennummer))
					{
						if (m_RessourcenEingabe.strWABFahrzeug == m_RessourcenSoll.strWABFahrzeug)
						{
							// Outbound VE Plombennummer fehlt
							strPlombennummer = m_RessourcenSoll.strPlombennummer_WABFahrzeug;
						}
					}
					SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.AUFLADEN, (int)RESSOURCE_DATEN.Ressource.WABFahrzeug, m_bTauschWABFahrzeug, m_RessourcenEingabe.strWABFahrzeug, strFahrzeugTyp, "", strPlombennummer, dKmStandIst);
					CBcSetup.Instance.m_strWABFahrzeug = m_RessourcenEingabe.strWABFahrzeug;
					CBcSetup.Instance.m_strPlombennummer_WABFahrzeug = strPlombennummer;
				}
				String strWhere = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_WAB_FAHRZEUG= '{0}', SETUP_PLOMBE_WAB_FAHRZEUG= '{1}'"), EscapeSql(CBcSetup.Instance.m_strWABFahrzeug), EscapeSql(CBcSetup.Instance.m_strPlombennummer_WABFahrzeug));
				CBcSetup.Instance.WriteSetup(strWhere);
			}

			// Same change block for the second swap body.
			if (m_RessourcenEingabe.strWABTrailer != m_RessourcenIst.strWABTrailer || (m_bTauschWABTrailer && CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht && m_bWAB2Fremd))
			{
				if (!m_bTauschWABTrailer)
				{
					if (!String.IsNullOrEmpty(m_RessourcenIst.strWABTrailer))
					{
						string strFahrzeugeBezeichnung = m_RessourcenIst.GetWABTrailerBezeichnung(m_RessourcenIst.strWABTrailer);
						SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.ABLADEN, (int)RESSOURCE_DATEN.Ressource.WABTrailer, m_bTauschWABTrailer, m_RessourcenIst.strWABTrailer, strFahrzeugeBezeichnung, m_strWABTrailerStellplatz,
							m_RessourcenIst.strPlombennummer_WABTrailer,
							dKmStandAbfahrt);
						CBcSetup.Instance.m_strWABTrailer = "";
						CBcSetup.Instance.m_strPlombennummer_WABTrailer = "";
					}
				}

				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
				{
					// Aus Abbruch hole ScanErgebnis oder bei Ok aus Sollvorgabe als aktuellen Eintrag
					string strFahrzeugTyp = m_RessourcenEingabe.GetWABTrailerBezeichnung(m_RessourcenEingabe.strWABTrailer);
					string strPlombennummer = m_RessourcenEingabe.strPlombennummer_WABTrailer;
					if (String.IsNullOrEmpty(strPlombennummer))
					{
						if (m_RessourcenEingabe.strWABTrailer == m_RessourcenSoll.strWABTrailer)
						{
							// Outbound VE Plombennummer fehlt
							strPlombennummer = m_RessourcenSoll.strPlombennummer_WABTrailer;
						}
					}
					SetRessourceAktion((int)RESSOURCE_DATEN.Vorgabe.AUFLADEN, (int)RESSOURCE_DATEN.Ressource.WABTrailer, m_bTauschWABTrailer, m_RessourcenEingabe.strWABTrailer, strFahrzeugTyp, "", strPlombennummer, dKmStandIst);
					CBcSetup.Instance.m_strWABTrailer = m_RessourcenEingabe.strWABTrailer;
					CBcSetup.Instance.m_strPlombennummer_WABTrailer = strPlombennummer;
				}
				String strWhere = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_WAB_HAENGER= '{0}', SETUP_PLOMBE_WAB_HAENGER= '{1}'"), EscapeSql(CBcSetup.Instance.m_strWABTrailer), EscapeSql(CBcSetup.Instance.m_strPlombennummer_WABTrailer));
				CBcSetup.Instance.WriteSetup(strWhere);
			}

			// The same record is reused for each slot with an entered seal. Each block overwrites
			// every field that UpdatePlombe reads.
			RESSOURCE_DATEN rdd = new RESSOURCE_DATEN();
			// One record serves all slots. Its tour ID comes from this page, and its action is
			// pickup, so UpdatePlombe matches the pickup position column.
			rdd.strTourID = m_strTourID;
			rdd.strTourPosID = m_strTourPosID;
			rdd.iVorgabe = (int)RESSOURCE_DATEN.Vorgabe.AUFLADEN;

			if (!String.IsNullOrEmpty(m_RessourcenEingabe.strPlombennummer_Fahrzeug))
			{
				// The captured seal goes into ERFASSTER_WERT and the planned seal into PLOMBE_NR.
				// The resource number set here is not part of the statement UpdatePlombe builds.
				rdd.strRessourceNr = m_RessourcenSoll.strFahrzeug;
				rdd.iTyp = (int)RESSOURCE_DATEN.Ressource.Fahrzeug;
				rdd.strPlombennummer = m_RessourcenSoll.strPlombennummer_Fahrzeug;
				rdd.strErfassterWert = m_RessourcenEingabe.strPlombennummer_Fahrzeug;

				// Update Plombennr und ErfassterWert in TourRessourcen Tabelle (falls erfasste Plombennummer)
				UpdatePlombe(rdd);
			}
			if (!String.IsNullOrEmpty(m_RessourcenEingabe.strPlombennummer_Trailer))
			{
				rdd.strRessourceNr = m_RessourcenSoll.strTrailer;
				rdd.iTyp = (int)RESSOURCE_DATEN.Ressource.Trailer;
				rdd.strPlombennummer = m_RessourcenSoll.strPlombennummer_Trailer;
				rdd.strErfassterWert = m_RessourcenEingabe.strPlombennummer_Trailer;

				// Update Plombennr und ErfassterWert in TourRessourcen Tabelle (falls erfasste Plombennummer)
				UpdatePlombe(rdd);
			}
			if (!String.IsNullOrEmpty(m_RessourcenEingabe.strPlombennummer_WABFahrzeug))
			{
				rdd.strRessourceNr = m_RessourcenSoll.strWABFahrzeug;
				rdd.iTyp = (int)RESSOURCE_DATEN.Ressource.WABFahrzeug;
				rdd.strPlombennummer = m_RessourcenSoll.strPlombennummer_WABFahrzeug;
				rdd.strErfassterWert = m_RessourcenEingabe.strPlombennummer_WABFahrzeug;

				// Update Plombennr und ErfassterWert in TourRessourcen Tabelle (falls erfasste Plombennummer)
				UpdatePlombe(rdd);
			}
			if (!String.IsNullOrEmpty(m_RessourcenEingabe.strPlombennummer_WABTrailer))
			{
				rdd.strRessourceNr = m_RessourcenSoll.strWABTrailer;
				rdd.iTyp = (int)RESSOURCE_DATEN.Ressource.WABTrailer;
				rdd.strPlombennummer = m_RessourcenSoll.strPlombennummer_WABTrailer;
				rdd.strErfassterWert = m_RessourcenEingabe.strPlombennummer_WABTrailer;

				// Update Plombennr und ErfassterWert in TourRessourcen Tabelle (falls erfasste Plombennummer)
				UpdatePlombe(rdd);
			}

			// Sichere Liste in die Datenbank
			SaveHistory();
		}

		/// <summary>
		/// Builds the statement by text. Example: trailer type 1 for a pickup ends with
		/// TOUR_RESSOURCE_TOUR_ID = '&lt;tour&gt;' AND TOUR_RESSOURCE_TYP = 1 AND
		/// TOUR_RESSOURCE_TOURPOSID_AUF = '&lt;pos&gt;'.
		/// </summary>
		private void UpdatePlombe(RESSOURCE_DATEN pRessourceDaten)
		{
			string strSQL = String.Format(PrabordDB.CWKLNG.NOWKT("UPDATE TourRessourcen SET TOUR_RESSOURCE_ERFASSTER_WERT = '{0}', TOUR_RESSOURCE_PLOMBE_NR = '{1}' "), EscapeSql(pRessourceDaten.strErfassterWert), EscapeSql(pRessourceDaten.strPlombennummer));
			string str = String.Format(PrabordDB.CWKLNG.NOWKT("WHERE TOUR_RESSOURCE_TOUR_ID = '{0}' AND TOUR_RESSOURCE_TYP = {1} AND "), EscapeSql(pRessourceDaten.strTourID), pRessourceDaten.iTyp);
			strSQL += str;

			// Only drop and pickup have a position condition. Any other iVorgabe leaves the WHERE
			// clause ending in "AND ".
			if (pRessourceDaten.iVorgabe == (int)RESSOURCE_DATEN.Vorgabe.ABLADEN)
			{
				str = String.Format(PrabordDB.CWKLNG.NOWKT("TOUR_RESSOURCE_TOURPOSID_AB  = '{0}'"), EscapeSql(pRessourceDaten.strTourPosID));
			}
			else if (pRessourceDaten.iVorgabe == (int)RESSOURCE_DATEN.Vorgabe.AUFLADEN)
			{
				str = String.Format(PrabordDB.CWKLNG.NOWKT("TOUR_RESSOURCE_TOURPOSID_AUF  = '{0}'"), EscapeSql(pRessourceDaten.strTourPosID));
			}

			strSQL += str;
			using (CDbCursorSql cDbCursor = new CDbCursorSql())
			{
				// The update runs inside the TR begin/end pair around its single statement.
				TR.Begin();
				cDbCursor.SQLExecute(strSQL);
				TR.End();
			}
		}

		/// <summary>
		/// Returns false only when planned, entered and actual ID of the tapped slot are all empty.
		/// Any other control ID returns true.
		/// </summary>
		private bool AktionZuruecksetzenMoeglich(string strCtrlID)
		{
			if (strCtrlID == "IDC_TRUCK_AKTION_ICO".NOWKT() && String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug) && String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug) && String.IsNullOrEmpty(m_RessourcenIst.strFahrzeug))
			{
				return (false);
			}
			if (strCtrlID == "IDC_TRAILER_AKTION_ICO".NOWKT() && String.IsNullOrEmpty(m_RessourcenSoll.strTrailer) && String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer) && String.IsNullOrEmpty(m_RessourcenIst.strTrailer))
			{
				return (false);
			}
			if (strCtrlID == "IDC_WABTRUCK_AKTION_ICO".NOWKT() && String.IsNullOrEmpty(m_RessourcenSoll.strWABFahrzeug) && String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug) && String.IsNullOrEmpty(m_RessourcenIst.strWABFahrzeug))
			{
				return (false);
			}
			if (strCtrlID == "IDC_WABTRAILER_AKTION_ICO".NOWKT() && String.IsNullOrEmpty(m_RessourcenSoll.strWABTrailer) && String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer) && String.IsNullOrEmpty(m_RessourcenIst.strWABTrailer))
			{
				return (false);
			}
			return (true);
		}

		/// <summary>
		/// Removes only the first list entry with this number, but deletes every stored row with it
		/// for this position.
		/// </summary>
		private void DeleteRessource(String resNr)
		{
			// An empty number touches neither the list nor the table.
			if (String.IsNullOrEmpty(resNr))
			{
				// Keine Resource
				return;
			}

			// Aus Liste löschen
			int iListIndex = -1;
			RESSOURCE_DATEN rd;
			// Only the index of the first matching entry is kept.
			for (int i = 0; i < aRessourceAktionenTourPos.Count; i++)
			{
				rd = aRessourceAktionenTourPos[i];
				if (rd.strRessourceNr == resNr)
				{
					iListIndex = i;
					break;
				}
			}

			// Aus Tabelle löschen
			String strSQL = String.Format("DELETE FROM TourRessourcenHist WHERE TOUR_RESSOURCEHIST_TOURPOSID = '{0}' AND TOUR_RESSOURCEHIST_NR = '{1}'".NOWKT(), EscapeSql(m_strTourPosID), EscapeSql(resNr));
			// The table rows are deleted even when no list entry matched.
			using (CDbCursorSql cDbCursor = new CDbCursorSql())
			{
				cDbCursor.SQLExecute(strSQL);
			}

			// Aus Liste löschen 
			if (iListIndex < 0)
			{
				return;
			}

			aRessourceAktionenTourPos.RemoveAt(iListIndex);
		}

		/// <summary>
		/// Undoes the action of one slot and opens it again. Entered IDs are removed from the
		/// history, confirmed swaps return to the actual state, and the swap body plan is adjusted
		/// for rack or single carriers.
		/// </summary>
		private void AktionZuruecksetzen(string strCtrlID)
		{
			// IDC_TRUCK_AKTION_ICO  IDC_TRAILER_AKTION_ICO IDC_WABTRUCK_AKTION_ICO IDC_WABTRAILER_AKTION_ICO
			if (strCtrlID == "IDC_TRUCK_AKTION_ICO".NOWKT())
			{
				// Delete Ressource List entry from grpFahrzeug
				string strFahrzeugTyp = "";
				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug))
				{
					// Resetting a truck deletes its recorded action. The planned vehicle is then
					// read again to decide whether the swap body must be requested again.
					DeleteRessource(m_RessourcenEingabe.strFahrzeug);
					CBcSetup.Instance.m_strFahrzeug = string.Empty;
					m_RessourcenEingabe.strFahrzeug = string.Empty;
					m_RessourcenEingabe.strFahrzeugNrFremd = string.Empty;
					// The carrier counts as single unless the planned vehicle's record says
					// otherwise. A failed lookup keeps it single.
					strFahrzeugTyp = "0".NOWKT(); // Einzelfahrzeug
					iPlombeFahrzeugScan = 0;

					// Nachladen wegen Gestellfahrzeug
					FAHRZEUG_DATEN aDBFahrzeugDaten = new FAHRZEUG_DATEN();
					if (TourenUtils.GetFahrzeugDaten(m_RessourcenSoll.strFahrzeug, aDBFahrzeugDaten))
					{
						strFahrzeugTyp = aDBFahrzeugDaten.strGestellFahrzeug;
					}
				}
				else if(String.IsNullOrEmpty( m_RessourcenEingabe.strFahrzeug))
				{
					// With nothing entered, the entry is restored from the actual truck. The
					// carrier type then stays empty, so neither swap body branch below runs.
					m_RessourcenEingabe.strFahrzeug = m_RessourcenIst.strFahrzeug;
				}

				// A rack vehicle without an entered swap body requests the planned swap body again
				// from its initial static value.
				if (strFahrzeugTyp == "1".NOWKT()) // Gestellfahrzeug
				{
					// Delete automatische Suche nach WAB 1 (bei Gestellfahrzeug Abstellen)
					if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
					{
						iPlombeWABFahrzeugScan = 0;
						CBcSetup.Instance.m_bDoneAktionWABFahrzeug = false;
						m_RessourcenSoll.bSetOrRemoveWABFahrzeug = true;
						m_RessourcenSoll.strWABFahrzeug = strRessourcenSollWABFahrzeugInitial;
					}
				}
				else if (strFahrzeugTyp == "0".NOWKT() && !String.IsNullOrEmpty(m_RessourcenIst.strWABFahrzeug))
				{
					// Delete automatische Suche nach WAB 1 (Einzelfahrzeug bei Gestellfahrzeug)
					CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
					// Reached for a single vehicle only while an actual swap body exists. The swap
					// body plan and entry are cleared and that slot counts as done.
					m_RessourcenSoll.bSetOrRemoveWABFahrzeug = false;
					m_RessourcenSoll.strWABFahrzeug = "";
					m_RessourcenEingabe.strWABFahrzeug = "";
				}

				// Reached only when the entry was restored from the actual truck. A confirmed swap
				// then also takes the actual seal back and clears the swapped flag.
				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strFahrzeug) && m_bTauschFahrzeug && CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht)
				{
					// Entferne Tauschhistorie
					m_RessourcenEingabe.strFahrzeug = m_RessourcenIst.strFahrzeug;
					m_RessourcenEingabe.strPlombennummer_Fahrzeug = m_RessourcenIst.strPlombennummer_Fahrzeug;
					CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = false;
					iPlombeFahrzeugScan = 0;
				}
				// The slot is open again in every case, so the next rebuild offers its action.
				CBcSetup.Instance.m_bDoneAktionFahrzeug = false;
			}
			else if (strCtrlID == "IDC_TRAILER_AKTION_ICO".NOWKT())
			{
				// Delete Ressource List entry from grpTrailer
				string strFahrzeugTyp = "";
				// Same undo for the trailer. Its single-vehicle branch does not depend on an
				// actual second swap body.
				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
				{
					DeleteRessource(m_RessourcenEingabe.strTrailer);
					CBcSetup.Instance.m_strTrailer = string.Empty;
					m_RessourcenEingabe.strTrailer = string.Empty;
					strFahrzeugTyp = "0".NOWKT(); // Einzelfahrzeug
					iPlombeTrailerScan = 0;

					// Nachladen wegen Gestellfahrzeug
					TRAILER_DATEN aDBTrailerDaten = new TRAILER_DATEN();
					if (TourenUtils.GetTrailerDaten(m_RessourcenSoll.strTrailer, aDBTrailerDaten))
					{
						strFahrzeugTyp = aDBTrailerDaten.strGestellFahrzeug;
					}
				}
                else if (String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer))
                {
					m_RessourcenEingabe.strTrailer = m_RessourcenIst.strTrailer;
                }

				if (strFahrzeugTyp == "1".NOWKT()) // Gestellfahrzeug
				{
					// Delete automatische Suche nach WAB 2 (bei Gestellfahrzeug Abstellen)
					if (String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
					{
						iPlombeWABTrailerScan = 0;
						CBcSetup.Instance.m_bDoneAktionWABTrailer = false;
						m_RessourcenSoll.bSetOrRemoveWABTrailer = true;
						m_RessourcenSoll.strWABTrailer = strRessourcenSollWABTrailerInitial;
					}
				}
				else if (strFahrzeugTyp == "0".NOWKT())
				{
					// Delete automatische Suche nach WAB 2 (Einzelfahrzeug bei Gestellfahrzeug)
					CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
					m_RessourcenSoll.bSetOrRemoveWABTrailer = false;
					m_RessourcenSoll.strWABTrailer = "";
					m_RessourcenEingabe.strWABTrailer = "";
				}

				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strTrailer) && m_bTauschTrailer && CBcSetup.Instance.m_bDoneAktionTrailerGetauscht)
				{
					// Entferne Tauschhistorie
					m_RessourcenEingabe.strTrailer = m_RessourcenIst.strTrailer;
					m_RessourcenEingabe.strPlombennummer_Trailer = m_RessourcenIst.strPlombennummer_Trailer;
					CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = false;
					iPlombeTrailerScan = 0;
				}

				CBcSetup.Instance.m_bDoneAktionTrailer = false;
			}
			else if (strCtrlID == "IDC_WABTRUCK_AKTION_ICO".NOWKT())
			{
				// Delete Ressource List entry from grpWAB1
				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strWABFahrzeug))
				{
					// A confirmed swap returns the entry and seal to the actual state without
					// touching the history. Otherwise the entry's history is deleted and the entry
					// and seal are cleared.
					if (m_bTauschWABFahrzeug && CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht)
					{
						// Entferne Tauschhistorie
						m_RessourcenEingabe.strWABFahrzeug = m_RessourcenIst.strWABFahrzeug;
						m_RessourcenEingabe.strPlombennummer_WABFahrzeug = m_RessourcenIst.strPlombennummer_WABFahrzeug;
						CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = false;
					}
					else
					{
						DeleteRessource(m_RessourcenEingabe.strWABFahrzeug);
						m_RessourcenEingabe.strWABFahrzeug = "";
						m_RessourcenEingabe.strPlombennummer_WABFahrzeug = "";
						iPlombeWABFahrzeugScan = 0;
					}
				}
				else
				{
					// Wird ja spätestens dann angezeigt bei Vorgabe
					m_RessourcenEingabe.strWABFahrzeug = m_RessourcenIst.strWABFahrzeug;
					// Nothing entered: the entry returns to the actual swap body, and the planned
					// action flag keeps the row visible.
					m_RessourcenSoll.bSetOrRemoveWABFahrzeug = true;
				}

				CBcSetup.Instance.m_bDoneAktionWABFahrzeug = false;
			}
			else if (strCtrlID == "IDC_WABTRAILER_AKTION_ICO".NOWKT())
			{
				// Delete Ressource List entry from grpWAB2
				if (!String.IsNullOrEmpty(m_RessourcenEingabe.strWABTrailer))
				{
					// Same undo for the second swap body.
					if (m_bTauschWABTrailer && CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht)
					{
						// Entferne Tauschhistorie
						m_RessourcenEingabe.strWABTrailer = m_RessourcenIst.strWABTrailer;
						m_RessourcenEingabe.strPlombennummer_WABTrailer = m_RessourcenIst.strPlombennummer_WABTrailer;
						CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = false;
					}
					else
					{
						DeleteRessource(m_RessourcenEingabe.strWABTrailer);
						m_RessourcenEingabe.strWABTrailer = "";
						m_RessourcenEingabe.strPlombennummer_WABTrailer = "";
						iPlombeWABTrailerScan = 0;
					}
				}
				else
				{
					// Wird ja spätestens dann angezeigt bei Vorgabe
					m_RessourcenEingabe.strWABTrailer = m_RessourcenIst.strWABTrailer;
					m_RessourcenSoll.bSetOrRemoveWABTrailer = true;
				}
				CBcSetup.Instance.m_bDoneAktionWABTrailer = false;
			}
		}

		/// <summary>
		/// Builds one drop or pickup record. Unplanned actions outside the task list are only sent
		/// as Satzart 129. Otherwise the record is merged into the cached history, and only a newly
		/// added record also updates the status of its shipping units.
		/// </summary>
		private void SetRessourceAktion(int iVorgabe, int iTyp, bool bTausch, string strRessourceNr, string strKennzeichen, string strStellplatz, string strPlombennummer, double dKmStandManuell)
		{
			RESSOURCE_DATEN rd = new RESSOURCE_DATEN();
			rd.strTourPosID = m_strTourPosID;
			rd.iVorgabe = iVorgabe;
			rd.iTyp = iTyp;
			// Defaults are own resource and input type 0. The foreign check below may change the
			// first.
			rd.iEigenFremd = 0;
			rd.iEingabeTyp = 0;
			rd.strRessourceNr = strRessourceNr;
			rd.strKennzeichen = strKennzeichen;
			rd.strStellplatz = strStellplatz;
			rd.dKmStandManuell = dKmStandManuell;
			rd.strPlombennummer = strPlombennummer;
			// The tour ID comes from the setup, not from this page.
			rd.strTourID = CBcSetup.Instance.m_strTourID;

			// A resource is flagged as foreign only when its own slot's foreign flag is set. Type
			// codes 0, 1, 2 and 5 select the truck, trailer, first swap body and second swap body
			// flags respectively.
			if (iTyp == (int)RESSOURCE_DATEN.Ressource.Fahrzeug && m_bFahrzeugFremd || iTyp == (int)RESSOURCE_DATEN.Ressource.Trailer && m_bTrailerFremd || iTyp == (int)RESSOURCE_DATEN.Ressource.WABFahrzeug && m_bWAB1Fremd || iTyp == (int)RESSOURCE_DATEN.Ressource.WABTrailer && m_bWAB2Fremd)
			{
				rd.iEigenFremd = 1;
			}

			// This only changes the local copy. rd.iVorgabe was assigned above and keeps its
			// original value.
			if (iVorgabe == 0 && String.IsNullOrEmpty(m_strTourPosID))
			{
				iVorgabe = (int)RESSOURCE_DATEN.Vorgabe.ABLADEN;
			}

			// Unplanned actions outside the task context are sent as a message only. They are not
			// added to the per-position list, so they are never written by SaveHistory.
			if (m_bUngeplanteRessourcenActionen && !KontextAufgaben)
			{
				// Nur speichern aber nicht verwalten
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart129(rd);
				return;
			}
			// Example: the list holds a truck pickup, and a truck drop is booked. The second
			// branch matches, so the drop is neither added nor merged, and the shipping units are
			// not updated.
			bool bAddRessource = true;
			// The list holds at most one entry per pair of action and slot type. A repeated call
			// for the same pair overwrites that entry instead of adding a second one.
			foreach (RESSOURCE_DATEN ressource in aRessourceAktionenTourPos)
			{
				// Update
				if (ressource.iVorgabe == iVorgabe && ressource.iTyp == iTyp)
				{
					// Plombennummer, Kennzeichen, Nummer, Stellplatz, KM-Stand protokollieren
					ressource.strPlombennummer = strPlombennummer;
					ressource.strRessourceNr = strRessourceNr;
					ressource.strKennzeichen = strKennzeichen;
					ressource.strStellplatz = strStellplatz;
					ressource.dKmStandManuell = dKmStandManuell;
					ressource.strPlombennummer = strPlombennummer;
					ressource.strTourID = CBcSetup.Instance.m_strTourID;
					bAddRessource = false;
					break;
				}
				else if (ressource.iVorgabe == (int)RESSOURCE_DATEN.Vorgabe.AUFLADEN && iVorgabe == (int)RESSOURCE_DATEN.Vorgabe.ABLADEN && ressource.iTyp == iTyp)
				{
					// Abgestellte Ressource wird bei Wiederaufnahme zuerst abgestellt, dann soll die aktuelle Ressource aufgeladen werden, KM-Stand wird aufs selbe KM-Stand gesetzt da nicht gefahren wurde
					bAddRessource = false;
					break;
				}
			}
			if (!bAddRessource)
			{
				return;
			}

			aRessourceAktionenTourPos.Add(rd);

			// Trucks and first swap bodies report resource type 1 to the shipping unit update, and
			// everything else reports 2. For example, a trailer (iTyp 1) reports 2.
			int RessourceTypTour = 2;
			if (rd.iTyp == (int)RESSOURCE_DATEN.Ressource.Fahrzeug || rd.iTyp == (int)RESSOURCE_DATEN.Ressource.WABFahrzeug)
			{
				RessourceTypTour = 1;
			}

			// Pickup is read from the record's own action.
			bool bAufladen = rd.iVorgabe == (int)RESSOURCE_DATEN.Vorgabe.AUFLADEN;

			// The shipping unit status is chosen in a fixed order: parked by default, swap if
			// bTausch is set, and the configured loading default for a pickup. A pickup therefore
			// wins over a swap.
			int iTourStat = TourStatus.eWAREGELADEN_FAHRZEUG_ABGESTELLT;
			if (bTausch)
			{
				iTourStat = TourStatus.eWAREGELADEN_FAHRZEUG_TAUSCH;
			}
			if (bAufladen)
			{
				iTourStat = CBcSetup.Instance.m_nVEStatLadenDefault;
			}

			// The shipping units are updated with the chosen status, the process context, the
			// pickup and swap flags and the tour resource type.
			TourenUtils.UpdateRessourceVEEntladeStatus(rd.strRessourceNr, iTourStat, (int)RESSOURCE_DATEN.Kontext.KONTEXT_ABLAUF, bAufladen, bTausch, RessourceTypTour);
		}

		/// <summary>
		/// Matches a scanned ID against the truck table, then the trailer table, then the swap body
		/// table. The first table that knows the ID decides the slot. An ID unknown to all three
		/// gives the fail sound and an error.
		/// </summary>
		protected void VerarbeiteScanResult(String strScanResult)
		{
			//
			// 1. Scan Fahrzeug
			//
			using (CDbCursorSql cDbCursor = new CDbCursorSql())
			{
				// Scans are matched against trucks first, then trailers, then swap bodies. An ID
				// found in an earlier table is never tried as a later type.
				string strSQL = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Fahrzeug WHERE FAHRZEUG_ID = '{0}'"), EscapeSql(strScanResult));
				// The ID is escaped and queried directly. Any row means the scan is a truck.
				cDbCursor.Open(strSQL);
				if (cDbCursor.MoveFirst())
				{
					// Hidden or already done slots silently ignore a matching scan.
					if (!m_bVisibleFahrzeug)
					{
						return;
					}
					if (CBcSetup.Instance.m_bDoneAktionFahrzeug)
					{
						return;
					}

					// During a swap, scanning the planned truck confirms the swap. Scanning the
					// old truck runs DoAktionFahrzeug with Tauschen, which in second-generation
					// mode takes the drop path.
					if (m_bTauschFahrzeug)
					{
						if (strScanResult == m_RessourcenSoll.strFahrzeug)
						{
							m_RessourcenEingabe.strFahrzeug = strScanResult;
							m_RessourcenEingabe.strPlombennummer_Fahrzeug = m_RessourcenSoll.strPlombennummer_Fahrzeug;
							CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
							CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = true;
						}
						else
						{
							if (strScanResult == m_RessourcenIst.strFahrzeug)
							{
								DoAktionFahrzeug(Tauschen);
							}
							if (strScanResult == m_RessourcenSoll.strFahrzeug && String.IsNullOrEmpty(m_RessourcenIst.strFahrzeug))
							{
								m_RessourcenEingabe.strFahrzeug = strScanResult;
								m_RessourcenEingabe.strPlombennummer_Fahrzeug = m_RessourcenSoll.strPlombennummer_Fahrzeug;
								CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
								CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = true;
							}
						}
					}
					else
					{
						// Without a swap, scanning the actual truck with nothing planned drops it.
						// A planned truck other than the scan gives a toast. A matching or unset
						// plan takes the scan into the entry.
						if (String.IsNullOrEmpty(m_RessourcenSoll.strFahrzeug))
						{
							if (strScanResult == m_RessourcenIst.strFahrzeug)
							{
								// Abstellen
								m_RessourcenEingabe.strFahrzeug = string.Empty;
								m_RessourcenEingabe.strFahrzeugNrFremd = string.Empty;
								m_RessourcenEingabe.strPlombennummer_Fahrzeug = string.Empty;
								iPlombeFahrzeugScan = 0;
								CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
							}
							else
							{
								// Tausch
								ShowToast(CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_IST_NICHTTAUSCHBAR_AND_NICHT_BENOETIGT), false);
							}
						}
						else if (m_RessourcenSoll.strFahrzeug != KEINE_VORGABE && m_RessourcenSoll.strFahrzeug != strScanResult)
						{
							// Tausch
							ShowToast(CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_IST_NICHTTAUSCHBAR_AND_SOLLTE), false);
						}
						else
						{
							m_RessourcenEingabe.strFahrzeug = strScanResult;
							m_RessourcenEingabe.strPlombennummer_Fahrzeug = m_RessourcenSoll.strPlombennummer_Fahrzeug;
							CBcSetup.Instance.m_bDoneAktionFahrzeug = true;
						}
					}
					// The page is rebuilt after every matched truck scan, even after a toast.
					RefreshDialog();
					return;
				}
			}

			//
			// 2. Scan Trailer
			//
			using (CDbCursorSql cDbCursor = new CDbCursorSql())
			{
				string strSQL = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Trailer WHERE TRAILER_ID = '{0}'"), EscapeSql(strScanResult));
				cDbCursor.Open(strSQL);
				// Same rules for the trailer, with trailer toasts and without a foreign number to
				// clear.
				if (cDbCursor.MoveFirst())
				{
					if (!m_bVisibleTrailer)
					{
						return;
					}
					if (CBcSetup.Instance.m_bDoneAktionTrailer)
					{
						return;
					}

					if (m_bTauschTrailer)
					{
						if (strScanResult == m_RessourcenSoll.strTrailer)
						{
							m_RessourcenEingabe.strTrailer = strScanResult;
							m_RessourcenEingabe.strPlombennummer_Trailer = m_RessourcenSoll.strPlombennummer_Trailer;
							CBcSetup.Instance.m_bDoneAktionTrailer = true;
							CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = true;
						}
						else
						{
							if (strScanResult == m_RessourcenIst.strTrailer)
							{
								DoAktionTrailer(Tauschen);
							}
							if (strScanResult == m_RessourcenSoll.strTrailer && String.IsNullOrEmpty(m_RessourcenIst.strTrailer))
							{
								m_RessourcenEingabe.strTrailer = strScanResult;
								m_RessourcenEingabe.strPlombennummer_Trailer = m_RessourcenSoll.strPlombennummer_Trailer;
								CBcSetup.Instance.m_bDoneAktionTrailer = true;
								CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = true;
							}
						}
					}
					else
					{
						if (String.IsNullOrEmpty(m_RessourcenSoll.strTrailer))
						{
							if (strScanResult == m_RessourcenIst.strTrailer)
							{
								// Abstellen
								m_RessourcenEingabe.strTrailer = string.Empty;
								m_RessourcenEingabe.strPlombennummer_Trailer = string.Empty;
								iPlombeTrailerScan = 0;
								CBcSetup.Instance.m_bDoneAktionTrailer = true;
							}
							else
							{
								// Tausch
								ShowToast(CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_TR_IST_NICHTTAUSCHBAR_AND_NICHT_BENOETIGT), false);
							}
						}
						else if (m_RessourcenSoll.strTrailer != KEINE_VORGABE && m_RessourcenSoll.strTrailer != strScanResult)
						{
							// Tausch
							ShowToast(LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_TR_IST_NICHTTAUSCHBAR_AND_SOLLTE), new object[] { }), false);
						}
						else
						{
							m_RessourcenEingabe.strTrailer = strScanResult;
							m_RessourcenEingabe.strPlombennummer_Trailer = m_RessourcenSoll.strPlombennummer_Trailer;
							CBcSetup.Instance.m_bDoneAktionTrailer = true;
						}
					}
					RefreshDialog();
					return;
				}
			}

			//
			// 3. Scan Wechselbrücke
			//
			bool bFound = false;
			using (CDbCursorSql cDbCursor = new CDbCursorSql())
			{
				string strSQL = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Wechselbruecke WHERE WAB_ID = '{0}'"), EscapeSql(strScanResult));
				cDbCursor.Open(strSQL);
				if (cDbCursor.MoveFirst())
				{
					// Gleicher scan wie Fahrzeug
					if (strScanResult == m_RessourcenIst.strWABFahrzeug && m_bVisibleWAB1)
					{
						m_RessourcenEingabe.strWABFahrzeug = string.Empty;
						m_RessourcenEingabe.strPlombennummer_WABFahrzeug = string.Empty;
						iPlombeWABFahrzeugScan = 0;
						if (String.IsNullOrEmpty(m_RessourcenSoll.strWABFahrzeug))
						{
							CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
						}
						RefreshDialog();
						return;
					}
					if (strScanResult == m_RessourcenSoll.strWABFahrzeug && m_bVisibleWAB1)
					{
						m_RessourcenEingabe.strWABFahrzeug = strScanResult;
						m_RessourcenEingabe.strPlombennummer_WABFahrzeug = m_RessourcenSoll.strPlombennummer_WABFahrzeug;
						CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
						if (m_bTauschWABFahrzeug)
						{
							CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = true;
						}
						RefreshDialog();
						return;
					}

					if (strScanResult == m_RessourcenIst.strWABTrailer && m_bVisibleWAB2)
					{
						// Gleicher scan wie Trailer
						m_RessourcenEingabe.strWABTrailer = string.Empty;
						m_RessourcenEingabe.strPlombennummer_WABTrailer = string.Empty;
						iPlombeWABTrailerScan = 0;
						if (String.IsNullOrEmpty(m_RessourcenSoll.strWABTrailer))
						{
							CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
						}
						RefreshDialog();
						return;
					}
					if (strScanResult == m_RessourcenSoll.strWABTrailer && m_bVisibleWAB2)
					{
						m_RessourcenEingabe.strWABTrailer = strScanResult;
						m_RessourcenEingabe.strPlombennummer_WABTrailer = m_RessourcenSoll.strPlombennummer_WABTrailer;
						CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
						if (m_bTauschWABTrailer)
						{
							CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = true;
						}
						RefreshDialog();
						return;
					}

					// The swap body exists but matched no planned or actual value, so it is
					// treated as unplanned.
					bFound = true;
				}
			}

			// An unplanned swap body goes to whichever slot is still open. If both are open, the
			// driver is asked to choose.
			if (bFound)
			{
				if(!m_bVisibleWAB1 && !m_bVisibleWAB2)
				{
					return;
				}
				if (CBcSetup.Instance.m_bDoneAktionWABFahrzeug && CBcSetup.Instance.m_bDoneAktionWABTrailer)
				{
					return;
				}
				// With the first slot done, the scan goes into the second slot, and the other way
				// round. The slot's own visibility is not checked here.
				if (CBcSetup.Instance.m_bDoneAktionWABFahrzeug)
				{
					// 1. Aktion WAB Fahrzeug
					m_RessourcenEingabe.strWABTrailer = strScanResult;
					CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
					RefreshDialog();
					return;
				}
				if (CBcSetup.Instance.m_bDoneAktionWABTrailer)
				{
					// 1. Aktion WAB Trailer
					m_RessourcenEingabe.strWABFahrzeug = strScanResult;
					CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
					RefreshDialog();
					return;
				}

				IWkGrafik grafikAdapter = m_GrafikAdapter;
				IWkMessageBox cX = grafikAdapter.CreateMessageBox();
				string title = CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_WAB_TITLE);
				string text = CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_WAB_TEXT);
				text += CWKLNG.CR + CWKLNG.CR;
				text += CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_WAB_TEXT2);
				text += CWKLNG.CR;
				// The first button puts the scan into the trailer's swap body and the second into
				// the truck's. Cancel does nothing.
				cX.ShowMessageBox2((int)WkMessageBoxTypes.WK_MB_YESNOCANCEL, title, text,
					LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_WAB_TRAILER, CWKLNG.eLNG.DE), new object[] { }), new EventHandler((object s1, EventArgs r1) =>
					{
						m_RessourcenEingabe.strWABTrailer = strScanResult;
						CBcSetup.Instance.m_bDoneAktionWABTrailer = true;
						if (m_bTauschWABTrailer)
						{
							CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = true;
						}
						RefreshDialog();
					}),
					LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_WAB_FAHRZEUG, CWKLNG.eLNG.DE), new object[] { }), new EventHandler((object s2, EventArgs r2) =>
					{
						m_RessourcenEingabe.strWABFahrzeug = strScanResult;
						CBcSetup.Instance.m_bDoneAktionWABFahrzeug = true;
						if (m_bTauschWABFahrzeug)
						{
							CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = true;
						}
						RefreshDialog();
					}),
					LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.GENERAL_ABBRUCH), new object[] { }), new EventHandler((object s3, EventArgs r3) =>
					{
					}));
				return;
			}

			//
			// 4. Error
			//
			MobileMain.GetOsAdapter().GetSoundGenerator().SoundFail(100);
			ShowError(CWKLNG.WKT(CWKLNG.eWKT.ENDLIST_SCAN_ERROR));
		}

		/// Rückgabe:
		/// -1 Konstellation ist nur als ungeplante Aktion zulässig (Ressource nicht sichtbar)
		/// 0  Konstellation ist gültig
		/// >0 Konstellation ist ungültig, strMsg enthält den Fehlertext
		///
		/// Fehlerhaft:
		/// --> Trailer oder WAB1 ohne Fahrzeug
		/// --> WAB2 ohne Trailer
		/// --> WAB1 / WAB2 auf einem Fahrzeug / Trailer, das kein Gestellfahrzeug ist
		private int CheckKonstellation(string strRessourceTruck, string strRessourceTrailer, string strRessourceWAB1, string strRessourceWAB2, out string strMsg)
		{
			// Three or more empty values (trailer and both swap bodies) are always valid, whether
			// or not a truck is set.
			strMsg = string.Empty;
			if (String.IsNullOrEmpty(strRessourceWAB1) && String.IsNullOrEmpty(strRessourceWAB2) && String.IsNullOrEmpty(strRessourceTrailer))
			{
				return 0;
			}

			// The first matching rule wins. Example: an empty truck with trailer "T" and first
			// swap body "W" returns 1 for the trailer, not 2.
			if (String.IsNullOrEmpty(strRessourceTruck) && !String.IsNullOrEmpty(strRessourceTrailer))
			{
				// A combination involving a hidden slot returns -1, not an error.
				if(!m_bVisibleTrailer)
				{
					// OnOk turns -1 into unplanned mode instead of an error.
					return -1;
				}
				// Trailer ohne Truck ist maximal zulässig wenn es extra abgestellt wird ...
				strMsg = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_KONSTELLATION_TRAILER), new object[] { });
				return 1;
			}
			if (String.IsNullOrEmpty(strRessourceTruck) && !String.IsNullOrEmpty(strRessourceWAB1))
			{
				if (!m_bVisibleWAB1)
				{
					return -1;
				}
				// WAB1 ohne Truck
				strMsg = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_KONSTELLATION_WAB1), new object[] { });
				return 2;
			}
			if (String.IsNullOrEmpty(strRessourceTrailer) && !String.IsNullOrEmpty(strRessourceWAB2))
			{
				if (!m_bVisibleWAB2)
				{
					return -1;
				}
				// WAB2 ohne Trailer
				strMsg = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_KONSTELLATION_WAB2), new object[] { });
				return 3;
			}

			// A missing vehicle record skips the rack check rather than failing it.
			if (!String.IsNullOrEmpty(strRessourceTruck) && !String.IsNullOrEmpty(strRessourceWAB1))
			{
				// Only a truck recorded as single vehicle "0" rejects a first swap body. A rack
				// vehicle or any other value passes.
				FAHRZEUG_DATEN aDBFahrzeugDaten = new FAHRZEUG_DATEN();
				if (TourenUtils.GetFahrzeugDaten(strRessourceTruck, aDBFahrzeugDaten))
				{
					// WAB1 geplant aber kein Gestellfahrzeug Fehlercode
					if (aDBFahrzeugDaten.strGestellFahrzeug == "0".NOWKT())
					{
						strMsg = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_KONSTELLATION_GESTELL), new object[] { aDBFahrzeugDaten.strKennzeichen, strRessourceWAB1 });
						return 4;
					}
				}
			}

			if (!String.IsNullOrEmpty(strRessourceTrailer) && !String.IsNullOrEmpty(strRessourceWAB2))
			{
				TRAILER_DATEN aDBTrailerDaten = new TRAILER_DATEN();
				if (TourenUtils.GetTrailerDaten(strRessourceTrailer, aDBTrailerDaten))
				{
					// WAB2 geplant aber kein Gestellfahrzeug Fehlercode
                    if (aDBTrailerDaten.strGestellFahrzeug == "0".NOWKT())
					{
						strMsg = LNG.DE(CWKLNG.WKT(CWKLNG.eWKT.RESSOURCEAKTION_KONSTELLATION_GESTELL1), new object[] { aDBTrailerDaten.strKennzeichen, strRessourceWAB2 });
						return 5;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Opens the extras page on top of this page.
		/// </summary>
		public void OnExtras(object sender, System.EventArgs e)
		{
			CExtras.ShowDialog(this.m_GrafikAdapter, this);
		}

		/// <summary>
		/// Resets all per-stop static state. It must run before the next stop, or the seal states
		/// and history of this stop carry over.
		/// </summary>
		public static void ClearStaticMembers()
		{
			// Only the static state is reset. The done flags on the setup are reset by the
			// confirmed cancel and by the unplanned task-done path.
			strRessourcenSollWABFahrzeugInitial = String.Empty;
			strRessourcenSollWABTrailerInitial = String.Empty;
			iPlombeFahrzeugScan = 0;
			iPlombeTrailerScan = 0;
			iPlombeWABFahrzeugScan = 0;
			iPlombeWABTrailerScan = 0;
			aRessourceAktionenTourPos.Clear();
			// An empty position forces a reload at the next InitializeData for any non-empty
			// position.
			m_CurrentRessourceAktionenTourPos = String.Empty;
		}

		/// <summary>
		/// Switches to unplanned mode and rebuilds. RefreshDialog hands the flag to the new
		/// instance, whose InitializeData then skips the planned done and visibility rules.
		/// </summary>
		private void OnUngeplanteAktionen(object sender, EventArgs args)
		{
			m_bUngeplanteRessourcenActionen = true;
			RefreshDialog();
		}
	}
}
