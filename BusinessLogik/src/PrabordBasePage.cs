/*
 * Provides a shared abstract base for the app's pages. It holds a table of image names that switch
 * between .key resources and image files depending on IsXForm, plus common page behaviour. The
 * constructor sets up scanning, an optional text-export menu item and, when a tour is active,
 * extra menu items chosen by a mode read from the process INI. Helpers build action bars, list
 * adapters, signal sounds and translations of master data. The status bar comes in an XForms
 * layout of dash buttons driven by a ConnectionDashButtonController or a legacy layout of labels
 * and icons. Each layout registers scheduler listeners that update it later and forward connection
 * changes to the overridable VerbindungsStatusListener hook.
 */
using System;
using System.Data;
using System.Text;
using CommonUtilities;
using Interfaces;
using PageBase;
using BusinessImpl.Dialoge;
using JalreRio;

namespace BusinessLogik
{
  /// <summary>
  /// Derived pages get scanner handling, tour menu items and the layout-refresh steps from this
  /// constructor and the ResumePageLayout overrides. A status bar appears only when a subclass
  /// calls one of the AddStatusBar methods, and only that call sets up the connection controller
  /// and the scheduler listeners.
  /// </summary>
  public abstract class PrabordBasePage : CMDEPage2
  {
    /// <summary>
    /// All entries are static readonly, so each image name, including every IsXForm choice, is
    /// fixed once when this nested class is first used. A later change of
    /// WkEnvironment.Instance.IsXForm does not switch names that were already set.
    /// </summary>
    public class PrabordIcons
    {
      public PrabordIcons() { }
      public static readonly string IDI_KUNDE_MEDSL = CWKLNG.NOWKT("MedSL.jpg");
      public static readonly string IDI_CHECK_OFF = CWKLNG.NOWKT("btn_check_off_holo_light.png");
      public static readonly string IDI_CHECK_ON = CWKLNG.NOWKT("btn_check_on_holo_light.png");
      public static readonly string IDI_TACHO = CWKLNG.NOWKT("gauge.png");
      public static readonly string IDI_KILOMETER = CWKLNG.NOWKT("car_sedan_grey.png");
      /// <summary>
      /// Entries with a conditional pick a .key resource name on XForms and an image file
      /// otherwise. Several different entries share the same non-XForms file, so distinct actions
      /// can show identical pictures outside XForms.
      /// </summary>
      public static readonly string IDI_DATAOUT = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("DataUpGray.key") : CWKLNG.NOWKT("data_out.png");
      public static readonly string IDI_DATAIN = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("DataDownGray.key") : CWKLNG.NOWKT("data_into.png");
      public static readonly string IDI_ADD = CWKLNG.NOWKT("add2.ico");
      public static readonly string IDI_NAVIGATE_BACK = CWKLNG.NOWKT("navigate_back.ico");
      public static readonly string IDI_APP_HEADER = CWKLNG.NOWKT("appheader.png");
      public static readonly string IDI_AU_WARNING = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("warning.key") : CWKLNG.NOWKT("warning.ico");
      public static readonly string IDI_BARCODE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ScanImagePath.key") : CWKLNG.NOWKT("barcode.ico");
      public static readonly string IDI_BATTERIE = CWKLNG.NOWKT("battery.ico");
      public static readonly string IDI_BEARBEITEN = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ico00001.key") : CWKLNG.NOWKT("ico00001.ico");
      public static readonly string IDI_BEARBEITEN2 = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ico00002.key") : CWKLNG.NOWKT("ico00002.ico");
      public static readonly string IDI_BEENDEN = CWKLNG.NOWKT("exit.ico");
      public static readonly string IDI_BEIFAHRER = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("dude2.key") : CWKLNG.NOWKT("dude2.ico");
      public static readonly string IDI_DUDE_LISTEN = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("listen_k_04.key") : CWKLNG.NOWKT("listen_k_04.ico");
      public static readonly string IDI_DUDE_LISTEN_WV = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("WV_listen_k_04.key") : CWKLNG.NOWKT("listen_k_04.ico");
      public static readonly string IDI_BEMERKUNG = CWKLNG.NOWKT("notebook.ico");
      public static readonly string IDI_BLITZ = CWKLNG.NOWKT("flash.ico");
      public static readonly string IDI_BLUETOOTH = CWKLNG.NOWKT("bt.ico");
      public static readonly string IDI_BUCH_OEFFNEN = CWKLNG.NOWKT("book_open.ico");
      public static readonly string IDI_CANCEL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Home.key") : CWKLNG.NOWKT("home.ico");
      public static readonly string IDI_NO_THM = CWKLNG.NOWKT("delete2.ico");
      public static readonly string IDI_STELLPLATZ = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("TourNextImagePath.key") : CWKLNG.NOWKT("listen_k_15.ico");
      public static readonly string IDI_TOUREN_NEU = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Tourpositionen.key") : CWKLNG.NOWKT("listen_k_15.ico");
      public static readonly string IDI_TOURPOS_ABGEBROCHEN = CWKLNG.NOWKT("listen_k_14.ico");
      public static readonly string IDI_TOURPOS_BEARBEITET = CWKLNG.NOWKT("listen_k_13.ico");
      public static readonly string IDI_TOURPOS_OFFEN = CWKLNG.NOWKT("empty.png");
      public static readonly string IDI_TOURPOS_PAUSIERT = CWKLNG.NOWKT("listen_k_05.ico");
      public static readonly string IDI_TOURPOS_STORNIERT = CWKLNG.NOWKT("listen_k_03.ico");
      public static readonly string IDI_GAS_KUNDE = CWKLNG.NOWKT("gas_kunde.jpg");
      public static readonly string IDI_GAS_QUELLE = CWKLNG.NOWKT("gas_quelle.jpg");
      public static readonly string IDI_GAS_STANDORT = CWKLNG.NOWKT("gas_standort.jpg");
      public static readonly string IDI_GAS_COOL = CWKLNG.NOWKT("snow.png");
      public static readonly string IDI_ABSAUGAUFTRAG = CWKLNG.NOWKT("AbsaugAuftrag.ico");
      public static readonly string IDI_KUNDENZEITFENSTER = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("clock.key") : CWKLNG.NOWKT("clock.ico");
      public static readonly string IDI_STOPGELAUFTRAG = CWKLNG.NOWKT("StopGelAuftrag.ico");
      public static readonly string IDI_FOLLOW_ME_ROUTE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("follow_me.key") : CWKLNG.NOWKT("follow_me.ico");
      public static readonly string IDI_SERVICE = CWKLNG.NOWKT("service.png");
      public static readonly string IDI_MESSAGE = CWKLNG.NOWKT("message.png");
      public static readonly string IDI_STANDORT = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Home.key") : CWKLNG.NOWKT("home.ico");
      public static readonly string IDI_CHANGE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("edit.key") : CWKLNG.NOWKT("document_edit.ico");
      public static readonly string IDI_COPY = CWKLNG.NOWKT("copy.ico");
      public static readonly string IDI_DATUM_ZEIT = CWKLNG.NOWKT("calendar.ico");
      public static readonly string IDI_DETAILS = CWKLNG.NOWKT("folder_into.ico");
      public static readonly string IDI_EINSTELLUNGEN = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("GearsPreferences.key") : CWKLNG.NOWKT("einstell.ico");
      public static readonly string IDI_ENTLADEN = CWKLNG.NOWKT("listen_k_07.ico");
      public static readonly string IDI_EURO = CWKLNG.NOWKT("euro.ico");
      public static readonly string IDI_EXTRAS = CWKLNG.NOWKT("toolbox.ico");
      public static readonly string IDI_FAHRER = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("dude4.key") : CWKLNG.NOWKT("dude4.ico");
      public static readonly string IDI_FAHRER_DUNKEL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("dude4_dark.key") : CWKLNG.NOWKT("dude4.ico");
      public static readonly string IDI_FAHRER_AB = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Delete2.key") : CWKLNG.NOWKT("delete2.ico");
      public static readonly string IDI_FAHRER_AN = CWKLNG.NOWKT("icon1.ico");
      public static readonly string IDI_FAHRER_ABMELDEN = CWKLNG.NOWKT("ZielStorno.ico");
      public static readonly string IDI_FAHRER_WECHSEL = CWKLNG.NOWKT("replace2.ico");
      public static readonly string IDI_FAHRZEUG = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("truck_blue.key") : CWKLNG.NOWKT("truck_blue.ico");
      public static readonly string IDI_FAHRZEUG_DUNKEL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("truck_blue_dark.key") : CWKLNG.NOWKT("truck_blue.ico");
      public static readonly string IDI_FAHRZEUG_EM = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("truck_white.key") : CWKLNG.NOWKT("truck_blue.ico");
      public static readonly string IDI_FAHRZEUG2 = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("TransportModeUnloadImagePath.key") : CWKLNG.NOWKT("truck_blue.ico");
      public static readonly string IDI_WAB_FAHRZEUG = CWKLNG.NOWKT("wab.ico");
      public static readonly string IDI_FOTO = CWKLNG.NOWKT("Foto.ico");
      public static readonly string IDI_FOTO_BILD = CWKLNG.NOWKT("photo_scenery.ico");
      public static readonly string IDI_GPS_KEINE_VERBINDUNG = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("GPRSV_ERR.key") : CWKLNG.NOWKT("GPSkeineVerbindung.ico");
      public static readonly string IDI_GPS_DATEN = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("GPSDaten.key") : CWKLNG.NOWKT("GPSDaten.ico");
      public static readonly string IDI_GPS_DATEN_OK = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("GPSDatenOK.key") : CWKLNG.NOWKT("GPSDatenOK.ico");
      public static readonly string IDI_GPS_KEINE_DATEN = CWKLNG.NOWKT("GPSkeineDaten.ico");
      public static readonly string IDI_GPRS_KEINE_VERBINDUNG = CWKLNG.NOWKT("GPRSKeineVerbindung.ico");
      public static readonly string IDI_GPRS_KEINE_VERBINDUNG_ERR = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("GPRSV_ERR.key") : CWKLNG.NOWKT("GPRS_ERR.ico");
      public static readonly string IDI_GPRS_VERBINDUNG = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("GPRSVerbindung.key") : CWKLNG.NOWKT("GPRSVerbindung.ico");
      public static readonly string IDI_GPRS_VERBINDUNG_ERR = CWKLNG.NOWKT("gprs_err2.ico");
      public static readonly string IDI_HAENGER = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("trailer_blue.key") : CWKLNG.NOWKT("trailer_blue.ico");
      public static readonly string IDI_WAB = CWKLNG.NOWKT("wab.ico");
      public static readonly string IDI_HELP = CWKLNG.NOWKT("HELP.ICO");
      public static readonly string IDI_HILFE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("InfoImagePath.key") : CWKLNG.NOWKT("help2.ico");
      public static readonly string IDI_HINTERGRUND = CWKLNG.NOWKT("lightbulb_on.ico");
      public static readonly string IDI_IN_TELEFONBUCH_UEBERNEHMEN = CWKLNG.NOWKT("book_blue_next.ico");
      public static readonly string IDI_INFO = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("InfoImagePath.key") : CWKLNG.NOWKT("information2.png");
      public static readonly string IDI_INFO2 = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("InfoSettingsImagePath.key") : CWKLNG.NOWKT("information2.png");
      public static readonly string IDI_LANGUAGE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("LanguageImagePath.key") : CWKLNG.NOWKT("about.ico");
      public static readonly string IDI_KALIBRIEREN = CWKLNG.NOWKT("fit_to_size.ico");
      public static readonly string IDI_KEYBOARD = CWKLNG.NOWKT("keyboard2.ico");
      public static readonly string IDI_KREIS_GELB = CWKLNG.NOWKT("bullet_ball_yellow.ico");
      public static readonly string IDI_KREIS_GRUEN = CWKLNG.NOWKT("bullet_ball_green.ico");
      public static readonly string IDI_KREIS_ROT = CWKLNG.NOWKT("bullet_ball_red.ico");
      public static readonly string IDI_KUNDE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Kunde.key") : CWKLNG.NOWKT("Kunde.ico");
      public static readonly string IDI_KZ_AVIS = CWKLNG.NOWKT("find.ico");
      public static readonly string IDI_LADEMITTEL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("listen_k_10.key") : CWKLNG.NOWKT("listen_k_10.ico");
      public static readonly string IDI_LADEMITTEL_WHITE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("listen_k_10_white.key") : CWKLNG.NOWKT("listen_k_10.ico");
      public static readonly string IDI_LADE_BEMERKUNG = CWKLNG.NOWKT("listen_k_12.ico");
      public static readonly string IDI_LADEN = CWKLNG.NOWKT("listen_k_06.ico");
      public static readonly string IDI_LOCK_CLOSED = CWKLNG.NOWKT("lock.ico");
      public static readonly string IDI_LOCK_OPEN = CWKLNG.NOWKT("lock_open.ico");
      public static readonly string IDI_LEER = CWKLNG.NOWKT("empty.png");
      public static readonly string IDI_LEERGUT = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Recycle_Arrows.key") : CWKLNG.NOWKT("recycle.ico");
      public static readonly string IDI_LNG_DEUTSCH = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("FlagGermany.key") : CWKLNG.NOWKT("flag_germany.ico");
      public static readonly string IDI_LNG_ENGLISCH = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("FlagGreatBritain.key") : CWKLNG.NOWKT("flag_great_britain.ico");
      public static readonly string IDI_LNG_FRANZOESISCH = CWKLNG.NOWKT("flag_france.ico");
      public static readonly string IDI_LNG_ITALIENISCH = CWKLNG.NOWKT("flag_italy.ico");
      public static readonly string IDI_LNG_POLNISCH = CWKLNG.NOWKT("flag_poland.ico");
      public static readonly string IDI_LNG_PORTUGIESISCH = CWKLNG.NOWKT("flag_portugal.ico");
      public static readonly string IDI_LNG_SPANISCH = CWKLNG.NOWKT("flag_spain.ico");
      public static readonly string IDI_LNG_NORWEGISCH = CWKLNG.NOWKT("flag_norway.ico");
      public static readonly string IDI_LNG_DAENISCH = CWKLNG.NOWKT("flag_denmark.ico");
      public static readonly string IDI_LNG_NIEDERLAENDISCH = CWKLNG.NOWKT("flag_netherlands.ico");
      public static readonly string IDI_LOESCHEN = CWKLNG.NOWKT("garbage.ico");
      public static readonly string IDI_MAIL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ImagePathMail.key") : CWKLNG.NOWKT("mail.ico");
      public static readonly string IDI_MAIL_NEW = CWKLNG.NOWKT("mail_new.ico");
      public static readonly string IDI_MAIL_VIEW = CWKLNG.NOWKT("mail_view.ico");
      public static readonly string IDI_MAIL_WRITE = CWKLNG.NOWKT("mail_write.ico");
      public static readonly string IDR_MAINFRAME = CWKLNG.NOWKT("PRABOARD.ico");
      public static readonly string IDI_MOBILE_PHONE = CWKLNG.NOWKT("mobilephone1.ico");
      public static readonly string IDI_NACHTMODUS = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("DarkModeImagePath.key") : CWKLNG.NOWKT("monitor_sleep.ico");
      public static readonly string IDI_NAVIGATION = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("sort_ascending.key") : CWKLNG.NOWKT("sort_ascending.ico");
      public static readonly string IDI_NAVIGATE_UP = CWKLNG.NOWKT("navigate_up.ico");
      public static readonly string IDI_NAVIGATE_DOWN = CWKLNG.NOWKT("navigate_down.ico");
      public static readonly string IDI_NEU = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("BaseDataImagePath.key") : CWKLNG.NOWKT("document_add.ico");
      public static readonly string IDI_NO_IMG_AVAIL = CWKLNG.NOWKT("photo_scenery.ico");

