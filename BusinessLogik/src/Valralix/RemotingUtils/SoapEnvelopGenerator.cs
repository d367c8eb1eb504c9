using System;
using Valralix;
using System.Xml;


namespace Valralix.RemotingUtils
{
    /// <summary>
    /// Der SoapEnvelopGenerator generiert aus der bis dato aufgerufenen Codes
    /// eine XML-Anfrage für den Server nach folgendem Schema:
    /// <code>
    /// <?xml version="1.0"?>
    /// <MDE_Input>
    ///		<PLUSER.anmelde_name></PLUSER.anmelde_name>
    ///		<PLUSER.passwort></PLUSER.passwort>
    ///		<CLIENT_ID>1</CLIENT_ID>
    ///		<MDENUMMER>11</MDENUMMER>
    ///		<AUFGABE>203</AUFGABE>
    ///		<PLTOP.tonr>20050706</PLTOP.tonr>
    ///		<PLTOP.todatum>14032005</PLTOP.todatum>
    ///		<PLTOP.status>E</PLTOP.status>
    ///		<PLTO.tonr>20050810</PLTO.tonr>
    ///		<PLTO.todatum>8/10/2005 12:00:00 AM</PLTO.todatum>
    ///		<PLTO.toposnr>1</PLTO.toposnr>
    ///		<PLAU.au_nr>20050705</PLAU.au_nr>
    ///		<PLAU.au_unter_nr>1</PLAU.au_unter_nr>
    ///		<PLAU.au_lfnr>1</PLAU.au_lfnr>
    ///		<PLVP.vp_lgtnr>73290071</PLVP.vp_lgtnr>
    ///		<PLVP.vp_lagerplatz>V00001</PLVP.vp_lagerplatz>
    ///		<PLVP.vp_lgt_nve></PLVP.vp_lgt_nve>
    ///		<PLVP.tmnr>1</PLVP.tmnr>
    ///		<PLVP.nba_code>DA</PLVP.nba_code>
    ///		<LGLTRM.lgt_nve></LGLTRM.lgt_nve>
    ///		<LGLTRM.transp_mittel>P</LGLTRM.transp_mittel>
    ///		<LGLTRM.lgtnr>711938720400501</LGLTRM.lgtnr>
    ///		<LGLTRM.lgttyp>PGL</LGLTRM.lgttyp>
    ///		<LGLTRM.trm_charge>90420101</LGLTRM.trm_charge>
    ///		<LGLTRM.hoehe>2400</LGLTRM.hoehe>
    ///		<LGLTRM.breite>800</LGLTRM.breite>
    ///		<LGLTRM.tiefe>1200</LGLTRM.tiefe>
    ///		<LGLTRM.va_liste_nr>9999999999</LGLTRM.va_liste_nr>
    ///		<LGLTRM.kommi_auftrag>2050500000001</LGLTRM.kommi_auftrag>
    ///		<LGLTRM.hgp_wie>S</LGLTRM.hgp_wie>
    ///		<LGLTRM.kz_hinterrein>F</LGLTRM.kz_hinterrein>
    ///		<LGLTRM.kz_verkante>F</LGLTRM.kz_verkante>
    ///		<LGLTRM.e_zugang>14032005</LGLTRM.e_zugang>
    ///		<LGLTRM.vpe_gruppe>0</LGLTRM.vpe_gruppe>
    ///		<LGLTRM.stapelhoehe>1800</LGLTRM.stapelhoehe>
    ///		<QuellLgt>FALSE</QuellLgt>
    ///		<QuellNVE>FALSE</QuellNVE>
    ///		<ZielLgt>FALSE</ZielLgt>
    ///		<ZielNVE>FALSE</ZielNVE>
    ///		<TMnr>1</TMnr>
    ///		<StandBisLgt>FALSE</StandBisLgt>
    ///		<KundenNr>1</KundenNr>
    ///		<Mode>MD</Mode>
    ///		<Lagereinheit></Lagereinheit>
    ///		<TMKurzbez>EP</TMKurzbez>
    ///		<CmdBez></CmdBez>
    ///		<ZiellgtDaten></ZiellgtDaten>
    ///		<StartLgtDaten></StartLgtDaten>
    ///		<Zliste>Eingang</Zliste>
    ///		<TMKurzbez>EP</TMKurzbez>
    ///		<DirektMode>TRUE</DirektMode>
    ///		<AUTOLOGIN>TRUE</AUTOLOGIN>
    ///		<Auswahlmodus>EINGANG</Auswahlmodus>
    ///		<Auswahlmodus>AUFTRAG</Auswahlmodus>
    ///		<WE_Nummer>1</WE_Nummer>
    ///		<WEPSKEY>9999992005071800014711</WEPSKEY>
    ///		<PLPS.matnrort>711938720400500</PLPS.matnrort>
    ///		<PLPS.mindanzsn>0</PLPS.mindanzsn>
    ///		<PLPS.pseinhverk>0</PLPS.pseinhverk>
    ///		<PLPS.artikelstatus>V</PLPS.artikelstatus>
    ///		<PLPS.maxanzsn>0</PLPS.maxanzsn>
    ///		<PLPS.bemerkung></PLPS.bemerkung>
    ///		<PLPS.charge></PLPS.charge>
    ///		<Collinummer>CL051108</Collinummer>
    ///		<Collianzahl>1</Collianzahl>
    ///		<WeLfnr>4</WeLfnr>
    ///		<WeGemischt>FALSE</WeGemischt>
    ///		<WeTmInArtErfassen>FALSE</WeTmInArtErfassen>
    ///		<Bestandskorrektur>FALSE</Bestandskorrektur>
    ///		<Sperrkennzeichen>FALSE</Sperrkennzeichen>
    ///		<WeNummer>7563545</WeNummer>
    ///		<Gewicht>1</Gewicht>
    ///		<UeberlieferMenge>2-1-74.0-30.0-0.0-0.0-14032005-1-69999010-6</UeberlieferMenge>
    ///		<UeberlieferAuftrag>P_20050705-1</UeberlieferAuftrag>
    ///		<WePos>9999992005071800002001-9999992005071800002002</WePos>
    ///		<TM-Liste>1</TM-Liste>
    ///		<TM-Liste>1,2,9,10,8,5,6,3,4,7</TM-Liste>
    ///		<Typ>JTYP_LGT_EINLAGERN</Typ>
    ///		<Anzahl>2</Anzahl>
    ///		<Anzahl_zu>0</Anzahl_zu>
    ///		<Anzahl_ab>0</Anzahl_ab>
    ///		<MPGrund>EXTERN</MPGrund>
    ///		<PLPS>VP</PLPS>
    ///		<PLPS-Liste>VP,WA</PLPS-Liste>
    ///		<Grund>DATEN</Grund>
    ///		<PLTM.nr>9</PLTM.nr>
    ///		<PLKOF.nr>0</PLKOF.nr>
    ///		<Laenge>112</Laenge>
    ///		<SQL>UPDATE PLTM SET status = 'J' WHERE nr = @PLTM.nr </SQL>
    ///		<Flag>TRUE</Flag>
    ///		<Status>J</Status>
    ///		<PLPS.art_name>S1-QY-Dachstich-TB-oo</PLPS.art_name>
    ///		<PLPS.ps_text1>NTB0008Z050003 </PLPS.ps_text1>
    ///		<WETMLISTE>1,5,2,6,3,7,4</WETMLISTE>
    ///		<TM>1</TM>
    ///		<KEY>LANGUAGE</KEY>
    ///		<VALUE>GERMAN</VALUE>
    ///		<NR>1810</NR>
    ///		<SSCC_CHECK>FALSE</SSCC_CHECK>
    ///		<FAZ_NR>199</FAZ_NR>
    /// </MDE_Input>
    /// </code>
    /// </summary>
    public class SoapEnvelopGenerator
    {
        #region Singleton

