/*
 * Holds only constants and enums, spread over several namespaces, with no logic. The ids of each
 * group sit in their own range so they do not collide: the dialog enums and classes use 901 to
 * 983, the extras texts 102001 to 102041, and the fit-for-duty texts 102101 to 102113. Where an
 * enum gives only its first value, the members after it count up by one. Inserting a member in the
 * middle therefore shifts every later value.
 */
using System;

namespace BusinessLogik
{
    // Dialog ids, INI names, master-data table ids and the enum-like values that the dialogs and
    // utilities of this part name. Dialog and text ids only need to be distinct; INI names and
    // table ids match the INI files and the Sprachen/Stdattachments rows.

    /// <summary>Layout parts of a page, combined into its dialog id.</summary>
    public static class e_mask
    {
        /// <summary>
        /// Each flag is a different bit, from bit 0 to bit 26, so parts combine with | and are
        /// tested with &amp;. For example, ADR | KBD = 1 | 4 = 5. Bits up to 30 keep an int
        /// positive; bit 31 would make it negative.
        /// </summary>
        public const int ADR = 1 << 0;
        public const int BOTNAV = 1 << 1;
        public const int KBD = 1 << 2;
        public const int PKZV = 1 << 3;
        public const int LFLM = 1 << 4;
        public const int SDNA = 1 << 5;
        public const int SIM = 1 << 6;
        public const int LMBE = 1 << 7;
        public const int MENG = 1 << 8;
        public const int VEAN = 1 << 9;
        public const int VLAD = 1 << 10;
        public const int ZKD_TERM_FROM_VLAD = 1 << 11;
        public const int AMENGE_NEWSTYLE = 1 << 12;
        public const int ANHAENGER = 1 << 13;
        public const int TABELLE_QM_MERKMALE = 1 << 14;
        public const int INFO = 1 << 15;
        public const int KFZKT = 1 << 16;
        public const int LGRU = 1 << 17;
        public const int PRAKTWIEG = 1 << 18;
        public const int QSDA = 1 << 19;
        public const int SCHNITTINFO = 1 << 20;
        public const int STA = 1 << 21;
        public const int TAGR = 1 << 22;
        public const int TPOS = 1 << 23;
        public const int TXGR = 1 << 24;
        public const int TXWKF = 1 << 25;
        public const int VABL = 1 << 26;
    }

    /// <summary>
    /// Only the first value is set, so the members are 901 to 905; AUSWAHL_TYP_RUECKERFASSUNG_2 is
    /// 905.
    /// </summary>
    public enum CURRENT_TABLET_DIALOG
    {
        TABLET__DIALOG__AUSWAHL_TANK = 901,
        TABLET__DIALOG__AUSWAHL_TEXTBAUSTEIN,
        TABLET__DIALOG__AUSWAHL_TOUREN_ANFORDERN_TYP_6,
        TABLET__DIALOG__AUSWAHL_TYP_LADEN_QUELLE_2,
        TABLET__DIALOG__AUSWAHL_TYP_RUECKERFASSUNG_2,
    }

    /// <summary>
    /// 921 and 922, by counting up from the first member.
    /// </summary>
    public enum CWKDLG
    {
        _DLG_RESSOURCE_ERFASSEN = 921,
        _DLG_RESSOURCENAUSWAHL,
    }

    public enum Dialoge
    {
        /// <summary>
        /// 931 to 934 in the order listed.
        /// </summary>
        DLG_BLEERGUT = 931,
        DLG_BCLIEFERMENGENKUNDE,
        DLG_BLSNREING,
        DLG_BLMENGENEING,
    }

    public enum EWkDialogID
    {
        /// <summary>
        /// 941 and 942.
        /// </summary>
        ID_AUFTRAG_ANFORDERN = 941,
        ID_AUFTRAG_ANGEFORDERT,
    }

    public enum VISU_KONSTANTEN
    {
        /// <summary>
        /// 951 and 952.
        /// </summary>
        BC_VKST_ABWEICHUNG = 951,
        BC_TEILELIEFERNUMMER_EINGABE,
    }