      public static readonly string IDI_TOURSTOP_ERFASSEN = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("TourPos_kopieren.key") : CWKLNG.NOWKT("document_add.ico");
      public static readonly string IDI_NEUE_TOUR = CWKLNG.NOWKT("Sound.ico");
      public static readonly string IDI_NEUES_ZIEL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("replace2_settings.key") : CWKLNG.NOWKT("replace2.ico");
      public static readonly string IDI_REFRESH = CWKLNG.NOWKT("replace2.ico");
      public static readonly string IDI_REFRESH_EMB = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("replace2.key") : CWKLNG.NOWKT("replace2.ico");
      public static readonly string IDI_NEXT = CWKLNG.NOWKT("navigate_right.ico");
      public static readonly string IDI_KO = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("listen_k_03.key") : CWKLNG.NOWKT("listen_k_03.ico");
      public static readonly string IDI_KO_UNSELECTED = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("listen_k_03_unselected.key") : CWKLNG.NOWKT("listen_k_03.ico");
      public static readonly string IDI_CROSS = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ico00004.key") : CWKLNG.NOWKT("listen_k_03.ico");
      public static readonly string IDI_DEL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ico00004.key") : CWKLNG.NOWKT("delete2.ico");
      public static readonly string IDI_CHOOSER_SETTINGS_CROSS = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("x.key") : CWKLNG.NOWKT("listen_k_03.ico");
      public static readonly string IDI_KO_WV = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("WV_listen_k_03.key") : CWKLNG.NOWKT("listen_k_03.ico");
      public static readonly string IDI_KO_SKIPPED_WV = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("TourSkippedImagePath.key") : CWKLNG.NOWKT("listen_k_03.ico");
      public static readonly string IDI_LISTEN_CHECK_LEER = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("listen_k_01.key") : CWKLNG.NOWKT("listen_k_01.ico");
      public static readonly string IDI_LISTEN_CHECK_LEER_WV = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("WV_listen_k_01.key") : CWKLNG.NOWKT("listen_k_01.ico");
      public static readonly string IDI_LISTEN_CHECK_KREUZ_UNSELECTED = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("listen_k_02_unselected.key") : CWKLNG.NOWKT("listen_k_02.ico");
      public static readonly string IDI_LISTEN_CHECK_KREUZ_UNSELECTED_WV = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("WV_listen_k_02_unselected.key") : CWKLNG.NOWKT("listen_k_02.ico");
      public static readonly string IDI_LISTEN_CHECK_KREUZ = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("listen_k_02.key") : CWKLNG.NOWKT("listen_k_02.ico");
      public static readonly string IDI_LISTEN_CHECK_KREUZ_WV = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("WV_listen_k_02.key") : CWKLNG.NOWKT("listen_k_02.ico");
      public static readonly string IDI_CHOOSER_SETTINGS_CHECKMARK = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ico00001.key") : CWKLNG.NOWKT("listen_k_02.ico");
      public static readonly string IDI_CHOOSER_SETTINGS_NOT_DONE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("x.key") : CWKLNG.NOWKT("listen_k_01.ico");
      public static readonly string IDI_NOTOK = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Delete2.key") : CWKLNG.NOWKT("delete2.ico");
      public static readonly string IDI_OK = CWKLNG.NOWKT("check2.ico");
      public static readonly string IDI_OKOK = CWKLNG.NOWKT("checks.ico");
      public static readonly string IDI_PAUSE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ActivityImagePath.key") : CWKLNG.NOWKT("clock_run.ico");
      public static readonly string IDI_OCR = CWKLNG.NOWKT("ocr_2.ico");
      /// <summary>
      /// Outside XForms this entry is a plain empty string rather than an image name, so callers on
      /// that platform get no picture from it.
      /// </summary>
      public static readonly string IDI_PDF = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Pdf.key") : string.Empty;
      public static readonly string IDI_PHONE_CALL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("phone_call.key") : CWKLNG.NOWKT("phone_call.ico");
      public static readonly string IDI_PHONE_HANG_UP = CWKLNG.NOWKT("phone_hang_up.ico");
      public static readonly string IDI_PHONE_PICK_UP = CWKLNG.NOWKT("phone_pick_up.ico");
      public static readonly string IDI_PRABORD = CWKLNG.NOWKT("prabord.ico");
      public static readonly string IDI_PREV = CWKLNG.NOWKT("navigate_left.ico");
      public static readonly string IDI_PRINTER = CWKLNG.NOWKT("printer.ico");
      public static readonly string IDI_PRINTER_LEER = CWKLNG.NOWKT("printerLeer.ico");
      public static readonly string IDI_RECYCLE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("recycle.key") : CWKLNG.NOWKT("recycle.ico");
      public static readonly string IDI_RECYCLE2 = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("CleanStorageImagePath.key") : CWKLNG.NOWKT("recycle.ico");
      public static readonly string IDI_RFID = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("nfc.key") : CWKLNG.NOWKT("rfid.ico");
      public static readonly string IDI_RFID_DARK = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("nfc_dark.key") : CWKLNG.NOWKT("rfid.ico");
      public static readonly string IDI_ROTES_KREUZ = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Delete2.key") : CWKLNG.NOWKT("delete2.ico");
      public static readonly string IDI_ZURUK = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ico00003.key") : CWKLNG.NOWKT("delete2.ico");
      public static readonly string IDI_DELETE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("x.key") : CWKLNG.NOWKT("delete2.ico");
      public static readonly string IDI_SENDEN = CWKLNG.NOWKT("remotecontrol.ico");
      public static readonly string IDI_RESUP = CWKLNG.NOWKT("res_aufnehmen.ico");
      public static readonly string IDI_RESCHANGE = CWKLNG.NOWKT("res_tauschen.ico");
      public static readonly string IDI_RESDOWN = CWKLNG.NOWKT("res_abstellen.ico");