        /// <summary>
        /// SoapEnvelopGenerator instance.
        /// </summary>
        private static SoapEnvelopGenerator soapEnvelopGen = null;

        /// <summary>
        /// Returns an instance of the SoapEnvelopGenerator class. If an instance doesn't
        /// already exist, the first one is initialized and returned.
        /// Otherwise the instance is reset and returned.
        /// </summary>
        /// <returns>Singleton instance of SoapEnvelopGenerator</returns>
        public static SoapEnvelopGenerator getInstance()
        {
            // Resets the shared document, so any request still being built elsewhere is discarded;
            // callers that want to keep adding to the current request use getInstance(false)
            // instead.
            return getInstance(true);
        }


        /// <summary>
        /// Returns an instance of the SoapEnvelopGenerator class. If an instance doesn't
        /// already exist, the first one is initialized and returned.
        /// </summary>
        /// <param name="resetXml">If true and an instance already exists, the instance
        /// will be reset before being returned. If false, the existing instance will be returned unchanged.</param>
        /// <returns>Singleton instance of SoapEnvelopGenerator</returns>
        public static SoapEnvelopGenerator getInstance(Boolean resetXml)
        {
            // The very first call builds a fresh document, so no reset is needed on this path,
            // whatever resetXml says.
            if (soapEnvelopGen == null)
            {
                soapEnvelopGen = new SoapEnvelopGenerator();
            }
            else if (resetXml)
            {
                // Every element handed out by AddItem before this point is detached from the
                // document afterwards; keeping a reference to one and changing it no longer
                // affects XmlInput.
                soapEnvelopGen.reset();
            }
            // There is only one instance per process, and xDoc and root are static as well, so
            // every caller writes into the same request.
            return soapEnvelopGen;
        }

        #endregion

        #region Xml

        /// <summary>
        /// Das XML-Dokument der Anfrage.
        /// </summary>
        private static XmlDocument xDoc;

        /// <summary>
        /// Wurzelelement MDE_Input der Anfrage.
        /// </summary>
        private static XmlElement root;

        /// <summary>
        /// Die bisher erzeugte Anfrage als XML-Text.
        /// </summary>
        public string XmlInput
        {
            get
            {
                // The text begins with the XML declaration and is not indented. It holds exactly
                // the elements added since the last reset, in the order they were added.
                return xDoc.OuterXml;
            }
        }

        /// <summary>
        /// Legt die XML-Deklaration und das Wurzelelement MDE_Input an.
        /// </summary>
        private static void createRoot()
        {
            // The declaration has to be appended before the root. XmlDocument only accepts a
            // declaration as the first node.
            XmlDeclaration declaration = xDoc.CreateXmlDeclaration(CWKLNG.NOWKT("1.0"), null, null);
            xDoc.AppendChild(declaration);
            // This root name must stay equal to MDE_INPUT_PREFIX and MDE_INPUT_SUFFIX further
            // down, since those fields spell the same tag as literal text.
            root = xDoc.CreateElement(CWKLNG.NOWKT("MDE_Input"));
            // A document may have only one document element. Calling this a second time without
            // clearing xDoc first would throw.
            xDoc.AppendChild(root);
        }

        private SoapEnvelopGenerator()
        {
            // This assigns the static document. It runs only once, because the constructor is
            // private and getInstance creates the instance only while soapEnvelopGen is null.
            xDoc = new XmlDocument();
            createRoot();
        }

        /// <summary>
        /// Verwirft alle bisher erfassten Einträge und beginnt eine neue Anfrage.
        /// </summary>
        public void reset()
        {
            // RemoveAll drops the declaration and the old root. That is why createRoot can append
            // both again without running into the one-root rule.
            xDoc.RemoveAll();
            createRoot();
        }

        /// <summary>
        /// Hängt ein Element mit dem angegebenen Namen und Wert an das Wurzelelement an.
        /// </summary>
        /// <param name="tagName">Name des Elements</param>
        /// <param name="value">Inhalt des Elements, bei null bleibt das Element leer</param>
        /// <returns>Das angelegte Element</returns>
        public XmlElement AddItem(string tagName, string value)
        {
            // tagName must be a valid XML name, otherwise CreateElement throws. Names with dots or
            // hyphens, such as "PLTO.tonr" or "TM-Liste", are valid.
            XmlElement item = xDoc.CreateElement(tagName);
            // With null, no text node is set, so the element is written as an empty tag and the
            // server still sees that the field is present.
            if (value != null)
            {
                // InnerText escapes markup characters. A value such as the SQL text in the class
                // example is therefore sent as plain text and does not become child elements.
                item.InnerText = value;
            }
            // The same tag name may be added more than once; each call appends one more sibling.
            // The class example shows TM-Liste and Auswahlmodus repeated this way.
            root.AppendChild(item);
            // The element is returned so that callers can add attributes or children to it. This
            // works only until the next reset.
            return item;
        }

        #endregion

        #region Constants

        #region Einzel

        /// <summary>
        /// Benutzer Anmeldung login
        /// </summary>
        public static string USERNAME = CWKLNG.NOWKT("PLUSER.anmelde_name");

        /// <summary>
        /// Benutzer Anmeldung pwd
        /// </summary>
        public static string PASSWORD = CWKLNG.NOWKT("PLUSER.passwort");

        /// <summary>
        /// MobileDataEntry Gerätenummer 
        /// </summary>
        public static string MDENUMMER = CWKLNG.NOWKT("MDENUMMER");

        /// <summary>
        /// Mandanten-ID
        /// </summary>
        public static string CLIENT_ID = CWKLNG.NOWKT("CLIENT_ID");

        /// <summary>
        /// Drucker Ort
        /// </summary>
        public static string PRINT_LOCATION = CWKLNG.NOWKT("PRINT_LOCATION");

        /// <summary>
        /// Autologin: Nach einer bestimmten Zeit wird vom MDE Terminal versucht
        /// erneut einzuloggen.
        /// </summary>
        public static string AUTOLOGIN = CWKLNG.NOWKT("AUTOLOGIN");

        /// <summary>
        /// besitzt der User diese Berechtigung
        /// </summary>
        public static string AUTHORISATION = CWKLNG.NOWKT("RechtName");

        /// <summary>
        /// Recht vorhanden? 
        /// </summary>
        public static string ACCESSID = CWKLNG.NOWKT("Vergeben");

        /// <summary>
        /// Nummer der Niederlassung in der sich der Benutzer gerade befindet.
        /// Unser Bezugspunkt in der Datenbank
        /// </summary>
        public static string NIEDERLASSUNG_NR = CWKLNG.NOWKT("NIEDERLASSUNG.nlsg_nummer");

        /// <summary>
        /// ID der Niederlassung in der sich der Benutzer gerade befindet.
        /// Unser Bezugspunkt in der Datenbank
        /// </summary>
        public static string NIEDERLASSUNG_ID = CWKLNG.NOWKT("NIEDERLASSUNG.nlsg_id");

        /// <summary>
        /// The tag names are public static fields and not readonly. Assigning one changes the tag
        /// for every request built afterwards.
        /// </summary>
        public static string BORDERO_NR = CWKLNG.NOWKT("BORDLGT.blgt_bordero_nr");
        public static string BORDERO_STATUS = CWKLNG.NOWKT("BORDLGT.ebo_status");

        /// <summary>
        /// Tournummer sollte vorgehalten werden in dem Datenfeld PLTOP.tonr
        /// </summary>
        public static string PLTOP_TONR = CWKLNG.NOWKT("PLTOP.tonr");

        /// <summary>
        /// Tourdatum sollte vorgehalten werden in dem Datenfeld PLTOP.todatum
        /// </summary>
        public static string PLTOP_TODATUM = CWKLNG.NOWKT("PLTOP.todatum");

