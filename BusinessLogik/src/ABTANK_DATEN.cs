/*
 * Fetches tank-discharge measurements for a vehicle from a telemetry web service, parses the reply
 * into ABTANK_DATEN records and checks each record against the customer's arrival time.
 * GetTelemetrieZaehlerdaten first checks the configured company, then
 * GetTelemetrieZaehlerdatenIXSANIA builds the request URL from INI settings and sends it through
 * the given IWkWebClient. It splits the reply into lines and passes each pipe-separated field to
 * EvalDataField by its position. Parse errors do not stop the loop: they are collected and thrown
 * as one AbtankDatenException after every record has been added, and callers then filter the
 * records with IsValid. ImportArtikelMappingIXSANIA separately loads a key-terminal mapping file
 * into a map.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JalreRio;

namespace BusinessLogik {

	/// <summary>
	/// Thrown by GetTelemetrieZaehlerdatenIXSANIA after parsing; its message lists every failed
	/// field and its inner exception is the last one caught.
	/// </summary>
	public class AbtankDatenException : Exception {
		public AbtankDatenException() { }
		public AbtankDatenException(string sMsg) : base(sMsg) { }
		public AbtankDatenException(string sMsg, Exception innerException) : base(sMsg, innerException) { }
    };

    /// <summary>
    /// One measurement record parsed from a single reply line; the public fields are filled by
    /// EvalDataField and read by IsValid and by callers.
    /// </summary>
    public class ABTANK_DATEN {
        #region members

        public COleDateTime odtTimeZeitStempelStart;
        public COleDateTime odtTimeZeitStempelEnde;
        public String strLfNrMessung;
        public String strMessungArt;
        public String strProduktCode;
        public String strProduktName;
        public String strZaehlerNr;
        public String strEinheit;
        public double dMenge;
        public double dMengeUnkomp;
        /// <summary>
        /// First exception raised while parsing this record's fields, or null if every field
        /// parsed.
        /// </summary>
        public Exception eFormat;
        public bool bLieferMenge;
        public bool bSpuelMenge;
        public bool bMengeZugewiesen;

        /// <summary>
        /// Shared by all instances: when true, IsValid logs why a record was rejected.
        /// </summary>
        public static bool G_bLogger = false;   // für Steuerung folgender Logeinträge

        // test; 0=server erfragen, 1=interner Test, 2=nur HTTP-Fehler 'couldn't connect', 3=nur HTTP-Rückgabestatus = HttpRequestStatus.ConnectionFailure
        private static int Test = 0;     // das Mock erfordert einen Neustart
        #endregion
        #region constructor

        public ABTANK_DATEN() {
            Init();
        }
        #endregion

        /// <summary>
        /// Resets every field so that a record missing fields 20 or 21 keeps -1 as its quantity,
        /// which IsValid rejects.
        /// </summary>
        public void Init() {
            odtTimeZeitStempelStart = new COleDateTime();
            odtTimeZeitStempelEnde = new COleDateTime();
            strLfNrMessung = "";
            strMessungArt = "";
            strProduktCode = "";
            strProduktName = "";
            strZaehlerNr = "";
            strEinheit = "";
            dMenge = -1;
            dMengeUnkomp = -1;
            eFormat = null;
            bLieferMenge = false;
            bSpuelMenge = false;
            bMengeZugewiesen = false;
        }

        /// <summary>
        /// Accepts a record only if all four checks pass in this order: start time set, start time
        /// strictly in the past, quantity above zero, end time strictly after the customer's
        /// arrival. The first failing check returns false and, if G_bLogger is set, writes one log
        /// line.
        /// </summary>
        public bool IsValid(COleDateTime odtKundeAnkunft) {
            TimeSpan oTimeAnkundung;

            // A zero m_dt is treated as a start time that was never set, for example when field 12
            // was missing or failed to parse.
            if ( odtTimeZeitStempelStart.m_dt == 0) {
                if ( G_bLogger ) {
                    String lsStart = odtTimeZeitStempelStart.ToString( CWKLNG.NOWKT("dd.MM.yyyy HH:mm:ss"));
                    WkEnvironment.Instance.Logger.log( CWKLNG.NOWKT("Calrilia Tetra 4 - Schnittstelle 'IXSANIA': Startzeitpunkt ungültig: ") + lsStart);
                }
                return false;
            }

            oTimeAnkundung = new TimeSpan(0);
            // A start equal to the current time gives 0 seconds and is rejected along with any
            // future start.
            oTimeAnkundung = odtTimeZeitStempelStart.GetDateTime() - COleDateTime.Current().GetDateTime();
            if (oTimeAnkundung.TotalSeconds >= 0) {
                if ( G_bLogger ) {
                    String lsNow = COleDateTime.Current().ToString( CWKLNG.NOWKT("dd.MM.yyyy HH:mm:ss"));
                    String lsStart = odtTimeZeitStempelStart.ToString( CWKLNG.NOWKT("dd.MM.yyyy HH:mm:ss"));
                    WkEnvironment.Instance.Logger.log( CWKLNG.NOWKT("Calrilia Tetra 4 - Schnittstelle 'IXSANIA': Startzeitpunkt liegt in der Zukunft " +
                        " (Menge: ") + this.dMenge.ToString( CWKLNG.NOWKT("F2")) + CWKLNG.NOWKT( "  /   Ixsania Start: ") + lsStart + "   /   Aktuelle Zeit: " + lsNow + ")" );
                }
                return false;
            }

            // Catches both the -1 left by Init when no quantity parsed and a reported quantity of
            // zero.
            if (dMenge <= 0) {
                if ( G_bLogger )
                    WkEnvironment.Instance.Logger.log( CWKLNG.NOWKT("Calrilia Tetra 4 - Schnittstelle 'IXSANIA': keine gültige Menge: ") + dMenge.ToString( CWKLNG.NOWKT("F2")) );
                return false;
            }

            // End minus arrival must be positive: an end equal to the arrival time also fails,
            // because TotalSeconds is then 0.
            oTimeAnkundung = odtTimeZeitStempelEnde.GetDateTime() - odtKundeAnkunft.GetDateTime();
            if (oTimeAnkundung.TotalSeconds <= 0) {
                if ( G_bLogger ) {
                    String lsAnkunft = odtKundeAnkunft.ToString( CWKLNG.NOWKT("dd.MM.yyyy HH:mm:ss"));
                    String lsStart = odtTimeZeitStempelEnde.ToString( CWKLNG.NOWKT("dd.MM.yyyy HH:mm:ss"));
                    WkEnvironment.Instance.Logger.log( CWKLNG.NOWKT("Calrilia Tetra 4 - Schnittstelle 'IXSANIA': Zeitstempel liegt vor der Kundenankunft " +
                        "(Menge: ") + dMenge.ToString(CWKLNG.NOWKT("F2")) + CWKLNG.NOWKT("  /   Ixsania Ende: ") + lsStart + "   /   Kundenankunft: " + lsAnkunft + ")");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the company configured as CALRILIA queries telemetry. All others get false and an
        /// unchanged list.
        /// </summary>
        public static bool GetTelemetrieZaehlerdaten(IWkWebClient handler, String strExtFzNum, COleDateTime odtKundeAnkunft, List<ABTANK_DATEN> aListAbtankDaten) {
            // If the INI has no company entry, the fallback value is used, which fails the
            // comparison, so no request is sent.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("CALRILIA"))
                return false;
            return GetTelemetrieZaehlerdatenIXSANIA(handler, strExtFzNum, odtKundeAnkunft, aListAbtankDaten);
        }

        /// <summary>
        /// Returns true both when records were added and when the reply was empty. Parse errors
        /// throw AbtankDatenException only after every line has been added to aListAbtankDaten, so
        /// the list can still be read after catching it. Request errors from the handler are not
        /// caught here.
        /// </summary>
        public static bool GetTelemetrieZaehlerdatenIXSANIA(IWkWebClient handler, String strExtFzNum, COleDateTime odtKundeAnkunft, List<ABTANK_DATEN> aListAbtankDaten) {
            // Simulated failures throw before anything is added to the list.
            if ( Test == 2)
                throw new JalreRio.WkException("Simulation HTTP Fehler beim Serverzugriff");
            if ( Test == 3 ) {
                WkUtil.Sleep( (10 * 1000));
                throw new JalreRio.WkException("Simulation HTTP Timeout ETIMEDOUT beim Serverzugriff");
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            var session = WkSessionData.Instance;
            // Only this branch touches the network; in other Test modes sb stays empty unless a
            // sample reply is appended below.
            if ( Test == 0) {
                string servername = session.INI_Kommunikation.GetString( CWKLNG.NOWKT( "Server" ), CWKLNG.NOWKT( "servername" ), CWKLNG.NOWKT( "http://10.198.3.62" ) );
                // The port is read as an integer (80 if absent) and appended after CWKLNG.COLON,
                // so the result has the form server + COLON + port.
                servername += CWKLNG.COLON + session.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("serverport"), 80);

                string lsHostHeader = session.INI_Kommunikation.GetString( CWKLNG.NOWKT( "Server" ), CWKLNG.NOWKT( "HostHeader" ), "" );
                string lsApiKey = CWKLNG.NOWKT("YOUR_TELEMETRY_KEY");
                // The login value repeats the company lookup from GetTelemetrieZaehlerdaten; the
                // vehicle number and the arrival time (as an SQL date-time string) are
                // URL-encoded.
                string lsUrl = servername + CWKLNG.NOWKT("/telemetryimport/TelemetryImport.aspx?key=") + lsApiKey + CWKLNG.NOWKT("&satzart=GF100&login=") + WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"))
                    + "&ident=" + WkUtil.URLEncode(strExtFzNum) + "&datatime=" + WkUtil.URLEncode(odtKundeAnkunft.ToSqlDateTime());
                // The key in the query is replaced by "***" before the URL is logged.
                WkEnvironment.Instance.Logger.debug(CWKLNG.NOWKT("Calrilia Tetra 4 - Schnittstelle 'IXSANIA': URL:   ") + lsUrl.Replace(lsApiKey, CWKLNG.NOWKT("***")));

                string _ClientCertPWD = string.Empty;
                string _ClientCertFilename = string.Empty;
                string _RootCert = string.Empty;
                Byte[] _FormData = new Byte[0];

                // A non-empty PKCStype selects the client-certificate request, called with empty
                // certificate file, password and root certificate values; otherwise the plain
                // HTTPS request sends the configured host header. Both write the reply into sb.
                if (!string.IsNullOrEmpty(handler.PKCStype))
                    handler.SendGetHttpsClientCert(lsUrl, _ClientCertFilename, _ClientCertPWD, _RootCert, _FormData, sb);
                else
                    handler.SendGetHttps(lsUrl, _FormData, sb, lsHostHeader);
                WkEnvironment.Instance.Logger.debug(CWKLNG.NOWKT("Calrilia Tetra 4 - Schnittstelle 'IXSANIA': Rohdaten:\n") + sb.ToString());
            }

            // bei Standbydaten kommt keine Rückgabe
            if ( Test == 4)
                sb.Append("\r\nDALRELIO | TSG_1.15 | Fahrzeug TSG_1.15 Serie - 2 | calrilia | TSG_1_15 | TSG_1_15 Serie - 2 | TID450113 | 1701 | 27.08.2020 11:46:36 || 27.08.2020 11:42:36 | 11:32:00 | 177 | 0 | 3 | Diesel | -| 81602 | -| 1139.92 | 1131.4 | 23.6 | 15\r\nDALRELIO | TSG_1.21 | Fahrzeug TSG 1.21 Serie - 2 | calrilia | TSG_1_21 | TSG_1_21 Serie - 2 | TID450824 | 1701 | 27.08.2020 11:46:42 || 27.08.2020 11:46:08 | 11:38:17 | 80 | 1 | 2 | Eco Chauffage | -| 76296 | -| 914 | 908.7 | 22.2 | 15\r\n");   // test Diesel+Heizöl
            if ( Test == 41)
                sb.Append("\r\nDALRELIO | TSG_1.15 | Fahrzeug TSG_1.15 Serie - 2 | calrilia | TSG_1_15 | TSG_1_15 Serie - 2 | TID450113 | 1701 | 27.08.2030 11:46:36 || 27.08.2030 11:42:36 | 11:32:00 | 177 | 0 | 3 | Diesel | -| 81602 | -| 1139.92 | 1131.4 | 23.6 | 15\r\nDALRELIO | TSG_1.21 | Fahrzeug TSG 1.21 Serie - 2 | calrilia | TSG_1_21 | TSG_1_21 Serie - 2 | TID450824 | 1701 | 27.08.2030 11:46:42 || 27.08.2096 11:46:08 | 11:38:17 | 80 | 1 | 3 | Diesel | -| 76296 | -| 914 | 908.7 | 22.2 | 15\r\n");   // test 2xDiesel
            if ( Test == 42)
                sb.Append("\r\nDALRELIO | TSG_1.15 | Fahrzeug TSG_1.15 Serie - 2 | calrilia | TSG_1_15 | TSG_1_15 Serie - 2 | TID450113 | 1701 | 27.08.2030 11:46:36 || 27.08.2030 11:42:36 | 11:32:00 | 177 | 0 | 3 | Diesel | -| 81602 | -| 1139.92 | 1131.4 | 23.6 | 15\r\nDALRELIO | TSG_1.21 | Fahrzeug TSG 1.21 Serie - 2 | calrilia | TSG_1_21 | TSG_1_21 Serie - 2 | TID450824 | 1701 | 27.08.2030 11:46:42 || 27.08.2096 11:46:08 | 11:38:17 | 80 | 1 | 3 | Diesel | -| 76296 | -| 914 | 908.7 | 22.2 | 15\r\nDALRELIO | TSG_1.21 | Fahrzeug TSG 1.21 Serie - 2 | calrilia | TSG_1_21 | TSG_1_21 Serie - 2 | TID450824 | 1701 | 27.08.2030 11:46:42 || 27.08.2096 11:46:08 | 11:38:17 | 80 | 1 | 2 | Eco Chauffage | -| 76296 | -| 914 | 504.9 | 22.2 | 15\r\n");   // test 2xDiesel+Heizöl
            if ( Test == 43)
                sb.Append("\r\nDALRELIO | TSG_1.15 | Fahrzeug TSG_1.15 Serie - 2 | calrilia | TSG_1_15 | TSG_1_15 Serie - 2 | TID450113 | 1701 | 27.08.2020 11:46:36 || 27.08.2020 11:42:36 | 11:32:00 | 177 | 0 | 3 | Diesel | -| 81602 | -| 1139.92 | 1131.4 | 23.6 | 15\r\n");   // test 1xDiesel
            if ( Test == 5)
                sb.Append("\r\nDALRELIO | TSG_1.15 | Fahrzeug TSG_1.15 Serie - 2 | calrilia | TSG_1_15 | TSG_1_15 Serie - 2 | TID450113 | 1701 | 27-08-2030 11:46:36 || 27-08-2020 11:42:36 | 11:32:00 | 177 | 0 | 3 | Diesel | -| 81602 | -| 1139.92 | 1131.4 | 23.6 | 15\r\nDALRELIO | TSG_1.21 | Fahrzeug TSG 1.21 Serie - 2 | calrilia | TSG_1_21 | TSG_1_21 Serie - 2 | TID450824 | 1701 | 27.08.2030 11:46:42 || 27.08.2096 11:46:08 | 11:38:17 | 80 | 1 | 2 | Eco Chauffage | -| 76296 | -| 914 | 908 | 22.2 | 15\r\n");   // test ungültiges Datumsformat
            if ( Test == 6)
                sb.Append("\r\nDALRELIO | TSG_1.15 | Fahrzeug TSG_1.15 Serie - 2 | calrilia | TSG_1_15 | TSG_1_15 Serie - 2 | TID450113 | 1701 | 27.08.2030 11:46:36 || 27.08.2030 11:42:36 | 11:32:00 | 177 | 0 | 3 | Diesel | -| 81602 | -| 1139.92 | 1131.4 | 23.6 | 15\r\nDALRELIO | TSG_1.21 | Fahrzeug TSG 1.21 Serie - 2 | calrilia | TSG_1_21 | TSG_1_21 Serie - 2 | TID450824 | 1701 | 27.08.2030 11:46:42 || 27.08.2096 11:46:08 | 11:38:17 | 80 | 1 | 2 | Eco Chauffage | -| 76296 | -| |  | 22.2 | 15\r\n");   // test keine Zählerstände
            // An empty reply adds nothing to the list and still counts as success.
            if ( sb.Length == 0)
                return true;

            // The reply is split into lines on '\n'; a second tokenizer is reused for the '|'
            // fields of each line.
            var recordView = new Valralix.Tools.WkStringBuilderTokenizer("records", sb, '\n');
            var abtankView = new Valralix.Tools.WkStringBuilderTokenizer("record", "", '|');

            string strData;
            string strField;

            String lsMessageNestedExceptions = JalreRio.LNG.DE("Fehler in Abtank-Daten");

            Exception oLastInnerException = null;
            // Trim also removes the '\r' left from "\r\n" line endings, and blank lines, such as
            // the leading one in the sample replies, are skipped.
            while ((strData = recordView.NextTokenTrim()) != null) {
                strData = strData.Trim();
                if (strData.Length == 0)
                    continue;

                abtankView.Set("record", strData, '|');
                ABTANK_DATEN oAbtankDaten = new ABTANK_DATEN();

                // Fields are numbered from 1: the counter is increased before the null check, so
                // the first token is field 1.
                int iFieldNr = 0;
                while (true) {
                    strField = abtankView.NextTokenTrim();
                    iFieldNr++;
                    if (strField == null)
                        break;

                    try {
                        EvalDataField( oAbtankDaten, iFieldNr, strField);
                    } catch (Exception e) {
                        lsMessageNestedExceptions += CWKLNG.CRLF + JalreRio.LNG.DE("Feld {0}" + CWKLNG.NOWKT(", '{1}': ") + e.Message, iFieldNr, strField);
                        oLastInnerException = e;
                        // Keeps only the record's first error in eFormat, while
                        // oLastInnerException ends up as the last error of any record.
                        if (oAbtankDaten.eFormat == null)
                            oAbtankDaten.eFormat = e;
                    }
                }

                // Records with parse errors are still added; they usually fail IsValid later
                // because of the -1 or unset values.
                aListAbtankDaten.Add(oAbtankDaten);
            }

            // One exception covers every error in the reply, raised after the whole list has been
            // filled.
            if (oLastInnerException != null)
                throw new AbtankDatenException( lsMessageNestedExceptions, oLastInnerException );

            return true;
        }

        /// <summary>
        /// Maps one field by its position. Field 11 is the end timestamp; field 12 holds only a
        /// time and is combined with field 11's date; fields 13-16, 18 and 19 are stored as text;
        /// fields 20 and 21 are numbers. Other positions are ignored and return false, which the
        /// caller does not check. Parse failures throw FormatException from ParseExact or
        /// Double.Parse.
        /// </summary>
        private static bool EvalDataField(ABTANK_DATEN abtankDaten, int iFieldNr, string data) {
            bool b_rc = true;
            data = data == null ? String.Empty : data.Trim();
            switch (iFieldNr) {
                case 11 :
                    // A slash selects month-first format, otherwise day-first with dots; e.g.
                    // "08/27/2020 11:46:36" and "27.08.2020 11:46:36" give the same moment.
                    if ( data.Contains(CWKLNG.NOWKT("/")) )
                        abtankDaten.odtTimeZeitStempelEnde = new COleDateTime(System.DateTime.ParseExact(data, CWKLNG.NOWKT("MM/dd/yyyy HH:mm:ss"), System.Globalization.CultureInfo.InvariantCulture));
                    else
                        abtankDaten.odtTimeZeitStempelEnde = new COleDateTime(System.DateTime.ParseExact(data, CWKLNG.NOWKT("dd.MM.yyyy HH:mm:ss"), System.Globalization.CultureInfo.InvariantCulture));
                    break;
                // Depends on field 11 having been parsed first: end date "27.08.2020" plus time
                // "11:32:00" gives a start of 27.08.2020 11:32:00. Start and end are therefore
                // always on the same calendar date.
                case 12:
                    string s = abtankDaten.odtTimeZeitStempelEnde.ToString( CWKLNG.NOWKT("dd.MM.yyyy"));
                    s += CWKLNG.BL + data;
                    abtankDaten.odtTimeZeitStempelStart = new COleDateTime(System.DateTime.ParseExact(s, CWKLNG.NOWKT("dd.MM.yyyy HH:mm:ss"), System.Globalization.CultureInfo.InvariantCulture));
                    break;
				case 13:
					abtankDaten.strLfNrMessung = data;
					break;
				case 14:
					abtankDaten.strMessungArt = data;
					break;
				case 15:
					abtankDaten.strProduktCode = data;
					break;
				case 16:
					abtankDaten.strProduktName = data;
					break;
				case 18:
					abtankDaten.strZaehlerNr = data;
					break;
				case 19:
					abtankDaten.strEinheit = data;
					break;
				case 20:
					// A comma decimal separator is changed into a dot so both "1131,4" and
					// "1131.4" parse as 1131.4; an empty field throws FormatException.
					abtankDaten.dMengeUnkomp = Double.Parse( data.Replace( CWKLNG.NOWKT("," ), CWKLNG.NOWKT(".")), System.Globalization.CultureInfo.InvariantCulture);
					break;
				case 21:
					abtankDaten.dMenge = Double.Parse( data.Replace( CWKLNG.NOWKT("," ), CWKLNG.NOWKT(".")), System.Globalization.CultureInfo.InvariantCulture);
					break;
                default: b_rc = false; break;
            }
            return b_rc;
        }

        /// <summary>
        /// Reads IxsaNiaArtikelMapping.txt from the application directory, where each line is a key
        /// followed by comma-separated terminals. Each non-empty terminal adds the entry
        /// "key-terminal" as both key and value; e.g. "D1,T1,,T2" adds "D1-T1" and "D1-T2". A line
        /// with only a key adds nothing.
        /// </summary>
        public static bool ImportArtikelMappingIXSANIA(CMapStringToString aMap) {
            String lsIxsaNiaArtikelMapping = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("IxsaNiaArtikelMapping.txt");
            try {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(lsIxsaNiaArtikelMapping)) {
                    String strData = sr.ReadLine();
                    while (strData != null) {
                        String[] splits = strData.Split( ',');
                        if ( splits.Length > 0 ) {
                            string strKey = splits[0];
                            for ( int i = 1; i < splits.Length; ++i ) {
                                string terminal = splits[i];
                                if (string.IsNullOrEmpty(terminal))
                                    continue;
                                string strValue = strKey + "-" + terminal;
                                aMap.SetAt(strValue, strValue);
                            }
                        }
                        strData = sr.ReadLine();
                    }
                    sr.Close();
                }
            }
            catch (Exception e) {
                // A missing or unreadable file is caught here; entries added before the error stay
                // in the map.
                e.ToString();
            }
            // Returns true whether or not the file could be read.
            return true;
        }
    }
}
