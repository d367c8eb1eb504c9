/*
 * Declares the numeric codes that name remote calls, plus the plain data structs exchanged with
 * them: tour stops, stop header flags, input for adding a package with an order, and the
 * parameters for RF_LADELISTE. The enum holds no logic. A RemFunc value is an int underneath, so
 * the side that sends a code and the side that matches it only have to agree on the number. The
 * structs are value types with public fields and no constructors, so each one starts with null
 * strings, zero numbers and false flags until a caller fills it in.
 */
using System;
using JalreRio;

namespace Valralix.RemotingUtils
{
    /// <summary>
    /// Numeric function codes for remote calls. The numbers, not the names, are what is sent, so
    /// existing values must not change. Negative codes are server control calls.
    /// </summary>
    public enum RemFunc : int
    {
        /// <summary>
        /// Codes are not contiguous and not always declared in ascending order; for example 220 is
        /// listed before 218 and 231 before 229. Check for a free number before adding one.
        /// </summary>
        /// <summary>
        /// A proctor call, whose input goes out encrypted (CLagFunkSession); no screen sends one.
        /// </summary>
        srvPROCTOR = -3,
        /// <summary>
        /// Because the underlying type is int, any int can be cast to RemFunc even if no name
        /// carries it. The compiler also accepts two names with the same value, and both would then
        /// compare equal, so reusing a number here would make two calls indistinguishable.
        /// </summary>
        RF_SERVER_PING = -2,
        RF_SERVER_SHUTDOWN = -1,
        /// <summary>
        /// RF_LOGIN holds 0, which is also default(RemFunc), so an unset RemFunc field or a
        /// zero-filled value reads as RF_LOGIN rather than as no call at all.
        /// </summary>
        RF_LOGIN = 0,
        RF_LOGOUT = 1,
        RF_SETBRANCH = 2,
        RF_LOADINGTOUR = 3,
        RF_LOADPACKAGE = 4,
        RF_UNLOADPACKAGE = 5,
        RF_LOADEND = 6,
        RF_GETLHM = 7,
        RF_NEWLHM = 8,
        RF_VPLOAD = 9,
        RF_VPUNLOAD = 10,
        RF_GETNVEDATA = 11,
        RF_GETWEDATA = 12,
        RF_PUTVPELHMLOC = 13,
        RF_SWAPTRAILER = 14,
        RF_LISTTOURPOS = 15,
        RF_GETTOURPOSLHMDATA = 16,
        RF_GETSHELFDATA = 17,
        RF_GETORDERDATA = 18,
        RF_GETLONGPACKAGES = 19,
        RF_GETSEPARATELOAD = 20,
        RF_GETSQLRESULT = 21,
        EXCHANGE_USERDATA = 22,
        RF_CHANGEPASSWORD = 23,
        RF_SETNLSG = 24,
        RF_WESTART = 25,
        RF_STOREUSERVARIABLE = 26,
        RF_INSERTLGT = 27,
        RF_WEBOOK = 28,
        RF_LGTFREMDEINLAGERN = 29,
        RF_LGTSELBSTEINLAGERN = 30,
        RF_TABUCHEN = 31,
        RF_WEABSCHLIESSEN = 32,
        RF_DELETELGT = 33,
        RF_VERLADENLGT = 34,
        RF_WEARTIKELAUFLGTLOESCHEN = 35,
        RF_TALOESCHEN = 36,
        RF_TARUECKSETZEN = 37,
        RF_TAABERMITTELN = 38,
        RF_GETNEXTTA = 39,
        RF_TAINARBEITNEHMEN = 40,
        RF_STOREMDEPLATZID = 41,
        RF_BILDEVERTEILAUFGABE = 42,
        RF_PICKBUCHEN = 43,
        RF_VPETOIHT = 44,
        RF_TASETSTATUS = 45,
        RF_LGTSPERREN = 46,
        RF_LGTAUFPLATZBUCHEN = 47,
        /// <summary>
        /// Numbering jumps from 47 to 50 here, so 48 and 49 are not used by any name in this enum.
        /// </summary>
        RF_KOPICKNEHMEN = 50,
        RF_KOCHECKSAMMELLGT = 51,
        RF_TOSETZESTATUS = 52,
        RF_STRATEGIEERMITTELN = 53,
        RF_UPDATELGT = 54,
        RF_EINBUCHENTAETIGKEIT = 55,
        RF_AUSBUCHENTAETIGKEIT = 56,
        RF_KOALTEAUFGABE = 57,
        RF_KOAUFGABEFREIGEBEN = 58,
        RF_KOUNTERLGTKOMMISSIONIEREN = 59,
        RF_MOVEVPE = 60,
        RF_WEDEVICECUST = 61,
        RF_KOBESTANDKORRIGIEREN = 62,
        RF_KOBELPOSANLEGEN = 63,
        RF_KOGETPICKTEXTE = 64,
        RF_WEVBEFROMPRODUCTION = 65,
        RF_KOPICKSTORNIEREN = 66,
        RF_ABRAEUMEN = 67,
        RF_TAABWEICHENDERZIELPLATZERLAUBT = 68,
        RF_UMRAEUMEN = 69,
        RF_CHECKARTNRSCANNEEDED = 70,
        RF_KOLGTALSSLGTAUFNEHMEN = 71,
        RF_WRITEVPHIST = 72,
        RF_GETNEXTJOB = 73,
        RF_SENDMAIL = 74,
        RF_GETARTNRFORBARCODE = 76,
        RF_SAVETMAULIST = 77,
        RF_ERMITTLUNGSTARTLGT = 78,
        RF_GETPLINIVALUE = 79,
        RF_GETBESTANDSLISTE = 81,
        RF_STAUFGABE = 82,
        RF_STINIT = 83,
        RF_STBUCHEN = 84,
        RF_STABSCHLUSS = 85,
        RF_SETZEBORDEROSTATUS = 86,
        RF_STLOESCHEPOSITION = 87,
        RF_STLOESCHELGTODERPLATZ = 88,
        RF_STPLATZABSCHLIESSEN = 89,
        RF_STGETLGTDATEN = 90,
        RF_ERZEUGESSCCETIKETTEN = 91,
        RF_SETZETOR = 92,
        RF_DELETEMAIL = 93,
        RF_STGETINVENTURLGTLISTPOS = 94,
        RF_CHECKMAIL = 95,
        RF_READMAIL = 96,
        RF_ZIELFUERLGTERMITTELN = 97,
        RF_UNLOCKLGT = 98,
        RF_FINDBESTSUPPLYLARS = 99,
        RF_GETTMNRAUSNUMMERNKREIS = 100,
        RF_KOGETPICKLIST = 101,
        RF_KOREFRESHPICK = 102,
        RF_KOGETKLSAUFGABE = 103,
        RF_KOPICKNEURESERVIEREN = 104,
        RF_REGISTRIEREAMIPUNKT = 106,
        RF_FAZSTATUSZUAUFGABESETZEN = 107,
        RF_CHECKINZUG = 109,
        RF_FAZAUFGABEFERTIG = 110,
        RF_WRITEPROTOKOLL = 115,
        RF_FIXPLATZZUWEISEN = 116,
        RF_RFCHECKFERTGSAUFGABE = 117,
        RF_RFRUECKERFASSUNGAUFGABE = 118,
        RF_WABAUFFAHRZEUGPLATZBUCHEN = 119,
        RF_WAGGONAUFGLEISPLATZDEFINIEREN = 120,
        RF_CHECKINZUGABSCHLIESSEN = 121,
        RF_CHECKOUTZUGABSCHLIESSEN = 122,
        RF_ISCHECKINFAHRZEUGALLOWED = 123,
        RF_FAHRZEUGINVENTURABSCHLIESSEN = 124,
        RF_WEANONYMENABLADELGTZUORDNEN = 125,
        RF_WEANONYMENABLADELGTENTFERNEN = 126,
        RF_TAEXCHANGEORRELEASE = 127,
        RF_SETQSPRUEFUNG = 128,
        RF_GETQSIMAGELIST = 129,
        RF_GETQSIMAGE = 130,
        RF_GETTMVORSCHLAG = 131,
        RF_LGTFUERSEKTORIERUNGBEREITSTELLEN = 132,
        RF_WEPOSITIONSWEISEABSCHLIESSEN = 133,
        RF_PACKINGVPE = 134,
        RF_UNPACKINGVPE = 135,
        RF_TAABNAMENERMITTELN = 136,
        RF_ERMITTELNBELADERICHTUNGFUERWAB = 137,
        RF_KOABSTELLEN = 138,
        RF_SPLITORDER = 139,
        RF_ADDVPANDORDER = 140,
        RF_KOCHECKNEUESFACH = 141,
        RF_KOZUSATZFACH = 142,
        RF_AUTHORISATION = 143,
        RF_REARRANGESEARCHAREA = 144,
        RF_LOCKAREA = 145,
        RF_KA_ZUSAMMENFUEHREN = 146,
        RF_SETZETOURPOSSTATBELSCAN = 147,
        RF_KO_PAKETE_WEGBUCHEN = 148,
        /// <summary>
        /// After 148 the next code is 162, and after 162 it is 174, so 149 to 161 and 163 to 173
        /// are unused in this enum.
        /// </summary>
        RF_CHECKJITTA = 162,
        RF_VERPACKUNG_ANLEGEN = 174,
        RF_GETBRANCHES = 175,
        RF_ERMITTLETOPPLATZZULGT = 178,
        RF_WEBUCHEPROBENENTNOMMENEMENGE = 179,
        RF_FINDHISTORYARTICLE = 180,
        RF_WEA_ANMELDUNG_ALS = 181,
        RF_WEA_LGT_ZUORDNEN_ = 182,
        RF_WEA_GET_LGTS      = 183,
        RF_WEA_LGT_LOESCHEN  = 184,
        RF_WEA_ALS_ABSCHLIESSEN = 185,
        RF_WEA_GET_ABGELADENES_LGT   = 186,
        RF_WEA_GET_BORDERO_MODE_AND_COUNTER       = 187,
        RF_WEA_QLGT_ABSCHLIESSEN = 188,
        RF_WEA_GET_NICHT_VEREINNAHMTE_LGT = 189,
        RF_KO_AUFGABE_BESTAETIGEN = 190,
        RF_KO_AUFGABE_ABLEHNEN    = 191,
        RF_KO_AUFGABE_CHECK_ZUWEISUNG = 192,
        RF_KO_SAMMLER_AUS_BLACKLIST_ENTFERNEN = 193,
        RF_KO_AUFGABE_ALS_BEENDET_MARKIEREN = 194,
        RF_KOPAKET_AUF_SAMMELLGT_ANLEGEN = 196,
        RF_GET_PLINI_DEFAULT_VALS        = 198,
        RF_INVENTUR_GET_AR_FROM_AUPOS = 199,
        RF_KO_ANMELDEN_KOMMBEREICH = 200,
        RF_SET_ARBEITSBEREICH = 203,
        RF_WA_QUELLLGT_UMBUCHBAR = 207,
        RF_WA_WAREN_GLEICHER_VERBUND = 208,
        KO_PASSENDER_ERSATZBESTAND_AUF_LGT = 209,
        LGTFORMULARDRUCKEN =210,
        LGT_TR_GET_TEXTE = 211,
        RF_PERMANENTEINVENTUR = 212,
        RF_ISTNACHKOZUVERLADEN = 214,
        RF_TOURVERLADENAUSBUCHEN = 215,
        RF_TAAUFZIELLGTBUCHEN = 216,
        RF_LGT_BESTAND_SPERREN = 217,
        /// <summary>
        /// Declaration order has no effect on the values because every member has an explicit
        /// number, so a name placed out of order keeps its own code.
        /// </summary>
        RF_LGT_VERLADELISTE = 220,
        RF_SELBSTABHOLERTOURAUSBUCHEN = 218,
        RF_SETZE_ARBEITSMITTEL_NR       = 221,
        RF_SENDIMAGE                    = 222,
        RF_ERFASSE_ROLLBEHAELTER        = 224,
        RF_ISTMZUERFROLLBEHAELTER       = 225,
        RF_WEGETWETEXTE                 = 226,
        RF_SETZEWEAUSTATUS              = 227,
        RF_PERMANENTEINVENTURZAEHLUNG = 231,
        RF_GETSTAMMDATENFELDER          = 229,
        RF_UPDATESTAMMDATEN             = 230,
        RF_WEPOSITIONANLEGENBUCHEN      = 232,
        RF_STGETAUTOLGTMODUS    = 234,
        RF_WFM_LB_SSCC_CONFIRMATION_NEEDED   = 236,
        RF_TM_RUECKGABE         = 235,
        RF_KOSTENSTELLE       = 237,
        RF_TM_AUS_AUFTRAG     = 238,
        RF_ERFASSE_TM_IN      = 239,
        RF_TOURINFO_FLEXIVERLADUNG        = 240,
        RF_SETZTE_NKKZ        = 241,
        RF_FLEXITOUR_FERTIG   = 242,
        RF_TM_AUS_TOURPOSITION = 243,
        RF_ERFASSE_TM_OUT = 244,
        RF_OFFENELADEMITTELPOS = 245,
        FR_LGT_UMSCHLUESSELN = 246,
        RF_TRACKER_ENTKOPPELN = 248,
        RF_LADELISTE = 249,
        RF_PUTVPETOTOUR = 250,
        /// <summary>
        /// 251 is the highest number given to a call here, so 252 is the lowest code above every
        /// one in use.
        /// </summary>
        RF_RELEASEVPELHM = 251,