        /// <summary>
        /// Tourstatus sollte vorgehalten werden in dem Datenfeld PLTOP.status
        /// </summary>
        public static string PLTOP_STATUS = CWKLNG.NOWKT("PLTOP.status");

        /// <summary>
        /// TA01 TourPositionsnummer sollte vorgehalten werden in dem Datenfeld PLTO.tonr
        /// </summary>
        public static string PLTO_TONR = CWKLNG.NOWKT("PLTO.tonr");

        /// <summary>
        /// TA02 DatumTourPositions sollte vorgehalten werden in dem Datenfeld PLTO.todatum
        /// </summary>
        public static string PLTO_TODATUM = CWKLNG.NOWKT("PLTO.todatum");

        /// <summary>
        /// TA03 Toursortierung sollte vorgehalten werden in dem Datenfeld PLTO.toposnr
        /// </summary>
        public static string PLTO_TOPOSNR = CWKLNG.NOWKT("PLTO.toposnr");

        /// <summary>
        /// Auftragsnummer sollte verden in dem Datenfeld PLAU.au_nr vorgehalten.
        /// </summary>
        public static string PLAU_AUNR = CWKLNG.NOWKT("PLAU.au_nr");

        /// <summary>
        /// Auftragsunternummer sollte verden in dem Datenfeld PLAU.au_unter_nr vorgehalten.
        /// </summary>
        public static string PLAU_AU_UNTER_NR = CWKLNG.NOWKT("PLAU.au_unter_nr");

        /// <summary>
        /// Auftragslaufendenummer sollte verden in dem Datenfeld PLAU.au_lfnr vorgehalten.
        /// </summary>
        public static string PLAU_AU_LFNR = CWKLNG.NOWKT("PLAU.au_lfnr");

        /// <summary>
        /// Nummer des Vorgangs sollte verden in dem Datenfeld PLVP.vp_lgtnr vorgehalten.
        /// </summary>
        public static string VP_LGT_NR = CWKLNG.NOWKT("PLVP.vp_lgtnr");

        public static string VP_LGT_NVE = CWKLNG.NOWKT("PLVP.vp_lgt_nve");

        public static string VP_AREA = CWKLNG.NOWKT("PLVP.vp_lagerplatz");

        /// <summary>
        /// Transportmittel, mit dem Ziel versendet wurde
        /// </summary>
        public static string VP_TM = CWKLNG.NOWKT("PLVP.tmnr");

        /// <summary>
        /// Nummer des Vorgangs sollte verden in dem Datenfeld PLVP.nba_code vorgehalten.
        /// </summary>
        public static string VP_NBACODE = CWKLNG.NOWKT("PLVP.nba_code");

        public static string LGLTRM_TRANSP_MITTEL = CWKLNG.NOWKT("LGLTRM.transp_mittel");

        /// <summary>
        /// Um das richtige Ladungsträgerdetail aus der LGLTRM Datenbanktabelle zu ziehen,
        /// muss der um das dort befindliche Datenfeld lgtnr bekannt sein. 
        /// </summary>
        public static string LGT_NR = CWKLNG.NOWKT("LGLTRM.lgtnr");

        /// <summary>
        /// Der per Aufgabe oder Java-Aufruf Typ des zu modifzierenden Ladungsträgers
        /// </summary>
        public static string LGT_TYP = CWKLNG.NOWKT("LGLTRM.lgttyp");

        /// <summary>
        /// Um das richtige Ladungsträgerdetail aus der LGLTRM Datenbanktabelle zu ziehen,
        /// muss der Eintrag in lgtnr bekannt sein.
        /// </summary>
        public static string LGLTRM_TRM_CHARGE = CWKLNG.NOWKT("LGLTRM.trm_charge");

        public static string LGT_HOEHE = CWKLNG.NOWKT("LGLTRM.hoehe");

        public static string LGT_BREITE = CWKLNG.NOWKT("LGLTRM.breite");

        public static string LGT_TIEFE = CWKLNG.NOWKT("LGLTRM.tiefe");

        /// <summary>
        /// entspricht: LGLTRM.lgtnr, aber zur Unterscheidung von Quell-LGT für den Fall, dass
        /// kein Platz-Handfach vorhanden ist, mit ['']-geklammert
        /// </summary>
        public static string LGT_QUELLLGT = CWKLNG.NOWKT("QuellLgt");

        /// <summary>
        /// NVE des Quell LGT evtl. mit NVE-GT verknüpft
        /// </summary>
        public static string LGT_QUELLNVE = CWKLNG.NOWKT("QuellNVE");

        /// <summary>
        /// Ziel LGT dort wo er später hin verbracht werden soll
        /// </summary>
        public static string LGT_ZIELLGT = CWKLNG.NOWKT("ZielLgt");

        /// <summary>
        /// NVE da wo der LGT verbracht werden soll. NVE ist eine 1:1-Beziehung 
        /// zwischen NVE-HT und LGT
        /// </summary>
        public static string LGT_ZIELNVE = CWKLNG.NOWKT("ZielNVE");

        /// <summary>
        /// Kurzbezeichnung der Versandart (zB AP=Abholprinzip, AS= Absenden, WP = Wunschparcel)
        /// Tabellenbezug: TM<p/>
        /// Wird für Kombibestimmung (AP-WP für ein Ziel erlaubt), üss das am mobilen Terminal
        /// bekannt sein. 
        /// </summary>
        public static string LGT_TM_KURZBEZ = CWKLNG.NOWKT("TM_Kurzbez");

        /// <summary>
        /// Eine Art Warenkorb, in dem alle Daten (derzeit die LGT-Nummern) ausgewählter LGTs
        /// abgespeichert werden um durch weitere Variable aufgerufene Funktionen mit diesen
        /// Daten arbeiten zu können.
        /// </summary>
        public static string LGT_START_LGT_DATEN = CWKLNG.NOWKT("StartLgtDaten");

        /// <summary>
        /// Hier wird der Bezeichner der Versanddaten erfasst, um die 
        /// Berechtigung für die Ausführung einer Aktion zu prüfen.
        /// </summary>
        public static string LGT_TM_KURZBEZ_2 = CWKLNG.NOWKT("TMKurzbez");

        /// <summary>
        /// Anzahl Europal, Tabellenbezug: LGLTRM
        /// </summary>
        public static string LGT_ANZEUROPAL = CWKLNG.NOWKT("LGLTRM.lgt_anz_europal");

        /// <summary>
        /// Ladungsträgerart
        /// </summary>
        public static string LGT_MPLGTTYP = CWKLNG.NOWKT("MPLgtTyp");

        /// <summary>
        /// Bezugspunkt für Versanddaten, enthält tm_kurzbez-tmbez
        /// </summary>
        public static string LGT_TMKURZBEZ_TMBEZ = CWKLNG.NOWKT("TMKURZBEZ_TMBEZ");

        /// <summary>
        /// Tabellenbezug: LGLTRM
        /// </summary>
        public static string LGT_VOLUMEN = CWKLNG.NOWKT("LGLTRM.volumen");

        /// <summary>
        /// Bruttogewicht in kg. Tabellenbezug: LGLTRM
        /// </summary>
        public static string LGT_GEWICHT = CWKLNG.NOWKT("LGLTRM.brutto_gewicht");

        /// <summary>
        /// Platz auf dem der LGT hinterlegt und für die er mit Grid erfasst wird. Tabellenbezug: LGLTRM
        /// </summary>
        public static string LGLTRM_PLATZ_ID = CWKLNG.NOWKT("LGLTRM.platz_id");

        /// <summary>
        /// Id des Lagerplatzes
        /// </summary>
        public static string LGLPL_PLATZ_ID = CWKLNG.NOWKT("LGLPL.platz_id");

