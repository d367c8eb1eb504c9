/*
 * Writes a snapshot of eleven local master-data tables into a new tab-separated text file in the
 * log directory. StammDatenExport first calls LoescheAlteStammDatenExportDateien, then builds a
 * time-stamped file name and writes a timestamp and database version header. It then dumps Fahrer,
 * Aktion, Lademittel, Fahrzeug, Trailer, Artikel, VEStatus, Checks, Sortimente, Berechtigungen and
 * Textbausteine in that fixed order. Each table gets its own CDbCursorSql, opened with SELECT *,
 * read column by column through GetString and written as one formatted line per row. One
 * StreamWriter is shared by all sections and closed at the end, after which the file path is
 * handed to WkEnvironment.StaticRescanFile.
 */
using System;
using System.IO;
using WkBase;
using JalreRio;
using System.Data;

namespace BusinessLogik {

	public partial class PrabordDB {
		/// <summary>
		/// Every section repeats the same pattern: banner, header, per-row reads, format line,
		/// blank lines. Adding or removing a column means changing the header string, the GetString
		/// call, the format placeholders and the argument list together, or later columns shift
		/// under the wrong headings.
		/// </summary>
		public void  StammDatenExport ()
		{
			// Runs before the new file name is computed and before anything is written.
			LoescheAlteStammDatenExportDateien();
			// The format gives fourteen digits (year, month, day, hour, minute, second), so file
			// names sort chronologically as plain text. The resolution is one second: a run at
			// 14:05:09 ends the stamp with 140509.
			string dtume = System.DateTime.Now.ToString (PrabordDB.CWKLNG.NOWKT("yyyyMMddHHmmss"));
			// The parts are joined by plain concatenation and no separator is inserted, so the
			// path is only correct if GetLogDir's result already ends with one.
			string cfile = JalreRio.WkEnvironment.Instance.GetLogDir() + PrabordDB.CWKLNG.NOWKT("Stammdaten_BC_") + dtume + PrabordDB.CWKLNG.NOWKT(".txt");
			// With append set to false, an existing file of the same name is replaced rather than
			// extended, which is what happens when two exports start within the same second.
			StreamWriter stream = new  StreamWriter (cfile, false);
			// Reuses dtume, so the timestamp written inside the file matches the one in its name.
			string sut = (PrabordDB.CWKLNG.NOWKT("TimeStamp: ") + dtume) + PrabordDB.CWKLNG.CR;
			((TextWriter)stream).Write (sut);
			// The version line ends with CWKLNG.CR written twice, the same pair that leerzeilen
			// holds.
			string version = (PrabordDB.CWKLNG.NOWKT("DBVersion: ") + MobileMain.GetVersion ()) + PrabordDB.CWKLNG.CR + PrabordDB.CWKLNG.CR;
			((TextWriter)stream).Write (version);
			// Built once and written after the rows of each non-empty table. A table with no rows
			// gets only its banner.
			string leerzeilen = PrabordDB.CWKLNG.CR + PrabordDB.CWKLNG.CR;
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("              Fahrer               \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// Each section declares its own cursor inside a brace block, so the name slc can
				// be reused without clashing with the other sections.
				CDbCursorSql slc = new CDbCursorSql();
				// try/finally releases the cursor even if Open, GetString or a write throws. The
				// exception then leaves StammDatenExport at once, skipping every later section.
				try {
					// SELECT * has no ORDER BY, so row order is whatever the database returns.
					// Because columns are read by name below, the physical column order of the
					// table does not matter.
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Fahrer");
					slc.Open (sql);
					// MoveFirst returns false on an empty table, which skips the header and blank
					// lines. The check is needed because the do/while body reads the current row
					// before the first MoveNext is called.
					if (slc.MoveFirst ()) {
						// Nine column names, matching the nine placeholders and nine values used
						// for each row.
						string kopf = PrabordDB.CWKLNG.NOWKT ("FA_NR\tFA_NAME\tFA_VORNAME\tFA_EIGEN_FREMD\tFA_ANMELDE_NAME\tFA_PASSWORT\tFA_SPRACHE\tFA_FIT_FOR_DUTY_VORGABE_DAUER\tFA_FIT_FOR_DUTY_VORGABE_DAUER_UNTERGRENZE\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							// Column names go through NOWKT like every other literal in this
							// method.
							string faNr = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FA_NR"));
							string faName = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FA_NAME"));
							string faVorname = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FA_VORNAME"));
							string faEigenFremd = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FA_EIGEN_FREMD"));
							string faAnmeldeName = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FA_ANMELDE_NAME"));
							string faPasswort = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FA_PASSWORT"));
							string faSprache = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FA_SPRACHE"));
							string faFitDauer = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FA_FIT_FOR_DUTY_VORGABE_DAUER"));
							string faFitUntergrenze = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FA_FIT_FOR_DUTY_VORGABE_DAUER_UNTERGRENZE"));
							// A non-empty password is replaced by four asterisks, while null or
							// empty passes through unchanged. The file therefore shows whether a
							// password is set but not its value: "abc" becomes "****" and "" stays
							// "".
							string passwortAnzeige = string.IsNullOrEmpty (faPasswort) ? faPasswort : "****";
							// FA_NR is written without quotes and the other eight values inside
							// single quotes, inserted verbatim. String.Format renders a null
							// argument as empty text, so a null column appears as ''.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("{0}\t'{1}'\t'{2}'\t'{3}'\t'{4}'\t'{5}'\t'{6}'\t'{7}'\t'{8}'\r\n"), new object[] {faNr, faName, faVorname, faEigenFremd, faAnmeldeName, passwortAnzeige, faSprache, faFitDauer, faFitUntergrenze});
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						// Disposing here ends this table's cursor before the next section opens a
						// new one.
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("            Taetigkeiten           \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// Aktion section: same cursor pattern as Fahrer, with its own cursor instance.
				CDbCursorSql slc = new CDbCursorSql();
				try {
					// All columns are fetched, but only the seven listed in the header are
					// written.
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Aktion");
					slc.Open (sql);
					// An empty Aktion table leaves just the banner, followed directly by the next
					// banner.
					if (slc.MoveFirst ()) {
						// Seven column names, matching placeholders {0} to {6} below.
						string kopf = PrabordDB.CWKLNG.NOWKT ("AKTION_ID\tAKTION_BEZ\tAKTION_KENNZ_FAHRT\tAKTION_KM_STAND\tAKTION_KENNZ_KOMMENTAR\tAKTION_KENNZ_SONDERZEITEN\tAKTION_CHECK_ID\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							string aktionId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("AKTION_ID"));
							string aktionBez = slc.GetString (PrabordDB.CWKLNG.NOWKT ("AKTION_BEZ"));
							string aktionKennzFahrt = slc.GetString (PrabordDB.CWKLNG.NOWKT ("AKTION_KENNZ_FAHRT"));
							string aktionKmStand = slc.GetString (PrabordDB.CWKLNG.NOWKT ("AKTION_KM_STAND"));
							string aktionKennzKommentar = slc.GetString (PrabordDB.CWKLNG.NOWKT ("AKTION_KENNZ_KOMMENTAR"));
							string aktionKennzSonderzeiten = slc.GetString (PrabordDB.CWKLNG.NOWKT ("AKTION_KENNZ_SONDERZEITEN"));
							string aktionCheckId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("AKTION_CHECK_ID"));
							// Like FA_NR, AKTION_ID is the only unquoted field in its row.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("{0}\t'{1}'\t'{2}'\t'{3}'\t'{4}'\t'{5}'\t'{6}'\r\n"), new object[] {aktionId, aktionBez, aktionKennzFahrt, aktionKmStand, aktionKennzKommentar, aktionKennzSonderzeiten, aktionCheckId});
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("             Lademittel            \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// Lademittel section, with its own cursor.
				CDbCursorSql slc = new CDbCursorSql();
				try {
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Lademittel");
					slc.Open (sql);
					// Without rows, the header line and trailing leerzeilen are both skipped.
					if (slc.MoveFirst ()) {
						// Six column names for six placeholders.
						string kopf = PrabordDB.CWKLNG.NOWKT ("LM_ID\tLM_BEZEICHNUNG\tLM_KURZ_BEZEICHNUNG\tLM_TMKONTO\tLM_ORGNR\tLM_KONTOFUEHRUNG\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							string lmId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("LM_ID"));
							string lmBezeichnung = slc.GetString (PrabordDB.CWKLNG.NOWKT ("LM_BEZEICHNUNG"));
							string lmKurzBezeichnung = slc.GetString (PrabordDB.CWKLNG.NOWKT ("LM_KURZ_BEZEICHNUNG"));
							string lmTmKonto = slc.GetString (PrabordDB.CWKLNG.NOWKT ("LM_TMKONTO"));
							string lmOrgNr = slc.GetString (PrabordDB.CWKLNG.NOWKT ("LM_ORGNR"));
							string lmKontofuehrung = slc.GetString (PrabordDB.CWKLNG.NOWKT ("LM_KONTOFUEHRUNG"));
							// From this section on every field, including the ID, is wrapped in
							// single quotes.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("'{0}'\t'{1}'\t'{2}'\t'{3}'\t'{4}'\t'{5}'\r\n"), new object[] {lmId, lmBezeichnung, lmKurzBezeichnung, lmTmKonto, lmOrgNr, lmKontofuehrung});
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("              Fahrzeug             \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// Fahrzeug section, with its own cursor.
				CDbCursorSql slc = new CDbCursorSql();
				try {
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Fahrzeug");
					slc.Open (sql);
					// Rows are only read after MoveFirst has positioned the cursor on the first
					// one.
					if (slc.MoveFirst ()) {
						// Eighteen column names, matching placeholders {0} to {17} and the
						// eighteen values in the argument array.
						string kopf = PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_ID\tFAHRZEUG_KENNZEICHEN\tFAHRZEUG_LADEGEWICHT\tFAHRZEUG_LEERGEWICHT\tFAHRZEUG_GESAMTGEWICHT\tFAHRZEUG_EIGEN_FREMD\tFAHRZEUG_GESTELL_FAHRZEUG\tFAHRZEUG_STELLPLATZ\tFAHRZEUG_PROD_HALTBARKEIT\tFAHRZEUG_VOLUMEN_GELADEN\tFAHRZEUG_TYP_EXTERN\tFAHRZEUG_BEMERKUNG\tFAHRZEUG_TYP_INTERN\tFAHRZEUG_LAENGE\tFAHRZEUG_BREITE\tFAHRZEUG_HOEHE\tFAHRZEUG_ACHSEN\tFAHRZEUG_SPEDITEUR_NAME\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							string fzId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_ID"));
							string fzKennzeichen = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_KENNZEICHEN"));
							string fzLadegewicht = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_LADEGEWICHT"));
							string fzLeergewicht = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_LEERGEWICHT"));
							string fzGesamtgewicht = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_GESAMTGEWICHT"));
							string fzEigenFremd = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_EIGEN_FREMD"));
							string fzGestellFahrzeug = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_GESTELL_FAHRZEUG"));
							string fzStellplatz = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_STELLPLATZ"));
							string fzProdHaltbarkeit = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_PROD_HALTBARKEIT"));
							string fzVolumenGeladen = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_VOLUMEN_GELADEN"));
							string fzTypExtern = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_TYP_EXTERN"));
							string fzBemerkung = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_BEMERKUNG"));
							string fzTypIntern = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_TYP_INTERN"));
							string fzLaenge = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_LAENGE"));
							string fzBreite = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_BREITE"));
							string fzHoehe = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_HOEHE"));
							string fzAchsen = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_ACHSEN"));
							string fzSpediteurName = slc.GetString (PrabordDB.CWKLNG.NOWKT ("FAHRZEUG_SPEDITEUR_NAME"));
							// Arguments are positional: a value out of place moves every later
							// column under the wrong header.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("'{0}'\t'{1}'\t'{2}'\t'{3}'\t'{4}'\t'{5}'\t'{6}'\t'{7}'\t'{8}'\t'{9}'\t'{10}'\t'{11}'\t'{12}'\t'{13}'\t'{14}'\t'{15}'\t'{16}'\t'{17}'\r\n"), new object[] {fzId, fzKennzeichen, fzLadegewicht, fzLeergewicht, fzGesamtgewicht, fzEigenFremd, fzGestellFahrzeug, fzStellplatz, fzProdHaltbarkeit, fzVolumenGeladen, fzTypExtern, fzBemerkung, fzTypIntern, fzLaenge, fzBreite, fzHoehe, fzAchsen, fzSpediteurName});
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("              Trailer              \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// Trailer section, with its own cursor.
				CDbCursorSql slc = new CDbCursorSql();
				try {
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Trailer");
					slc.Open (sql);
					// An empty Trailer table produces only the banner.
					if (slc.MoveFirst ()) {
						// Seventeen columns. Compared with Fahrzeug there is no PROD_HALTBARKEIT
						// column, so the two blocks differ by more than their prefix.
						string kopf = PrabordDB.CWKLNG.NOWKT ("TRAILER_ID\tTRAILER_KENNZEICHEN\tTRAILER_LADEGEWICHT\tTRAILER_LEERGEWICHT\tTRAILER_GESAMTGEWICHT\tTRAILER_EIGEN_FREMD\tTRAILER_GESTELL_FAHRZEUG\tTRAILER_STELLPLATZ\tTRAILER_VOLUMEN_GELADEN\tTRAILER_TYP_EXTERN\tTRAILER_BEMERKUNG\tTRAILER_TYP_INTERN\tTRAILER_LAENGE\tTRAILER_BREITE\tTRAILER_HOEHE\tTRAILER_ACHSEN\tTRAILER_SPEDITEUR_NAME\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							string trId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_ID"));
							string trKennzeichen = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_KENNZEICHEN"));
							string trLadegewicht = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_LADEGEWICHT"));
							string trLeergewicht = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_LEERGEWICHT"));
							string trGesamtgewicht = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_GESAMTGEWICHT"));
							string trEigenFremd = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_EIGEN_FREMD"));
							string trGestellFahrzeug = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_GESTELL_FAHRZEUG"));
							string trStellplatz = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_STELLPLATZ"));
							string trVolumenGeladen = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_VOLUMEN_GELADEN"));
							string trTypExtern = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_TYP_EXTERN"));
							string trBemerkung = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_BEMERKUNG"));
							string trTypIntern = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_TYP_INTERN"));
							string trLaenge = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_LAENGE"));
							string trBreite = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_BREITE"));
							string trHoehe = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_HOEHE"));
							string trAchsen = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_ACHSEN"));
							string trSpediteurName = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TRAILER_SPEDITEUR_NAME"));
							// Seventeen placeholders {0} to {16}, in the same order as the header
							// above.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("'{0}'\t'{1}'\t'{2}'\t'{3}'\t'{4}'\t'{5}'\t'{6}'\t'{7}'\t'{8}'\t'{9}'\t'{10}'\t'{11}'\t'{12}'\t'{13}'\t'{14}'\t'{15}'\t'{16}'\r\n"), new object[] {trId, trKennzeichen, trLadegewicht, trLeergewicht, trGesamtgewicht, trEigenFremd, trGestellFahrzeug, trStellplatz, trVolumenGeladen, trTypExtern, trBemerkung, trTypIntern, trLaenge, trBreite, trHoehe, trAchsen, trSpediteurName});
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("              Artikel              \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// Artikel section, with its own cursor.
				CDbCursorSql slc = new CDbCursorSql();
				try {
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Artikel");
					slc.Open (sql);
					// MoveFirst guards the do/while so that an empty table never reaches
					// GetString.
					if (slc.MoveFirst ()) {
						// Twenty column names, the widest row in the export.
						string kopf = PrabordDB.CWKLNG.NOWKT ("ARTIKEL_ID\tARTIKEL_NAME_1\tARTIKEL_NAME_2\tARTIKEL_NAME_3\tARTIKEL_NAME_4\tARTIKEL_NAME_5\tARTIKEL_GGVS_NR\tARTIKEL_GGVS_BEZEICHNUNG_1\tARTIKEL_GGVS_BEZEICHNUNG_2\tARTIKEL_KZ_CHARGENPFLICHT\tARTIKEL_FKT_KG_2_CBM\tARTIKEL_FKT_KG_2_LTR\tARTIKEL_RESTLAUFZEIT\tARTIKEL_TEXT1\tARTIKEL_TEXT2\tARTIKEL_TYP\tARTIKEL_GEBINDE\tARTIKEL_PREIS\tARTIKEL_UST\tARTIKEL_ANBRUCH\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							string artId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_ID"));
							string artName1 = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_NAME_1"));
							string artName2 = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_NAME_2"));
							string artName3 = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_NAME_3"));
							string artName4 = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_NAME_4"));
							string artName5 = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_NAME_5"));
							string artGgvsNr = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_GGVS_NR"));
							string artGgvsBez1 = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_GGVS_BEZEICHNUNG_1"));
							string artGgvsBez2 = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_GGVS_BEZEICHNUNG_2"));
							string artChargenpflicht = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_KZ_CHARGENPFLICHT"));
							string artFktKgCbm = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_FKT_KG_2_CBM"));
							string artFktKgLtr = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_FKT_KG_2_LTR"));
							string artRestlaufzeit = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_RESTLAUFZEIT"));
							string artText1 = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_TEXT1"));
							string artText2 = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_TEXT2"));
							string artTyp = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_TYP"));
							string artGebinde = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_GEBINDE"));
							string artPreis = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_PREIS"));
							string artUst = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_UST"));
							string artAnbruch = slc.GetString (PrabordDB.CWKLNG.NOWKT ("ARTIKEL_ANBRUCH"));
							// Placeholders {0} to {19} map one-to-one onto the twenty values read
							// above. Price and tax values are written exactly as GetString returns
							// them, with no numeric formatting.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("'{0}'\t'{1}'\t'{2}'\t'{3}'\t'{4}'\t'{5}'\t'{6}'\t'{7}'\t'{8}'\t'{9}'\t'{10}'\t'{11}'\t'{12}'\t'{13}'\t'{14}'\t'{15}'\t'{16}'\t'{17}'\t'{18}'\t'{19}'\r\n"), new object[] {artId, artName1, artName2, artName3, artName4, artName5, artGgvsNr, artGgvsBez1, artGgvsBez2, artChargenpflicht, artFktKgCbm, artFktKgLtr, artRestlaufzeit, artText1, artText2, artTyp, artGebinde, artPreis, artUst, artAnbruch});
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("              VEStatus             \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// VEStatus section, with its own cursor.
				CDbCursorSql slc = new CDbCursorSql();
				try {
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM VEStatus");
					slc.Open (sql);
					// Header and blank lines appear only when at least one row exists.
					if (slc.MoveFirst ()) {
						// Five column names for placeholders {0} to {4}.
						string kopf = PrabordDB.CWKLNG.NOWKT ("VESTAT_ID\tVESTAT_BEZEICHNUNG\tVESTAT_KZ_ENTLADEN\tVESTAT_KZ_LADEN\tVESTAT_KENNZ_KOMMENTAR\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							string veStatId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("VESTAT_ID"));
							string veStatBezeichnung = slc.GetString (PrabordDB.CWKLNG.NOWKT ("VESTAT_BEZEICHNUNG"));
							string veStatKzEntladen = slc.GetString (PrabordDB.CWKLNG.NOWKT ("VESTAT_KZ_ENTLADEN"));
							string veStatKzLaden = slc.GetString (PrabordDB.CWKLNG.NOWKT ("VESTAT_KZ_LADEN"));
							string veStatKennzKommentar = slc.GetString (PrabordDB.CWKLNG.NOWKT ("VESTAT_KENNZ_KOMMENTAR"));
							// All five values are quoted and tab-separated, followed by the same
							// line ending used by the header.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("'{0}'\t'{1}'\t'{2}'\t'{3}'\t'{4}'\r\n"), new object[] {veStatId, veStatBezeichnung, veStatKzEntladen, veStatKzLaden, veStatKennzKommentar});
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("               Checks              \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// Checks section, with its own cursor.
				CDbCursorSql slc = new CDbCursorSql();
				try {
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Checks");
					slc.Open (sql);
					// An empty Checks table leaves only its banner in the file.
					if (slc.MoveFirst ()) {
						// Twelve column names, matching placeholders {0} to {11}.
						string kopf = PrabordDB.CWKLNG.NOWKT ("CHECK_ID\tCHECK_NAME\tCHECK_BESCHREIBUNG\tCHECK_TYP\tCHECK_DATEN_TYP\tCHECK_DATEN_LAENGE\tCHECK_GRUPPEN_NAME\tCHECK_REIHENFOLGE\tCHECK_DEPENDENCY_ID\tCHECK_DEPENDENCY_VALUE\tCHECK_NAME_CHECKLISTE\tCHECK_KENNZ_MUSSFELD\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							string checkId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_ID"));
							string checkName = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_NAME"));
							string checkBeschreibung = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_BESCHREIBUNG"));
							string checkTyp = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_TYP"));
							string checkDatenTyp = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_DATEN_TYP"));
							string checkDatenLaenge = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_DATEN_LAENGE"));
							string checkGruppenName = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_GRUPPEN_NAME"));
							string checkReihenfolge = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_REIHENFOLGE"));
							string checkDependencyId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_DEPENDENCY_ID"));
							string checkDependencyValue = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_DEPENDENCY_VALUE"));
							string checkNameCheckliste = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_NAME_CHECKLISTE"));
							string checkKennzMussfeld = slc.GetString (PrabordDB.CWKLNG.NOWKT ("CHECK_KENNZ_MUSSFELD"));
							// Dependency and ordering fields are written as raw text. No lookup or
							// sorting is applied.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("'{0}'\t'{1}'\t'{2}'\t'{3}'\t'{4}'\t'{5}'\t'{6}'\t'{7}'\t'{8}'\t'{9}'\t'{10}'\t'{11}'\r\n"), new object[] {checkId, checkName, checkBeschreibung, checkTyp, checkDatenTyp, checkDatenLaenge, checkGruppenName, checkReihenfolge, checkDependencyId, checkDependencyValue, checkNameCheckliste, checkKennzMussfeld});
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("             Sortimente            \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// Sortimente section, with its own cursor.
				CDbCursorSql slc = new CDbCursorSql();
				try {
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Sortimente");
					slc.Open (sql);
					// Without rows, this section consists of the banner alone.
					if (slc.MoveFirst ()) {
						// Two column names.
						string kopf = PrabordDB.CWKLNG.NOWKT ("SORT_ID\tSORT_BEZEICHNUNG\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							string sortId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("SORT_ID"));
							string sortBezeichnung = slc.GetString (PrabordDB.CWKLNG.NOWKT ("SORT_BEZEICHNUNG"));
							// Passes the two values directly instead of through an object array.
							// String.Format's params overload produces the same text.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("'{0}'\t'{1}'\r\n"), sortId, sortBezeichnung);
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("           Berechtigungen          \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// Berechtigungen section, with its own cursor.
				CDbCursorSql slc = new CDbCursorSql();
				try {
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Berechtigungen");
					slc.Open (sql);
					// Header and trailing blank lines depend on MoveFirst finding a row.
					if (slc.MoveFirst ()) {
						// Four column names, matching the four placeholders below.
						string kopf = PrabordDB.CWKLNG.NOWKT ("BES_FA_NR\tBES_ID\tBES_STATUS\tBES_BEZEICHNUNG\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							string besFaNr = slc.GetString (PrabordDB.CWKLNG.NOWKT ("BES_FA_NR"));
							string besId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("BES_ID"));
							string besStatus = slc.GetString (PrabordDB.CWKLNG.NOWKT ("BES_STATUS"));
							string besBezeichnung = slc.GetString (PrabordDB.CWKLNG.NOWKT ("BES_BEZEICHNUNG"));
							// BES_FA_NR is quoted here, unlike FA_NR in the Fahrer section.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("'{0}'\t'{1}'\t'{2}'\t'{3}'\r\n"), new object[] {besFaNr, besId, besStatus, besBezeichnung});
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("           Textbausteine           \r\n")));
			((TextWriter)stream).Write ((PrabordDB.CWKLNG.NOWKT ("-----------------------------------\r\n")));
			{
				// Textbausteine section, the last table written, with its own cursor.
				CDbCursorSql slc = new CDbCursorSql();
				try {
					string sql = PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Textbausteine");
					slc.Open (sql);
					// An empty table still leaves the banner as the last lines before Close.
					if (slc.MoveFirst ()) {
						// Two column names.
						string kopf = PrabordDB.CWKLNG.NOWKT ("TXTBA_ID\tTXTBA_TEXT\r\n");
						((TextWriter)stream).Write (kopf);
						do {
							string txtbaId = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TXTBA_ID"));
							string txtbaText = slc.GetString (PrabordDB.CWKLNG.NOWKT ("TXTBA_TEXT"));
							// The text value is inserted verbatim between single quotes, so any
							// tab or line ending inside it lands unchanged in the file.
							string zeile = System.String.Format (PrabordDB.CWKLNG.NOWKT ("'{0}'\t'{1}'\r\n"), txtbaId, txtbaText);
							((TextWriter)stream).Write (zeile);
						} while (slc.MoveNext ());
						((TextWriter)stream).Write (leerzeilen);
					}
				} finally {
					if (slc != null) {
						// Disposing the last cursor happens before the writer is closed.
						slc.Dispose();
					}
				}
			}
			((TextWriter)stream).Close ();
			// Runs only after Close, which flushes the writer's buffered text, so the file is
			// complete when passed on. If any section threw, neither Close nor this call is
			// reached.
			JalreRio.WkEnvironment.StaticRescanFile (cfile);
		}

	}
}