      public static readonly string IDI_SETUP = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("GearsPreferences.key") : CWKLNG.NOWKT("gears_preferences.ico");
      public static readonly string IDI_SEARCH = CWKLNG.NOWKT("find.ico");
      public static readonly string IDI_SORT_AZ_DOWN = CWKLNG.NOWKT("sort_az_desc.ico");
      public static readonly string IDI_SORT_DOWN = CWKLNG.NOWKT("sort_down.ico");
      public static readonly string IDI_SORT_DOWN_PLUS = CWKLNG.NOWKT("down_plus.ico");
      public static readonly string IDI_SORT_ASC = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("sort_ascending.key") : CWKLNG.NOWKT("sort_ascending.ico");
      public static readonly string IDI_SPEICHER = CWKLNG.NOWKT("harddisk.ico");
      public static readonly string IDI_STATUS = CWKLNG.NOWKT("listen_k_09.ico");
      public static readonly string IDI_SUSPEND = CWKLNG.NOWKT("suspend.ico");
      public static readonly string IDI_TABELLEN_ANLEGEN = CWKLNG.NOWKT("table_new.ico");
      public static readonly string IDI_TANK_KUNDE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Data.key") : CWKLNG.NOWKT("data.ico");
      public static readonly string IDI_LAGER_TANK = CWKLNG.NOWKT("lagertank.ico");
      public static readonly string IDI_POOL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Data.key") : CWKLNG.NOWKT("data.ico");
      public static readonly string IDI_TANK_QUELLE = CWKLNG.NOWKT("data_copy.ico");
      public static readonly string IDI_TANK_VOLL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("DataUp.key") : CWKLNG.NOWKT("data_up.ico");
      public static readonly string IDI_TELEFON_LAUTSTAERKE = CWKLNG.NOWKT("phone_speaker.ico");
      public static readonly string IDI_TELEFON_NUMMERN_SUCHEN = CWKLNG.NOWKT("book_blue_find.ico");
      public static readonly string IDI_TELEFON_NUMMER_UEBERNEHMEN = CWKLNG.NOWKT("phone_redirect.ico");
      public static readonly string IDI_TELEFONBUCH_NEU = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("BlueBookAdd.key") : CWKLNG.NOWKT("book_blue_add.ico");
      public static readonly string IDI_TELEFONBUCH_LOESCHEN = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Delete2.key") : CWKLNG.NOWKT("book_blue_delete.ico");
      public static readonly string IDI_TELEFONBUCH_BEARBEITEN = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("BlueBookEdit.key") : CWKLNG.NOWKT("book_blue_edit.ico");
      public static readonly string IDI_TERMOMETER = CWKLNG.NOWKT("thermometer.ico");
      public static readonly string IDI_TOUR = CWKLNG.NOWKT("tour.ico");
      public static readonly string IDI_TOUR_ABBRECHEN = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ico00003.key") : CWKLNG.NOWKT("ico00003.ico");
      public static readonly string IDI_TOUR_AKZEPTIEREN = CWKLNG.NOWKT("tour_akz.ico");
      public static readonly string IDI_TOUR_IMPORT = CWKLNG.NOWKT("tour_import.ico");
      public static readonly string IDI_TOUR_REAKTVIEREN = CWKLNG.NOWKT("tour_re.ico");
      public static readonly string IDI_IMPORT = CWKLNG.NOWKT("tour_re.ico");
      public static readonly string IDI_UNDO = CWKLNG.NOWKT("undo.ico");
      public static readonly string IDI_UEBERSICHT = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ico00002.key") : CWKLNG.NOWKT("document_into.ico");
      public static readonly string IDI_VIEW = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Anfahrtsbeschreibung.key") : CWKLNG.NOWKT("eye.ico");
      public static readonly string IDI_VIEW_SETTINGS = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("x.key") : CWKLNG.NOWKT("eye.ico");
      public static readonly string IDI_VOLUME = CWKLNG.NOWKT("loudspeaker.ico");
      public static readonly string IDI_ZIEL_STORNO = CWKLNG.NOWKT("ZielStorno.ico");
      public static readonly string IDI_IGNITION_OFF = CWKLNG.NOWKT("key1_delete.ico");
      public static readonly string IDI_IGNITION_ON = CWKLNG.NOWKT("key1_ok.ico");
      public static readonly string IDI_NAVIGATE_PLUS = CWKLNG.NOWKT("navigate_plus.ico");
      public static readonly string IDI_NAVIGATE_MINUS = CWKLNG.NOWKT("navigate_minus.ico");
      public static readonly string IDI_NAV_LEFT_YELLOW = CWKLNG.NOWKT("nav_left_yellow.ico");
      public static readonly string IDI_COMMENT = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("comment.key") : CWKLNG.NOWKT("");
      /// <summary>
      /// Each modem signal level from 0 to 5 has eight bitmap names, combining plain or
      /// no-connection, day or night, and with or without the error suffix. The level is encoded
      /// only in the field name, so code that picks by level must use the matching block below.
      /// </summary>
      public static readonly string IDB_MODEM_SIGNAL_0 = CWKLNG.NOWKT("modem_si.bmp");
      public static readonly string IDB_MODEM_SIGNAL_0_ERR = CWKLNG.NOWKT("bmp00013.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_0 = CWKLNG.NOWKT("bmp00008.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_0_ERR = CWKLNG.NOWKT("bmp00019.bmp");
      public static readonly string IDB_MODEM_SIGNAL_0_NACHT = CWKLNG.NOWKT("bmp00025.bmp");
      public static readonly string IDB_MODEM_SIGNAL_0_NACHT_ERR = CWKLNG.NOWKT("bmp00031.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_0_NACHT = CWKLNG.NOWKT("bmp00037.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_0_NACHT_ERR = CWKLNG.NOWKT("bmp00043.bmp");


      public static readonly string IDB_MODEM_SIGNAL_1 = CWKLNG.NOWKT("bmp00002.bmp");
      public static readonly string IDB_MODEM_SIGNAL_1_ERR = CWKLNG.NOWKT("bmp00014.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_1 = CWKLNG.NOWKT("bmp00009.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_1_ERR = CWKLNG.NOWKT("bmp00020.bmp");
      public static readonly string IDB_MODEM_SIGNAL_1_NACHT = CWKLNG.NOWKT("bmp00026.bmp");
      public static readonly string IDB_MODEM_SIGNAL_1_NACHT_ERR = CWKLNG.NOWKT("bmp00032.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_1_NACHT = CWKLNG.NOWKT("bmp00038.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_1_NACHT_ERR = CWKLNG.NOWKT("bmp00044.bmp");


      public static readonly string IDB_MODEM_SIGNAL_2 = CWKLNG.NOWKT("bmp00003.bmp");
      public static readonly string IDB_MODEM_SIGNAL_2_ERR = CWKLNG.NOWKT("bmp00015.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_2 = CWKLNG.NOWKT("bmp00010.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_2_ERR = CWKLNG.NOWKT("bmp00021.bmp");
      public static readonly string IDB_MODEM_SIGNAL_2_NACHT = CWKLNG.NOWKT("bmp00027.bmp");
      public static readonly string IDB_MODEM_SIGNAL_2_NACHT_ERR = CWKLNG.NOWKT("bmp00033.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_2_NACHT = CWKLNG.NOWKT("bmp00039.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_2_NACHT_ERR = CWKLNG.NOWKT("bmp00045.bmp");


      public static readonly string IDB_MODEM_SIGNAL_3 = CWKLNG.NOWKT("bmp00004.bmp");
      public static readonly string IDB_MODEM_SIGNAL_3_ERR = CWKLNG.NOWKT("bmp00016.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_3 = CWKLNG.NOWKT("bmp00011.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_3_ERR = CWKLNG.NOWKT("bmp00022.bmp");
      public static readonly string IDB_MODEM_SIGNAL_3_NACHT = CWKLNG.NOWKT("bmp00028.bmp");
      public static readonly string IDB_MODEM_SIGNAL_3_NACHT_ERR = CWKLNG.NOWKT("bmp00034.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_3_NACHT = CWKLNG.NOWKT("bmp00040.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_3_NACHT_ERR = CWKLNG.NOWKT("bmp00046.bmp");

      public static readonly string IDB_MODEM_SIGNAL_4 = CWKLNG.NOWKT("bmp00005.bmp");
      public static readonly string IDB_MODEM_SIGNAL_4_ERR = CWKLNG.NOWKT("bmp00017.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_4 = CWKLNG.NOWKT("bmp00012.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_4_ERR = CWKLNG.NOWKT("bmp00023.bmp");
      public static readonly string IDB_MODEM_SIGNAL_4_NACHT = CWKLNG.NOWKT("bmp00029.bmp");
      public static readonly string IDB_MODEM_SIGNAL_4_NACHT_ERR = CWKLNG.NOWKT("bmp00035.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_4_NACHT = CWKLNG.NOWKT("bmp00041.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_4_NACHT_ERR = CWKLNG.NOWKT("bmp00047.bmp");

      public static readonly string IDB_MODEM_SIGNAL_5 = CWKLNG.NOWKT("bmp00006.bmp");
      public static readonly string IDB_MODEM_SIGNAL_5_ERR = CWKLNG.NOWKT("bmp00018.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_5 = CWKLNG.NOWKT("bmp00013.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_5_ERR = CWKLNG.NOWKT("bmp00024.bmp");
      public static readonly string IDB_MODEM_SIGNAL_5_NACHT = CWKLNG.NOWKT("bmp00030.bmp");
      public static readonly string IDB_MODEM_SIGNAL_5_NACHT_ERR = CWKLNG.NOWKT("bmp00036.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_5_NACHT = CWKLNG.NOWKT("bmp00042.bmp");
      public static readonly string IDB_MODEM_SIGNAL_NO_CON_5_NACHT_ERR = CWKLNG.NOWKT("bmp00048.bmp");
      public static readonly string IDI_RETOURE = CWKLNG.NOWKT("box_previous.png");


      public static readonly string IDI_SOUND = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("SoundImagePath.key") : CWKLNG.NOWKT("bell.ico");
      public static readonly string IDI_ADD2 = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("AddImagePath.key") : CWKLNG.NOWKT("hinzufugen.png");
      public static readonly string IDI_REMOVE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("RemoveImagePath.key") : CWKLNG.NOWKT("entfernen.png");
      public static readonly string IDI_RESTORE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("RestoreImagePath.key") : CWKLNG.NOWKT("wiederherstellen.png");

      /// <summary>
      /// These driver, dash-line and connection images exist only on XForms, where
      /// AddStatusBar_Xforms uses the driver and connection entries for its dash buttons. On other
      /// platforms they are empty strings.
      /// </summary>
      public static readonly string IDI_NO_DRIVER = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ImagePathNoDriver.key") : string.Empty;
      public static readonly string IDI_DRIVER = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ImagePathDriver.key") : string.Empty;
      public static readonly string IDI_DASH_LINE = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ImagePathDashLine.key") : string.Empty;
      public static readonly string IDI_CONNECTION = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ImagePathConnection.key") : string.Empty;
      public static readonly string IDI_CONNECTION_DOWNLOAD = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ImagePathConnectionDownload.key") : string.Empty;
      public static readonly string IDI_CONNECTION_UPLOAD = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ImagePathConnectionUpload.key") : string.Empty;
      public static readonly string IDI_CONNECTION_UPLOAD_DOWNLOAD = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ImagePathConnectionUploadDownload.key") : string.Empty;
      public static readonly string IDI_CONNECTION_DISCONNECTED = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ImagePathConnectionDisconnected.key") : string.Empty;
      public static readonly string IDI_CONNECTION_DISCONNECTED_UPLOAD = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("ImagePathConnectionDisconnectedUpload.key") : string.Empty;
    }
    
    /// <summary>
    /// Soll nach Veränderungen der Daten nachgefragt werden.
    /// Der Default ist hier true, falls es nicht für eine Dlg explizit abgeschaltet wird
    /// </summary>
    public static bool PasswordProtection = true;

    /// <summary>
    /// Für Entwicklungszwecke:
    /// Es steht das neue Context Menue (Export WKT oben rechts im Dialog) zur Verfügung, sobald diese Variable auf true gesetzt ist
    /// </summary>
    public static bool EnableLangContext = false;

    /// <summary>
    /// Set only by MkeLngContext when EnableLangContext is true, and read by the export menu
    /// handler as the base file name for the .csv and the screenshot.
    /// </summary>
    private string LangContext_Name;
    /// <summary>
    /// Context text written into the exported .csv; built by MkeLngContext together with
    /// LangContext_Name, so the two always describe the same page refresh.
    /// </summary>
    private string LangContext_Ctx;
    protected EventHandler NullEventHandler;
    /// <summary>
    /// Created only in AddStatusBar_Xforms, and used by the three XForms scheduler listeners to
    /// update the connection dash button.
    /// </summary>
    private ConnectionDashButtonController connectionButtonController;

    /// <summary>
    /// The arguments reach the base class in a different order: grafik adapter first, then dialog
    /// number. Setup runs in a fixed order: password check, back-key message, scanner, optional
    /// export item, then the tour-dependent menu items. The two early returns further down skip
    /// only the tour items, so everything before them runs for every page.
    /// </summary>
    public PrabordBasePage(int dialogNummer, IWkGrafik grafikAdapter, IWkBasicDialog parent, bool ScrollLayout)
      : base(grafikAdapter, dialogNummer, parent, ScrollLayout)
    {
      // dont's ask for data changed before closing the app, exept the admin password is set correctly!
      if ((WkSessionData.Instance.INI_Prausr != null)  &&
          (WkSessionData.Instance.INI_Prausr.GetString(CWKLNG.NOWKT("User"), CWKLNG.NOWKT("AdminPWD"), CWKLNG.NOWKT("4711")) == ""))
        { PasswordProtection = false; }

      // Registers a localized message that the base page uses when the back key is pressed.
      SetMessageOnBackPressed(LNG.DE(CWKLNG.WKT_(73278)));

      // Any failure while enabling the scanner is swallowed, so a device without scanner support
      // still opens the page. The scanner types come from GetScannerTypes, which adds NFC only
      // when NfcRequested reports it.
      try { MobileMain.GetOsAdapter().GetScannerHandler().EnableScanner(GetScannerTypes()); }
      catch { }
      // Barcodes then reach DefaultOnProcessBarcode, which writes them into whichever edit field
      // has focus.
      AddScanListener(DefaultOnProcessBarcode);
      // EnableLangContext is static, so the export item appears on every page built while it is
      // true and on none otherwise.
      if (EnableLangContext)
      {
        // Reuses the IDI_CANCEL image for the export item.
        AddMenueBarItem(PrabordIcons.IDI_CANCEL,
                        VISIBLE,
                        LNG.DE("Export WKT"),
                        new EventHandler((object s, EventArgs r) =>
                        {
                          // LangContext_Name stays empty until MkeLngContext has run in a
                          // ResumePageLayout call with EnableLangContext set; before that the
                          // click does nothing.
                          if (string.IsNullOrEmpty(LangContext_Name)) { return; }
                          // Example: for LangContext_Name "DLG007_12345" the text goes to
                          // "DLG007_12345.csv" in the app home folder, and the screenshot below is
                          // saved there as "DLG007_12345.png", the same png name that
                          // MkeLngContext put into the context string.
                          string expCtext = WkEnvironment.Instance.GetAppHomeFiles() + LangContext_Name + CWKLNG.NOWKT(".csv");
                          // Any failure while writing the file or taking the screenshot is
                          // swallowed without a message, so a failed export leaves no visible
                          // trace on the page.
                          try
                          {
                            // The using block closes the writer before the screenshot is taken, so
                            // the .csv is complete even if the screenshot call throws.
                            using (TextOutputStreamWriter outfile = new TextOutputStreamWriter(expCtext))
                            {
                              // A null context is written as an empty file instead of failing.
                              outfile.Write(LangContext_Ctx ?? "");
                              outfile.Flush();
                            }
                            MobileMain.GetOsAdapter().TakeAndSaveScreenshot(WkEnvironment.Instance.GetAppHomeFiles(),
                                                                            LangContext_Name + CWKLNG.NOWKT(".png"),
                                                                            10,
                                                                            false);
                          }
                          catch { }
                        }));
      }

      // Without an active tour the tour-dependent menu items below are skipped entirely; this
      // return happens after scanner and export setup, so those still apply.
      if (string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID)) { return; }
      // The mode below comes from INI_Ablauf, so a missing process INI also skips the tour menu
      // items.
      if (WkSessionData.Instance.INI_Ablauf == null) { return; }

      // Reads a value at a position inside the GasRueckerfassen entry of the transport section,
      // with "0" as default, and converts it to an int. Only the values 10 and 8 add a menu item
      // here; any other value, including the default, adds none.
      int modus = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"),
                                                                                    CWKLNG.NOWKT("GasRueckerfassen"), 2,
                                                                                    0,
                                                                                    CWKLNG.NOWKT("0")));

      // Mode 10 adds the VKST info item unless this page is dialog 365 or no tour position is
      // selected.
      if ((modus == 10) && (dialogNummer != 365) && (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID)))
      {
        // Positions that TourenUtils.IstLager reports as Lager never get the item.
        if (!TourenUtils.IstLager(CBcSetup.Instance.m_strTourPosID))
        {
          // The position types 6, 7 and 8 are also excluded; any other type gets the item.
          int positionTyp = TourenUtils.GetTourposPositionType(CBcSetup.Instance.m_strTourPosID);
          if ((positionTyp != 6) &&
              (positionTyp != 7) &&
              (positionTyp != 8))
          {
            // The item uses the IDI_CANCEL image and calls OnShowVkstInfo, which reads the tour
            // position from the session, not from this constructor.
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, CWKLNG.WKT_(78798), OnShowVkstInfo);
          }
        }
      }

      // Mode 8 adds the transport document item on every page except dialog 130; unlike mode 10 it
      // does not require a selected tour position.
      if ((modus == 8) && (dialogNummer != 130)) { AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, CWKLNG.WKT_(92004), OnTransportDokument); }
    }

    /// <summary>
    /// Same flow as DefaultOnProcessBarcode but writes scanResult.DecodedData instead of Barcode.
    /// Pages that want decoded data must register this handler themselves, since the constructor
    /// registers only the barcode variant.
    /// </summary>
    protected void DefaultOnProcessScanning(IWkScanResult scanResult)
    {
      // Results arriving while the page is in the background are dropped, so a scan only ever
      // fills a field of the visible page.
      if (scanResult == null) { return; }
      if (!IamForeground()) { return; }

      object obj = GetMyCurrentFocus();
      // A scan with focus on anything other than an IWkEditText, or with no focus, is ignored.
      if ((obj != null) && (obj is IWkEditText))
      {
        // The text update and the key dispatch are marshalled to the UI thread because scan
        // results can arrive from another thread.
        m_GrafikAdapter.RunOnUiThread(() =>
        {
          // Replaces the field text with the scan, then dispatches key event 0 on the field, so
          // listeners attached to that key event run after the new text is in place.
          m_GrafikAdapter.UpdateText(obj, scanResult.DecodedData);
          ((IWkEditText) obj).DispatchKeyEvent(0);
        });
      }
    }

    /// <summary>
    /// Registered by the constructor as the page's default scan listener. Null results and results
    /// while the page is not in front are dropped; otherwise the barcode replaces the text of the
    /// focused edit field.
    /// </summary>
    protected void DefaultOnProcessBarcode(IWkScanResult scanResult)
    {
      if (scanResult == null) { return; }
      if (!IamForeground()) { return; }

      object obj = GetMyCurrentFocus();
      if ((obj != null) && (obj is IWkEditText))
      {
        m_GrafikAdapter.RunOnUiThread(() =>
        {
          // The key dispatch follows the text update inside the same UI-thread action, so the
          // field already holds the barcode when the key event runs.
          m_GrafikAdapter.UpdateText(obj, scanResult.Barcode);
          ((IWkEditText) obj).DispatchKeyEvent(0);
        });
      }
    }

    /// <summary>
    /// Declared with new, so this runs only when Dispose is called through a PrabordBasePage-typed
    /// reference; a call through a base-class reference goes straight to the base Dispose.
    /// </summary>
    public new void Dispose()
    {
      // remove all event handlers
      SchedulerContainer.Instance.RemoveAllListeners(this);
      // Listener removal happens first, so scheduler callbacks tied to this instance are removed
      // before the base disposes the page.
      base.Dispose();
    }

    protected void OnShowVkstInfo(object sender, EventArgs args)
    {
      // The VKST info comes from the currently selected tour position, not from the sender.
      TourenUtils.GetVKSTInfo(CBcSetup.Instance.m_strTourPosID, out string strVKSTInfo1, out string strVKSTInfo2);
      // The third info text is passed as an empty string. The result handler only returns the
      // dialog to its parent with true, so the page does not react to the dialog's outcome.
      CVKSTInfo.ShowDialog(m_GrafikAdapter,
                           this,
                           strVKSTInfo1,
                           strVKSTInfo2,
                           "",
                           CBcSetup.Instance.m_strTourID,
                           CBcSetup.Instance.m_strTourPosID,
                           (IWkModalDlg s, WkModalDlgResult r) => { s.ReturnToParent(true); });
    }

    /// <summary>
    /// Uses the tour id from the session, so the document is produced for the currently active tour
    /// regardless of which button raised the event.
    /// </summary>
    protected void OnTransportDokument(object sender, EventArgs args) { CAusgabeTransportdokument.TransportDokument(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID); }


    /// <summary>
    /// Turns on the custom view and turns off the home-as-up, home, title and logo features,
    /// leaving an empty custom bar that the Create...ActionBar methods fill.
    /// </summary>
    public IWkActionBarStandard CreateBasicActionBar(string txt)
    {
      IWkActionBarStandard actionbar = m_GrafikAdapter.CreateActionbarStandard(txt);
      actionbar.ShowCustomEnabled(true);
      actionbar.HomeAsUpEnabled(false);
      actionbar.ShowHomeEnabled(false);
      actionbar.ShowTitleEnabled(false);
      actionbar.UseLogoEnabled(false);
      return actionbar;
    }


    /// <summary>
    /// Builds on CreateBasicActionBar and adds, in order, the optional back arrow, the app header
    /// image, the title and the text label. Elements placed with RightOFLastElement depend on this
    /// order.
    /// </summary>
    public IWkActionBarStandard CreateStdActionBar(string txt)
    {
      IWkActionBarStandard actionbar = CreateBasicActionBar(txt);

      // Wenn auf der Dlg auf Back gedrückt wird, soll nachgefragt werden
      if ((QuestionTextIfBackpressed != null) && (WkEnvironment.Instance.OS == JalreRio.WkEnvironment.OS_ANDROID))
      {
        // Only on Android and only when QuestionTextIfBackpressed is set, the bar's up action and
        // the back arrow both go through OnCancel, so the page can ask before leaving.
        actionbar.SetReturnToParentAction(() => { OnCancel(this, new EventArgs()); });
        actionbar.AddDrawable(PrabordIcons.IDI_NAVIGATE_BACK, actionbar.PlaceNotSpecified, (s, r) => { OnCancel(s, r); });
        // The app header sits right of the back arrow here, but takes the first position in the
        // else branch where no arrow exists.
        actionbar.AddDrawable(PrabordIcons.IDI_APP_HEADER, actionbar.RightOFLastElement, null);
      }
      else { actionbar.AddDrawable(PrabordIcons.IDI_APP_HEADER, actionbar.PlaceNotSpecified, null); }

      // The title is set with the dialog number, and the same text is added again as a visible
      // label right of the last element in the preferred text size.
      actionbar.SetTitle(DialogNummer, txt);
      actionbar.AddText(txt, actionbar.RightOFLastElement, WkEnvironment.Instance.PreferredTextSize, null);
      return actionbar;
    }

    /// <summary>
    /// Adds a 200-wide edit field after the standard bar; typing raises onTextChanged. The search
    /// icon at the right edge has an empty click handler, so all searching is driven by text
    /// changes.
    /// </summary>
    public IWkActionBarStandard CreateSearchActionBar(string txt,
                                                      string idi_search,
                                                      EventHandler onTextChanged)
    {
      IWkActionBarStandard actionbar = CreateStdActionBar(txt);
      actionbar.AddEditText(200, actionbar.RightOFLastElement, null, null, onTextChanged);
      actionbar.AddDrawable(idi_search, actionbar.AlignParentRight, (s, e) => { });
      return actionbar;
    }

    /// <summary>
    /// Standard bar plus an image at the right edge whose click runs onOk; the image name comes
    /// from the caller.
    /// </summary>
    public IWkActionBarStandard CreateOkActionBar(string txt,
                                                  string idi_ok,
                                                  EventHandler onOk)
    {
      IWkActionBarStandard actionbar = CreateStdActionBar(txt);
      actionbar.AddDrawable(idi_ok, actionbar.AlignParentRight, onOk);
      return actionbar;
    }

    /// <summary>
    /// Every page that keeps this override gets the standard bar with the dialog title as both
    /// title and label.
    /// </summary>
    public override void SetActionBar(string dlgTitel)
    {
      IWkActionBarStandard actionbar = CreateStdActionBar(dlgTitel);
      // Building the bar alone does not show it; SetActionBar applies it to the page.
      actionbar.SetActionBar();
    }


    /// <summary>
    /// Each read creates a new WkEventHandler wrapping m_NoOpEventHandler, so two reads never
    /// return the same instance.
    /// </summary>
    protected WkEventHandler NoOpEventHandler { get { return new WkEventHandler(new EventHandler(m_NoOpEventHandler)); } }

    public void m_NoOpEventHandler(object sender, EventArgs args) { }

    /// <summary>
    /// Like NoOpEventHandler, each read builds a fresh wrapper, here around m_ToDoEventHandler.
    /// </summary>
    protected WkEventHandler ToDoEventHandler { get { return new WkEventHandler(new EventHandler(m_ToDoEventHandler)); } }

    /// <summary>
    /// Shows a localized notice box with no result handler, so the page continues unchanged after
    /// it is closed.
    /// </summary>
    public void m_ToDoEventHandler(object sender, EventArgs args)
    {
      // button clicked
      ShowMessageBoxHinweis(CWKLNG.WKT_(21904), LNG.DE(CWKLNG.WKT_(46908)), LNG.DE(CWKLNG.WKT_(18025)), null);
    }

    /// <summary>
    /// Logs the concrete page type through a localized message before returning, then returns to
    /// the parent with false.
    /// </summary>
    protected void ReturnToParentOnClick(object sender, EventArgs e)
    {
      EventLog(LNG.DE(CWKLNG.WKT_(73280), GetType().ToString()));
      ReturnToParent(false);
    }

    /// <summary>
    /// Does nothing unless EnableLangContext is true. It is called at the start of every
    /// ResumePageLayout overload, so each layout refresh builds a new export name and context.
    /// </summary>
    private void MkeLngContext()
    {
      if (EnableLangContext)
      {
        // Name is "DLG", the dialog number padded to three digits, an underscore and the current
        // time in milliseconds divided by 100. Example: dialog 7 at 1234567 ms gives
        // "DLG007_12345".
        LangContext_Name = "DLG" + string.Format(CWKLNG.NOWKT("{0:000}"), m_DialogNummer) + "_" + (JalreRio.WkUtil.CurrentTimeMillis() / 100).ToString();
        // The context string gets the dialog tag without the time part and the png name that the
        // export handler later uses for its screenshot.
        LangContext_Ctx = CWKLNG.MakeContextStr("DLG" + string.Format(CWKLNG.NOWKT("{0:000}"), m_DialogNummer), LangContext_Name + ".png");
        CWKLNG.ClearWktIDs();
      }
    }

    /// <summary>
    /// All three overloads follow the same order: refresh the language context, create the scan
    /// floating button if needed, then let the base lay out the page.
    /// </summary>
    public override void ResumePageLayout()
    {
      MkeLngContext();
      // The floating scan button is created only when ScanKeyEvent starts with "2", and only once
      // per page because of the null check, so repeated resumes reuse the same button.
      if (CMDEPage.ScanKeyEvent.StartsWith(CWKLNG.NOWKT("2")) && (m_FloatingButton == null))
        { m_FloatingButton = new WkFloatingButtonScan(m_GrafikAdapter); }
      base.ResumePageLayout();
    }

    /// <summary>
    /// Same steps as the parameterless overload, with the layout rooted at the given element.
    /// </summary>
    public override void ResumePageLayout(IWkGrafikElement root)
    {
      MkeLngContext();
      if (CMDEPage.ScanKeyEvent.StartsWith(CWKLNG.NOWKT("2")) && (m_FloatingButton == null))
        { m_FloatingButton = new WkFloatingButtonScan(m_GrafikAdapter); }
      base.ResumePageLayout(root);
    }

    /// <summary>
    /// Same steps again, passing the full-screen flag on to the base.
    /// </summary>
    public override void ResumePageLayout(IWkGrafikElement root, bool bFullScreen = false)
    {
      MkeLngContext();
      if (CMDEPage.ScanKeyEvent.StartsWith(CWKLNG.NOWKT("2")) && (m_FloatingButton == null))
        { m_FloatingButton = new WkFloatingButtonScan(m_GrafikAdapter); }
      base.ResumePageLayout(root, bFullScreen);
    }

    public override void OnDestroy()
    {
      // Only logs, and only when the debug level is VERBOSE or higher.
      if (WkEnvironment.Instance.Logger.DebugLevel >= JalreRio.WkLogger.VERBOSE)
      {
        EventLog(LNG.DE(CWKLNG.WKT_(73281)));
      }
    }

    /// <summary>
    /// Closes the Barzahler log first, so it is closed even when the exit is delegated to another
    /// page.
    /// </summary>
    protected void ExitOnClick(object sender, EventArgs e)
    {
      TourenUtils.CloseBarzahlerLog();

      // handle in parent page if parent page exists
      if (WkSessionData.Instance.m_PrabordDlg != null) { WkSessionData.Instance.m_PrabordDlg.ExitOnClick(sender, e); }
      else { MobileMain.GetOsAdapter().FinishApp(0, 90); }
    }

    /// <summary>
    /// Starts the phone with an empty number.
    /// </summary>
    protected void StartPhone (object sender, EventArgs args) { MobileMain.GetOsAdapter().StartPhone(""); }


    /// <summary>
    /// Reads Signalton from the Optionen section of INI_Ablauf with default 1. Value 1, also used
    /// when the entry is missing, calls Beep(1, 0); value 2 calls Beep(1000, 1000); any other value
    /// plays nothing.
    /// </summary>
    protected static void StartSignalton()
    {
      // The setting is read again for the second comparison, so the two branches are checked
      // against separate reads of the same entry.
      if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"), CWKLNG.NOWKT("Signalton"), 1) == 1) { MobileMain.GetOsAdapter().GetSoundGenerator().Beep(1, 0); }
      else if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"), CWKLNG.NOWKT("Signalton"), 1) == 2) { MobileMain.GetOsAdapter().GetSoundGenerator().Beep(1000, 1000); }
    }


    /// <summary>
    /// Stops sound only for Signalton value 2, the mode that StartSignalton starts with Beep(1000,
    /// 1000); for other values nothing is stopped.
    /// </summary>
    protected static void StopSignalton() { if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"), CWKLNG.NOWKT("Signalton"), 1) == 2) { MobileMain.GetOsAdapter().GetSoundGenerator().StopSound(); } }

    /// <summary>
    /// Plays the failure sound at volume 100.
    /// </summary>
    protected static void GetSoundGenerator_SoundFail()
    {
      GetSoundGenerator_SoundFail(100);
    }

    /// <summary>
    /// The volume passes through unchanged to whichever sound call is chosen.
    /// </summary>
    protected static void GetSoundGenerator_SoundFail(int volume)
    {
      // Compares the configured Firma entry under Allgemein with one fixed name. On a match it
      // calls SoundVar with the volume and 57; otherwise it calls SoundFail with the volume.
      if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CYRIVIK"))
      {
        MobileMain.GetOsAdapter().GetSoundGenerator().SoundVar(volume, 57);
      }
      else { MobileMain.GetOsAdapter().GetSoundGenerator().SoundFail(volume); }
    }

    /// <summary>
    /// Looks up a translation of a master-data text by table id and number in the configured layout
    /// language, and returns it or falls back to the given text.
    /// </summary>
    public static string StammdatenUebersetzung(int iTabellenId,
                                                string strNummer,
                                                string strText)
    {
      // The language comes from INI_Layout each call, with CWKLNG.STANDARD when no language is
      // configured.
      string strSprache = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"),
                                                                      CWKLNG.NOWKT("Language"),
                                                                      CWKLNG.STANDARD);

      string strUebersetzung = PrabordDB.Instance.m_Nachrichtenverarbeitung.Translate(iTabellenId,
                                                                                      strSprache,
                                                                                      strNummer);
      // A null or empty translation returns strText, so the result is empty only when both the
      // translation and the given text are empty.
      if (string.IsNullOrEmpty(strUebersetzung)) { return strText; }
      return strUebersetzung;
    }

    /// <summary>
    /// Translates the text column of every row in place and returns how many rows were written, 0
    /// for a null or empty table or missing column names, and -1 on any exception.
    /// </summary>
    public static int StammdatenUebersetzung(int iTabellenId,
                                             string strNummerFeld,
                                             WkDataTable dt,
                                             string strTextFeld)
    {
      // A null or empty table returns 0 without touching anything.
      if ((dt == null) || (dt.Rows.Count == 0)) { return 0; }
      // Missing column names also return 0, the same value as an empty table, so callers cannot
      // tell the two cases apart.
      if (string.IsNullOrEmpty(strNummerFeld) || string.IsNullOrEmpty(strTextFeld)) { return 0; }

      string strNummer;
      string strTranslation;
      int iAnzahlUpdates = 0;

      // An exception on any row, for example a column name not present in the table, returns -1,
      // but rows handled before that row keep their new text.
      try
      {
        // Rows are updated in place, so the caller's table is changed directly and no copy is
        // returned.
        foreach (DataRow dr in dt.Rows)
        {
          // The number column is read as a string, which is the key passed to the single-text
          // overload.
          strNummer = WkUtil.ToString(dr[strNummerFeld]);
          strTranslation = StammdatenUebersetzung(iTabellenId,
                                                  strNummer,
                                                  WkUtil.ToString(dr[strTextFeld]));
          // Because the single-text overload falls back to the original text, a row counts even
          // when no translation exists, as long as its original text is non-empty. Example: texts
          // "A", "" and "B" with a translation only for "A" give 2, and the empty row stays as it
          // is.
          if (!string.IsNullOrEmpty(strTranslation))
          {
            dr[strTextFeld] = strTranslation;
            iAnzahlUpdates++;
          }
        }
      }
      catch { return -1; }
      return iAnzahlUpdates;
    }


    /// <summary>
    /// MonitorFormat under Display in INI_System selects the orientation, with default 1.
    /// </summary>
    protected override void SetDefaultOrientationMode()
    {
      int orientationModus = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Display"),
                                                                      CWKLNG.NOWKT("MonitorFormat"),
                                                                      1);
      // Value 0 keeps the base class default orientation; any other value, including the default
      // 1, is passed to SetOrientation as is.
      if (orientationModus == 0) { base.SetDefaultOrientationMode(); }
      else { SetOrientation(orientationModus); }
    }


    /// <summary>
    /// Returns true when the device reports NFC as enabled or available, and false when the adapter
    /// cannot be obtained, is null or throws while being queried.
    /// </summary>
    private bool NfcRequested()
    {
      IWkNfcAdapter nfc = null;
      // Getting the adapter may throw on platforms without NFC support; that case counts as no
      // NFC.
      try { nfc = MobileMain.GetOsAdapter().GetNfcInstance(); }
      catch { return false; }
      if (nfc == null) { return false; }
      // Either property being true is enough, so a device with NFC available but switched off
      // still requests NFC scanning.
      try { return nfc.IsEnabled || nfc.IsAvailable; }
      catch { return false; }
    }


    /// <summary>
    /// Builds a bit mask: INTERNAL and FOTO are always set, and NFC is OR-ed in only when
    /// NfcRequested returns true. The constructor passes the result to EnableScanner.
    /// </summary>
    public override WkScannerTypes GetScannerTypes()
    {
      int v = WkScannerTypes.INTERNAL;
      v |= WkScannerTypes.FOTO;
      if (NfcRequested()) { v |= WkScannerTypes.NFC; }
      return new WkScannerTypes(v);
    }

    /// <summary>
    /// Blocking form of a modal dialog (its DoModal): waits until the dialog hands its result to
    /// the handler given to DoModalNotBlocking. Not to be called on the UI thread.
    /// </summary>
    public WkModalDlgResult ShowDialog()
    {
      // The result is captured by the handler's closure and set before the event is signalled, so
      // it is in place once Wait returns.
      WkModalDlgResult result = null;
      using (System.Threading.ManualResetEventSlim done = new System.Threading.ManualResetEventSlim(false))
      {
        ((IWkModalDlg)this).DoModalNotBlocking((s, r) => { result = r; done.Set(); });
        // Wait has no timeout, so this call returns only after the dialog's handler has run.
        done.Wait();
      }
      return result;
    }

    /// <summary>
    /// Creates the list adapter through the grafik adapter, then applies padding from the layout
    /// INI.
    /// </summary>
    public IWkListAdapter<DataRow> CreateDataRowListPadding(WkArray<DataRow> data,
                                                            EventHandler onclickItem,
                                                            string[] primaryKeyColumnName,
                                                            int[] ColumnsWidth,
                                                            int alignment = 0)
    {
      IWkListAdapter<DataRow> retVal = m_GrafikAdapter.CreateDataRowAdapter(data,
                                                                            onclickItem,
                                                                            primaryKeyColumnName,
                                                                            ColumnsWidth,
                                                                            alignment);
      // The Liste-Padding entry under Display is a comma-separated list in the order left, top,
      // right, bottom, with default "2,15,2,15".
      string[] padding = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Display"),
                                                                     CWKLNG.NOWKT("Liste-Padding"),
                                                                     CWKLNG.NOWKT("2,15,2,15")).Split(',');
      // Fewer than four parts leaves the adapter's own padding; parts beyond the fourth are
      // ignored.
      if (padding.Length > 3)
      {
        int left = WkUtil.ToInt(padding[0].Trim());
        int top = WkUtil.ToInt(padding[1].Trim());
        int right = WkUtil.ToInt(padding[2].Trim());
        int bottom = WkUtil.ToInt(padding[3].Trim());
        retVal.SetPadding(left, top, right, bottom);
      }
      return retVal;
    }


    /// <summary>
    /// Places the status bar under RootElement; the other overload decides between the XForms and
    /// legacy layouts.
    /// </summary>
    public void AddStatusBar(string strAnzeigeLinks, bool isAnzeigeLinksItalic = false) { AddStatusBar(RootElement, strAnzeigeLinks, isAnzeigeLinksItalic); }

    /// <summary>
    /// Shows the current driver in the status bar: the looked-up name, or the raw driver id when no
    /// name is found, or a placeholder text when no driver is set.
    /// </summary>
    public void AddStatusBarFahrer()
    {
      string fahrername = null;
      // Without a driver id in the session, fahrername stays null and the placeholder path is
      // taken below.
      if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
      {
        // The name lookup gets IsXForm, so the format can differ between platforms.
        fahrername = TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, WkEnvironment.Instance.IsXForm);
        if (string.IsNullOrEmpty(fahrername)) { fahrername = CBcSetup.Instance.m_strFahrer; }
      }
      string anzeige = "";
      bool isItalic = false;
      // On XForms the placeholder text is set italic; on other platforms it is wrapped in square
      // brackets and not italic.
      if (WkEnvironment.Instance.IsXForm)
      {
        if (string.IsNullOrEmpty(fahrername))
        {
          isItalic = true;
          anzeige = CWKLNG.WKT_(3940);
        }
        else { anzeige = fahrername; }
      }
      else
      {
        anzeige = string.IsNullOrEmpty(fahrername) ? (CWKLNG.NOWKT("[") + CWKLNG.WKT_(3940) + CWKLNG.NOWKT("]")) : fahrername;
      }
      AddStatusBar(RootElement, anzeige, isItalic);
      // Only the legacy layout gets a separating line below the status bar.
      if (!WkEnvironment.Instance.IsXForm) { AddLine(AutoID, BelowPreviousElement, NullWkEventHandler); }
    }

    /// <summary>
    /// Chooses the layout by IsXForm. The italic flag reaches only the XForms layout; the legacy
    /// layout ignores it.
    /// </summary>
    public void AddStatusBar(IWkGrafikElement locateBelowThisElement, string strAnzeigeLinks, bool isFahrerItalic)
    {
      if (WkEnvironment.Instance.IsXForm) { AddStatusBar_Xforms(locateBelowThisElement, strAnzeigeLinks, isFahrerItalic); }
      else { AddStatusBar_Legacy(locateBelowThisElement, strAnzeigeLinks); }
    }

    /// <summary>
    /// Centres the driver dash button and the connection dash button within the middle 70% of the
    /// screen width, then wires the connection button to ConnectionDashButtonController and
    /// registers three scheduler listeners. The element below which the bar is placed is passed in
    /// but the buttons are placed relative to the previous element.
    /// </summary>
    public void AddStatusBar_Xforms(IWkGrafikElement locateBelowThisElement, string strAnzeigeLinks, bool isFahrerItalic)
    {
      // For a third-party driver no driver button is created, and the connection button takes the
      // driver button's place and size.
      bool noDriver = AppModus.IstFremdfahrer();

      // Example: with a width of 1000 the middle area is 700 wide and each side strip 150. With a
      // driver, the driver centre is 175 into the area; without one it is 350, the middle of the
      // area.
      int screenWidth = SizeWidth(1d).width;
      double areaLimit = 0.7;
      double areaWidth = screenWidth * areaLimit;
      double sideWidth = screenWidth * (1d - areaLimit) / 2d;

      double driverCenter = noDriver ? (areaWidth / 2d) : (areaWidth / 4d);
      float density = WkEnvironment.Instance.Density;
      int iconTargetWidth = WkEnvironment.Instance.PreferredDashButtonSize;
      WkElementProperties iconSize = SizePx(iconTargetWidth, iconTargetWidth);
      // Example: with icon width 100 and density 2, the driver margin is (150 + 175 - 50) / 2 =
      // 137.5, truncated to 137 when stored. Without a driver it is (150 + 350 - 50) / 2 = 225.
      double driverMargin = (sideWidth + driverCenter - (iconSize.width / 2)) / density;

      // Top and bottom margins are the vertical button margin plus twice the global padding, the
      // same for both buttons.
      int topBottomMargin = m_GrafikAdapter.WkResources.ButtonMarginV + (m_GrafikAdapter.WkResources.GlobalPadding * 2);

      iconSize.Margin = new Offset((int) driverMargin, topBottomMargin, 0, topBottomMargin);

      // A null label becomes empty so the dash button always gets text.
      if (strAnzeigeLinks == null) { strAnzeigeLinks = string.Empty; }
      IWkGrafikElement fahrer = null;
      if (!noDriver)
      {
        string fontStyleDriver = isFahrerItalic ? CWKLNG.NOWKT("Italic") : CWKLNG.NOWKT("None");
        iconSize.SetFontStyle(fontStyleDriver);
        // The font style is set on iconSize before the button is added, which is why this
        // properties object cannot be shared with a button that needs different styling.
        fahrer = AddDashButton(CWKLNG.NOWKT("IDC_FAHRER_DASH"), BelowPreviousElement, iconSize, m_GrafikAdapter.GetImage(PrabordIcons.IDI_DRIVER), strAnzeigeLinks, NullWkEventHandler);
      }

      WkElementProperties connectionSize = SizePx(iconTargetWidth, iconTargetWidth);
      // Measured from the right edge of the driver button: with the example numbers, (350 - 50 -
      // 50) / 2 = 125, putting the connection button's centre at twice the driver centre, 350 into
      // the area.
      double connectionMargin = ((driverCenter * 2d) - (connectionSize.width / 2) - (iconSize.width / 2)) / density;
      connectionSize.Margin = new Offset((int) connectionMargin, topBottomMargin, 0, topBottomMargin);
      // The connection button is always created. Without a driver it sits below the previous
      // element using iconSize and its centred margin; with a driver it is placed right of the
      // driver button. A click opens the status page.
      AddDashButton(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG"),
                    noDriver ? BelowPreviousElement : LocateRightOfPreviousElement,
                    noDriver ? iconSize : connectionSize,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_CONNECTION),
                    null,
                    new WkEventHandler((s, r) => { PrabordStatusDlg.ShowPage(m_GrafikAdapter, this); }));

      // The driver button is brought in front so it stays visible if the two buttons overlap.
      if (fahrer != null) { fahrer.BringtoFront(); }

      // The controller is created after the button with that id exists and before the listeners
      // are added, so every listener callback finds connectionButtonController already set.
      connectionButtonController = new ConnectionDashButtonController(m_GrafikAdapter, CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG"));
      // These listeners stay registered until something removes them; the Dispose method asks
      // SchedulerContainer to remove this instance's listeners.
      WkScheduler<WkNachrichtenEingang>.Instance.AddListener(StatusBarIncomingXformsListener);
      WkScheduler<WkNachrichtenAusgang>.Instance.AddListener(StatusBarOutgoingXformsListener);
      WkScheduler<WkVerbindungsStatus>.Instance.AddListener(StatusBarConnectionStatusXformsListener);
    }
    
    /// <summary>
    /// Updates the IDC_SB_ANZ_NA_VERARB label with the incoming message count wrapped in CWKLNG.BRB
    /// and BRE. Nothing happens once the page instance is invalid.
    /// </summary>
    void StatusBarNachrichtenEingangListener (WkNachrichtenEingang anzahl)
    {
      if (InstanceIsInvalid) { return; }
      IWkGrafikElement statusElement = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_SB_ANZ_NA_VERARB"));
      // The label exists only in the legacy layout with Anzeigemodus 0, so in other modes the
      // lookup returns null and the update is skipped.
      if (statusElement != null)
      {
        m_GrafikAdapter.UpdateText(statusElement,
                                   CWKLNG.BRB + anzahl?.ToString() + CWKLNG.BRE);
      }
    }
    
    /// <summary>
    /// Builds a text label, connection icons and, in Anzeigemodus 0, message counters, then
    /// registers the legacy listeners that keep them up to date.
    /// </summary>
    public void AddStatusBar_Legacy(IWkGrafikElement locateBelowThisElement, string strAnzeigeLinks)
    {
      // Anzeigemodus under Display in INI_System: any non-zero value selects large icons aligned
      // right without counters, and 0, the default, selects normal icons with outgoing and
      // incoming counters.
      int modus = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Display"), CWKLNG.NOWKT("Anzeigemodus"), 0);
      if (strAnzeigeLinks == null) { strAnzeigeLinks = string.Empty; }
      LayoutRuleList belowThis = PlaceNotSpecified;
      // Without a reference element the label gets no placement rule.
      if (locateBelowThisElement != null) { belowThis = Place_at(Locate.Below, locateBelowThisElement); }
      AddLabel(CWKLNG.NOWKT("IDC_SB_LABEL"), belowThis, Size_WrapContent, strAnzeigeLinks, NullWkEventHandler);
      WkElementProperties iconConnectionSize;
      LayoutRuleList layoutConnection = PlaceNotSpecified;
      // Non-zero mode: connection icons align to the right edge of MAINLAYOUT, and also below the
      // reference element when one is given.
      if (modus != 0)
      {
        iconConnectionSize = IconSizeLarge;
        if (locateBelowThisElement != null)
        {
          layoutConnection = (Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")) +
                              Place_at(Locate.Below, locateBelowThisElement));
        }
        else { layoutConnection = (Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT"))); }
      }
      else
      {
        // Mode 0 reserves the right edge for the outgoing counter label and puts the connection
        // icons left of it.
        iconConnectionSize = DefaultIconSize;
        long anzahlNachrichtenAusgang = 0;
        // Counts the rows of the Nachrichtenausgang table once with a COUNT(*) query; the using
        // block closes the cursor even if reading fails. If no row comes back the count stays 0.
        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
          dbCursor.Open(PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Nachrichtenausgang"));
          if (dbCursor.MoveFirst()) { anzahlNachrichtenAusgang = dbCursor.GetInt(CWKLNG.NOWKT("ANZ")); }
        }

        // The outgoing count is shown in parentheses at the right edge on the same row as the
        // label; StatusBarNachrichtenAusgangListener later replaces this text using BRB and BRE.
        AddLabel(CWKLNG.NOWKT("IDC_SB_OFFEN"),
                 LocateSameAsPreviousElement + Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                 Size_WrapContent,
                 CWKLNG.NOWKT("(") + anzahlNachrichtenAusgang.ToString() + CWKLNG.NOWKT(")"),
                 NullWkEventHandler);
        // The connection icons sit below the reference element when one is given, and left of the
        // outgoing counter in both cases.
        if (locateBelowThisElement != null)
        {
          layoutConnection = (Place_at(Locate.Below, locateBelowThisElement) + Place_at(Locate.LeftOf, CWKLNG.NOWKT("IDC_SB_OFFEN")));
        }
        else
        {
          layoutConnection = (Place_at(Locate.LeftOf, CWKLNG.NOWKT("IDC_SB_OFFEN")));
        }
      }

      // The current status is read once here to set the initial visibility of the three icons;
      // later changes come through StatusBarVerbindusgstatusListener.
      int status = WkVerbindungsStatus.GetCurrentStatus();

      // All three connection icons share the same placement and size, and their visibility rules
      // below show at most one of them at a time. Each opens the status page when clicked.
      IWkGrafikElement imageConnection = AddDrawable(CWKLNG.NOWKT("IDC_SB_GPRS_VERBINDUNG"),
                                                     layoutConnection,
                                                     iconConnectionSize,
                                                     PrabordIcons.IDI_GPRS_VERBINDUNG,
                                                     new WkEventHandler((s, r) => { PrabordStatusDlg.ShowPage(m_GrafikAdapter, this); }));
      // The connection icon is visible for the Connected, NetworkConnecting and Uploading states.
      imageConnection.Visible(status == WkVerbindungsStatus.EInstanzState.Connected ||
                              status == WkVerbindungsStatus.EInstanzState.NetworkConnecting ||
                              status == WkVerbindungsStatus.EInstanzState.Uploading);

      // The error icon is visible for any state above NetworkBusy.
      AddDrawable(CWKLNG.NOWKT("IDC_SB_GPRS_KEINE_VERBINDUNG_ERR"), layoutConnection, iconConnectionSize, PrabordIcons.IDI_GPRS_KEINE_VERBINDUNG_ERR, new WkEventHandler((s, r) => { PrabordStatusDlg.ShowPage(m_GrafikAdapter, this); })).Visible(status > WkVerbindungsStatus.EInstanzState.NetworkBusy);
      // The no-connection icon covers the remaining states: NetworkBusy and below, excluding the
      // three connected states. Example: a state above NetworkBusy shows only the error icon, and
      // Connected shows only the connection icon.
      AddDrawable(CWKLNG.NOWKT("IDC_SB_GPRS_KEINE_VERBINDUNG"), layoutConnection, iconConnectionSize, PrabordIcons.IDI_GPRS_KEINE_VERBINDUNG, new WkEventHandler((s, r) => { PrabordStatusDlg.ShowPage(m_GrafikAdapter, this); })).Visible(status <= WkVerbindungsStatus.EInstanzState.NetworkBusy && status != WkVerbindungsStatus.EInstanzState.Connected && status != WkVerbindungsStatus.EInstanzState.NetworkConnecting && status != WkVerbindungsStatus.EInstanzState.Uploading);
      // The incoming counter is added only in mode 0, right-aligned below the outgoing counter
      // row.
      if (modus == 0)
      {
        AddLabel(CWKLNG.NOWKT("IDC_SB_ANZ_NA_VERARB"),
                 Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")) + BelowPreviousElement,
                 Size_WrapContent,
                 CWKLNG.BRB + WkNachrichtenEingang.GetAnzahl().ToString() + CWKLNG.BRE,
                 NullWkEventHandler);
      }
      // All three legacy listeners are registered in both modes; the two counter listeners skip
      // their updates when their label does not exist.
      WkScheduler<WkNachrichtenEingang>.Instance.AddListener(StatusBarNachrichtenEingangListener);
      WkScheduler<WkNachrichtenAusgang>.Instance.AddListener(StatusBarNachrichtenAusgangListener);
      WkScheduler<WkVerbindungsStatus>.Instance.AddListener(StatusBarVerbindusgstatusListener);
    }

    /// <summary>
    /// Passes the outgoing count carried by the event to the connection controller, unless the page
    /// instance is invalid.
    /// </summary>
    private void StatusBarOutgoingXformsListener(WkNachrichtenAusgang anzahl)
    {
      if (InstanceIsInvalid) { return; }
      connectionButtonController.ProcessOutgoingMessages_Xforms(anzahl.Anzahl);
    }

    /// <summary>
    /// The event argument is not used; the controller gets the current count from
    /// WkNachrichtenEingang.GetAnzahl instead.
    /// </summary>
    private void StatusBarIncomingXformsListener(WkNachrichtenEingang anzahl)
    {
      if (InstanceIsInvalid) { return; }
      connectionButtonController.ProcessIncomingMessages_Xforms(WkNachrichtenEingang.GetAnzahl());
    }

    /// <summary>
    /// Forwards the new status to the controller first, then to the overridable hook. An exception
    /// thrown by a derived hook is swallowed so it cannot break the status update.
    /// </summary>
    void StatusBarConnectionStatusXformsListener(WkVerbindungsStatus status)
    {
      if (InstanceIsInvalid) { return; }
      connectionButtonController.ProcessStatus(status);
      try { VerbindungsStatusListener(status); }
      catch { }
    }

    /// <summary>
    /// Empty hook that subclasses can override to react to connection changes. It is called from
    /// both status bar layouts after their own icon updates, and any exception it throws is caught
    /// by the caller.
    /// </summary>
    public virtual void VerbindungsStatusListener(WkVerbindungsStatus status)
    {
    }

    /// <summary>
    /// Replaces the IDC_SB_OFFEN text with the outgoing count wrapped in BRB and BRE; the label
    /// exists only in legacy mode 0, so in other modes the null check skips the update.
    /// </summary>
    void StatusBarNachrichtenAusgangListener(WkNachrichtenAusgang anzahl)
    {
      if (InstanceIsInvalid) { return; }
      IWkGrafikElement statusElement = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_SB_OFFEN"));
      if (statusElement != null)
      {
        m_GrafikAdapter.UpdateText(statusElement,
                                   CWKLNG.BRB + anzahl?.ToString() + CWKLNG.BRE);
      }
    }


    /// <summary>
    /// Toggles the three legacy connection icons for error or ok states, then calls the
    /// VerbindungsStatusListener hook.
    /// </summary>
    protected void StatusBarVerbindusgstatusListener(WkVerbindungsStatus status)
    {
      // A null status or an invalid page ends the call before the hook runs as well.
      if ((status == null) || InstanceIsInvalid) { return; }

      // GetElement on a missing icon id throws inside this try and is swallowed, so the hook below
      // still runs.
      try
      {
        // An error state shows only the error icon. A state that is neither error nor ok leaves
        // all three icons as they were.
        if (status.VerbindungErr())
        {
          GetElement(CWKLNG.NOWKT("IDC_SB_GPRS_VERBINDUNG")).Visible(false);
          GetElement(CWKLNG.NOWKT("IDC_SB_GPRS_KEINE_VERBINDUNG_ERR")).Visible(true);
          GetElement(CWKLNG.NOWKT("IDC_SB_GPRS_KEINE_VERBINDUNG")).Visible(false);
        }
        else if (status.VerbindungOk())
        {
          // An ok state shows only the connection icon and hides both no-connection variants.
          GetElement(CWKLNG.NOWKT("IDC_SB_GPRS_VERBINDUNG")).Visible(true);
          GetElement(CWKLNG.NOWKT("IDC_SB_GPRS_KEINE_VERBINDUNG_ERR")).Visible(false);
          GetElement(CWKLNG.NOWKT("IDC_SB_GPRS_KEINE_VERBINDUNG")).Visible(false);
        }
      }
      catch { }

      // Wenn eine abgeleitete Instanz die ueberschreibt, wird statt abzuleiten ueberschrieben
      // Wird keine abgeleitete Routine aufgerufen, dann ist der catch einfach nicht schädlich
      try { VerbindungsStatusListener(status); }
      catch { }
    }
  }
}