        /// <summary>
        /// Several tag names here are plain literals and do not go through CWKLNG.NOWKT like most
        /// of the others.
        /// </summary>
        public static string TARGET_LGT = "Ziel-LGT";

        /// <summary>
        /// Spezielle Funktion für den Versender, um Pakte pro Palette zu sammeln statt alle Pakete vor dem Wiederholen zu scannen
        /// </summary>
        public static string NVE_DRUCKEN = CWKLNG.NOWKT("NVEDrucken");

        public static string KAPAZITAETSPRUEFUNG = CWKLNG.NOWKT("Kapazitätsprüfung");

        /// <summary>
        /// Abstimmung in Wareneingang: erwartete Menge 
        /// </summary>
        public static string WE_GEPLANT = CWKLNG.NOWKT("We_Geplant");

        /// <summary>
        /// Abstimmung in Wareneingang:  Wenn beim WE-Vorgang ein Paket gescannt wird (und ein PaletttPick-Art nicht am Mobile Terminal 
        /// konfiguriert ist), werden Pl und Pack in einem Vorgang gebucht.
        /// </summary>
        public static string PAKET_PICK = CWKLNG.NOWKT("PaketPick");

        /// <summary>
        /// Drucknummer der Artikeletiketten bei Wareneingang 1
        /// Nummer von getaetigten sic Verarbeitungsgängen 
        /// Tabellenbezug: PLAR
        /// </summary>
        public static string PLAR_NR = CWKLNG.NOWKT("PLAR.nr");

        /// <summary>
        /// Anzahl Stück - Tabellenbezug oder Stammdatenbezug (kann bedarfsabhängig verwendet werden)
        /// </summary>
        public static string MENGE = CWKLNG.NOWKT("Menge");

        /// <summary>
        /// Nach Druck der Ladungsträgeretiketten wird der Nutzer gefragt, ob neue Wareneingangsetiketten gedruckt werden bzw. von ihm benötigt werden.  
        /// </summary>
        public static string AUFRUF_WIEDERHOLUNG = CWKLNG.NOWKT("AufrufWiederholung");

        /// <summary>
        /// Menge offen in einem Auftrag. 
        /// Tabellenbezug: PLPS
        /// </summary>
        public static string MENGE_OFFEN = CWKLNG.NOWKT("menge_offen");

        /// <summary>
        /// Menge Erledigt in einem Auftrag
        /// Tabellenbezug: PLPS
        /// </summary>
        public static string MENGE_ERLEDIGT = CWKLNG.NOWKT("menge_erledigt");

        /// <summary>
        /// PLVP.vp_menge_pal, fixe (nicht editierbare) Mengeneinheit bei Kommisionierung
        /// </summary>
        public static string MENGEFIX = "MengeVerkaufsEinheiten";

        /// <summary>
        /// Datenbankrelevant: PLPS.umrechfaktor
        /// Faktor mit dem Artikel Stückzahl multipliziert
        /// umgerechnet wird. 
        /// </summary>
        public static string UMRECH_FAKTOR = CWKLNG.NOWKT("UmrechFaktor");

        public static string MENGE_INHALT = CWKLNG.NOWKT("MengeInhalt");
        public static string MENGE_IN_VPE = CWKLNG.NOWKT("MengeInVpe");

        /// <summary>
        /// Derzeit verwendet zur Übermittlung des Lagerplatzes im Warenausgang
        /// </summary>
        public static string AREA = CWKLNG.NOWKT("Platz");

        /// <summary>
        /// Schallter (Flag = t/f) zur Übernahme von Sperrkennzeichn des gelesenen Etiketts
        /// vom Bediener
        /// </summary>
        public static string LOCKINDICATOR = CWKLNG.NOWKT("Sperrkennzeichen");

        /// <summary>
        /// TABELLENBEZUG: LGLTRM
        /// </summary>
        public static string QUANTITY_RESERVED = CWKLNG.NOWKT("Menge_Reserviert");

        /// <summary>
        /// TABELLENBEZUG: PLPS
        /// </summary>
        public static string QUANTITY_CONTENT = CWKLNG.NOWKT("Menge_Inhalt");

        /// <summary>
        /// TABELLENBEZUG: PLPS
        /// </summary>
        public static string QUANTITY_PACKAGE = CWKLNG.NOWKT("Menge_in_VPE");

        /// <summary>
        /// TABELLENBEZUG: PLPS
        /// </summary>
        public static string COMMENT = CWKLNG.NOWKT("Bemerkung");

        /// <summary>
        /// TABELLENBEZUG: PLWEP
        /// </summary>
        public static string INCOMINGGOODS_NUMBER = CWKLNG.NOWKT("WE_Nummer");

        public static string WEPSKEY = CWKLNG.NOWKT("WEPSKEY");
        public static string PLPS_CHARGE = CWKLNG.NOWKT("PLPS.charge");
        public static string PLPS_AUSFUEHRUNG = CWKLNG.NOWKT("PLPS.ausfuehrung");
        public static string PLPS_KONTINGENT = CWKLNG.NOWKT("PLPS.kontingent");
        public static string PLPS_MHD = CWKLNG.NOWKT("PLPS.ps_mhd");
        public static string PLPS_BEMERKUNG = CWKLNG.NOWKT("PLPS.bemerkung");

        public static string COLLI_NUMMER = CWKLNG.NOWKT("Collinummer");
        public static string COLLI_ANZAHL = CWKLNG.NOWKT("Collianzahl");
        public static string WE_LFNR = CWKLNG.NOWKT("WeLfnr");
        public static string WE_GEMISCHT = CWKLNG.NOWKT("WeGemischt");
        public static string WE_TMINARTICLE = CWKLNG.NOWKT("WeTmInArtErfassen");
        public static string BESTANDSKORREKTUR = CWKLNG.NOWKT("Bestandskorrektur");
        /// <summary>
        /// Same tag as LOCKINDICATOR. If both are added to one request, two Sperrkennzeichen
        /// elements are sent.
        /// </summary>
        public static string SPERRKENNZEICHEN = CWKLNG.NOWKT("Sperrkennzeichen");
        public static string WE_NUMMER = CWKLNG.NOWKT("WeNummer");
        public static string GEWICHT = CWKLNG.NOWKT("Gewicht");
        public static string STKPROPALORG = CWKLNG.NOWKT("StkProPalOrg");
        public static string STKPROPALNEU = CWKLNG.NOWKT("StkProPalNeu");
        public static string MENGEVERKAUFSEINHEITEN = CWKLNG.NOWKT("MengeVerkaufsEinheiten");
        public static string UEBERLIEFERMENGE = CWKLNG.NOWKT("UeberlieferMenge");
        public static string UEBERLIEFERAUFTRAG = CWKLNG.NOWKT("UeberlieferAuftrag");
        public static string WE_POS = CWKLNG.NOWKT("WePos");
        public static string TM_LISTE = CWKLNG.NOWKT("TM-Liste");
        public static string WETMLISTE = CWKLNG.NOWKT("WeTmListe");
        public static string TM = CWKLNG.NOWKT("TM");
        public static string TM_LISTE_TYP = CWKLNG.NOWKT("Typ");
        public static string TM_LISTE_COUNT = CWKLNG.NOWKT("Anzahl");
        public static string TM_LISTE_COUNT_IN = CWKLNG.NOWKT("Anzahl_zu");
        public static string TM_LISTE_COUNT_OUT = CWKLNG.NOWKT("Anzahl_ab");
        public static string MP_GRUND = CWKLNG.NOWKT("MPGrund");
        public static string AUPOS = CWKLNG.NOWKT("PLPS");
        public static string AUPOS_LISTE = CWKLNG.NOWKT("PLPS-Liste");
        public static string AUPOS_GRUND = CWKLNG.NOWKT("Grund");
        public static string PLTM_NR = CWKLNG.NOWKT("PLTM.nr");
        public static string PLKOF_NR = CWKLNG.NOWKT("PLKOF.nr");
        public static string LAENGE = CWKLNG.NOWKT("Laenge");
        public static string FLAG = CWKLNG.NOWKT("Flag");
        public static string SQL = CWKLNG.NOWKT("SQL");
        public static string STATUS = CWKLNG.NOWKT("Status");
        public static string PLPS_ARTNAME = CWKLNG.NOWKT("PLPS.art_name");
        public static string PLPS_TEXT1 = CWKLNG.NOWKT("PLPS.ps_text1");
        public static string KEY = CWKLNG.NOWKT("KEY");
        public static string VALUE = CWKLNG.NOWKT("VALUE");
        public static string NR = CWKLNG.NOWKT("NR");
        public static string NVE = CWKLNG.NOWKT("NVE");
        public static string LGLTRM_NVE = CWKLNG.NOWKT("LGLTRM.lgt_nve");
        public static string EXT_BARCODE = CWKLNG.NOWKT("EXT_BARCODE");
        public static string PROD_BARCODE = CWKLNG.NOWKT("PROD_BARCODE");
        public static string WE_PLATZ = CWKLNG.NOWKT("WE_PLATZ");
        public static string SEKTORNUMMER = CWKLNG.NOWKT("SektorNummer");
        public static string ROTATIONSINDEX = CWKLNG.NOWKT("Rotationsindex");
        public static string WE_ORIENTIERUNG = CWKLNG.NOWKT("WE_ORIENTIERUNG");
        public static string WE_PACKSCHEMA = CWKLNG.NOWKT("WE_PACKSCHEMA");
        public static string WE_VORSCHLAG_MENGE = CWKLNG.NOWKT("WE_VORSCHLAG_MENGE");
        public static string WE_RESTMENGE = CWKLNG.NOWKT("WE_RESTMENGE");
        public static string WE_AUWESTATUS = CWKLNG.NOWKT("AuWeStatus");
        public static string WE_BESTAND = CWKLNG.NOWKT("Bestand");
        public static string LGT_VERLADESPERRE_ENTFERNEN = CWKLNG.NOWKT("LGTVerladesperreEntfernen");
        // KostenStelle Als Abschreibungspunkt
        public static string KSP_KOST = "Kostenstelle";
        public static string KSP_SAP_KOST = "SapKostCode";
        public static string KSP_GRUND1 = "Grund1Code";
        public static string KSP_OUT_SAP_KOST = "Sap-Kostenstelle";
        public static string KSP_OUT_GRUND1 = "Grund1";
        public static string KSP_OUT_GRUND2 = "Grund2";

