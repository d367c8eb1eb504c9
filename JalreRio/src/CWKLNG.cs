/*
 * Looks up language texts by number in a shared, lock-guarded table of loaded languages, and
 * records every number asked for so MakeContextStr can export it together with the text now shown.
 * WKT_(int) adds the number to m_WktIDs and passes it to GetWkt, which tries the current language,
 * then STANDARD, then builds "#" plus the number. RequestLanguage chooses a language that is
 * already known, or loads its file from the application folder through WKT_load_lng, which
 * registers the language and can make it current. The enum overloads and the unnumbered properties
 * never consult the table; they only build a placeholder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JalreRio;

/// <summary>
/// Language texts. WKT_(n) names a text by its number and returns the text loaded for n in the
/// current language, else the text of the standard language, else the placeholder "#n". The
/// texts themselves are not part of the project: a language file is taken as present, but no
/// text is read out of it. NOWKT marks a literal that is not translated and returns it unchanged.
/// </summary>
public class CWKLNG
{
    /// <summary>
    /// BL and SPC are both a single space; BL2 is the two-space indent that CWkReportPlain puts
    /// before each item.
    /// </summary>
    public const string BL = " ";
    public const string BL2 = "  ";
    public const string SPC = " ";
    public const string CR = "\n";
    /// <summary>
    /// CR holds a single line feed and CRLF a carriage return plus line feed; CRLF ends every line
    /// that MakeContextStr and CWkReportPlain write.
    /// </summary>
    public const string CRLF = "\r\n";
    public const string TAB = "\t";
    public const string COLON = ":";
    public const string COLONBL = ": ";
    public const string SHARP = "#";
    public const string SLASH = "/";
    public const string BEB = "[";
    public const string BEE = "]";
    public const string BRB = "(";
    public const string BRE = ")";
    /// <summary>
    /// HYP is a double quote and HYQ a single quote.
    /// </summary>
    public const string HYP = "\"";
    public const string HYQ = "'";
    public const char COMMAc = ',';
    /// <summary>
    /// printf-style placeholders kept as plain text; nothing in this class replaces them with
    /// values.
    /// </summary>
    public const string PRZs = "%s";
    public const string PRZd = "%d";
    public const string PRZld = "%ld";
    public const string PRZf = "%f";
    public const string PRZc = "%c";
    public const int SECONDS2MILLISECONDS = 1000;

    /// <summary>The standard language; its texts stay loaded as the fallback of every other language.</summary>
    public const string STANDARD = "DEU";
    /// <summary>Extension of a language file, e.g. "ita.wkt" for "ITA".</summary>
    public const string EXT = ".wkt";

    /// <summary>
    /// Written under m_Lock by WKT_load_lng and RequestLanguage, but read by WKT_ and
    /// MakeContextStr without taking it; it starts at STANDARD, so lookups go straight to the
    /// fallback until another language is chosen.
    /// </summary>
    public static string m_CurrentLanguage = STANDARD;

    /// <summary>
    /// Has the single member DE; WKT(eWKT, eLNG) ignores it.
    /// </summary>
    public enum eLNG { DE }

    /// <summary>
    /// WKT(eWKT) turns a member into "#" plus its name, e.g. GENERAL_OK gives "#GENERAL_OK"; these
    /// members are never looked up in m_Texts and never recorded.
    /// </summary>
    public enum eWKT
    {
        ANGABEN_FAHRZEUG_BEZEICHNER, ANGABEN_TRAILER_BEZEICHNER,
        ENDLIST_DOPPELT_GESCANNT_AUSWAHL, ENDLIST_IST_NICHTTAUSCHBAR_AND_NICHT_BENOETIGT, ENDLIST_IST_NICHTTAUSCHBAR_AND_SOLLTE,
        ENDLIST_SCAN_ERROR, ENDLIST_TR_IST_NICHTTAUSCHBAR_AND_NICHT_BENOETIGT, ENDLIST_TR_IST_NICHTTAUSCHBAR_AND_SOLLTE,
        GENERAL_ABBRUCH, GENERAL_ERROR_NOT_IMPLEMENTED, GENERAL_FEHLER, GENERAL_OK, GENERAL_SOLL, GENERAL_WAB_FAHRZEUG, GENERAL_WAB_TRAILER,
        RESSOURCEAKTION_BEIFAHRERAUSWAHL_FAHRERIDENTISCH_FEHLER, RESSOURCEAKTION_BEIFAHRERAUSWAHL_SCANFEHLER,
        RESSOURCEAKTION_FAHRERAUSWAHL_FEHLER, RESSOURCEAKTION_FAHRERAUSWAHL_SCANFEHLER,
        RESSOURCEAKTION_FAHRZEUGABSTELLEN_KEINTRAILERPLATZ, RESSOURCEAKTION_FAHRZEUGABSTELLEN_SCANENTFERNEN_FRAGE,
        RESSOURCEAKTION_KONSTELLATION_FALSCH, RESSOURCEAKTION_KONSTELLATION_GESTELL, RESSOURCEAKTION_KONSTELLATION_GESTELL1,
        RESSOURCEAKTION_KONSTELLATION_TRAILER, RESSOURCEAKTION_KONSTELLATION_WAB1, RESSOURCEAKTION_KONSTELLATION_WAB2,
        RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE, RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ,
        RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ1, RESSOURCEAKTION_TOURAENDERN_FAHRZEUG_FRAGE_ZUSATZ2,
        RESSOURCEAKTION_TOURAENDERN_FRAGE, RESSOURCEAKTION_WAB_TEXT, RESSOURCEAKTION_WAB_TEXT2, RESSOURCEAKTION_WAB_TITLE,
        RESSOURCEAKTION_ZURUECKSETZEN_FRAGE, RESSOURCEAKTION_ZURUECKSETZEN_FRAGE_ZUSATZ,
        RESSOURCEAKTION_ZURUECKSETZEN_UNGEPLANTEEINGABE_FRAGE, RESSOURCEAKTION_ZURUECKSETZEN_UNGEPLANTEEINGABE_FRAGE2,
        RESSOURCEAKTION_ZURUECKSETZEN_UNGEPLANTEEINGABE_FRAGE_ZUSATZ,
        STD_ABBRUCH_FRAGE, STD_ABBRUCH_FRAGE_ZUSATZ, TOURENPROGRESS_BEIFAHRER_ABMELDEN, TOURENPROGRESS_FAHRER_ABMELDEN
    }

    /// <summary>
    /// Guards m_Texts, m_WktIDs and the writes to m_CurrentLanguage; it is never held during file
    /// or stream I/O.
    /// </summary>
    private static readonly object m_Lock = new object();
    /// <summary>Texts per loaded language, keyed by text number.</summary>
    private static readonly Dictionary<string, Dictionary<int, string>> m_Texts = new Dictionary<string, Dictionary<int, string>>();
    /// <summary>Numbers asked for since the last ClearWktIDs (for the language context export).</summary>
    private static readonly SortedSet<int> m_WktIDs = new SortedSet<int>();

    /// <summary>
    /// A null str comes back as null; WKT_(string) and WKT__ pass through here, so all unnumbered
    /// texts behave the same.
    /// </summary>
    public static string NOWKT(string str)
    {
        return str;
    }

    /// <summary>A text given as is, not by number (CValidateNfc, PrabordDlg): shown as NOWKT shows it.</summary>
    public static string WKT_(string str)
    {
        return NOWKT(str);
    }

    /// <summary>
    /// Behaves exactly like WKT_(string): no lookup and no recording.
    /// </summary>
    public static string WKT__(string str)
    {
        return NOWKT(str);
    }

    public static string WKT_(int id)
    {
        // The number is recorded before the lookup, so MakeContextStr lists it even when only the
        // "#id" placeholder came back; the set ignores repeats, so asking for 72961 three times
        // records it once.
        lock (m_Lock)
            m_WktIDs.Add(id);
        return GetWkt(m_CurrentLanguage, id);
    }

    /// <summary>Text id in language lng, else in the standard language, else "#id".</summary>
    public static string GetWkt(string lng, int id)
    {
        lock (m_Lock)
        {
            Dictionary<int, string> texts;
            string txt;
            // A null lng skips straight to the standard language; a language registered by
            // WKT_load_lng has an empty dictionary, so this test fails for every id and the
            // standard table decides.
            if (lng != null && m_Texts.TryGetValue(lng, out texts) && texts.TryGetValue(id, out txt))
                return txt;
            // If STANDARD was never loaded, nothing is stored under it and every id ends at the
            // placeholder.
            if (m_Texts.TryGetValue(STANDARD, out texts) && texts.TryGetValue(id, out txt))
                return txt;
        }
        // Built after the lock is released; e.g. id 72957 with no loaded text gives "#72957".
        return SHARP + id;
    }

    public static string WKT(eWKT id)
    {
        return SHARP + id;
    }

    /// <summary>
    /// Gives the same placeholder as WKT(eWKT); lng does not change the result.
    /// </summary>
    public static string WKT(eWKT id, eLNG lng)
    {
        return SHARP + id;
    }

    /// <summary>
    /// Takes the language file of lng from the stream. The file is read to its end, but its texts
    /// are kept hidden, so the language is known afterwards without texts of its own. With
    /// bSetCurrent the language becomes the current one. False when there is no stream.
    /// </summary>
    public static bool WKT_load_lng(string lng, Stream stream, bool bSetCurrent)
    {
        // When this returns false the stream is neither read nor disposed, so the caller still
        // owns it.
        if (string.IsNullOrEmpty(lng) || stream == null)
            return false;
        // Reading to the end consumes the stream, and the using disposes it afterwards, also when
        // CopyTo throws, so the caller cannot use the stream again.
        using (stream)
            stream.CopyTo(Stream.Null);
        lock (m_Lock)
        {
            // A language that is already registered keeps its dictionary; loading it again neither
            // clears nor replaces it.
            if (!m_Texts.ContainsKey(lng))
                m_Texts[lng] = new Dictionary<int, string>();
            // Without bSetCurrent the language is only registered, so a later RequestLanguage
            // finds it without touching the disk.
            if (bSetCurrent)
                m_CurrentLanguage = lng;
        }
        return true;
    }

    /// <summary>
    /// Makes lng the current language. The standard language is always there; any other is
    /// taken when loaded before or when its file (lower-case code + EXT) is in the application
    /// folder. False leaves the current language as it was.
    /// </summary>
    public static bool RequestLanguage(string lng)
    {
        if (string.IsNullOrEmpty(lng))
            return false;
        lock (m_Lock)
        {
            // Keys compare case-sensitively, so "ITA" and "ita" count as separate languages here,
            // even though both lead to the same file below.
            if (lng == STANDARD || m_Texts.ContainsKey(lng))
            {
                m_CurrentLanguage = lng;
                return true;
            }
        }
        // The lock is released before any file access, and WKT_load_lng takes it again; a null
        // WkEnvironment.Instance or an empty folder path ends with false.
        string dir = WkEnvironment.Instance == null ? null : WkEnvironment.Instance.GetApplicationDir();
        if (string.IsNullOrEmpty(dir))
            return false;
        // The file name is the lower-cased code, e.g. "ITA" looks for "ita.wkt" in that folder.
        string file = Path.Combine(dir, lng.ToLower() + EXT);
        if (!File.Exists(file))
            return false;
        // The opened stream goes to WKT_load_lng, which reads and disposes it and makes lng
        // current.
        return WKT_load_lng(lng, File.OpenRead(file), true);
    }

    /// <summary>The standard language and every language whose file (code + EXT) lies in dir, as upper-case codes.</summary>
    public static HashSet<string> WKT_Available_Languages(string dir)
    {
        HashSet<string> ret = new HashSet<string>();
        // STANDARD is added first, so the set is never empty; codes are upper-cased before they
        // are added, so "deu.wkt" in dir adds no second entry.
        ret.Add(STANDARD);
        if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
        {
            // Only the top level of dir is searched; a missing or empty dir leaves just STANDARD.
            foreach (string file in Directory.GetFiles(dir, "*" + EXT))
                ret.Add(Path.GetFileNameWithoutExtension(file).ToUpper());
        }
        return ret;
    }

    public static void ClearWktIDs()
    {
        // Starts a new collection window for MakeContextStr; a number is recorded again only when
        // it is asked for anew.
        lock (m_Lock)
            m_WktIDs.Clear();
    }

    /// <summary>One line "context;image;id;text" for each text number asked for since ClearWktIDs.</summary>
    public static string MakeContextStr(string context, string image)
    {
        StringBuilder sb = new StringBuilder();
        int[] ids;
        lock (m_Lock)
        {
            // The set is copied under the lock, so the lines are built without holding it while
            // other threads keep adding numbers.
            ids = new int[m_WktIDs.Count];
            m_WktIDs.CopyTo(ids);
        }
        // GetWkt is called directly rather than WKT_, so the export records nothing; ids come out
        // in ascending order because m_WktIDs is sorted. E.g. context "A", image "B" and a
        // recorded 12184 with no loaded text give "A;B;12184;#12184" followed by CRLF.
        foreach (int id in ids)
            sb.Append(context).Append(';').Append(image).Append(';').Append(id).Append(';').Append(GetWkt(m_CurrentLanguage, id)).Append(CRLF);
        return sb.ToString();
    }

    // texts that callers name by a constant
    public static string WKT_ABFAHRT_ERLAUBT_STATT_LADUNG_72961 { get { return WKT_(72961); } }
    public static string WKT_ABFAHRT_VORGESEHEN_72957 { get { return WKT_(72957); } }
    public static string WKT_ABFAHRT_VORGESEHEN_91092 { get { return WKT_(91092); } }
    public static string WKT_Beenden_73074 { get { return WKT_(73074); } }
    public static string WKT_EXTRAS_22411 { get { return WKT_(22411); } }
    public static string WKT_INFO_72990 { get { return WKT_(72990); } }
    public static string WKT_MAIL_11877 { get { return WKT_(11877); } }
    public static string WKT_MAIN_MENUE_21904 { get { return WKT_(21904); } }
    public static string WKT_NORMALFAHRT_92358 { get { return WKT_(92358); } }
    public static string WKT_TELEFONSUPPORT_12184 { get { return WKT_(12184); } }
    public static string WKT_TELEFON_NICHT_MOEGLICH_72972 { get { return WKT_(72972); } }
    public static string WKT_TOURINFO_82201 { get { return WKT_(82201); } }
    public static string WKT_TOUR_17298 { get { return WKT_(17298); } }
    public static string WKT_UMLADEPUNKT_BERUEHRT_93113 { get { return WKT_(93113); } }
    public static string WKT_UNREGISTER_SCHEDULER_72971 { get { return WKT_(72971); } }
    public static string WKT_VERSION_72994 { get { return WKT_(72994); } }
    public static string WKT_Weiterfahren_JA_92351 { get { return WKT_(92351); } }
    public static string WKT_Zusatzort_ABFAHRT_92359 { get { return WKT_(92359); } }
    public static string WKT_Zusatzort_ABFAHRT_93945 { get { return WKT_(93945); } }
    public static string WKT_Zusatzort_ANFAHRT_93944 { get { return WKT_(93944); } }
    public static string WKT_Zusatzort_BESTAETIGEN_93946 { get { return WKT_(93946); } }
    /// <summary>
    /// Every property in this group is a getter that goes through WKT_, so each read adds its
    /// number to m_WktIDs again; no value is cached between reads.
    /// </summary>
    public static string WKT_____ERROR_____72958 { get { return WKT_(72958); } }
    public static string WKT_____ERROR_____STACK_74182 { get { return WKT_(74182); } }
    public static string WKT_________HINWEIS_anfahren_zusatzort_93947 { get { return WKT_(93947); } }
    // texts without a number: the placeholder names the constant
    public static string TITEL_AK_25 { get { return SHARP + nameof(TITEL_AK_25); } }
    /// <summary>
    /// nameof is fixed at compile time, so each placeholder is exactly "#" plus the property name,
    /// e.g. TXT100 gives "#TXT100"; renaming a property changes the text shown.
    /// </summary>
    public static string TXT100 { get { return SHARP + nameof(TXT100); } }
    public static string TXT100D { get { return SHARP + nameof(TXT100D); } }
    public static string TXT6038 { get { return SHARP + nameof(TXT6038); } }
    public static string TXT8510 { get { return SHARP + nameof(TXT8510); } }
    public static string TXT10FD4 { get { return SHARP + nameof(TXT10FD4); } }
    public static string IDC_STAT_32 { get { return SHARP + nameof(IDC_STAT_32); } }
    public static string WKT_ClassWithNo_Hanler_call_________1_ { get { return SHARP + nameof(WKT_ClassWithNo_Hanler_call_________1_); } }
    public static string WKT_DATENBANK_ANLEGEN { get { return SHARP + nameof(WKT_DATENBANK_ANLEGEN); } }
    public static string WKT_Ressourcen { get { return SHARP + nameof(WKT_Ressourcen); } }
    public static string WKT_TABELLE_ANGELEGT { get { return SHARP + nameof(WKT_TABELLE_ANGELEGT); } }
    public static string WKT_Abbrechen { get { return SHARP + nameof(WKT_Abbrechen); } }
    public static string WKT_Anmelden { get { return SHARP + nameof(WKT_Anmelden); } }
    public static string WKT_BRENNTREIBSTOFFE_NICHT_KOMPLETT_GELADEN { get { return SHARP + nameof(WKT_BRENNTREIBSTOFFE_NICHT_KOMPLETT_GELADEN); } }
    public static string WKT_Beginnend____________________________ { get { return SHARP + nameof(WKT_Beginnend____________________________); } }
    public static string WKT_Bitte_VOR_der_TOURFAHRT_die_HINWEISE_pruefen_ { get { return SHARP + nameof(WKT_Bitte_VOR_der_TOURFAHRT_die_HINWEISE_pruefen_); } }
    public static string WKT_Bitte_anmelden { get { return SHARP + nameof(WKT_Bitte_anmelden); } }
    public static string WKT_Die_Tour_kann_nicht_verwendet_werden_ { get { return SHARP + nameof(WKT_Die_Tour_kann_nicht_verwendet_werden_); } }
    public static string WKT_Die_Tournummer_0__wurde_in_die_Datenbank_nicht_gefunden { get { return SHARP + nameof(WKT_Die_Tournummer_0__wurde_in_die_Datenbank_nicht_gefunden); } }
    public static string WKT_Diese_Tour_kann_erst_am__0__gestartet_werden { get { return SHARP + nameof(WKT_Diese_Tour_kann_erst_am__0__gestartet_werden); } }
    public static string WKT_Eine_SW_Aktualisierung_ist_notwendig_Weiter__Zur_Aenderung_des_Setups__w_hlen_ { get { return SHARP + nameof(WKT_Eine_SW_Aktualisierung_ist_notwendig_Weiter__Zur_Aenderung_des_Setups__w_hlen_); } }
    public static string WKT_Es_ist_keine_Tourposition_vorhanden_ { get { return SHARP + nameof(WKT_Es_ist_keine_Tourposition_vorhanden_); } }
    public static string WKT_Es_muss_ein_gestelltes_Fahrzeug_verwendet_werden { get { return SHARP + nameof(WKT_Es_muss_ein_gestelltes_Fahrzeug_verwendet_werden); } }
    public static string WKT_Extras { get { return SHARP + nameof(WKT_Extras); } }
    public static string WKT_Fahrer_fuer_Produkt_nicht_berechtigt { get { return SHARP + nameof(WKT_Fahrer_fuer_Produkt_nicht_berechtigt); } }
    public static string WKT_Fahrzeug_wechseln { get { return SHARP + nameof(WKT_Fahrzeug_wechseln); } }
    public static string WKT_Fotos { get { return SHARP + nameof(WKT_Fotos); } }
    public static string WKT_Fotoverwaltung { get { return SHARP + nameof(WKT_Fotoverwaltung); } }
    public static string WKT_HINWEIS { get { return SHARP + nameof(WKT_HINWEIS); } }
    public static string WKT_Hinweis { get { return SHARP + nameof(WKT_Hinweis); } }
    public static string WKT_Hm___Tour { get { return SHARP + nameof(WKT_Hm___Tour); } }
    public static string WKT_Lieferschein_wird_erneut_gedruckt { get { return SHARP + nameof(WKT_Lieferschein_wird_erneut_gedruckt); } }
    /// <summary>
    /// Returns "#WKT_OK", not the text of any number, and is separate from eWKT.GENERAL_OK, whose
    /// placeholder is "#GENERAL_OK".
    /// </summary>
    public static string WKT_OK { get { return SHARP + nameof(WKT_OK); } }
    public static string WKT_OnDestroy__0_ { get { return SHARP + nameof(WKT_OnDestroy__0_); } }
    public static string WKT_Ressource_UEBERSCHRIFT { get { return SHARP + nameof(WKT_Ressource_UEBERSCHRIFT); } }
    public static string WKT_Schenken_Sie_dieser_Meldung_keine_Beachtung { get { return SHARP + nameof(WKT_Schenken_Sie_dieser_Meldung_keine_Beachtung); } }
    public static string WKT_Soll_der_Beladeschein_ausgedruckt_werden_ { get { return SHARP + nameof(WKT_Soll_der_Beladeschein_ausgedruckt_werden_); } }
    public static string WKT_Soll_der_Lieferschein_ausgedruckt_werden_ { get { return SHARP + nameof(WKT_Soll_der_Lieferschein_ausgedruckt_werden_); } }
    public static string WKT_Soll_der_Lieferschein_erneut_gedruckt_werden_ { get { return SHARP + nameof(WKT_Soll_der_Lieferschein_erneut_gedruckt_werden_); } }
    public static string WKT_Soll_die_ausgewaehlte_Tour_endgueltig_abgebrochen_werden_ { get { return SHARP + nameof(WKT_Soll_die_ausgewaehlte_Tour_endgueltig_abgebrochen_werden_); } }
    public static string WKT_Soll_diese_Tour__0__endgueltig_abgebrochen_werden_ { get { return SHARP + nameof(WKT_Soll_diese_Tour__0__endgueltig_abgebrochen_werden_); } }
    public static string WKT_Tankauftrag { get { return SHARP + nameof(WKT_Tankauftrag); } }
    public static string WKT_Tour_abbrechen { get { return SHARP + nameof(WKT_Tour_abbrechen); } }
    public static string WKT_Tour_aktivieren { get { return SHARP + nameof(WKT_Tour_aktivieren); } }
    public static string WKT_Tour_akzeptieren { get { return SHARP + nameof(WKT_Tour_akzeptieren); } }
    public static string WKT_Tour_nicht_gefunden { get { return SHARP + nameof(WKT_Tour_nicht_gefunden); } }
    public static string WKT_Tour_verwerfen { get { return SHARP + nameof(WKT_Tour_verwerfen); } }
    public static string WKT_Tourabschlussbericht { get { return SHARP + nameof(WKT_Tourabschlussbericht); } }
    public static string WKT_Touraufruf_nicht_moeglich { get { return SHARP + nameof(WKT_Touraufruf_nicht_moeglich); } }
    public static string WKT_Tourfehler { get { return SHARP + nameof(WKT_Tourfehler); } }
    public static string WKT_Trailer_Einstellung_an_einem_Fahrzeug_nicht_erlaubt { get { return SHARP + nameof(WKT_Trailer_Einstellung_an_einem_Fahrzeug_nicht_erlaubt); } }
    public static string WKT_Trailer_auswaehlen { get { return SHARP + nameof(WKT_Trailer_auswaehlen); } }
    public static string WKT_Uhrzeit { get { return SHARP + nameof(WKT_Uhrzeit); } }
    public static string WKT_Unbehandelter_Fall_im_OnCancel__0_ { get { return SHARP + nameof(WKT_Unbehandelter_Fall_im_OnCancel__0_); } }
    public static string WKT_Verstanden { get { return SHARP + nameof(WKT_Verstanden); } }
    public static string WKT_Vorsicht_Temperaturabhaengiger_Schaltfl_chenfarbwechsel_ { get { return SHARP + nameof(WKT_Vorsicht_Temperaturabhaengiger_Schaltfl_chenfarbwechsel_); } }
    public static string WKT_Zugmaschine_auswaehlen { get { return SHARP + nameof(WKT_Zugmaschine_auswaehlen); } }
    /// <summary>
    /// Like every property from TITEL_AK_25 on, this one never reads m_Texts or m_WktIDs, so
    /// changing the language or clearing the IDs does not affect it.
    /// </summary>
    public static string WKT_w_hlen_Sie__OK__um_die_Aenderung_zu_starten { get { return SHARP + nameof(WKT_w_hlen_Sie__OK__um_die_Aenderung_zu_starten); } }
}