    public enum WkFensterGrService
    {
        /// <summary>
        /// 961, 962 and 963.
        /// </summary>
        AnzeigeDataTable = 961,
        CheckStatus,
        DatumEingabe,
    }

    public static class EnDialogName
    {
        /// <summary>
        /// Plain int constants 971 to 974; the classes below continue the range with 981, 982 and
        /// 983.
        /// </summary>
        public const int CHECKLIST_DLG = 971;
        public const int LADEMITTEL_ART_PLANUNG = 972;
        public const int LADEMITTEL_COUNT = 973;
        public const int TM_POOL_AUSWAHL = 974;
    }

    public static class TourPageIndex
    {
        public const int RESSOURCEN_AKTION = 981;
    }

    public static class BasePageTyp
    {
        public const int TYP_ZIELSTORNIEREN = 982;
    }

    public static class CPRABordDefine
    {
        public enum MDE_Dialoge
        {
            MDE_TransportDokumentAnzeige = 983,
        }
    }

    /// <summary>Ids of the element names on the extras page.</summary>
    public static class IDC_
    {
        /// <summary>
        /// Each string equals its own constant name. Changing a string changes the element id the
        /// extras page looks up, not just a label.
        /// </summary>
        public const string BTN_NACHTMODUS = "BTN_NACHTMODUS";
        public const string BTN_LANGUAGE = "BTN_LANGUAGE";
        public const string BTN_SOUND = "BTN_SOUND";
        public const string BTN_SYSTEMKONFIGURATION = "BTN_SYSTEMKONFIGURATION";
        public const string BTN_CANMONITOR = "BTN_CANMONITOR";
        public const string BTN_STAMMDATEN_ANFORDERN = "BTN_STAMMDATEN_ANFORDERN";
        public const string BTN_RESSOURCENWECHSEL = "BTN_RESSOURCENWECHSEL";
        public const string BTN_STELLPLATZ_BESTIMMEN = "BTN_STELLPLATZ_BESTIMMEN";
        public const string BTN_TOURABBRECHEN = "BTN_TOURABBRECHEN";
        public const string BTN_PRINTER_TEST = "BTN_PRINTER_TEST";
        public const string BTN_DELETE_KONFIG = "BTN_DELETE_KONFIG";
        public const string BTN_SCANNER_VALIDIEREN = "BTN_SCANNER_VALIDIEREN";
        public const string BTN_MEMCLEAN = "BTN_MEMCLEAN";
        public const string BTN_NFC_VALIDIEREN = "BTN_NFC_VALIDIEREN";
        public const string BTN_PRABORD_BEENDEN = "BTN_PRABORD_BEENDEN";
    }

    /// <summary>Key names of the INI files.</summary>
    public static class INIITEM
    {
        /// <summary>
        /// The strings must match the key names in the INI files exactly; the constant names are
        /// only aliases.
        /// </summary>
        public const string GASRUECKERFASSEN = "GasRueckerfassen";
        public const string RESSOURCENWECHSEL = "RessourcenWechsel";
        public const string TOUR_ABBRECHEN = "TourAbbrechen";
        public const string DRUCKER = "Drucker";
        public const string DRUCK_IN_DATEI = "DruckInDatei";
        public const string FIRMA = "Firma";
    }

    /// <summary>Section names of the INI files.</summary>
    public static class INISECTION
    {
        /// <summary>
        /// Must match the section headers in the INI files.
        /// </summary>
        public const string RESSOURCENVERWALTUNG = "RessourcenVerwaltung";
        public const string DRUCKEN = "Drucken";
        public const string ALLGEMEIN = "Allgemein";
    }