        /// <summary>
        /// Produces the same tag as PLTOP_TONR. VL_TONR produces it as well, so all three fill one
        /// field on the server.
        /// </summary>
        public static string PLTOP_TOURNUMMER = CWKLNG.NOWKT("PLTOP.tonr");
        /// <summary>
        /// Produces the same tag as PLTOP_TODATUM and VL_TODATUM.
        /// </summary>
        public static string PLTOP_TOURDATUM = CWKLNG.NOWKT("PLTOP.todatum");

        public static string PLAU_NEU_AUNR = CWKLNG.NOWKT("Neu_PLAU.nr");
        public static string PLAU_NEU_AU_UNTER_NR = CWKLNG.NOWKT("Neu_PLAU.unter_nr");

        public static string PLVP_VP_EXTERNER_BARCODE = CWKLNG.NOWKT("PLVP.vp_lgt_externer_barcode");
        public static string PLVP_VP_PRODUKTIONS_BARCODE = CWKLNG.NOWKT("PLVP.vp_produktions_barcode");

        public static string PLAU_NR = CWKLNG.NOWKT("PLAU.nr");
        public static string PLAU_UNTER_NR = CWKLNG.NOWKT("PLAU.unter_nr");

        public static string PLAU_NR_SHUTTLE = CWKLNG.NOWKT("Shuttle_PLAU.nr");
        public static string PLAU_UNTER_NR_SHUTTLE = CWKLNG.NOWKT("Shuttle_PLAU.unter_nr");

        public static string VERLADEPLATZ = "Verladeplatz";




        public static string SHOW_ALL_XML_TAGS = "ShowAllXMLTagsAndAttributes";



        #region Article Adaption

        public static string ARTIKEL_ANAPSSEN = "ArtikelAnpassen";

        #endregion

        #region FreiverPackerMode

        /// <summary>
        /// Wenn vorhanden, dann wird nach Überlieferungen gesucht, die nur aus Textpositionen bestehen.
        /// </summary>
        public static string FV_NUR_TEXTPOSITIONEN = "NurTextpositionen";

        /// <summary>
        /// Wenn gesetzt, werden Fertig-Positionen, die nur aus Textzeilen bestehen ausgeblendet (im Freiverpacker)
        /// </summary>
        public static string FV_FERTIGPOS_AUSBLENDEN = "FertigPositionenAusblenden";

        #endregion

        public static string AU_LISTE = CWKLNG.NOWKT("AU_Liste");

        public static string ERFASSUNGS_MODUS = "ErfassungsModus";



        #endregion

        #region Transport Auftrag

        public static string TA_TOURNUMMER = CWKLNG.NOWKT("TourNummer");

        public static string TA_TOURDATUM = CWKLNG.NOWKT("TourDatum");

        public static string TA_AB = CWKLNG.NOWKT("LGPALTA.ta_arbeitsbereich");

        public static string TA_MDEPLATZID = CWKLNG.NOWKT("MdePlatzId");

        public static string TA_KOKOMMVPTA = CWKLNG.NOWKT("KOKommVPTA");

        public static string TA_TATYPMODUS = CWKLNG.NOWKT("TaTypModus");

        public static string TA_TAABLISTUL = CWKLNG.NOWKT("TaAbListUL");

        public static string TA_TAABLISTWE = CWKLNG.NOWKT("TaAbListWE");

        public static string TA_ID = CWKLNG.NOWKT("LGPALTA.taid");

        public static string TA_STATUS = CWKLNG.NOWKT("LGPALTA.tastatus");

        public static string TA_STRATEGIE = CWKLNG.NOWKT("LGPALTA.ta_strategie");

        public static string TA_STRATEGIE_ABC = CWKLNG.NOWKT("LGPALTA.strategie_abc");

        public static string TA_QUELLPLATZ = CWKLNG.NOWKT("LGPALTA.quellplatz");

        public static string TA_ZIELPLATZ = CWKLNG.NOWKT("LGPALTA.zielplatz");

        public static string TA_ZIELPLATZSOLL = CWKLNG.NOWKT("ZielPlatzSoll");

        public static string TA_ZIELPLATZIST = CWKLNG.NOWKT("ZielPlatzIst");

        public static string KONTEXT = CWKLNG.NOWKT("Kontext");

        public static string SKIPIFQUELLPLATZHANDFACH = CWKLNG.NOWKT("SkipIfQuellplatzHandfach");

        /// <summary>
        /// Job ID
        /// </summary>
        public static string LGTNRJOB = CWKLNG.NOWKT("LgtnrJob");

        public static string TATAUSCHEN = CWKLNG.NOWKT("TATauschen");

        public static string ABFRAGEERSTATZTA = CWKLNG.NOWKT("AbfrageErsatzTA");

        public static string LGPALTA_QUELLPLATZ = CWKLNG.NOWKT("LGPALTA.quellplatz");

        public static string LGPLATA_TASTATUS = CWKLNG.NOWKT("LGPALTA.tastatus");

        public static string LGPALTA_ZIELPLATZ = CWKLNG.NOWKT("LGPALTA.zielplatz");

        /// <summary>
        /// Planungsanweisungstyp Transport Auftrag für die Optimalverlademittel
        /// </summary>
        public static string PLINI_TAABFUERMDE = CWKLNG.NOWKT("TaAbFuerMde");