        /// <summary>
        /// Marker code far above the used range.
        /// </summary>
        RF_NOTIMPLEMENTED       = 999
    };

    /// <summary>
    /// One tour stop as returned for a tour: customer address plus counts of packages and loaded
    /// units.
    /// </summary>
    public struct TourDataRec
    {
        /// <summary>
        /// As a struct, a TourDataRec is copied field by field when it is assigned or passed, so a
        /// change made to a copy does not reach the record it came from.
        /// </summary>
        public string TourPos;
        public int RunningNumber;
        public string CustomerNumber;
        public string CustomerName;
        public string CustomerName1;
        public string CustomerStreet;
        public string CustomerPostCode;
        public string CustomerPlace;
        public bool IsAllProduced;
        /// <summary>
        /// Unsigned counts, so they cannot go negative.
        /// </summary>
        public UInt32 SumVp;
        /// <summary>
        /// Subtracting one unsigned count from another wraps around instead of going negative in an
        /// unchecked context. For example, with SumVp 3 and SumVpLoaded 5, SumVp - SumVpLoaded
        /// gives 4294967294.
        /// </summary>
        public UInt32 SumVpLoaded;
        public UInt32 SumLgtLoaded;
        /// <summary>
        /// IsSeparated and LoadingModeNo are UInt32 like the counts, and nothing in this struct
        /// limits either of them to a fixed set of values.
        /// </summary>
        public UInt32 IsSeparated;
        public UInt32 LoadingModeNo;
        public string ShuttleOrderNo;
        public string ShuttleOrderSubNo;
    }