    /// <summary>Text ids of the extras page (CWKLNG.WKT_); also its dialog id (EXTRAS).</summary>
    public static class WkT_
    {
        /// <summary>
        /// The values follow one another from 102001, so a new text should take 102042 or higher to
        /// stay distinct.
        /// </summary>
        public const int EXTRAS = 102001;
        public const int LANGUAGE = 102002;
        public const int PRABORD_SOUND = 102003;
        public const int PRABORD_CONFIG = 102004;
        public const int CAN_MONITOR = 102005;
        public const int PRABORDSTAMMDATENREQUEST = 102006;
        public const int PRABORDRESSOURCE = 102007;
        public const int SETZESTELLPLATZUMBUCHEN = 102008;
        public const int TOURABBRUCH = 102009;
        public const int TOURABBRUCH__ = 102010;
        public const int PRABORD_PRINTER = 102011;
        public const int KONFIGURATION_ZURUECKSETZEN = 102012;
        public const int VALIDATESCANNER = 102013;
        public const int PRABORD_MEMCLEANTITLE = 102014;
        public const int VALIDATENFC = 102015;
        public const int PRABORDENDE = 102016;
        public const int DEAKTIVIERE = 102017;
        public const int AKTIVIERE = 102018;
        public const int DESTROY_PAGE = 102019;
        public const int DELETECONFIGFILES1 = 102020;
        public const int DELETECONFIGFILES2 = 102021;
        public const int DELETECONFIGFILESHINT = 102022;
        public const int DELETECONFIGFILESFINISHED = 102023;
        public const int APPFINISHREQUEST = 102024;
        public const int BOCT_CLEANMEMORY = 102025;
        public const int CLOSETOUR1 = 102026;
        /// <summary>
        /// NO, YES and OK are text ids for captions, not message box results.
        /// </summary>
        public const int NO = 102027;
        public const int YES = 102028;
        public const int OK = 102029;
        public const int PRABORD_MEMCLEANDELETEDAPKFILES = 102030;
        public const int PRABORD_MEMCLEANDELETEDDIRY = 102031;
        public const int PRABORD_MEMCLEANDELETEDDOWNLOAD = 102032;
        public const int PRABORD_MEMCLEANDELETEDFILES = 102033;
        public const int PRABORD_MEMCLEANDELETEDSTAMMATT = 102034;
        public const int PRABORD_MEMCLEANDELETEDWEGPUNKTE = 102035;
        public const int PRABORD_MEMCLEANFINISHED = 102036;
        public const int PRABORD_MEMCLEANINPROGRESS = 102037;
        public const int PRABORD_MEMCLEANQUESTION = 102038;
        public const int PRABORD_STAMMANFORDERTITEL = 102039;
        public const int PRABORD_TOURABRUCH = 102040;
        public const int VERSIONSINFO = 102041;
    }

    /// <summary>Text ids of the fit-for-duty test (CWKLNG.WKT_).</summary>
    public static class UWK_ID
    {
        /// <summary>
        /// A separate range from 102101 up, so it cannot collide with the extras texts.
        /// </summary>
        public const int FITFORDUTY_TEST_TITEL = 102101;
        public const int FITFORDUTY_INFO_TEST_STARTEN = 102102;
        public const int BUTTN_OK = 102103;
        public const int FITFORDUTY_TESTABLAUF_ZEITLIMIT = 102104;
        public const int FITFORDUTY_TESTABLAUF_FALSCHE_REIHENFOLGE = 102105;
        public const int ERR_INTERNAL_MIDAS_PROBLEM = 102106;
        public const int FITFORDUTY_INFO_ERFOLGREICH_ABGESCHLOSSEN = 102107;
        public const int FITFORDUTY_INFO_NICHT_ERFOLGREICH_ABGESCHLOSSEN = 102108;
        public const int FITFORDUTY_FREIGABEABFRAGE_TESTNICHTBESTANDEN = 102109;
        public const int FITFORDUTY_FREIGABEABFRAGE_TESTBESTANDEN = 102110;
        public const int FITFORDUTY_TITEL_ABLAUF = 102111;
        public const int FITFORDUTY_TESTVERSUCH = 102112;
        public const int FITFORDUTY_ZEIT_TEST = 102113;
    }

    /// <summary>Master-data table ids of the translations (Sprachen.SPR_TABELLEN_ID).</summary>
    public static class ManTabRef
    {
        /// <summary>
        /// Value 10 is stored in SPR_TABELLEN_ID; the rows of this table must use the same number.
        /// </summary>
        public const int LANGUAGE_AKTION = 10;
    }