        /// <summary>
        /// The LGP transport job wia created for the collection store.
        /// </summary>
        public static string ZU_ERFASSEN = CWKLNG.NOWKT("ZuErfassen");

        public static string TA_JOBNO = CWKLNG.NOWKT("TAAufgabennummer");
        public static string TA_DELETEJOB = CWKLNG.NOWKT("TAAufgabennummerLoeschen");

        #endregion

        #region Kommissionierauftrag (KK)

        public static string KA_ID = CWKLNG.NOWKT("LGPALKA.kaid");

        public static string KA_AUFGABE = CWKLNG.NOWKT("LGPALKA.aufgabe");

        public static string KA_PICKID = CWKLNG.NOWKT("LGPALKA.pickid");

        public static string PICKINDEX = CWKLNG.NOWKT("PickIndex");

        public static string TEXT = CWKLNG.NOWKT("Text");

        public static string BL_SORTIERUNG = CWKLNG.NOWKT("SortierOption");

        public static string LAGEINHEIT = CWKLNG.NOWKT("LagEinheit");

        public static string LGTNR_ART_REIN_DIFF_ARTNR = CWKLNG.NOWKT("LGTnArtReinDiffArtNr");

        public static string LGTNR_ART_REIN_DIFF_BESTD = CWKLNG.NOWKT("LGTnArtReinDiffBestd");

        public static string PICK_ID = CWKLNG.NOWKT("PickId");

        public static string ARTIKEL_NUMMER = CWKLNG.NOWKT("Artnr");

        public static string KONTINGENT = CWKLNG.NOWKT("Kontingent");

        public static string MHD = CWKLNG.NOWKT("Mhd");

        public static string AUSFUEHRUNG = CWKLNG.NOWKT("Ausfuehrung");

        public static string CHARGE = CWKLNG.NOWKT("Charge");

        public static string ZONE = CWKLNG.NOWKT("Zone");

        public static string BEREICHE = CWKLNG.NOWKT("Bereich");

        public static string NOT_BEREICHE = CWKLNG.NOWKT("NotBereich");

        public static string NUMMER = CWKLNG.NOWKT("Nummer");

        public static string BEMERKUNG = CWKLNG.NOWKT("Bemerkung");

        public static string ZUGANGSDATUM = CWKLNG.NOWKT("Zugangsdatum");

        public static string KAPAZITAET = CWKLNG.NOWKT("Kapazitaet");

        public static string ARTBEZ1 = CWKLNG.NOWKT("ARTBEZ1");

        public static string ARTBEZ2 = CWKLNG.NOWKT("ARTBEZ2");

        public static string ARTBEZ3 = CWKLNG.NOWKT("ARTBEZ3");

        public static string INDEX = CWKLNG.NOWKT("Index");

        public static string PICKGEWICHT = CWKLNG.NOWKT("PickGewicht");

        public static string SOURCEVPE = CWKLNG.NOWKT("QUELL_PLVP.vp_lgt_nve");

        public static string TARGETVPE = CWKLNG.NOWKT("ZIEL_PLVP.vp_lgt_nve");

        public static string KA_ZUSAMMENFASSEN_AUFGABE = CWKLNG.NOWKT("Aufgabe");

        public static string KA_ZUSAMMENFASSEN_AUFGABEN = CWKLNG.NOWKT("Aufgaben");

        public static string KO_DRUCKERPLATZ = "Druckerplatz";

        public static string KO_NUMMER = "Nummer";

        public static string KO_NACHKOVLDCHECKERRANZ = "NachKoVldCheckErrAnz";

        public static string KO_NACHKOVLDVERSART = "NachKoVldVersArt";

        public static string KO_AUSBUCHEN = "Ausbuchen";

        public static string KO_VERSARTNOVLDTMNOlNIT = "VersArtNoVldTmNolnit";

        public static string KO_VERSARTNOLGTERFASSEN = "VersArtNoLgtErfassen";

        public static string COUNT = "COUNT";

        public static string PR_ANZ_LGTS = "PR_ANZ_LGTS";

        public static string MODUS = "Modus";

        public static string VERLADEAKTION = "Verladeaktion";

        public static string KO_AUNR = "AuNr";

        public static string KO_AUUNTERNR = "AuUnterNr";

        public static string KO_NAME = "Name";

        public static string KO_UNTERSCHRIFT = "Unterschrift";

        public static string KO_DATUM = "Datum";

        public static string KONFIG_ARBEITSMITTEL_NR = "faz_nr";

        public static string LARS_ID = CWKLNG.NOWKT("LGLARS.lars_id");

        public static string UMR_KOMPLETT = CWKLNG.NOWKT("LgtKomplettUmraeumen");

        /// <summary>
        /// Wird PLAU.au_typ == "ST" angeliefert, so heißt der Identifier in der Ergebnisübergabe nicht AU_TYP, sondern Bestellung.
        /// </summary>
        public static string BESTELLUNG = CWKLNG.NOWKT("Bestellung"); 
        public static string AB = CWKLNG.NOWKT("AB"); 

        /// <summary>
        /// LARSID and LARSID2 differ only in spelling. The server distinguishes the two tags.
        /// </summary>
        public static string LARSID = "LarsId";

        public static string LARSID2 = "Lars_id";

        public static string AU_POS_KEY_AU_NR = CWKLNG.NOWKT("AuNr");

        public static string AU_POS_KEY_AU_UNTER_NR = CWKLNG.NOWKT("AuUnterNr");

        public static string AU_POS_KEY_AU_LF_NR = CWKLNG.NOWKT("AuLfNr");

        public static string AU_KEY = CWKLNG.NOWKT("AU_KEY");

        public static string IDAuftrag = CWKLNG.NOWKT("IdAuftrag");

        public static string AU_WE_MODUS = CWKLNG.NOWKT("AuModusWe");

        public static string BECOMES_OWNER = CWKLNG.NOWKT("BecomesOwner");

        public static string TA_PRIO_CLASS = CWKLNG.NOWKT("TAPrioClass");

        public static string TA_TYP = CWKLNG.NOWKT("TATyp");

        public static string TA_LGTPALTA_TA_TYP = CWKLNG.NOWKT("LGPALTA.tatyp");

        public static string LGTPRUEFUNGAUS = CWKLNG.NOWKT("LgtPruefungAus");

        public static string STORNIEREN = CWKLNG.NOWKT("Stornieren");

        public static string STORNOGRUND = CWKLNG.NOWKT("Stornogrund");

        public static string PASSWORTNEU = CWKLNG.NOWKT("PasswortNeu");

        public static string MDEAKTIONEN = CWKLNG.NOWKT("MdeAktionen");

        public static string STRATEGIENUMMER = CWKLNG.NOWKT("Strategienummer");

        public static string TAINARBEITNEHMEN = CWKLNG.NOWKT("TaInArbeitNehmen");

        public static string ABC = CWKLNG.NOWKT("ABC");

        public static string TAAUFGABENNUMMER = "TAAufgabennummer";

        public static string TAAUFGABENNUMMERZIEHEN = "TAAufgabennummerZiehen";

        public static string TA_ZIELSUCHE_BEIM_ERSTEN = "TAZielsucheBeimErsten";

        public static string TA_ZIELSUCHE_PER_WFL = "TAZielsuchePerWfl";

        public static string TA_ZIELSUCHE_PER_WFL_MODE = "TAZielsucheWflMode";

        public static string TA_ZIEL_NICHT_ZURUECKSETZEN = "ZielNichtZuruecksetzen";

        public static string NURNICHTBESTAENDIGELGTLOESCHEN = CWKLNG.NOWKT("bNurNichtBestaendigeLGTLoeschen");

        public static string KOJOBAUPOSNR = CWKLNG.NOWKT("KoJobAuPosNr");