    /// <summary>
    /// Header data of a stop, including thermo flags for the lorry and the trailer.
    /// </summary>
    public struct TourPosHeadData
    {
        /// <summary>
        /// ScanLaderaum, LorryIsThermo and TrailerIsThermo all start false in a TourPosHeadData
        /// built with new or default, and they stay false until a caller sets them.
        /// </summary>
        public string TourContent;
        public bool ScanLaderaum;
        public bool LorryIsThermo;
        public bool TrailerIsThermo;
    }

    /// <summary>
    /// Input for adding a new package and order; numbers and barcodes are passed as strings.
    /// </summary>
    public struct AddNewVPAndOrderRecord
    {
        /// <summary>
        /// Every field is a string and there is no constructor to check them. So
        /// default(AddNewVPAndOrderRecord) holds only nulls, and nothing in the struct rejects a
        /// null or empty number or barcode.
        /// </summary>
        public string plauNo;
        public string plauSubNo;
        public string vpExternBarcode;
        public string vpProdktsBarcode;
        public string shuttlePlauNo;
        public string shuttlePlauSubNo;
        public string pltopTourNo;
        /// <summary>
        /// pltopTourDate is a string as well, so the type enforces no date format, and the sender
        /// and receiver must agree on its text form.
        /// </summary>
        public string pltopTourDate;
    }

    /// <summary>
    /// Parameter für RF_LADELISTE
    /// </summary>
    public struct LadelisteParameter
    {
        /// <summary>
        /// All fields are strings except useExtBarcode, which is passed as an int.
        /// </summary>
        public string optimized;
        /// <summary>
        /// tonr, todatum and the other fields up to thermoNummer are strings that start as null. An
        /// unset filter therefore goes out as null rather than as an empty string.
        /// </summary>
        public string tonr;
        public string todatum;
        public string toposnr;
        public string aunr;
        public string auUnternr;
        /// <summary>
        /// datumBeginn and datumEnde are plain strings, so the type neither checks that they parse
        /// as dates nor that the beginning lies before the end.
        /// </summary>
        public string datumBeginn;
        public string datumEnde;
        public string filterAuftragsTyp;
        public string thermoNummer;
        /// <summary>
        /// useExtBarcode is the only numeric field, and it defaults to 0 in a new
        /// LadelisteParameter, so a caller who leaves it unset sends 0.
        /// </summary>
        public int useExtBarcode;
    }
}