    public enum WkStammes
    {
        /// <summary>
        /// The two ids are 70 and 71.
        /// </summary>
        Checks = 70,
        CheckBeschreibung = 71,
    }

    public enum NICHTUEBERSETZE
    {
        /// <summary>
        /// Fixed values 100 to 104, each one given explicitly.
        /// </summary>
        ARTIKEL_NAME_1 = 100,
        ARTIKEL_NAME_2 = 101,
        ARTIKEL_NAME_3 = 102,
        ARTIKEL_GGVS_BEZEICHNUNG_1 = 103,
        ARTIKEL_GGVS_BEZEICHNUNG_2 = 104,
    }

    public static class StammdatenItems
    {
        /// <summary>
        /// StammdatenItems, StammdatenTyp and EWkFT each define 30 separately; changing one of them
        /// does not change the others.
        /// </summary>
        public const int VEStatusNamen = 30;
    }

    public static class StammdatenTyp
    {
        public const int VESTAT_ID = 30;
    }

    public enum EWkFT
    {
        VEStatus = 30,
    }

    /// <summary>Stop states as stored in TOURPOS_STATUS (see TourposStatus).</summary>
    public enum TOURPOSSTAT_IST
    {
        /// <summary>
        /// Named values for 0 to 5; a stored status outside that range has no name here.
        /// </summary>
        geplant = 0,
        angekommen = 1,
        Nle = 2,
        Geleert = 3,
        ausgefuehrt = 4,
        Abgeschlossen = 5,
    }

    public enum RollenTyp
    {
        /// <summary>
        /// Roles 0 to 2.
        /// </summary>
        RT_FAHRER = 0,
        RT_VORLADER = 1,
        RT_ENTLADER = 2,
    }

    /// <summary>Kinds of tour resources (TOUR_RESSOURCE_TYP), the values of RESSOURCE_DATEN.Ressource.</summary>
    public enum RessourceTyp
    {
        /// <summary>
        /// The values 3 and 4 are not named, so casting either of them gives a RessourceTyp with no
        /// name.
        /// </summary>
        Fahrzeug = 0,
        Trailer = 1,
        WABFzg = 2,
        WABTrailer = 5,
    }

    public enum RessourcenTyp
    {
        /// <summary>
        /// Each member takes its value from RessourceTyp, so the two enums convert by a cast; for
        /// example, eTrailer is 1.
        /// </summary>
        eZugmittel = RessourceTyp.Fahrzeug,
        eTrailer = RessourceTyp.Trailer,
        eWABZugmittel = RessourceTyp.WABFzg,
        eWABTrailer = RessourceTyp.WABTrailer,
    }

    public enum TourenElem
    {
        /// <summary>
        /// Starts at 1, so the members run from 1 to 6 and 0 has no name.
        /// </summary>
        eNEXTTOURPOS = 1,
        eNACHERFASSEN,
        eLADEMITTEL,
        eEND_TP_ERLEDIGT,
        eTP_BEARBEITET_UNERLEDIGT,
        eEND_UNERLEDIGT,
    }

    /// <summary>Values of INI [Gas-/Gefahr- u. Kühltransport] GasRueckerfassen.</summary>
    public static class DBO_TOUREN
    {
        public enum EN_GAS_RUECKERFASSEN
        {
            /// <summary>
            /// The INI values 8 to 11 map straight to these members; for example,
            /// GasRueckerfassen=10 gives TANK_EINFACH.
            /// </summary>
            CYLINDER_EINFACH = 8,
            FASS_EINFACH = 9,
            TANK_EINFACH = 10,
            TANK_ZWEIXUNTERSCHRIFT = 11,
        }
    }

    public enum E_GasRueckerfassen
    {
        /// <summary>
        /// Value 3, kept in its own enum apart from the INI values 8 to 11.
        /// </summary>
        Tausch = 3,
    }

    public enum NACH_TYP
    {
        /// <summary>
        /// Only the value 30 is named.
        /// </summary>
        SA30 = 30,
    }