        public static string KOTOURBEZEICHNUNG = CWKLNG.NOWKT("KoTourBezeichnung");

        public static string KDNUMMER = CWKLNG.NOWKT("PLKD.nr");

        public static string KDART = CWKLNG.NOWKT("PLKD.art");

        public static string KDNAME = CWKLNG.NOWKT("PLKD.name");

        public static string VERWALTERNUMMER = CWKLNG.NOWKT("VerwalterNr");

        public static string VERWALTERART = CWKLNG.NOWKT("VerwalterArt");

        public static string ERRORMEHRDEUTIGIGNORIEREN = CWKLNG.NOWKT("ErrorMehrdeutigIgnorieren");

        public static string VPTAS = CWKLNG.NOWKT("bVptas"); 

        public static string LAGENREIN = CWKLNG.NOWKT("bLagenrein");

        public static string KOMMISSIONIERMODUS = CWKLNG.NOWKT("Kommissioniermodus");

        public static string KOBEREICH = CWKLNG.NOWKT("KoBereich");

        public static string KO_SLGTOLD = "KoSlgtOld";

        public static string KO_PALSCHEIN_DRUCKMODUS = CWKLNG.NOWKT("KoPalscheinDruckmodus");

        public static string KO_VERSANDETIKETT_DRUCKMODUS = CWKLNG.NOWKT("KoVersandetikettDruckmodus");

        public static string AUFGABEHALTENXMIN = CWKLNG.NOWKT("AufgabeHaltenXmin");

        /// <summary>
        /// Same tag as LGT_TM_KURZBEZ_2. LGT_TM_KURZBEZ, by contrast, sends "TM_Kurzbez" with an
        /// underscore.
        /// </summary>
        public static string TMKURZBEZ = CWKLNG.NOWKT("TMKurzbez");

        public static string KO_LGKOCTRL = CWKLNG.NOWKT("LGKOCTRL");

        /// <summary>
        /// Same text as KO_SLGTOLD. This one goes through CWKLNG.NOWKT, while KO_SLGTOLD uses the
        /// literal directly.
        /// </summary>
        public static string KO_LGTOLD = CWKLNG.NOWKT("KoSlgtOld");

        public static string KO_NKONLY = CWKLNG.NOWKT("bNKOnly");

        public static string KO_FLEXIVERLADUNG = CWKLNG.NOWKT("KoFlexibleVerladung");

        public static string KO_WORKTYPE = "ABWorkTypes";

        public static string KO_LGT_AUF_PLATZ_BUCHEN_KONTEXT = "LgtAufPlatzBuchenKontext";

        public static string TRYKASTORNOORDELETE = CWKLNG.NOWKT("TryKaStornoOrDelete");

        public static string DELETELGT = CWKLNG.NOWKT("DeleteLgt");

        public static string EANBARCODE = CWKLNG.NOWKT("EAN");

        public static string PRODUKTIONS_BARCODE = CWKLNG.NOWKT("produktions_barcode");

        public static string LGT_TRANSCODE_FERTIGUNGSLINIE_ID = CWKLNG.NOWKT("fertigungslinie_id");
        public static string LGT_TRANSCODE_NEUE_LGT_NR = CWKLNG.NOWKT("lgt_umschluesseln_neue_lgtnr");
        public static string LGT_TRANSCODE_LGT_RPT = CWKLNG.NOWKT("lgt_umschluesseln_rpt");
        public static string LGT_TRANSCODE_ALGTF_NEUERLGT = CWKLNG.NOWKT("algtf_neuerLgt");


        /// <summary>
        /// Same tag as PLAR_NR.
        /// </summary>
        public static string ARTIKELNUMMER = CWKLNG.NOWKT("PLAR.nr");

        public static string FOUNDEANNR = CWKLNG.NOWKT("FoundEanNr");

        public static string RESTMENGEN_ZAEHLEN = CWKLNG.NOWKT("Restmengenzaehlen");

        public static string LEERPLATZ_BESTAETIGEN = CWKLNG.NOWKT("Leerplatz_bestaetigen");

        public static string PICKPLATZ = "Pickplatz";

        public static string UEBERLIEFERUNG_RESULT = "UeberlieferungsResult";

        public static string IDPOS = CWKLNG.NOWKT("IDPos");

        public static string LOADPICKLIST = CWKLNG.NOWKT("LoadPickList");
        #endregion

        #region Stichprobeninventur

        /// <summary>
        /// The tag sent is "StAufgabe", not the field name. The AUFGABE element in the class
        /// example comes from a different source.
        /// </summary>
        public static string AUFGABE = CWKLNG.NOWKT("StAufgabe");

        public static string AUFGABE_ALT = CWKLNG.NOWKT("StAufgabe_alt");

        public static string STPLATZORLGT = CWKLNG.NOWKT("StPlatzOrLGT");

        public static string STZAEHLUNG = CWKLNG.NOWKT("StZaehlung");

        public static string STPLATZ = CWKLNG.NOWKT("StPlatz");

        public static string STINFOMAX = CWKLNG.NOWKT("StInfoMax");

        public static string STINFOACTION = CWKLNG.NOWKT("StInfoAction");

        public static string PICK = CWKLNG.NOWKT("Pick");

        public static string STINFOTEXT = CWKLNG.NOWKT("StInfoText");

        public static string ZAEHLUNG = CWKLNG.NOWKT("Zaehlung");

        public static string STSTARTAREA = CWKLNG.NOWKT("Startplatz");

        public static string STLGTCOUNT = CWKLNG.NOWKT("StiLplLgtCount");

        public static string STPOSCOUNT = CWKLNG.NOWKT("StiLplPosCount");

        public static string STLARSWITHLGT = CWKLNG.NOWKT("StLarsMitLgt");

        public static string STJOBSTATUS = CWKLNG.NOWKT("LgJob.job_status");

        public static string STBESTANDZAEHLEN = CWKLNG.NOWKT("BestandZaehlen");

        public static string STLGTPAIR = CWKLNG.NOWKT("LgtPair");

        #endregion

        #region Messaging
        public static string USERANMELDUNG = CWKLNG.NOWKT("UserAnmeldung");
        public static string RECEIVER = CWKLNG.NOWKT("Receiver");
        public static string INCLUDETIMESTAMP = CWKLNG.NOWKT("IncludeTimestamp");
        public static string MESSAGES = CWKLNG.NOWKT("Messages");
        /// <summary>
        /// Same tag as TM_LISTE_COUNT, so a messaging count and a TM list count cannot both be sent
        /// in one request without producing duplicates.
        /// </summary>
        public static string ANZAHL = CWKLNG.NOWKT("Anzahl");
        public static string MESSAGE = CWKLNG.NOWKT("Message");
        public static string MSGTYP = CWKLNG.NOWKT("MsgTyp");
        public static string NIEDERLASSUNG = CWKLNG.NOWKT("Niederlassung");
        public static string SEKTION = CWKLNG.NOWKT("Sektion");
        public static string EINTRAG = CWKLNG.NOWKT("Eintrag");
        public static string USERID = CWKLNG.NOWKT("UserId");
        public static string MESSAGE_ID = CWKLNG.NOWKT("MessageId");
        #endregion

        #region Transportmittel
        public static string FAHRZEUGNUMMER = CWKLNG.NOWKT("Fahrzeugnummer");
        public static string FAHRZEUGKENNZEICHEN = CWKLNG.NOWKT("Fahrzeugkennzeichen");
        public static string AUFGABENNUMMER = CWKLNG.NOWKT("Aufgabennummer");
        #endregion