    /// <summary>Record classes from the server that PrabordService handles itself.</summary>
    public enum Satzart
    {
        /// <summary>
        /// The record classes 700 to 702.
        /// </summary>
        UPDATECONTROL = 700,
        UPDATECANCEL = 701,
        CLCOMMANDS = 702,
    }

    public enum UploadMessages
    {
        /// <summary>
        /// -1 and 0 follow the usual convention of a negative value for an error and zero for
        /// success.
        /// </summary>
        ERROR = -1,
        OK = 0,
    }

    public enum ProgrammInkasso
    {
        /// <summary>
        /// The two values are 1 and 2.
        /// </summary>
        TEXT_IN_TOUR = 1,
        TEXT_IN_BEMERKUNG = 2,
    }

    public enum EStrV110_118
    {
        /// <summary>
        /// A single named value, 9.
        /// </summary>
        DatenDraussen = 9,
    }

    public enum WkMessageBoxTypes
    {
        /// <summary>
        /// A single named value, 3.
        /// </summary>
        WK_MB_YESNOCANCEL = 3,
    }

    public enum eMessageBoxType
    {
        /// <summary>
        /// A single named value, 1.
        /// </summary>
        MSGBOXTYPE_BY2_INFO = 1,
    }

    public static class CPrabordEnums
    {
        public enum DocuMediumEnum
        {
            /// <summary>
            /// Screen is 0 and printer is 1.
            /// </summary>
            dmEnumScreen = 0,
            dmEnumPrinter = 1,
        }
    }

    public static class CPrabordTour_BASE
    {
        public enum TourStatus
        {
            /// <summary>
            /// The only named status is -1.
            /// </summary>
            UNBESTIMMT = -1,
        }
    }

    public static class STR
    {
        /// <summary>
        /// A single quote character, for putting values in quotes when strings are built.
        /// </summary>
        public const string QUOT = "'";
    }
}

namespace Functions
{
    /// <summary>
    /// Lives in the Functions namespace, so callers refer to it as Core or as Functions.Core.
    /// </summary>
    public static class Core
    {
        /// <summary>Master-data table ids of the translations (Sprachen.SPR_TABELLEN_ID).</summary>
        public enum StammdatenEintragsart
        {
            /// <summary>
            /// Table id 60.
            /// </summary>
            TANK_TEXTBAUSTEIN = 60,
        }
    }
}

namespace PageBase
{
    /// <summary>Dialog ids of the modal pages.</summary>
    public static class WkDlgType
    {
        /// <summary>
        /// Id 326, set by hand and not taken from a counting enum.
        /// </summary>
        public const int Modal326 = 326;
    }
}

namespace BusinessLogik
{
    /// <summary>Kinds of approach points (Tourstation position type) of the gas delivery (mode 10).</summary>
    public enum PositionsTyp
    {
        /// <summary>
        /// Position types 6, 7 and 8.
        /// </summary>
        ANF_GASTANK = 6,
        ANF_GASFLASCHE = 7,
        ANF_MULTITANK = 8,
    }

    /// <summary>Position types of the label approach points.</summary>
    public enum BasePartCodes
    {
        /// <summary>
        /// Position types 20, 21 and 22.
        /// </summary>
        TEILCODE_KUNDENETIKETT_ANF = 20,
        TEILCODE_LIEFERNETIKETT_ANF = 21,
        TEILCODE_ABHOLNETIKETT_ANF = 22,
    }
}

namespace BusinessLogik
{
    /// <summary>Contexts of the tank level page (CTankfuellstand): 1 at tour start.</summary>
    public static class E_TANKFUELLSTAND
    {
        /// <summary>
        /// Value 1; no other context is defined here.
        /// </summary>
        public const int FACTORY_INIT = 1;
    }

    /// <summary>Contexts of the fuel quantity page (BrennTreibstoffeLademenge): 0 start quantity.</summary>
    public static class E_BREENNSTOFFMENGE
    {
        /// <summary>
        /// Value 0; no other context is defined here.
        /// </summary>
        public const int ANFANGSMENGE = 0;
    }
}