        #region Waggon-Planung
        public static string WAGGON_LP_LISTE = CWKLNG.NOWKT("Waggon-LPL-Liste");
        public static string WAGGON = CWKLNG.NOWKT("Waggon");
        public static string GLEISNUMMER = CWKLNG.NOWKT("Gleisnummer");
        public static string LAGERPLATZ_TRAGWAGEN = CWKLNG.NOWKT("LagerplatzTragwagen");
        /// <summary>
        /// The tag name differs from the database column named in the trailing comment; only the
        /// tag name is what gets sent.
        /// </summary>
        public static string GLEISPOSITION_TOUR = CWKLNG.NOWKT("GleispositionTour"); // PLTW.gleispos_tour 
        public static string GLEISPOSITION_AKTUELL = CWKLNG.NOWKT("GleispositionAktuell"); // PLTW.gleispos_aktuell
        public static string WABNUMMER = CWKLNG.NOWKT("Wabnummer");
        public static string ZIELPLATZ = CWKLNG.NOWKT("ZielPlatz");
        public static string LPL_ENTSPERREN = CWKLNG.NOWKT("Entsperren");
        public static string CONTEXTINFO = CWKLNG.NOWKT("ContextInfo");
        #endregion

        #region Bilddaten erfassen
        public static string PLARBILDDOKKATEG = CWKLNG.NOWKT("PlarBildDokKateg");
        public static string PLAR_BILD_ANZAHL_MODUS = CWKLNG.NOWKT("PlarBildAnzModus");
        #endregion

        #region Dateiexport
        public static string LIST = CWKLNG.NOWKT("Liste");
        public static string FILE = CWKLNG.NOWKT("File");
        /// <summary>
        /// "Typ" is also produced by TM_LISTE_TYP, TYPE and SD_FELDTYP. These fields are
        /// interchangeable as tag names.
        /// </summary>
        public static string TYP = CWKLNG.NOWKT("Typ");
        public static string PLFILE = CWKLNG.NOWKT("PlFile");
        public static string HEADER = CWKLNG.NOWKT("Header");
        public static string DATEINAME = CWKLNG.NOWKT("Dateiname");
        public static string DATEINAMEPRAEFIX = CWKLNG.NOWKT("DateinamePraefix");
        public static string USEINTERNALTIMESTAMP = CWKLNG.NOWKT("UseInternalTimeStamp");
        public static string GENERATESERVERTIMESTAMP = CWKLNG.NOWKT("GenerateServerTimeStamp");
        #endregion

        #region Verkauf / Shop
        /// <summary>
        /// Same tags as LGTNR_ART_REIN_DIFF_ARTNR and LGTNR_ART_REIN_DIFF_BESTD in the picking
        /// region.
        /// </summary>
        public static string LGTNARTREINDIFFARTNR = CWKLNG.NOWKT("LGTnArtReinDiffArtNr");
        public static string LGTNARTREINDIFFBESTD = CWKLNG.NOWKT("LGTnArtReinDiffBestd");
        #endregion

        #region RFID
        public static string FIXPLATZ = CWKLNG.NOWKT("Fixplatz");
        public static string RF_AUFGABE = CWKLNG.NOWKT("RF_Aufgabe");
        public static string LGTNR = CWKLNG.NOWKT("Lgtnr");
        public static string QLGTNR = CWKLNG.NOWKT("QLGTNR");
        public static string SLGTNR = CWKLNG.NOWKT("SLgtnr");
        public static string FACHLGTNR = CWKLNG.NOWKT("FachLgtnr");
        public static string FACHNR = CWKLNG.NOWKT("FachNr");
        public static string SERIENNUMMER = CWKLNG.NOWKT("Seriennummer");
        public static string ALSFACHANLEGENNR = CWKLNG.NOWKT("AlsFachAnlegenNr");
        public static string RF_FERTIGUNGSLINIE_NR = CWKLNG.NOWKT("RF_Fertigungslinie_Nr");
        /// <summary>
        /// Same tag as AREA.
        /// </summary>
        public static string PLATZ = CWKLNG.NOWKT("Platz");
        #endregion

        #region Valralix
        /// <summary>
        /// Must match the root element name passed to CreateElement in createRoot.
        /// </summary>
        public static string MDE_INPUT_PREFIX = CWKLNG.NOWKT("<MDE_Input>");
        /// <summary>
        /// Must match the root element name passed to CreateElement in createRoot.
        /// </summary>
        public static string MDE_INPUT_SUFFIX = CWKLNG.NOWKT("</MDE_Input>");

	    public static string CHECKINALLOWED = CWKLNG.NOWKT("CheckinAllowed");
	    public static string BELADERICHTUNGFUERWAB = CWKLNG.NOWKT("BeladerichtungFuerWab");
	    public static string NLSGPRUEFUNGDEAKTIVIEREN = CWKLNG.NOWKT("NlsgPruefungDeaktivieren");
	    public static string CHECKZIELPLATZBELEGGT = "CheckZielplatzBelegt";
        public static string ALS_LGTNR = CWKLNG.NOWKT("LGTNR");
        public static string ALS_QLGTNR = CWKLNG.NOWKT("ExternerBarcode");

        public static string MIT_ALLEN_LGTS = CWKLNG.NOWKT("MitAllenLGTs");

        public static string SPERRUNG_DURCHFUEHREN = CWKLNG.NOWKT("SperrungDurchfuehren");

        public static string GPS_VP_TRACKING_NR = CWKLNG.NOWKT("VpTrackingNr");
        #endregion

        #region Erweiterung
        /// <summary>
        /// Same tag as ARTIKEL_NUMMER.
        /// </summary>
        public static string ARTIKELNR = CWKLNG.NOWKT("Artnr");
        #endregion

        #region Stammdatenmodul Shuttlesystem
        public static string TYPE = CWKLNG.NOWKT("Typ");

        public static string SD_FELD = CWKLNG.NOWKT("Feld");
        public static string SD_ID = CWKLNG.NOWKT("ID");
        public static string SD_BEZEICHNUNG = CWKLNG.NOWKT("Bezeichnung");
        public static string SD_TABELLENNAME = "Tabellenname";
        public static string SD_EDITERBAR = CWKLNG.NOWKT("Editierbar");
        public static string SD_WERT = CWKLNG.NOWKT("Wert");
        public static string SD_TABELLE_ID = CWKLNG.NOWKT("TableId");
        /// <summary>
        /// The tag contains a non-ASCII letter. It is a legal XML name and is encoded with the rest
        /// of the document when XmlInput is serialized.
        /// </summary>
        public static string SD_LAENGE = CWKLNG.NOWKT("Länge");
        public static string SD_FELDTYP = CWKLNG.NOWKT("Typ");
        public static string SSCC_CONFIRMATION_NEEDED = CWKLNG.NOWKT("SSCCConfirmationNeeded");

        public static string SD_DISPLAYNAME = CWKLNG.NOWKT("Displayname");
        #endregion

        #region Verladung
        public static string VL_OPTIMIZED = CWKLNG.NOWKT("OPTIMIZED");
        public static string VL_TONR = CWKLNG.NOWKT("PLTOP.tonr");
        public static string VL_TODATUM = CWKLNG.NOWKT("PLTOP.todatum");
        public static string VL_TOPOSNR = CWKLNG.NOWKT("PLTO.toposnr");
        public static string VL_AU_NR = CWKLNG.NOWKT("PLAU.au_nr");
        public static string VL_AU_UNTER_NR = CWKLNG.NOWKT("PLAU.au_unter_nr");
        public static string VL_DATUM_BEGINN = CWKLNG.NOWKT("DeliveryDateBegin");
        public static string VL_DATUM_ENDE = CWKLNG.NOWKT("DeliveryDateEnd");
        public static string VL_FILTER_AUFTRAGSTYP = CWKLNG.NOWKT("FilterOrderType");
        public static string VL_THERMO_NR = CWKLNG.NOWKT("ThermoNumber");
        public static string VL_EXT_BARCODE = CWKLNG.NOWKT("UseExternBarcodeField");
        #endregion

        #endregion
    }
}
