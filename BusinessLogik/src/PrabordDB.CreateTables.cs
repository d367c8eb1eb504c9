/*
 * Creates or extends the local database schema through one CDbCursorSql cursor. For each table it
 * runs a CREATE TABLE IF NOT EXISTS statement with the full current column list, then creates its
 * indexes, then calls AddColIfNotExists for columns that a table built from an older definition
 * may lack. When bInsert is true it also seeds lookup rows in Aktion, Lademittel, Nachrichtenscore
 * and VEStatus, a Posteingang message, and one new Setup row that carries over values read from an
 * existing Setup table. Every step runs in source order on the shared cursor, which is closed once
 * after the last table.
 */
namespace BusinessLogik
{
  using System;
  using WkDbInterface;
  using System.Runtime;
  using WkBase;
  using JalreRio;


  /// <summary>
  /// Definition der Haupttabellen
  /// </summary>
  public partial class PrabordDB
  {

    /// <summary>
    /// bInsert only decides whether seed rows are written; the table, index and column steps run on
    /// every call. Every CREATE TABLE and CREATE INDEX statement carries IF NOT EXISTS, so a call
    /// on a database that already has these tables only adds what is missing. The INSERT blocks run
    /// whenever bInsert is true and do not first look for rows already present; how a duplicate key
    /// is reported is left to SQLExecute.
    /// </summary>
    public void TabellenErstellen(bool bInsert)
      {
      // sSql is reassigned for each table, so each block must set it before passing it on. The
      // Setup INSERT is the only statement built from two pieces joined with +=.
      String sSql;
      // This cursor is created here and carries every statement, including the SELECT on Setup. It
      // is closed only at the very end, so any new statement must be placed before that Close
      // call.
      CDbCursorSql Sql = new CDbCursorSql();


      // Transportmittelpool erstellen
      sSql = "CREATE TABLE IF NOT EXISTS TransportmittelPool ( "

           + "TMPOOL_NR INTEGER PRIMARY KEY, "
           + "TMPOOL_BEZEICHNUNG VARCHAR(40) ) ";

      // CreatePrabordTable receives the shared cursor and the statement text. Most tables in this
      // method are created this way; TourRessourcen and Fahrzeug pass their CREATE statement to
      // SQLExecute instead.
      CreatePrabordTable(Sql, sSql);
      // Each index is created right after its table, so the table is present when the index
      // statement runs. Under standard SQL semantics, IF NOT EXISTS turns a repeated call into a
      // no-op instead of an error.
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TMPOOL_NR ON TransportmittelPool (TMPOOL_NR)");


      // TmPoolTmKonto erstellen

      sSql = "CREATE TABLE IF NOT EXISTS TmPoolTmKonto ( "

            + "TMPOOL_NR INTEGER, "
            + "TMKONTO INTEGER, "
            + "TMKONTO_EXTERN VARCHAR(20) ) ";

      // TmPoolTmKonto declares no primary key, so several rows can share one TMPOOL_NR, and
      // nothing in the definition stops a pool/account pair from being stored twice.
      CreatePrabordTable(Sql, sSql);

      // The PK_ prefix is used for every index name in this method. This index is a plain CREATE
      // INDEX, not UNIQUE, so it does not restrict TMPOOL_NR to one row.
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TMPOOLTMKONTO_NR ON TmPoolTmKonto (TMPOOL_NR)");


      // Telefonbuch erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Telefonbuch  ( "

           + "TB_ID INTEGER PRIMARY KEY, "
           + "TB_NAME VARCHAR(40), "
           + "TB_NUMMER VARCHAR(20) ) ";

      // Telefonbuch only stores name and number pairs under TB_ID. It has no AddColIfNotExists
      // calls because its definition has no columns added later.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TB_ID ON Telefonbuch (TB_ID)");

      // Fahrer erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Fahrer  ( "

           + "FA_NR VARCHAR(20) PRIMARY KEY, "
           + "FA_NAME VARCHAR(40), "
           + "FA_VORNAME VARCHAR(40), "
           + "FA_LETZTER_FIT_FOR_DUTY_TEST DATETIME, "
           + "FA_EIGEN_FREMD VARCHAR(10), "
           + "FA_ANMELDE_NAME VARCHAR(20), "
           + "FA_PASSWORT VARCHAR(80), "
           + "FA_SPRACHE VARCHAR(5), "
           + "FA_FIT_FOR_DUTY_VORGABE_DAUER INTEGER, "
           + "FA_FIT_FOR_DUTY_VORGABE_DAUER_UNTERGRENZE INTEGER, "
           + "FA_LETZTE_CHECKLISTE_TOUR_START DATETIME, "
           + "FA_LETZTE_TOUR_FIT_FOR_DUTY_TEST VARCHAR(20) ) ";
      // Fahrer rows are keyed by the text FA_NR. A Fahrer table that already exists keeps its old
      // layout, because CREATE TABLE IF NOT EXISTS leaves an existing table untouched. The columns
      // from FA_ANMELDE_NAME onward can therefore reach it only through the AddColIfNotExists
      // calls below.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_FA_NR ON Fahrer (FA_NR)");

      // Each AddColIfNotExists call passes the table, the column, the SQL type and a default
      // literal. Quoted '' is an empty SQL string literal, and a bare number is a numeric default.
      // The column names here repeat the tail of the Fahrer CREATE list in the same order.
      Sql.AddColIfNotExists("Fahrer", "FA_ANMELDE_NAME", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Fahrer", "FA_PASSWORT", "VARCHAR(80)", "''");
      Sql.AddColIfNotExists("Fahrer", "FA_SPRACHE", "VARCHAR(5)", "''");
      // The two fit-for-duty duration columns get different numeric defaults: 60 for
      // FA_FIT_FOR_DUTY_VORGABE_DAUER and 1 for FA_FIT_FOR_DUTY_VORGABE_DAUER_UNTERGRENZE.
      Sql.AddColIfNotExists("Fahrer", "FA_FIT_FOR_DUTY_VORGABE_DAUER", "INTEGER", "60");
      Sql.AddColIfNotExists("Fahrer", "FA_FIT_FOR_DUTY_VORGABE_DAUER_UNTERGRENZE", "INTEGER", "1");
      Sql.AddColIfNotExists("Fahrer", "FA_LETZTE_CHECKLISTE_TOUR_START", "DATETIME", "");
      Sql.AddColIfNotExists("Fahrer", "FA_LETZTE_TOUR_FIT_FOR_DUTY_TEST", "VARCHAR(20)", "''");


      //Berechtigungen erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Berechtigungen  ( "

            + "BES_FA_NR VARCHAR(20) NOT NULL, "
            + "BES_ID INTEGER NOT NULL, "
            + "BES_STATUS INTEGER, "
            + "BES_BEZEICHNUNG VARCHAR(40) ) ";

      // Berechtigungen has no primary key, but both BES_FA_NR and BES_ID are NOT NULL, so every
      // row needs a driver number and an id. Rows are indexed by each of these columns separately,
      // not by the pair, so the schema does not stop the same pair from appearing twice.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_BES_FA_NR ON Berechtigungen (BES_FA_NR ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_BES_ID ON Berechtigungen (BES_ID ASC)");

      // Taetigkeiten erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Aktion ( "

           + "AKTION_ID INTEGER PRIMARY KEY, "
           + "AKTION_BEZ VARCHAR(40), "
           + "AKTION_KENNZ_FAHRT VARCHAR(1), "
           + "AKTION_KM_STAND VARCHAR(1), "
           + "AKTION_KENNZ_KOMMENTAR VARCHAR(1), "
           + "AKTION_KENNZ_SONDERZEITEN VARCHAR(1), "
           + "AKTION_CHECK_ID  INTEGER ) ";

      // The Aktion CREATE list already includes AKTION_CHECK_ID, so a fresh table has it at once.
      // Only older Aktion tables depend on the AddColIfNotExists call after the seed block.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_AKTION_ID ON Aktion (AKTION_ID ASC)");

      // Seeds three actions with explicit ids 0, 1 and 5 instead of letting the database assign
      // keys. Each row fills the four one-character flag columns with digit text. For example, id
      // 0 gets AKTION_KENNZ_FAHRT '2' and AKTION_KM_STAND '1', and id 5 gets AKTION_KENNZ_FAHRT
      // '1' and AKTION_KM_STAND '0'.
      if (bInsert == true)
        {
        // The $ prefix has no placeholders in it, so the statement text goes to SQLExecute exactly
        // as written.
        Sql.SQLExecute($"INSERT INTO Aktion (AKTION_ID,AKTION_BEZ,AKTION_KENNZ_FAHRT,AKTION_KM_STAND, AKTION_KENNZ_KOMMENTAR, AKTION_KENNZ_SONDERZEITEN) "
          + "VALUES (0, 'Pause', '2', '1', '0', '0')");
        Sql.SQLExecute($"INSERT INTO Aktion (AKTION_ID,AKTION_BEZ,AKTION_KENNZ_FAHRT,AKTION_KM_STAND, AKTION_KENNZ_KOMMENTAR, AKTION_KENNZ_SONDERZEITEN) "
          + "VALUES (1, 'Laden / Entladen', '0', '1', '0', '0')");
        Sql.SQLExecute($"INSERT INTO Aktion (AKTION_ID,AKTION_BEZ,AKTION_KENNZ_FAHRT,AKTION_KM_STAND, AKTION_KENNZ_KOMMENTAR, AKTION_KENNZ_SONDERZEITEN) "
          + "VALUES (5, 'Fahren', '1', '0', '0', '0')");
        }

      // The seed INSERTs name only six columns and leave out AKTION_CHECK_ID. Because of that,
      // they work on an old Aktion table that lacks the column, even though it is added only after
      // them.
      Sql.AddColIfNotExists("Aktion", "AKTION_CHECK_ID", "INTEGER", "0");

      // Setup erstellen

      // Alte Werte einlesen
      String sXE_NR = "";
      // These strings begin empty and are replaced only when an existing Setup row is read below.
      // Whatever they hold is written into the new Setup row's SETUP_XE_NR, SETUP_XF_NR and the
      // two sequence-number columns.
      String sXF_NR = "";
      String sSEQ_NR_POR = "";
      String sSEQ_NR_ESP = "";
      // dtHilf keeps its freshly constructed COleDateTime value unless the Setup row is read.
      // Either way, ToSqlDateTime later formats it into SETUP_LETZTE_XE_XF_SEQ_START_NR.
      JalreRio.COleDateTime dtHilf = new COleDateTime();

      // The old values are read only when seeding, and only if Setup already exists, because a
      // SELECT on a missing table is an error in SQL. On a first install both conditions leave the
      // defaults above in place. This check comes before the Setup CREATE, so ExistsTable reports
      // whether Setup existed before this call.
      if (bInsert == true && Sql.ExistsTable("Setup") == true)
        {
        // SETUP_LETZTE_XE_XF_SEQ_START_NR is read further down, so it is in this SELECT list.
        Sql.Open("SELECT SETUP_XE_NR, SETUP_XF_NR, SETUP_SEQ_NR_POR, SETUP_SEQ_NR_ESP, SETUP_LETZTE_XE_XF_SEQ_START_NR FROM Setup");

        // When MoveFirst returns false, the table has no row and every default stays. Only the
        // first row is read, even if Setup holds several.
        if (Sql.MoveFirst() == true)
          {
          // GetValue returns the column as text, so the XE and XF numbers are carried over as
          // strings and later written back as quoted literals.
          sXE_NR = Sql.GetValue("SETUP_XE_NR");
          sXF_NR = Sql.GetValue("SETUP_XF_NR");

          // TrimEnd removes trailing whitespace only, so a value read back as "4711   " becomes
          // "4711", while leading characters are kept as they are.
          sXE_NR = sXE_NR.TrimEnd();
          sXF_NR = sXF_NR.TrimEnd();

          // The two sequence numbers go through the same read-then-trim steps as the XE and XF
          // numbers.
          sSEQ_NR_POR = Sql.GetValue("SETUP_SEQ_NR_POR");
          sSEQ_NR_ESP = Sql.GetValue("SETUP_SEQ_NR_ESP");

          sSEQ_NR_POR = sSEQ_NR_POR.TrimEnd();
          sSEQ_NR_ESP = sSEQ_NR_ESP.TrimEnd();

          // The timestamp is read with GetDateTime, not GetValue, so it stays a COleDateTime until
          // ToSqlDateTime turns it into text for the INSERT.
          dtHilf = Sql.GetDateTime("SETUP_LETZTE_XE_XF_SEQ_START_NR");
          }
        }

      // SETUP_ID is the table's only key, and the seed INSERT below does not name it, so its value
      // is left to the database. The other columns hold one set of current tour, vehicle, driver
      // and counter values.
      sSql = "CREATE TABLE IF NOT EXISTS Setup ( "

            + "SETUP_ID INTEGER PRIMARY KEY, "
            + "SETUP_TOUR_ID VARCHAR(20), "
            + "SETUP_TOUR_POS_ID VARCHAR(70), "
            + "SETUP_LAST_DONE_TOUR_POS_ID VARCHAR(70), "
            + "SETUP_FAHRZEUG VARCHAR(20), "
            + "SETUP_HAENGER VARCHAR(20), "
            + "SETUP_RICHTUNG_FAZ VARCHAR(40), "
            + "SETUP_GESCWINDIGKEIT SMALLINT, "
            + "SETUP_LATITUDE FLOAT, "
            + "SETUP_LONGITUDE FLOAT, "
            + "SETUP_FAHRER_NR VARCHAR(20), "
            + "SETUP_BEIFAHRER_NR VARCHAR(20), "
            + "SETUP_AKTION INTEGER, "
            + "SETUP_LAUFENDE_KM FLOAT, "
            + "SETUP_TOUR_KZ_EINGABE_KM SMALLINT, "
            + "SETUP_TOUR_KZ_REIHENFOLGE SMALLINT, "
            + "SETUP_XE_NR VARCHAR(20), "
            + "SETUP_XF_NR VARCHAR(20), "
            + "SETUP_WAB_FAHRZEUG  VARCHAR(20),  "
            + "SETUP_WAB_HAENGER VARCHAR(20),  "
            + "SETUP_FAHRZEUG_NRFREMD VARCHAR(20), "
            + "SETUP_HAENGER_NRFREMD VARCHAR(20), "
            + "SETUP_ROLLE INTEGER, "
            + "SETUP_LAST_DONE_ROLLE INTEGER, "
            + "SETUP_KM_MANUELL FLOAT, "
            + "SETUP_SEQ_NR_POR VARCHAR(20), "
            + "SETUP_SEQ_NR_ESP VARCHAR(20), "
            + "SETUP_LAST_FAHRER_NR VARCHAR(20), "
            + "SETUP_LAST_DONE_TOUR_ID VARCHAR(20), "
            + "SETUP_LETZTE_XE_XF_SEQ_START_NR DATETIME, "
            + "SETUP_LAST_FAZ_NR VARCHAR(20), "
            + "SETUP_START_OPTION VARCHAR(10), "
            + "SETUP_VERSION VARCHAR(70), "
            + "SETUP_PLOMBE_FAHRZEUG VARCHAR(20), "
            + "SETUP_PLOMBE_HAENGER VARCHAR(20), "
            + "SETUP_PLOMBE_WAB_FAHRZEUG  VARCHAR(20),  "
            + "SETUP_PLOMBE_WAB_HAENGER VARCHAR(20)  "
            + " ) ";

      // Because of IF NOT EXISTS, an existing Setup table keeps its rows and columns through this
      // step. The AddColIfNotExists list below brings its columns up to the definition above.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_SETUP_ID ON Setup (SETUP_ID)");

      // Setup's later columns are added in one run. Text columns get '' as their default, and the
      // role and manual-km columns get numeric defaults.
      Sql.AddColIfNotExists("Setup", "SETUP_WAB_FAHRZEUG", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_WAB_HAENGER", "VARCHAR(20)", "''");
      // SETUP_ROLLE, SETUP_KM_MANUELL and SETUP_LAST_DONE_ROLLE default to -1. For SETUP_ROLLE and
      // SETUP_KM_MANUELL this matches the -1 that the seed INSERT writes.
      Sql.AddColIfNotExists("Setup", "SETUP_ROLLE", "INTEGER", "-1");
      Sql.AddColIfNotExists("Setup", "SETUP_KM_MANUELL", "FLOAT", "-1");
      Sql.AddColIfNotExists("Setup", "SETUP_SEQ_NR_POR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_SEQ_NR_ESP", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_LAST_FAHRER_NR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_LAST_DONE_TOUR_ID", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_LAST_DONE_ROLLE", "INTEGER", "-1");
      Sql.AddColIfNotExists("Setup", "SETUP_LETZTE_XE_XF_SEQ_START_NR", "DATETIME", "");
      Sql.AddColIfNotExists("Setup", "SETUP_LAST_FAZ_NR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_START_OPTION", "VARCHAR(10)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_VERSION", "VARCHAR(70)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_PLOMBE_FAHRZEUG", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_PLOMBE_HAENGER", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_PLOMBE_WAB_FAHRZEUG", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_PLOMBE_WAB_HAENGER", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_FAHRZEUG_NRFREMD", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Setup", "SETUP_HAENGER_NRFREMD", "VARCHAR(20)", "''");

      // Each seeding call inserts one Setup row. The statement names 26 columns and fills them in
      // two parts: a fixed literal part here and a formatted tail carrying the carried-over
      // values.
      if (bInsert == true)
        {
        // The literal VALUES part fills the first 15 named columns in order. It writes five empty
        // strings for tour, positions, vehicle and trailer, '12' for SETUP_RICHTUNG_FAZ and 80 for
        // SETUP_GESCWINDIGKEIT. Then come 0 and 0 for latitude and longitude, two empty driver
        // numbers, 0 for SETUP_AKTION, and finally 1, 0, 1 for SETUP_TOUR_KZ_REIHENFOLGE,
        // SETUP_LAUFENDE_KM and SETUP_TOUR_KZ_EINGABE_KM. Its trailing comma joins onto the
        // formatted tail.
        sSql = "INSERT INTO Setup( "
              + "SETUP_TOUR_ID, "
              + "SETUP_TOUR_POS_ID, "
              + "SETUP_LAST_DONE_TOUR_POS_ID, "
              + "SETUP_FAHRZEUG, "
              + "SETUP_HAENGER, "
              + "SETUP_RICHTUNG_FAZ, "
              + "SETUP_GESCWINDIGKEIT, "
              + "SETUP_LATITUDE, "
              + "SETUP_LONGITUDE, "
              + "SETUP_FAHRER_NR, "
              + "SETUP_BEIFAHRER_NR, "
              + "SETUP_AKTION, "
              + "SETUP_TOUR_KZ_REIHENFOLGE, "
              + "SETUP_LAUFENDE_KM, "
              + "SETUP_TOUR_KZ_EINGABE_KM, "
              + "SETUP_XE_NR, "
              + "SETUP_XF_NR, "
              + "SETUP_WAB_FAHRZEUG, "
              + "SETUP_WAB_HAENGER, "
              + "SETUP_FAHRZEUG_NRFREMD, "
              + "SETUP_HAENGER_NRFREMD, "
              + "SETUP_ROLLE, "
              + "SETUP_KM_MANUELL, "
              + "SETUP_SEQ_NR_POR, "
              + "SETUP_SEQ_NR_ESP, "
              + "SETUP_LETZTE_XE_XF_SEQ_START_NR) "

              + "VALUES( "
              + "'', '', '', '', '', '12', 80, "
              + "0, 0, '', '', 0, 1, 0, 1,";

        // The tail supplies the other 11 values. In order these are the XE and XF numbers, four
        // empty strings for the WAB and NRFREMD columns, -1 for SETUP_ROLLE and SETUP_KM_MANUELL,
        // the two sequence numbers, and the timestamp text, followed by the closing parenthesis.
        // Doubling single quotes keeps each value inside its SQL literal; an XE number O'1, for
        // example, is written as 'O''1'.
        string Values = String.Format("'{0}', '{1}', '', '', '', '', -1, -1, '{2}', '{3}', '{4}')",
                                      sXE_NR.Replace("'", "''"), sXF_NR.Replace("'", "''"),
                                      sSEQ_NR_POR.Replace("'", "''"), sSEQ_NR_ESP.Replace("'", "''"), dtHilf.ToSqlDateTime());

        // The 26 column names pair with the values by position: 15 literal values plus 11
        // formatted ones. Adding, removing or reordering a column means changing the name list and
        // one of the two value parts together.
        sSql += Values;

        Sql.SQLExecute(sSql);
        }


      // Tourkopf erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Tourkopf ( "

           + "TOUR_ID VARCHAR(20) PRIMARY KEY, "
           + "TOUR_BEZEICHNUNG VARCHAR(20), "
           + "TOUR_BEMERKUNG VARCHAR(70), "
           + "TOUR_KZ_REIHENFOLGE SMALLINT, "
           + "TOUR_KZ_EINGABE_KM_STAND SMALLINT, "
           + "TOUR_KM_STAND_START INTEGER, "
           + "TOUR_KM_STAND_ENDE INTEGER, "
           + "TOUR_TOURBEGIN_PLAN DATETIME, "
           + "TOUR_TOURBEGIN DATETIME, "
           + "TOUR_TOURENDE DATETIME, "
           + "TOUR_STATUS INTEGER NOT NULL, "
           + "TOUR_AKTIV INTEGER, "
           + "TOUR_TANKFUELLSTAND_EINHEIT VARCHAR(5), "
           + "TOUR_FAHRER_NR VARCHAR(20), "
           + "TOUR_BEIFAHRER_NR VARCHAR(20), "
           + "TOUR_NEXT_TOURPOS_LFNR INTEGER, "
           + "TOUR_LAST_DONE_TOURPOS_LFNR INTEGER, "
           + "TOUR_FAZ_LADEGEWICHT INTEGER, "
           + "TOUR_FAZ_NUMMER VARCHAR(20), "
           + "TOUR_FAZ_KENNZEICHEN VARCHAR(30), "
           + "TOUR_TOURENDE_PLAN DATETIME, "
           + "TOUR_NAME1 VARCHAR(40), "
           + "TOUR_NAME2 VARCHAR(40), "
           + "TOUR_STRASSE	VARCHAR(40), "
           + "TOUR_LAND VARCHAR(3), "
           + "TOUR_PLZ VARCHAR(10), "
           + "TOUR_ORT VARCHAR(40), "
           + "TOUR_TELEFON VARCHAR(20), "
           + "TOUR_MOBILTELEFON VARCHAR(20), "
           + "TOUR_FAZ_LEERGEWICHT INTEGER, "
           + "TOUR_FAZ_GESAMTGEWICHT INTEGER, "
           + "TOUR_TRAILER_NUMMER VARCHAR(20), "
           + "TOUR_TRAILER_KENNZEICHEN VARCHAR(30), "
           + "TOUR_TRAILER_LADEGEWICHT INTEGER, "
           + "TOUR_TRAILER_LEERGEWICHT INTEGER, "
           + "TOUR_TRAILER_GESAMTGEWICHT INTEGER, "
           + "TOUR_SENDER VARCHAR(1), "
           + "TOUR_TYP INTEGER, "
           + "TOUR_SPEDITEUR_INFO   VARCHAR(40),  "
           + "TOUR_SPEDITEUR_GEBIET VARCHAR(10),  "
           + "TOUR_SOLL_KM INTEGER, "
           + "TOUR_KM_TOURSTART FLOAT,"
           + "TOUR_KM_TOURENDE FLOAT,"
           + "TOUR_MAUT_TOURENDE FLOAT,"
           + "TOUR_FAZ_LETZTER_FUELLSTAND INTEGER,"
           + "TOUR_KENNZ_ANGEFORDERT VARCHAR(1),"
           + "TOUR_SOLL_PAUSE_BELADUNG INTEGER,"
           + "TOUR_SOLL_PAUSE_ANFAHRT INTEGER,"
           + "TOUR_SPEDITEUR_NAME  VARCHAR(40),"
           + "TOUR_ID_INTERN  VARCHAR(20),"
           + "TOUR_QUELLE_NR_LETZTE_TOUR  VARCHAR(20), "
           + "TOUR_FAZ_NUMMER_ORG VARCHAR(20), "
           + "TOUR_TRAILER_NUMMER_ORG VARCHAR(20) "
           + ") ";
      // Tourkopf rows are keyed by the text TOUR_ID. The last seven columns of this CREATE list
      // are exactly the ones the AddColIfNotExists calls below add to an older Tourkopf table.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TOUR_ID ON Tourkopf (TOUR_ID ASC)");
      // TOUR_STATUS is NOT NULL and has its own index next to the one on TOUR_ID, so any statement
      // that inserts a tour must supply a status value.
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TOUR_STATUS ON Tourkopf (TOUR_STATUS ASC)");
      Sql.AddColIfNotExists("Tourkopf", "TOUR_SOLL_PAUSE_BELADUNG", "INTEGER", "0");
      Sql.AddColIfNotExists("Tourkopf", "TOUR_SOLL_PAUSE_ANFAHRT", "INTEGER", "0");
      Sql.AddColIfNotExists("Tourkopf", "TOUR_SPEDITEUR_NAME", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Tourkopf", "TOUR_ID_INTERN", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Tourkopf", "TOUR_QUELLE_NR_LETZTE_TOUR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Tourkopf", "TOUR_FAZ_NUMMER_ORG", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Tourkopf", "TOUR_TRAILER_NUMMER_ORG", "VARCHAR(20)", "''");

      // Tour Ressourcen erstellen
      sSql = "CREATE TABLE IF NOT EXISTS TourRessourcen  ( "

           + "TOUR_RESSOURCE_ID INTEGER PRIMARY KEY, "
           + "TOUR_RESSOURCE_TOUR_ID         VARCHAR (20),  "
           + "TOUR_RESSOURCE_NR              VARCHAR (20),  "
           + "TOUR_RESSOURCE_TYP             INTEGER, "
           + "TOUR_RESSOURCE_TOURPOSID_AUF   VARCHAR (30),  "
           + "TOUR_RESSOURCE_TOURPOSID_AB    VARCHAR (30),  "
           + "TOUR_RESSOURCE_ERFASSTER_WERT  VARCHAR (20),  "
           + "TOUR_RESSOURCE_PLOMBE_NR       VARCHAR (20),  "
           + "TOUR_RESSOURCE_KZ_TAUSCHEN     SMALLINT, "
           + "TOUR_RESSOURCE_STELLPLATZ      VARCHAR (20),  "
           + "TOUR_RESSOURCE_NR_IST          VARCHAR (20)  "
           + " ) ";

      // This CREATE statement and its index go straight to SQLExecute on the shared cursor rather
      // than through CreatePrabordTable and CreateIndex. Both statements still carry IF NOT
      // EXISTS.
      Sql.SQLExecute(sSql);

      Sql.SQLExecute("CREATE INDEX IF NOT EXISTS PK_TOUR_RESSOURCE_ID ON TourRessourcen (TOUR_RESSOURCE_ID ASC)");

      // Only the last three TourRessourcen columns are covered by AddColIfNotExists.
      // TOUR_RESSOURCE_KZ_TAUSCHEN defaults to 0 and the two text columns to ''.
      Sql.AddColIfNotExists("TourRessourcen", "TOUR_RESSOURCE_KZ_TAUSCHEN", "SMALLINT", "0");
      Sql.AddColIfNotExists("TourRessourcen", "TOUR_RESSOURCE_STELLPLATZ", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("TourRessourcen", "TOUR_RESSOURCE_NR_IST", "VARCHAR(20)", "''");
      // RESSOURCE_DATEN.CreateTable is called without the local cursor. It runs after
      // TourRessourcen is set up and before Tourstation is created.
      RESSOURCE_DATEN.CreateTable();

      // Tourstation erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Tourstation ( "

           + "TOURPOS_ID VARCHAR(70) PRIMARY KEY, "
           + "TOURPOS_TOURID VARCHAR(20) NOT NULL, "
           + "TOURPOS_LFNR INTEGER, "
           + "TOURPOS_KDNR VARCHAR(20), "
           + "TOURPOS_NAME1 VARCHAR(40), "
           + "TOURPOS_NAME2 VARCHAR(40), "
           + "TOURPOS_STRASSE	VARCHAR(40), "
           + "TOURPOS_LAND VARCHAR(3), "
           + "TOURPOS_PLZ VARCHAR(10), "
           + "TOURPOS_ORT VARCHAR(40), "
           + "TOURPOS_TELEFON VARCHAR(20), "
           + "TOURPOS_MOBILTELEFON VARCHAR(20), "
           + "TOURPOS_ANSPRECH1 VARCHAR(20), "
           + "TOURPOS_ANSPRECH2 VARCHAR(20), "
           + "TOURPOS_BEMERKUNG1 VARCHAR(40), "
           + "TOURPOS_BEMERKUNG2 VARCHAR(40), "
           + "TOURPOS_ANKUNFT_PLAN DATETIME, "
           + "TOURPOS_TERMIN_VON DATETIME, "
           + "TOURPOS_TERMIN_BIS DATETIME, "
           + "TOURPOS_TERMIN_VON2 DATETIME, "
           + "TOURPOS_TERMIN_BIS2 DATETIME, "
           + "TOURPOS_LADEBEMERKUNG VARCHAR(255), "
           + "TOURPOS_KZ_UNTERSCHRIFT_MUSS SMALLINT, "
           + "TOURPOS_LATITUDE_SOLL FLOAT, "
           + "TOURPOS_LONGITUDE_SOLL FLOAT, "
           + "TOURPOS_LATITUDE_IST FLOAT, "
           + "TOURPOS_LONGITUDE_IST FLOAT, "
           + "TOURPOS_STATUS INTEGER, "
           + "TOURPOS_ERLED_STATUS INTEGER, "
           + "TOURPOS_KZ_GELOESCHT SMALLINT, "
           + "TOURPOS_VERORT_QUALITAET VARCHAR(1), "
           + "TOURPOS_KZ_AVIS SMALLINT, "
           + "TOURPOS_FAHRTZEIT_ZUM_KUNDEN INTEGER, "
           + "TOURPOS_KZ_AU_NOT_SCAN SMALLINT, "
           + "TOURPOS_GEOZONE INTEGER, "
           + "TOURPOS_SOLL_STANDZEIT INTEGER, "
           + "TOURPOS_KD_KLASSIFIZIERUNG VARCHAR(2), "
           + "TOURPOS_KD_ART VARCHAR(2), "
           + "TOURPOS_TANK_ID VARCHAR(20), "
           + "TOURPOS_VKST_INFO1 VARCHAR(255), "
           + "TOURPOS_VKST_INFO2 VARCHAR(255), "
           + "TOURPOS_ABFAHRT_PLAN DATETIME, "
           + "TOURPOS_MANUELL   VARCHAR(1),   "
           + "TOURPOS_KD_GEBIET VARCHAR(40), "
           + "TOURPOS_RFID      VARCHAR(40), "
           + "TOURPOS_SOLL_PAUSE  INTEGER, "
           + "TOURPOS_FAHR_PAUSE_1  INTEGER, "
           + "TOURPOS_FAHR_PAUSE_2  INTEGER, "
           + "TOURPOS_BEHAELTER_DRUCK  INTEGER, "
           + "TOURPOS_ORTS_ZUSATZ  VARCHAR(40), "
           + "TOURPOS_STEUER_NUMMER  VARCHAR(20), "
           + "TOURPOS_UMSATZ_STEUER_ID  VARCHAR(20), "
           + "TOURPOS_STEUER_CODE_ABRECHNUNG  VARCHAR(20), "
           + "TOURPOS_STEUER_CODE_RECHNUNG  VARCHAR(20), "
           + "TOURPOS_BETRIEBS_CODE  VARCHAR(4), "
           + "TOURPOS_STAATS_CODE  VARCHAR(2), "
           + "TOURPOS_FEIERTAGS_BELIEFERUNG  INTEGER, "
           + "TOURPOS_VERL_GESPERRT INTEGER, "
           + "TOURPOS_POSITIONS_TYP  INTEGER,  "
           + "TOURPOS_CURRENCY VARCHAR(4),  "
           + "TOURPOS_ANKUNFT DATETIME,  "
           + "TOURPOS_UPDATE_ERWARTET SMALLINT, "
           + "TOURPOS_FOLLOW_ME_ID_ANFAHRT VARCHAR(50), "
           + "TOURPOS_FOLLOW_ME_ID_ABFAHRT VARCHAR(50) )";
      // Tourstation rows are keyed by a 70-character TOURPOS_ID and tied to a tour through the NOT
      // NULL TOURPOS_TOURID. The same 70-character width is used for the position id columns in
      // Setup, Versandeinheit, Auftragsposition and several movement tables.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TOURPOS_ID ON Tourstation (TOURPOS_ID ASC)");
      // The index on TOURPOS_TOURID serves lookups of all stations that belong to one tour,
      // alongside the index on the station's own id.
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TOURPOS_TOURID ON Tourstation (TOURPOS_TOURID ASC)");
      // The AddColIfNotExists calls follow the CREATE order from TOURPOS_MANUELL to
      // TOURPOS_FOLLOW_ME_ID_ABFAHRT. Text columns default to '', and integer and flag columns to
      // 0.
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_MANUELL", "VARCHAR(1)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_KD_GEBIET", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_RFID", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_SOLL_PAUSE", "INTEGER", "0");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_FAHR_PAUSE_1", "INTEGER", "0");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_FAHR_PAUSE_2", "INTEGER", "0");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_BEHAELTER_DRUCK", "INTEGER", "0");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_ORTS_ZUSATZ", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_STEUER_NUMMER", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_UMSATZ_STEUER_ID", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_STEUER_CODE_ABRECHNUNG", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_STEUER_CODE_RECHNUNG", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_BETRIEBS_CODE", "VARCHAR(4)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_STAATS_CODE", "VARCHAR(2)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_FEIERTAGS_BELIEFERUNG", "INTEGER", "0");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_VERL_GESPERRT", "INTEGER", "0");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_POSITIONS_TYP", "INTEGER", "0");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_CURRENCY", "VARCHAR(4)", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_ANKUNFT", "DATETIME", "''");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_UPDATE_ERWARTET", "SMALLINT", "0");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_FOLLOW_ME_ID_ANFAHRT", "VARCHAR(50)", "");
      Sql.AddColIfNotExists("Tourstation", "TOURPOS_FOLLOW_ME_ID_ABFAHRT", "VARCHAR(50)", "");

      // TourPositionAnhang erstellen
      sSql = "CREATE TABLE IF NOT EXISTS TourPositionAnhang  ( "

           + "TOURPOS_ANHANG_ID INTEGER PRIMARY KEY, "
           + "TOURPOS_ANHANG_TOURPOS_ID VARCHAR(30), "
           + "TOURPOS_ANHANG_DATEINAME VARCHAR(129)) ";

      // An attachment row refers to its station through TOURPOS_ANHANG_TOURPOS_ID and stores a
      // file name. The only index is on the attachment's own id.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TOURPOS_ANHANG_ID ON TourPositionAnhang (TOURPOS_ANHANG_ID ASC)");

      //  Tabelle StdAttachments
      sSql = "CREATE TABLE IF NOT EXISTS Stdattachments  ( "
            + "STD_ID INTEGER PRIMARY KEY, "
            + "STD_TABELLEN_ID INTEGER, "
            + "STD_NUMMER VARCHAR(31), "
            + "STD_DATEI_NAME VARCHAR(129), "
            + "STD_ACTION_TIMESTAMP DATETIME, "
            + "STD_DATEI_TIMESTAMP DATETIME, "
            + "STD_DATEI_STATUS INTEGER) ";
      // Stdattachments identifies a file by the pair STD_TABELLEN_ID and STD_NUMMER, the same
      // pairing that Sprachen uses with SPR_TABELLEN_ID and SPR_NUMMER. STD_DATEI_STATUS and the
      // two timestamps sit next to the file name.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_STD_ID ON Stdattachments (STD_ID ASC)");

      // TourPositionAnhangDatei erstellen
      sSql = "CREATE TABLE IF NOT EXISTS TourPositionAnhangDatei  ( "
            + "TOURPOS_ANHANG_DATEI_ID INTEGER PRIMARY KEY, "
            + "TOURPOS_ANHANG_DATEI_NAME VARCHAR(129), "
            + "TOURPOS_ANHANG_DATEI_TIMESTAMP DATETIME, "
            + "TOURPOS_ANHANG_DATEI_STATUS INTEGER) ";

      // TourPositionAnhangDatei holds a file name, timestamp and status per id. Its definition has
      // no column pointing to a station or attachment.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TOURPOS_ANHANG_DATEI_ID ON TourPositionAnhangDatei (TOURPOS_ANHANG_DATEI_ID ASC)");

      // TourPositionBeschraenkung erstellen
      sSql = "CREATE TABLE IF NOT EXISTS TourPositionBeschraenkung  ( "

           + "TOURPOS_BES_ID INTEGER PRIMARY KEY, "
           + "TOURPOS_BES_TOURPOS_ID VARCHAR(70), "
           + "TOURPOS_BES_BESCHRAENKUNG_NR INTEGER) ";

      // TourPositionBeschraenkung links a station id to a restriction number. Each pair is a
      // separate row with its own integer key, so one station can carry several restrictions.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TOURPOS_BES_ID ON TourPositionBeschraenkung (TOURPOS_BES_ID ASC)");

      // Beschraenkungen erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Beschraenkungen ( "

           + "BES_ID INTEGER PRIMARY KEY, "
           + "BES_BEZEICHNUNG VARCHAR(40) ) ";

      // Beschraenkungen holds the id and name pairs that TOURPOS_BES_BESCHRAENKUNG_NR refers to by
      // number.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_BES_ID ON Beschraenkungen (BES_ID ASC)");

      // Sortimente erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Sortimente  ( "

           + "SORT_ID INTEGER PRIMARY KEY, "
           + "SORT_BEZEICHNUNG VARCHAR(40) ) ";

      // Sortimente holds id and name pairs. Versandeinheit points to them through VE_SORTIMENT_ID.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_SORT_ID ON Sortimente (SORT_ID ASC)");

      // Versandeinheit erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Versandeinheit ( "

           + "VE_ID VARCHAR(50) PRIMARY KEY, "
           + "VE_ID_TOURPOS_LADEN VARCHAR(70) NOT NULL, "
           + "VE_ID_TOURPOS_ENTLADEN VARCHAR(70) NOT NULL, "
           + "VE_ZEICHEN_NR VARCHAR(40), "
           + "VE_PACK_ANZ INTEGER, "
           + "VE_PACK_ART VARCHAR(40), "
           + "VE_WAREN_BEZEICHNUNG VARCHAR(70), "
           + "VE_BARCODE VARCHAR(70), "
           + "VE_GEWICHT FLOAT, "
           + "VE_VOLUMEN FLOAT, "
           + "VE_LADEMETER FLOAT, "
           + "VE_LADEN_STATUS INTEGER, "
           + "VE_LADEN_BEMERKUNG VARCHAR(70), "
           + "VE_LADEN_ZEIT DATETIME, "
           + "VE_ENTLADEN_STATUS INTEGER, "
           + "VE_ENTLADEN_BEMERKUNG VARCHAR(70), "
           + "VE_ENTLADEN_ZEIT DATETIME, "
           + "VE_STATUS_KOMMENTAR VARCHAR(199), "
           + "VE_LSNR VARCHAR(30), "
           + "VE_ORGAUNR VARCHAR(30), "
           + "VE_HINWEIS_LADEN VARCHAR(200), "
           + "VE_HINWEIS_ENTLADEN VARCHAR(200), "
           + "VE_INKASSO FLOAT, "
           + "VE_INKASSO_ERHALTEN FLOAT, "
           + "VE_STATUS_VORGELADEN INTEGER, "
           + "VE_RUECKERFASSUNG_EINHEIT VARCHAR(5), "
           + "VE_PRODUKT VARCHAR(40), "
           + "VE_TANK_KAPAZITAET INTEGER, "
           + "VE_KZ_GELOESCHT SMALLINT, "
           + "VE_TANK_FEIERTAG_BELIEFERUNG INTEGER, "
           + "VE_TANK_NOT_BELIEFERUNG INTEGER, "
           + "VE_TANK_FUELLSTAND_EINHEIT VARCHAR(10), "
           + "VE_TANK_FKT_MESSUHR_FUELLSTAND FLOAT, "
           + "VE_TANK_FKT_MENGE_FUELLSTAND FLOAT, "
           + "VE_TANK_PROZENT_UEBERTANKUNG FLOAT, "
           + "VE_STELLPLATZ VARCHAR(10), "
           + "VE_KENNZEICHEN1 INTEGER, "
           + "VE_KENNZEICHEN2 INTEGER, "
           + "VE_KENNZEICHEN3 INTEGER, "
           + "VE_MAIL1                  VARCHAR(255), "
           + "VE_MAIL2                  VARCHAR(255), "
           + "VE_MAIL3                  VARCHAR(255), "
           + "VE_MAIL4                  VARCHAR(255), "
           + "VE_MAIL5                  VARCHAR(255), "
           + "VE_ZUORDNUNG_ART          INTEGER,      "
           + "VE_ARTIKEL_NR             VARCHAR(20),  "
           + "VE_ARTIKEL_NAME_1         VARCHAR(40),  "
           + "VE_ARTIKEL_NAME_2         VARCHAR(40),  "
           + "VE_ARTIKEL_NAME_3         VARCHAR(40),  "
           + "VE_ARTIKEL_NAME_4         VARCHAR(40),  "
           + "VE_GGVS_NR                VARCHAR(10),  "
           + "VE_GGVS_BEZEICHNUNG_1     VARCHAR(40),  "
           + "VE_GGVS_BEZEICHNUNG_2     VARCHAR(40),  "
           + "VE_KZ_CHARGENPFLICHT      VARCHAR(1),   "
           + "VE_BESTELL_NR             VARCHAR(40),  "
           + "VE_FKT_KG_2_CBM           FLOAT,        "
           + "VE_FKT_KG_2_LTR           FLOAT,        "
           + "VE_SORTIMENT_ID           INTEGER,      "
           + "VE_RKD_NAME               VARCHAR(40),  "
           + "VE_RKD_NAME2              VARCHAR(40),  "
           + "VE_RKD_STRASSE	         VARCHAR(40),  "
           + "VE_RKD_LAND               VARCHAR(3),   "
           + "VE_RKD_PLZ                VARCHAR(10),  "
           + "VE_RKD_ORT                VARCHAR(40),  "
           + "VE_RESTLAUFZEIT           INTEGER,      "
           + "VE_ARTIKEL_NAME_5         VARCHAR(40),  "
           + "VE_TM_1                   FLOAT,        "
           + "VE_TM_2                   FLOAT,        "
           + "VE_TM_3                   FLOAT,        "
           + "VE_BARCODE_GESTELL        VARCHAR(30),  "
           + "VE_EMPFAENGER_KDNR        VARCHAR(20),  "
           + "VE_EMPFAENGER_NAME        VARCHAR(40),  "
           + "VE_EMPFAENGER_NAME2       VARCHAR(40),  "
           + "VE_EMPFAENGER_STRASSE	   VARCHAR(40),   "
           + "VE_EMPFAENGER_LAND        VARCHAR(3),   "
           + "VE_EMPFAENGER_PLZ         VARCHAR(10),  "
           + "VE_EMPFAENGER_ORT         VARCHAR(40),  "
           + "VE_TOR                    VARCHAR(10),  "
           + "VE_MW_HG                  INTEGER,      "
           + "VE_LADEZONEBEZ            VARCHAR(20),  "
           + "VE_TM_4                   FLOAT,        "
           + "VE_TM_5                   FLOAT,        "
           + "VE_TM_6                   FLOAT,        "
           + "VE_TM_7                   FLOAT,        "
           + "VE_TM_8                   FLOAT,        "
           + "VE_TM_9                   FLOAT,        "
           + "VE_TM_10                  FLOAT,        "
           + "RECEIVER_CUS_NR           VARCHAR(20),  "
           + "CONSIGNOR_CUS_NAME        VARCHAR(40),  "
           + "CONSIGNOR_CUS_NAME2       VARCHAR(40),  "
           + "CONSIGNOR_CUS_STREET      VARCHAR(40),  "
           + "CONSIGNOR_CUS_COUNTRY     VARCHAR(5),   "
           + "CONSIGNOR_CUS_ZIP         VARCHAR(10),  "
           + "CONSIGNOR_CUS_CITY        VARCHAR(40),  "
           + "ROW_NR                    VARCHAR(10),  "
           + "VE_FOTO_MODUS             VARCHAR(1),   "
           + "VE_GEBINDE_WERT           INTEGER,      "
           + "VE_GEBINDE_ANZ            INTEGER,      "
           + "VE_GEBINDE_EINHEIT        VARCHAR(10),  "
           + "VE_PREIS                  FLOAT,        "
           + "VE_UST                    FLOAT,        "
           + "VE_ANBRUCH                INTEGER,      "
           + "VE_BARZAHLER              VARCHAR(1),   "
           + "VE_LEERGUT_VERKAUF        VARCHAR(20),  "
           + "VE_LEERGUT_BASIS          VARCHAR(20),  "
           + "VE_BESTPFLICHTIG          INTEGER,      "
           + "VE_SPERRKZ                INTEGER,      "
           + "VE_LIEFERMENGE_FIX        INTEGER,      "
           + "VE_BARCODE_NVE_SSCC       VARCHAR(20),  "
           + "VE_BARCODE_PRODUKTION     VARCHAR(40),  "
           + "VE_TOUR_RESSOURCE_TYP     INTEGER,      "
           + "VE_TOUR_RESSOURCE_NR      VARCHAR(20),  "
           + "VE_LATITUDE               FLOAT,        "
           + "VE_LONGITUDE              FLOAT,        "
           + "VE_KENNZ_BARCODE_AUFNAHME SMALLINT,     "
           + "VE_KENNZ_TRACKING         SMALLINT,     "
           + "VE_KENNZ_INTERN           SMALLINT,     "
           + "VE_ZERTIFIKAT             VARCHAR(30) ) ";

      // A Versandeinheit row is keyed by the 50-character VE_ID and must name both its loading and
      // unloading station, since both are NOT NULL. Loading and unloading each have their own
      // status, remark and time columns.
      CreatePrabordTable(Sql, sSql);

      // Besides the key, the table is indexed by both station columns and by the two barcode
      // columns VE_BARCODE_GESTELL and VE_BARCODE.
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VE_ID ON Versandeinheit (VE_ID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VE_ID_TOURPOS_LADEN ON Versandeinheit (VE_ID_TOURPOS_LADEN ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VE_ID_TOURPOS_ENTLADEN ON Versandeinheit (VE_ID_TOURPOS_ENTLADEN ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VE_BARCODE_GESTELL ON Versandeinheit (VE_BARCODE_GESTELL ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VE_BARCODE ON Versandeinheit (VE_BARCODE ASC)");
      // Every column from VE_EMPFAENGER_KDNR to the end of the CREATE list appears in these
      // AddColIfNotExists calls. VE_STATUS_KOMMENTAR, which sits earlier in the list, is included
      // too.
      Sql.AddColIfNotExists("Versandeinheit", "VE_EMPFAENGER_KDNR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_EMPFAENGER_NAME", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_EMPFAENGER_NAME2", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_EMPFAENGER_STRASSE", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_EMPFAENGER_LAND", "VARCHAR(3)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_EMPFAENGER_PLZ", "VARCHAR(10)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_EMPFAENGER_ORT", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_TOR", "VARCHAR(10)", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_MW_HG", "INTEGER", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_LADEZONEBEZ", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_TM_4", "FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_TM_5", "FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_TM_6", "FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_TM_7", "FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_TM_8", " FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_TM_9", "FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_TM_10", "FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_STATUS_KOMMENTAR", "VARCHAR(199)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "RECEIVER_CUS_NR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "CONSIGNOR_CUS_NAME", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "CONSIGNOR_CUS_NAME2", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "CONSIGNOR_CUS_STREET", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "CONSIGNOR_CUS_COUNTRY", "VARCHAR(5)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "CONSIGNOR_CUS_ZIP", "VARCHAR(10)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "CONSIGNOR_CUS_CITY", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "ROW_NR", "VARCHAR(10)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_FOTO_MODUS", "VARCHAR(1)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_GEBINDE_WERT", "INTEGER", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_GEBINDE_ANZ", "INTEGER", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_GEBINDE_EINHEIT", "VARCHAR(10)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_PREIS", "FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_UST", "FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_ANBRUCH", "INTEGER", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_BARZAHLER", "INTEGER", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_LEERGUT_VERKAUF", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_LEERGUT_BASIS", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_BESTPFLICHTIG", "INTEGER", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_SPERRKZ", "INTEGER", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_LIEFERMENGE_FIX", "INTEGER", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_BARCODE_NVE_SSCC", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_BARCODE_PRODUKTION", "VARCHAR(40)", "''");
      // VE_TOUR_RESSOURCE_TYP defaults to -1, while the other integer columns in this list default
      // to 0.
      Sql.AddColIfNotExists("Versandeinheit", "VE_TOUR_RESSOURCE_TYP", "INTEGER", "-1");
      Sql.AddColIfNotExists("Versandeinheit", "VE_TOUR_RESSOURCE_NR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Versandeinheit", "VE_LATITUDE", "FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_LONGITUDE", "FLOAT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_KENNZ_BARCODE_AUFNAHME", "SMALLINT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_KENNZ_TRACKING", "SMALLINT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_KENNZ_INTERN", "SMALLINT", "0");
      Sql.AddColIfNotExists("Versandeinheit", "VE_ZERTIFIKAT", "VARCHAR(30)", "''");

      // Auftragsposition erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Auftragsposition ( "

           + "AUPOS_AUPOSID VARCHAR(50) PRIMARY KEY, "
           + "AUPOS_AUID VARCHAR(50) NOT NULL, "
           + "AUPOS_ID_TOURPOS_LADEN VARCHAR(70) NOT NULL, "
           + "AUPOS_ID_TOURPOS_ENTLADEN VARCHAR(70) NOT NULL, "
           + "AUPOS_ZEICHEN_NR VARCHAR(40), "
           + "AUPOS_PACK_ANZ INTEGER, "
           + "AUPOS_PACK_ART VARCHAR(40), "
           + "AUPOS_WAREN_BEZEICHNUNG VARCHAR(70), "
           + "AUPOS_BARCODE VARCHAR(70), "
           + "AUPOS_GEWICHT FLOAT, "
           + "AUPOS_VOLUMEN FLOAT, "
           + "AUPOS_LADEMETER FLOAT, "
           + "AUPOS_KZ_GELOESCHT SMALLINT )";

      // Auftragsposition rows are keyed by AUPOS_AUPOSID and grouped by the NOT NULL AUPOS_AUID.
      // Like Versandeinheit, each row must name a loading and an unloading station.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_AUPOS_AUPOSID ON Auftragsposition (AUPOS_AUPOSID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_AUPOS_AUID ON Auftragsposition (AUPOS_AUID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_AUPOS_ID_TOURPOS_LADEN ON Auftragsposition (AUPOS_ID_TOURPOS_LADEN ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_AUPOS_ID_TOURPOS_ENTLADEN ON Auftragsposition (AUPOS_ID_TOURPOS_ENTLADEN ASC)");

      // Only the trailing columns from AUPOS_BARCODE onward get AddColIfNotExists calls. The
      // numeric ones default to 0 and the barcode to ''.
      Sql.AddColIfNotExists("Auftragsposition", "AUPOS_BARCODE", "VARCHAR(70)", "''");
      Sql.AddColIfNotExists("Auftragsposition", "AUPOS_GEWICHT", "FLOAT", "0");
      Sql.AddColIfNotExists("Auftragsposition", "AUPOS_VOLUMEN", "FLOAT", "0");
      Sql.AddColIfNotExists("Auftragsposition", "AUPOS_LADEMETER", "FLOAT", "0");
      Sql.AddColIfNotExists("Auftragsposition", "AUPOS_KZ_GELOESCHT", "SMALLINT", "0");

      // Verpackungsposition erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Verpackungsposition ( "

           + "VP_ID VARCHAR(20) PRIMARY KEY, "
           + "VP_AUPOS_ID VARCHAR(70) NOT NULL, "
           + "VP_BARCODE VARCHAR(70) NOT NULL) ";

      // Verpackungsposition ties a barcode to an order position through VP_AUPOS_ID. Both columns
      // are NOT NULL, and the table is indexed by its own id and by that reference.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VP_ID ON Verpackungsposition (VP_ID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VP_AUPOS_ID ON Verpackungsposition (VP_AUPOS_ID ASC)");

      // Lademittel erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Lademittel  ( "
            + "LM_ID INTEGER PRIMARY KEY, "
            + "LM_BEZEICHNUNG VARCHAR(40), "
            + "LM_TMKONTO VARCHAR(10), "
            + "LM_KURZ_BEZEICHNUNG VARCHAR(20), "
            + "LM_ORGNR VARCHAR(20), "
            + "LM_KONTOFUEHRUNG VARCHAR(1) ) ";

      // Lademittel rows are keyed by LM_ID. In this table the index is created only after the
      // AddColIfNotExists calls.
      CreatePrabordTable(Sql, sSql);

      Sql.AddColIfNotExists("Lademittel", "LM_TMKONTO", "VARCHAR(10)", "''");
      Sql.AddColIfNotExists("Lademittel", "LM_KURZ_BEZEICHNUNG", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Lademittel", "LM_ORGNR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Lademittel", "LM_KONTOFUEHRUNG", "VARCHAR(1)", "''");

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_LM_ID ON Lademittel (LM_ID ASC)");

      // Seeds five load carriers with ids 1 to 5. Each LM_KURZ_BEZEICHNUNG is the id written as
      // text, for example id 4 'Palette' gets '4'. LM_TMKONTO, LM_ORGNR and LM_KONTOFUEHRUNG are
      // not named, so they get whatever the database supplies for unnamed columns.
      if (bInsert == true)

        {
        sSql = "INSERT INTO Lademittel( LM_ID, LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG ) VALUES( 1 , 'RC FD', '1' ) ";
        Sql.SQLExecute(sSql);

        sSql = "INSERT INTO Lademittel( LM_ID, LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG ) VALUES( 2 , 'RC', '2' ) ";
        Sql.SQLExecute(sSql);

        sSql = "INSERT INTO Lademittel( LM_ID, LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG ) VALUES( 3 , 'Zw.boden', '3' ) ";
        Sql.SQLExecute(sSql);

        sSql = "INSERT INTO Lademittel( LM_ID, LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG ) VALUES( 4 , 'Palette', '4' ) ";
        Sql.SQLExecute(sSql);

        sSql = "INSERT INTO Lademittel( LM_ID, LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG ) VALUES( 5 , 'Einweg Pal.', '5' ) ";
        Sql.SQLExecute(sSql);
        }

      // Lademittelbewegung erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Lademittelbewegungen  ( "

           + "LMB_ID INTEGER PRIMARY KEY, "
           + "LMB_LM_ID INTEGER NOT NULL, "
           + "LMB_TOURPOS_ID	VARCHAR(70) NOT NULL, "
           + "LMB_ANZ_GELADEN INTEGER, "
           + "LMB_ANZ_ENTLADEN INTEGER, "
           + "LMB_KZ_GELOESCHT SMALLINT,"
           + "LMB_KONTO_AKTUELL INTEGER,"
           + "LMB_TMPOOL_NR INTEGER,"
           + "LMB_ANZ_GELADEN_IST INTEGER, "
           + "LMB_ANZ_ENTLADEN_IST INTEGER, "
           + "LMB_KZ_ISTWERT INTEGER, "
           + "LMB_KZ_BEARBEITET SMALLINT, "
           + "LMB_KZ_MANUELL_ANGELEGT SMALLINT "
           + " ) ";

      // Each Lademittelbewegungen row needs a load carrier id and a station id, since both are NOT
      // NULL. The planned count columns have matching _IST columns, which sit alongside the
      // LMB_KZ_ISTWERT and LMB_KZ_BEARBEITET flags.
      CreatePrabordTable(Sql, sSql);

      Sql.AddColIfNotExists("Lademittelbewegungen", "LMB_TMPOOL_NR", "INTEGER", "0");
      Sql.AddColIfNotExists("Lademittelbewegungen", "LMB_ANZ_GELADEN_IST", "INTEGER", "0");
      Sql.AddColIfNotExists("Lademittelbewegungen", "LMB_ANZ_ENTLADEN_IST", "INTEGER", "0");
      Sql.AddColIfNotExists("Lademittelbewegungen", "LMB_KZ_ISTWERT", "INTEGER", "0");
      Sql.AddColIfNotExists("Lademittelbewegungen", "LMB_KZ_BEARBEITET", "SMALLINT", "0");
      Sql.AddColIfNotExists("Lademittelbewegungen", "LMB_KZ_MANUELL_ANGELEGT", "SMALLINT", "0");
      // The LMB_ID index comes after the AddColIfNotExists calls. Order does not matter here,
      // because the index touches only the key column.
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_LMB_ID ON Lademittelbewegungen (LMB_ID ASC)");

      // Leergutbewegung erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Leergutbewegungen  ( "

            + "LGB_ID INTEGER PRIMARY KEY, "
            + "LGB_ARTIKEL_NR VARCHAR(20) NOT NULL, "
            + "LGB_ARTIKEL_NAME VARCHAR(40), "
            + "LGB_DUMMY_AUNR VARCHAR(30), "
            + "LGB_ORG_AUNR VARCHAR(30), "
            + "LGB_TOURPOS_LADEN VARCHAR(70) NOT NULL, "
            + "LGB_TOURPOS_ENTLADEN VARCHAR(70) NOT NULL, "
            + "LGB_PREIS FLOAT,"
            + "LGB_UST FLOAT,"
            + "LGB_PACK_ANZ INTEGER, "
            + "LGB_BELADEST_NR VARCHAR(20), "
            + "LGB_BELADEST_ART VARCHAR(1), "
            + "LGB_ENTLADEST_NR VARCHAR(20), "
            + "LGB_ENTLADEST_ART VARCHAR(1), "
            + "LGB_TOURPOS_ID VARCHAR(70), "
            + "LGB_EINHEITEN FLOAT,"
            + "LGB_AUKOPF_AUNR VARCHAR(30) "
            + " ) ";

      // Leergutbewegungen rows need an article number plus loading and unloading stations, since
      // all three are NOT NULL. Price, tax, pack count and units are stored per movement.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_LGB_ID ON Leergutbewegungen (LGB_ID ASC)");
      Sql.AddColIfNotExists("Leergutbewegungen", "LGB_BELADEST_NR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Leergutbewegungen", "LGB_BELADEST_ART", "VARCHAR(1)", "''");
      Sql.AddColIfNotExists("Leergutbewegungen", "LGB_ENTLADEST_NR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Leergutbewegungen", "LGB_ENTLADEST_ART", "VARCHAR(1)", "''");
      Sql.AddColIfNotExists("Leergutbewegungen", "LGB_TOURPOS_ID", "VARCHAR(70)", "''");
      Sql.AddColIfNotExists("Leergutbewegungen", "LGB_EINHEITEN", "FLOAT", "0");
      // The remaining Leergutbewegungen columns are added with '' for text and 0 for
      // LGB_EINHEITEN.
      Sql.AddColIfNotExists("Leergutbewegungen", "LGB_AUKOPF_AUNR", "VARCHAR(20)", "''");


      // Dienstleistungsbewegung erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Dienstleistungbewegungen  ( "

            + "DLB_ID INTEGER PRIMARY KEY, "
            + "DLB_ARTIKEL_NR VARCHAR(20) NOT NULL, "
            + "DLB_ARTIKEL_NAME VARCHAR(40), "
            + "DLB_DUMMY_AUNR VARCHAR(30), "
            + "DLB_ORG_AUNR VARCHAR(30), "
            + "DLB_TOURPOS_LADEN VARCHAR(70) NOT NULL, "
            + "DLB_TOURPOS_ENTLADEN VARCHAR(70) NOT NULL, "
            + "DLB_PREIS FLOAT,"
            + "DLB_UST FLOAT,"
            + "DLB_PACK_ANZ INTEGER, "
            + "DLB_BELADEST_NR VARCHAR(20), "
            + "DLB_BELADEST_ART VARCHAR(1), "
            + "DLB_ENTLADEST_NR VARCHAR(20), "
            + "DLB_ENTLADEST_ART VARCHAR(1), "
            + "DLB_TOURPOS_ID VARCHAR(70), "
            + "DLB_EINHEITEN FLOAT"
            + " ) ";

      // Dienstleistungbewegungen has the same column layout as Leergutbewegungen, under the DLB_
      // prefix and without an AUKOPF column. No AddColIfNotExists calls follow it.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_DLB_ID ON Dienstleistungbewegungen (DLB_ID ASC)");

      // Nachrichtenausgang erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Nachrichtenausgang  ( "
            + "NA_ID INTEGER PRIMARY KEY, "
            + "NA_KZ_GESENDET SMALLINT, "
            + "NA_SCORE INT, "
            + "NA_DATEN  VARCHAR(1024),   "
            + "NA_DATEN2 VARCHAR(1024),   "
            + "NA_DATEN3 VARCHAR(1024),   "
            + "NA_DATEN4 VARCHAR(1024) )  ";
      // Nachrichtenausgang splits a message body over four 1024-character columns and keeps a send
      // flag and a score per row. The only key is NA_ID, and no extra index is created.
      CreatePrabordTable(Sql, sSql);

      // Nachrichtenscore
      sSql = "CREATE TABLE IF NOT EXISTS Nachrichtenscore  ( "

            + "NS_SATZART INT, "
            + "NS_SCORE INT, "
            + "NS_OPERATORID INT ) ";
      // Nachrichtenscore has no primary key and no index, so rows are found only by scanning. A
      // repeated seed run would leave duplicate rows in it.
      CreatePrabordTable(Sql, sSql);

      // Seeds two rows for NS_SATZART 211: score 20 for NS_OPERATORID 0 and score 5 for
      // NS_OPERATORID 1. These statements end with a semicolon, unlike the other INSERTs.
      if (bInsert == true)
        {
        sSql = "INSERT INTO Nachrichtenscore( NS_SATZART, NS_SCORE, NS_OPERATORID ) VALUES( 211 , 20,0 ); ";
        Sql.SQLExecute(sSql);

        sSql = "INSERT INTO Nachrichtenscore( NS_SATZART, NS_SCORE, NS_OPERATORID ) VALUES( 211 ,  5,1 ); ";
        Sql.SQLExecute(sSql);
        }

      // Postausgang erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Postausgang  ( "

            + "PA_ID INTEGER PRIMARY KEY, "
            + "PA_ERSTELLZEIT DATETIME, "
            + "PA_KZ_GESENDET SMALLINT, "
            + "PA_TEXT VARCHAR(1024) ) ";
      // Postausgang stores outgoing texts with a creation time and a sent flag, keyed by PA_ID.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateTable("CREATE INDEX IF NOT EXISTS PK_PA_ID ON Postausgang (PA_ID ASC)");

      // Posteingang erstellen

      sSql = "CREATE TABLE IF NOT EXISTS Posteingang  ( "

            + "PE_ID INTEGER PRIMARY KEY, "
            + "PE_EMPFANGSZEIT DATETIME, "
            + "PE_KZ_GELESEN SMALLINT, "
            + "PE_TEXT VARCHAR(255), "
            + "PE_ORGID INTEGER ) ";
      // Posteingang stores incoming texts with receipt time, read flag and PE_ORGID. PE_ID is left
      // out of the seed INSERT below, so its value comes from the database.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_PE_ID ON Posteingang (PE_ID ASC)");

      // The setup message is written only when seeding and only when AppModus.IstFremdfahrer()
      // returns false. In that mode the Posteingang table is created but stays empty here.
      if (bInsert == true && AppModus.IstFremdfahrer() == false)
        {
        string sMess;

        // The message text is two LNG.DE results joined by CWKLNG.COLONBL.
        sMess = LNG.DE(global::CWKLNG.WKT_DATENBANK_ANLEGEN) + CWKLNG.COLONBL + LNG.DE(global::CWKLNG.WKT_TABELLE_ANGELEGT);

        // CWkDbConnection.DATETIME_NOW is joined into the statement as raw SQL text, not as a
        // quoted literal. The message goes in quoted with its single quotes doubled. PE_KZ_GELESEN
        // is set to 0 and PE_ORGID to -1.
        sSql = string.Format("INSERT INTO Posteingang (PE_EMPFANGSZEIT, PE_KZ_GELESEN, PE_TEXT, PE_ORGID) " +
                             "VALUES( " + CWkDbConnection.DATETIME_NOW + " , 0, '{0}', -1 )", sMess.Replace("'", "''"));

        Sql.SQLExecute(sSql);
        }

      // VeStatus erstellen
      sSql = "CREATE TABLE IF NOT EXISTS VEStatus  ( "

           + "VESTAT_ID INTEGER PRIMARY KEY, "
           + "VESTAT_BEZEICHNUNG VARCHAR(80), "
           + "VESTAT_KENNZ_KOMMENTAR SMALLINT, "
           + "VESTAT_KZ_LADEN SMALLINT, "
           + "VESTAT_KZ_ENTLADEN SMALLINT, "
           + "VESTAT_SORT_REIHENFOLGE SMALLINT) ";

      // VEStatus holds the shipping-unit statuses, with flags for comment, loading and unloading,
      // and a separate sort order.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VESTAT_ID ON VEStatus (VESTAT_ID ASC)");

      Sql.AddColIfNotExists("VEStatus", "VESTAT_SORT_REIHENFOLGE", "SMALLINT", "0");

      if (bInsert == true)
        {
        // Seeds seven statuses, each setting its own VESTAT_SORT_REIHENFOLGE from 0 to 6.
        // VESTAT_KENNZ_KOMMENTAR is 0 in every seeded row. Status 0 'offen' has both the loading
        // and unloading flags set.
        sSql = "INSERT INTO VEStatus( "
              + "VESTAT_ID, "
              + "VESTAT_BEZEICHNUNG, "
              + "VESTAT_KENNZ_KOMMENTAR, "
              + "VESTAT_KZ_LADEN, "
              + "VESTAT_KZ_ENTLADEN, VESTAT_SORT_REIHENFOLGE) VALUES( "
              + "0, 'offen', 0, 1, 1, 0) ";

        Sql.SQLExecute(sSql);

        // Ids 200 and 100 get sort positions 1 and 2. Sorting by VESTAT_SORT_REIHENFOLGE therefore
        // puts 'geladen' before 'entladen', the reverse of sorting by id.
        sSql = "INSERT INTO VEStatus( "
              + "VESTAT_ID, "
              + "VESTAT_BEZEICHNUNG, "
              + "VESTAT_KENNZ_KOMMENTAR, "
              + "VESTAT_KZ_LADEN, "
              + "VESTAT_KZ_ENTLADEN, VESTAT_SORT_REIHENFOLGE) VALUES( "
              + "200, 'geladen', 0, 1, 0, 1) ";

        Sql.SQLExecute(sSql);

        sSql = "INSERT INTO VEStatus( "
              + "VESTAT_ID, "
              + "VESTAT_BEZEICHNUNG, "
              + "VESTAT_KENNZ_KOMMENTAR, "
              + "VESTAT_KZ_LADEN, "
              + "VESTAT_KZ_ENTLADEN, VESTAT_SORT_REIHENFOLGE) VALUES( "
              + "100, 'entladen', 0, 0, 1, 2) ";

        Sql.SQLExecute(sSql);

        // The literal 01 is read as the integer 1. Ids 1 to 4 get sort positions 3 to 6. 'Annahme
        // verweigert' sets only the unloading flag, while ids 2, 3 and 4 set both flags.
        sSql = "INSERT INTO VEStatus( "
              + "VESTAT_ID, "
              + "VESTAT_BEZEICHNUNG, "
              + "VESTAT_KENNZ_KOMMENTAR, "
              + "VESTAT_KZ_LADEN, "
              + "VESTAT_KZ_ENTLADEN, VESTAT_SORT_REIHENFOLGE) VALUES( "
              + "01, 'Annahme verweigert', 0, 0, 1, 3) ";

        Sql.SQLExecute(sSql);

        sSql = "INSERT INTO VEStatus( "
              + "VESTAT_ID, "
              + "VESTAT_BEZEICHNUNG, "
              + "VESTAT_KENNZ_KOMMENTAR, "
              + "VESTAT_KZ_LADEN, "
              + "VESTAT_KZ_ENTLADEN, VESTAT_SORT_REIHENFOLGE) VALUES( "
              + "02, 'Kunde nicht angetroffen', 0, 1, 1, 4) ";

        Sql.SQLExecute(sSql);

        sSql = "INSERT INTO VEStatus( "
              + "VESTAT_ID, "
              + "VESTAT_BEZEICHNUNG, "
              + "VESTAT_KENNZ_KOMMENTAR, "
              + "VESTAT_KZ_LADEN, "
              + "VESTAT_KZ_ENTLADEN, VESTAT_SORT_REIHENFOLGE) VALUES( "
              + "03, 'Packstück beschädigt', 0, 1, 1, 5) ";

        Sql.SQLExecute(sSql);

        sSql = "INSERT INTO VEStatus( "
              + "VESTAT_ID, "
              + "VESTAT_BEZEICHNUNG, "
              + "VESTAT_KENNZ_KOMMENTAR, "
              + "VESTAT_KZ_LADEN, "
              + "VESTAT_KZ_ENTLADEN, VESTAT_SORT_REIHENFOLGE) VALUES( "
              + "04, 'Falsche Ware', 0, 1, 1, 6) ";

        Sql.SQLExecute(sSql);
        }

      // Textbausteine erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Textbausteine  ( "

            + "TXTBA_ID INTEGER PRIMARY KEY, "
            + "TXTBA_TEXT VARCHAR(255) ) ";

      // Textbausteine holds plain text snippets of up to 255 characters under TXTBA_ID.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TXTBA_ID ON Textbausteine (TXTBA_ID ASC)");

      // Sprachumsetzung erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Sprachen  ( "

            + "SPR_ID INTEGER PRIMARY KEY, "
            + "SPR_TABELLEN_ID INTEGER, "
            + "SPR_NUMMER VARCHAR(21), "
            + "SPR_SPRACHE VARCHAR(4), "
            + "SPR_TEXT VARCHAR(255) ) ";

      // A Sprachen row identifies its text by table id, number and language code. Only SPR_ID is
      // indexed, so lookups by the other three columns are not index-backed.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_SPR_ID ON Sprachen (SPR_ID ASC)");

      // Tank erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Tank ( "

            + "TK_ID       VARCHAR(50) PRIMARY KEY, "
            + "TK_KDNR     VARCHAR(20) NOT NULL, "
            + "TK_KDART    VARCHAR(2)  NOT NULL, "
            + "TK_TANKNR   VARCHAR(20) NOT NULL, "
            + "TK_NAME     VARCHAR(40), "
            + "TK_STRASSE  VARCHAR(40), "
            + "TK_ZIPCODE  VARCHAR(10), "
            + "TK_ORT      VARCHAR(40), "
            + "TK_RUECKERFASSUNG_EINHEIT VARCHAR(5), "
            + "TK_PRODUKT VARCHAR(40), "
            + "TK_PRODUKT_NR VARCHAR(20), "
            + "TK_FUELLSTAND_EINHEIT VARCHAR(10), "
            + "TK_KAPAZITAET INTEGER, "
            + "TK_FKT_MESSUHR_FUELLSTAND FLOAT, "
            + "TK_FKT_MENGE_FUELLSTAND FLOAT, "
            + "TK_PROZENT_UEBERTANKUNG FLOAT, "
            + "TK_LAND         VARCHAR(3),     "
            + "TK_TEXT1        VARCHAR(20),    "
            + "TK_TEXT2        VARCHAR(20),    "
            + "TK_MED_CODE_1   VARCHAR(9),     "
            + "TK_MED_CODE_2   VARCHAR(9),     "
            + "TK_MED_TEXT_1   VARCHAR(255),   "
            + "TK_MED_TEXT_2   VARCHAR(255),   "
            + "TK_NSIS         VARCHAR(20),    "
            + "TK_OPTIMIERUNGS_GRUPPE INTEGER, "
            + "TK_SENDER       VARCHAR(1),     "
            + "TK_GEBIET       VARCHAR(10),    "
            + "TK_GUELTIG_BIS  DATETIME,       "
            + "TK_KDREF        VARCHAR(20),    "
            + "TK_KZ_WASSERSTOFF SMALLINT,     "
            + "TK_DRUCK          FLOAT )       ";

      // A Tank row needs customer number, customer type and tank number, all NOT NULL, and is
      // keyed by TK_ID. The extra index on TK_TANKNR serves lookups by tank number alone.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TK_ID ON Tank (TK_ID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TK_TANKNR ON Tank (TK_TANKNR ASC)");

      // TK_KZ_WASSERSTOFF and TK_DRUCK are the only Tank columns brought to older tables, both
      // with default 0.
      Sql.AddColIfNotExists("Tank", "TK_KZ_WASSERSTOFF", "SMALLINT", "0");
      Sql.AddColIfNotExists("Tank", "TK_DRUCK", "FLOAT", "0");

      // Fahrzeug erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Fahrzeug ( "

            + "FAHRZEUG_ID                 VARCHAR(20) PRIMARY KEY, "
            + "FAHRZEUG_KENNZEICHEN        VARCHAR(30), "
            + "FAHRZEUG_LADEGEWICHT        INTEGER, "
            + "FAHRZEUG_LEERGEWICHT        INTEGER, "
            + "FAHRZEUG_GESAMTGEWICHT      INTEGER, "
            + "FAHRZEUG_EIGEN_FREMD        VARCHAR(10),  "
            + "FAHRZEUG_GESTELL_FAHRZEUG   VARCHAR(10),  "
            + "FAHRZEUG_STELLPLATZ         VARCHAR(20),  "
            + "FAHRZEUG_PROD_HALTBARKEIT   INTEGER,  "
            + "FAHRZEUG_VOLUMEN_GELADEN    FLOAT, "
            + "FAHRZEUG_TYP_EXTERN         VARCHAR(25),  "
            + "FAHRZEUG_BEMERKUNG          VARCHAR(40),  "
            + "FAHRZEUG_TYP_INTERN         VARCHAR(80) , "
            + "FAHRZEUG_LAENGE             INTEGER, "
            + "FAHRZEUG_BREITE             INTEGER, "
            + "FAHRZEUG_HOEHE              INTEGER, "
            + "FAHRZEUG_ACHSEN             INTEGER, "
            + "FAHRZEUG_SPEDITEUR_NAME     VARCHAR(40), "
            + "FAHRZEUG_BCID               VARCHAR(20), "
            + "FAHRZEUG_EXT_NUM            VARCHAR(40), "
            + "FAHRZEUG_EXT_NUM_2          VARCHAR(40)"
            + ") ";

      // The Fahrzeug CREATE and, after the AddColIfNotExists calls, its index statement go to
      // SQLExecute directly instead of through CreatePrabordTable and CreateIndex.
      Sql.SQLExecute(sSql);
      // The AddColIfNotExists calls cover the columns from FAHRZEUG_PROD_HALTBARKEIT to
      // FAHRZEUG_EXT_NUM_2 in CREATE order. Dimensions and integer columns default to 0 and text
      // to ''.
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_PROD_HALTBARKEIT", "INTEGER", "0");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_VOLUMEN_GELADEN", "FLOAT", "0");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_TYP_EXTERN", "VARCHAR(25)", "''");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_BEMERKUNG", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_TYP_INTERN", "VARCHAR(80)", "''");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_LAENGE", "INTEGER", "0");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_BREITE", "INTEGER", "0");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_HOEHE", "INTEGER", "0");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_ACHSEN", "INTEGER", "0");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_SPEDITEUR_NAME", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_BCID", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_EXT_NUM", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Fahrzeug", "FAHRZEUG_EXT_NUM_2", "VARCHAR(40)", "''");

      Sql.SQLExecute("CREATE INDEX IF NOT EXISTS PK_FAHRZEUG_ID ON Fahrzeug (FAHRZEUG_ID ASC)");

      // Trailer erstellen
      sSql = "CREATE TABLE IF NOT EXISTS Trailer ( "

            + "TRAILER_ID              VARCHAR(20) PRIMARY KEY, "
            + "TRAILER_KENNZEICHEN     VARCHAR(30), "
            + "TRAILER_LADEGEWICHT     INTEGER, "
            + "TRAILER_LEERGEWICHT     INTEGER, "
            + "TRAILER_GESAMTGEWICHT   INTEGER, "
            + "TRAILER_EIGEN_FREMD     VARCHAR(10),   "
            + "TRAILER_GESTELL_FAHRZEUG  VARCHAR(10),  "
            + "TRAILER_STELLPLATZ  VARCHAR(20),  "
            + "TRAILER_VOLUMEN_GELADEN FLOAT, "
            + "TRAILER_TYP_EXTERN      VARCHAR(25),  "
            + "TRAILER_BEMERKUNG       VARCHAR(40),  "
            + "TRAILER_TYP_INTERN      VARCHAR(80), "
            + "TRAILER_LAENGE          INTEGER, "
            + "TRAILER_BREITE          INTEGER, "
            + "TRAILER_HOEHE           INTEGER, "
            + "TRAILER_ACHSEN          INTEGER, "
            + "TRAILER_SPEDITEUR_NAME  VARCHAR(40) ) ";

      // Trailer has the same columns as Fahrzeug under the TRAILER_ prefix, without
      // PROD_HALTBARKEIT, BCID and the two EXT_NUM columns.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TRAILER_ID ON Trailer (TRAILER_ID ASC)");
      Sql.AddColIfNotExists("Trailer", "TRAILER_EIGEN_FREMD", "VARCHAR(10)", "''");
      Sql.AddColIfNotExists("Trailer", "TRAILER_GESTELL_FAHRZEUG", "VARCHAR(10)", "''");
      Sql.AddColIfNotExists("Trailer", "TRAILER_STELLPLATZ", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Trailer", "TRAILER_VOLUMEN_GELADEN", "FLOAT", "0");
      Sql.AddColIfNotExists("Trailer", "TRAILER_TYP_EXTERN", "VARCHAR(25)", "''");
      Sql.AddColIfNotExists("Trailer", "TRAILER_BEMERKUNG", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Trailer", "TRAILER_TYP_INTERN", "VARCHAR(80)", "''");
      Sql.AddColIfNotExists("Trailer", "TRAILER_LAENGE", "INTEGER", "0");
      Sql.AddColIfNotExists("Trailer", "TRAILER_BREITE", "INTEGER", "0");
      Sql.AddColIfNotExists("Trailer", "TRAILER_HOEHE", "INTEGER", "0");
      Sql.AddColIfNotExists("Trailer", "TRAILER_ACHSEN", "INTEGER", "0");
      Sql.AddColIfNotExists("Trailer", "TRAILER_SPEDITEUR_NAME", "VARCHAR(40)", "''");

      // Stellplatz             
      sSql = "CREATE TABLE IF NOT EXISTS Stellplatz ( "

          + "STP_ID                     VARCHAR(20) PRIMARY KEY, "
          + "STP_STANDORT_NR            VARCHAR(20), "
          + "STP_STANDORT_TYP           VARCHAR(2),  "
          + "STP_STANDORT_BEZ           VARCHAR(40) )";

      // Stellplatz holds a location number, type and name per STP_ID. Fahrzeug, Trailer and
      // Versandeinheit carry their own STELLPLATZ text columns.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_STP_ID ON Stellplatz (STP_ID ASC)");

      // Checks
      sSql = "CREATE TABLE IF NOT EXISTS Checks ( "

         + "CHECK_ID                    INTEGER PRIMARY KEY, "
         + "CHECK_NAME                  VARCHAR(200), "
         + "CHECK_BESCHREIBUNG          VARCHAR(1000),  "
         + "CHECK_TYP                   INTEGER, "
         + "CHECK_DATEN_TYP             INTEGER, "
         + "CHECK_DATEN_LAENGE          INTEGER, "
         + "CHECK_GRUPPEN_NAME          VARCHAR(40), "
         + "CHECK_REIHENFOLGE           INTEGER, "
         + "CHECK_DEPENDENCY_ID         INTEGER, "
         + "CHECK_DEPENDENCY_VALUE      VARCHAR(80), "
         + "CHECK_NAME_CHECKLISTE       VARCHAR(200), "
         + "CHECK_KENNZ_MUSSFELD        INTEGER, "
         + "CHECK_VORBELEGUNG_WERT      VARCHAR(1024) )";

      // Checks describes check items with type, data type, length, group and order.
      // CHECK_DEPENDENCY_ID and CHECK_DEPENDENCY_VALUE let one check refer to another by id.
      // Aktion refers to check ids through AKTION_CHECK_ID.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_CHECK_ID ON Checks (CHECK_ID ASC)");
      Sql.AddColIfNotExists("Checks", "CHECK_DATEN_TYP", "INTEGER", "0");
      Sql.AddColIfNotExists("Checks", "CHECK_DATEN_LAENGE", "INTEGER", "0");
      Sql.AddColIfNotExists("Checks", "CHECK_GRUPPEN_NAME", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("Checks", "CHECK_REIHENFOLGE", "INTEGER", "0");
      Sql.AddColIfNotExists("Checks", "CHECK_DEPENDENCY_ID", "INTEGER", "0");
      Sql.AddColIfNotExists("Checks", "CHECK_DEPENDENCY_VALUE", "VARCHAR(80)", "''");
      Sql.AddColIfNotExists("Checks", "CHECK_NAME_CHECKLISTE", "VARCHAR(40)", "''");
      // CHECK_KENNZ_MUSSFELD defaults to 1 for existing rows, while the other integer columns
      // added to Checks default to 0.
      Sql.AddColIfNotExists("Checks", "CHECK_KENNZ_MUSSFELD", "INTEGER", "1");
      Sql.AddColIfNotExists("Checks", "CHECK_VORBELEGUNG_WERT", "VARCHAR(1024)", "''");

      // CheckListeStatus

      sSql = "CREATE TABLE IF NOT EXISTS CheckListeStatus ( "

         + "CHECKLIST_STATUS_CHECK_ID              INTEGER PRIMARY KEY, "
         + "CHECKLIST_STATUS_POSITION              INTEGER, "
         + "CHECKLIST_STATUS_EINGABE               VARCHAR(1024), "
         + "CHECKLIST_STATUS_JA_NEIN               SMALLINT, "
         + "CHECKLIST_STATUS_COMBO_SEL_ITEM_POS    SMALLINT, "
         + "CHECK_DATEN_DATUM_ZEIT                 DATETIME, "
         + "CHECKLIST_STATUS_ENABLED               SMALLINT, "
         + "CHECKLIST_STATUS_ERLEDIGT              SMALLINT ) ";

      // CheckListeStatus is keyed by the check id itself, so it holds at most one status row per
      // check. Each row stores the typed answer, yes/no value, combo position, date, enabled flag
      // and done flag.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_CHECKLIST_STATUS_ID ON CheckListeStatus (CHECKLIST_STATUS_CHECK_ID ASC)");

      // Artikelmaster
      sSql = "CREATE TABLE IF NOT EXISTS Artikel ( "

            + "ARTIKEL_ID                     VARCHAR(20) PRIMARY KEY, "
            + "ARTIKEL_NAME_1                 VARCHAR(40),  "
            + "ARTIKEL_NAME_2                 VARCHAR(40),  "
            + "ARTIKEL_NAME_3                 VARCHAR(40),  "
            + "ARTIKEL_NAME_4                 VARCHAR(40),  "
            + "ARTIKEL_NAME_5                 VARCHAR(40),  "
            + "ARTIKEL_GGVS_NR                VARCHAR(10),  "
            + "ARTIKEL_GGVS_BEZEICHNUNG_1     VARCHAR(40),  "
            + "ARTIKEL_GGVS_BEZEICHNUNG_2     VARCHAR(40),  "
            + "ARTIKEL_KZ_CHARGENPFLICHT      VARCHAR(1),   "
            + "ARTIKEL_FKT_KG_2_CBM           FLOAT,        "
            + "ARTIKEL_FKT_KG_2_LTR           FLOAT,        "
            + "ARTIKEL_RESTLAUFZEIT           INTEGER,      "
            + "ARTIKEL_TEXT1                  VARCHAR(40),  "
            + "ARTIKEL_TEXT2                  VARCHAR(40),  "
            + "ARTIKEL_TYP                    INTEGER,      "
            + "ARTIKEL_GEBINDE                INTEGER,      "
            + "ARTIKEL_PREIS                  FLOAT,        "
            + "ARTIKEL_UST                    FLOAT,        "
            + "ARTIKEL_ANBRUCH                INTEGER,      "
            + "ARTIKEL_VERWALTER_NR           VARCHAR(20),  "
            + "ARTIKEL_VERWALTER_ART          VARCHAR(1),   "
            + "ARTIKEL_EINHEIT                VARCHAR(4)    "
            + ")";

      // Artikel rows are keyed by ARTIKEL_ID, with up to five name lines, hazardous-goods data and
      // conversion factors. Versandeinheit has matching VE_ columns for many of these fields.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_ARTIKEL_ID ON Artikel (ARTIKEL_ID ASC)");
      Sql.AddColIfNotExists("Artikel", "ARTIKEL_VERWALTER_NR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("Artikel", "ARTIKEL_VERWALTER_ART", "VARCHAR(1)", "''");
      Sql.AddColIfNotExists("Artikel", "ARTIKEL_EINHEIT", "VARCHAR(4)", "''");
      // ARTIKEL_TYP sits mid-list in the CREATE statement but is added last here. The call order
      // of AddColIfNotExists does not have to follow the CREATE order.
      Sql.AddColIfNotExists("Artikel", "ARTIKEL_TYP", "INTEGER", "0");

      // Verwalter
      sSql = "CREATE TABLE IF NOT EXISTS Verwalter ( "

           + "VW_KD_NR             VARCHAR(20), "
           + "VW_KD_ART            VARCHAR(1),  "
           + "VW_KD_NAME           VARCHAR(40), "
           + "VW_KD_STRASSE	     VARCHAR(40), "
           + "VW_KD_LAND           VARCHAR(3), "
           + "VW_KD_PLZ            VARCHAR(10), "
           + "VW_KD_ORT            VARCHAR(40) "
           + " ) ";

      // Verwalter has no primary key and no index. A row is identified only by the VW_KD_NR and
      // VW_KD_ART pair, and nothing in the schema keeps that pair unique.
      CreatePrabordTable(Sql, sSql);

      // Leergutabladestellen
      sSql = "CREATE TABLE IF NOT EXISTS Leergutabladestellen ( "

           + "LGAS_KD_NR             VARCHAR(20), "
           + "LGAS_KD_ART            VARCHAR(1),  "
           + "LGAS_KD_NAME           VARCHAR(40), "
           + "LGAS_KD_STRASSE	       VARCHAR(40), "
           + "LGAS_KD_LAND           VARCHAR(3),  "
           + "LGAS_KD_PLZ            VARCHAR(10), "
           + "LGAS_KD_ORT            VARCHAR(40), "
           + "LGAS_VW_NR             VARCHAR(20), "
           + "LGAS_VW_ART            VARCHAR(1)   "
           + " ) ";

      // Leergutabladestellen points to a Verwalter row through LGAS_VW_NR and LGAS_VW_ART,
      // matching Verwalter's number and type columns by name and width. It likewise has no key or
      // index.
      CreatePrabordTable(Sql, sSql);

      // Wechselbruecke         
      sSql = "CREATE TABLE IF NOT EXISTS Wechselbruecke ( "

           + "WAB_ID               VARCHAR(20) PRIMARY KEY, "
           + "WAB_BEZEICHNUNG      VARCHAR(30),  "
           + "WAB_EIGEN_FREMD      VARCHAR(10) ) ";

      // Wechselbruecke holds id, name and own/foreign marker per WAB_ID. Setup refers to these ids
      // through SETUP_WAB_FAHRZEUG and SETUP_WAB_HAENGER.
      CreatePrabordTable(Sql, sSql);
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_WAB_ID ON Wechselbruecke (WAB_ID ASC)");

      // Temperatur 	Ist Tabelle
      sSql = "CREATE TABLE IF NOT EXISTS Temperatur  ( "

            + "TEMP_ID INTEGER PRIMARY KEY, "
            + "TEMP_ID_MESSUNG_ZEIT BIGINT, "
            + "TEMP_MESSUNG_ZEIT DATETIME, "
            + "TEMP_TEMPERATUR_1 FLOAT, "
            + "TEMP_TEMPERATUR_2 FLOAT, "
            + "TEMP_TEMPERATUR_3 FLOAT, "
            + "TEMP_TEMPERATUR_4 FLOAT, "
            + "TEMP_TEMPERATUR_5 FLOAT) ";

      // Each Temperatur row stores one measurement time, both as BIGINT and as DATETIME, with up
      // to five temperature readings.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TEMP_ID ON Temperatur (TEMP_ID ASC)");

      // CDlgNeueRueckerfassung
      sSql = "CREATE TABLE IF NOT EXISTS Rueckerfassung  ( "

            + "RUECK_TOURPOS_ID VARCHAR(70)          PRIMARY KEY,  "
            + "RUECK_TOURID VARCHAR(20)              NOT NULL,     "
            + "RUECK_TANK_DRUCK_DAVOR                FLOAT,        "
            + "RUECK_TANK_FUELLSTAND_DAVOR           FLOAT,        "
            + "RUECK_LIEFERMENGE                     FLOAT,        "
            + "RUECK_KENNZ_HOLIDAY                   VARCHAR(1),   "
            + "RUECK_KENNZ_EMERGANCY                 VARCHAR(1),   "
            + "RUECK_TANK_DRUCK_DANACH               FLOAT,        "
            + "RUECK_TANK_FUELLSTAND_DANACH          FLOAT,        "
            + "RUECK_TANK_FUELLSTAND_PROZENT_DANACH  FLOAT,        "
            + "RUECK_EINHEIT_FUELLSTAND              VARCHAR(5),   "
            + "RUECK_EINHEIT_MENGE                   VARCHAR(5),   "
            + "RUECK_ORGAUNR                         VARCHAR(30),  "
            + "RUECK_LSNR                            VARCHAR(30),  "
            + "RUECK_TOURPOS_LFNR                    INTEGER,      "
            + "RUECK_LIEFERMENGE_KG                  FLOAT,        "
            + "RUECK_LIEFERMENGE_CBM                 FLOAT,        "
            + "RUECK_LIEFERMENGE_LTR                 FLOAT,        "
            + "RUECK_ATNR                            VARCHAR(30),  "
            + "RUECK_LETZTE_QUELLE                   VARCHAR(70) ) ";

      // Rueckerfassung is keyed by the station id, so each station has at most one row. The NOT
      // NULL RUECK_TOURID has its own index for fetching all rows of a tour.
      CreatePrabordTable(Sql, sSql);

      Sql.AddColIfNotExists("Rueckerfassung", "RUECK_ATNR", "VARCHAR(30)", "''");
      Sql.AddColIfNotExists("Rueckerfassung", "RUECK_LETZTE_QUELLE", "VARCHAR(70)", "''");

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_RUECK_TOURPOS_ID ON Rueckerfassung (RUECK_TOURPOS_ID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_RUECK_TOURID ON Rueckerfassung (RUECK_TOURID ASC)");

      // CTourBewegungsDaten;
      sSql = "CREATE TABLE IF NOT EXISTS TourBewegungsDaten  ( "

          + "TOURBEWEG_ID INTEGER PRIMARY KEY,  "
          + "TOURBEWEG_TOURID                              VARCHAR(20) NOT NULL,  "
          + "TOURBEWEG_KM_TOURSTART                        FLOAT,                 "
          + "TOURBEWEG_KM_TOURENDE                         FLOAT,                 "
          + "TOURBEWEG_MAUT_TOURENDE                       FLOAT,                 "
          + "TOURBEWEG_TANK_FUELLSTAND_VOR_LETZTER_QUELLE  INTEGER,               "
          + "TOURBEWEG_TANK_FUELLSTAND_TOURSTART           INTEGER,               "
          + "TOURBEWEG_TANK_FUELLSTAND_TOURENDE            INTEGER,               "
          + "TOURBEWEG_XE_NR                               VARCHAR(20),           "
          + "TOURBEWEG_ZERTIFIKAT_ID_1                     VARCHAR(30),           "
          + "TOURBEWEG_ZERTIFIKAT_ID_2                     VARCHAR(30),           "
          + "TOURBEWEG_AKT_TOURPOS_UNTERBROCHEN            INTEGER,               "
          + "TOURBEWEG_PRODUKTIONS_DATUM                   DATETIME,              "
          + "TOURBEWEG_TOURSTART_DATUM                     DATETIME,              "
          + "TOURBEWEG_TOURENDE_DATUM                      DATETIME,              "
          + "TOURBEWEG_VERLADE_DATUM                       DATETIME,              "
          + "TOURBEWEG_RUECKMELDE_DATEI                    VARCHAR(30) )          ";
      // TourBewegungsDaten records per-tour values such as start and end kilometres, fill levels
      // and dates. It is looked up through the index on TOURBEWEG_TOURID.
      CreatePrabordTable(Sql, sSql);

      Sql.AddColIfNotExists("TourBewegungsDaten", "TOURBEWEG_TANK_FUELLSTAND_VOR_LETZTER_QUELLE", "INTEGER", "0");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TOURBEWEG_TOURID ON TourBewegungsDaten (TOURBEWEG_TOURID ASC)");

      // CTourPosBewegungsDaten
      sSql = "CREATE TABLE IF NOT EXISTS TourPosBewegungsDaten  ( "

          + "TOURPOSBEWEG_ID INTEGER PRIMARY KEY,  "
          + "TOURPOSBEWEG_TOURID              VARCHAR(20) NOT NULL,  "
          + "TOURPOSBEWEG_TOURPOSID           VARCHAR(70) NOT NULL,  "
          + "TOURPOSBEWEG_LADEMENGE_QUELLE    FLOAT,                 "
          + "TOURPOSBEWEG_TDN                 VARCHAR(30),           "
          + "TOURPOSBEWEG_KUNDE_ANKUNFT       DATETIME,              "
          + "TOURPOSBEWEG_KUNDE_ABFAHRT       DATETIME,              "
          + "TOURPOSBEWEG_XF_NR               VARCHAR(20),           "
          + "TOURPOSBEWEG_KM_ANKUNFT_KUNDE    FLOAT,                 "
          + "TOURPOSBEWEG_BARGELD             FLOAT,                 "
          + "TOURPOSBEWEG_RETOUREN            FLOAT,                 "
          + "TOURPOSBEWEG_PFAND               FLOAT,                 "
          + "TOURPOSBEWEG_RETOUREN_PFAND      FLOAT,                 "
          + "TOURPOSBEWEG_LEERGUT             FLOAT,                 "
          + "TOURPOSBEWEG_SEQ_NR_POR          VARCHAR(20),           "
          + "TOURPOSBEWEG_SEQ_NR_ESP          VARCHAR(20),           "
          + "TOURPOSBEWEG_ATNR                VARCHAR(30) )          ";
      // TourPosBewegungsDaten records per-station values under both tour and station ids, each NOT
      // NULL and each indexed. Its two SEQ_NR columns have the same width as the SEQ_NR columns in
      // Setup.
      CreatePrabordTable(Sql, sSql);

      Sql.AddColIfNotExists("TourPosBewegungsDaten", "TOURPOSBEWEG_SEQ_NR_POR", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("TourPosBewegungsDaten", "TOURPOSBEWEG_SEQ_NR_ESP", "VARCHAR(20)", "''");
      Sql.AddColIfNotExists("TourPosBewegungsDaten", "TOURPOSBEWEG_ATNR", "VARCHAR(30)", "''");

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TOURPOSBEWEG_TOURID ON TourPosBewegungsDaten (TOURPOSBEWEG_TOURID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_TOURPOSBEWEG_TOURPOSID ON TourPosBewegungsDaten (TOURPOSBEWEG_TOURPOSID ASC)");

      // The remaining TourPosBewegungsDaten money and amount columns are added after the index
      // statements, each with default 0.
      Sql.AddColIfNotExists("TourPosBewegungsDaten", "TOURPOSBEWEG_BARGELD", "FLOAT", "0");
      Sql.AddColIfNotExists("TourPosBewegungsDaten", "TOURPOSBEWEG_RETOUREN", "FLOAT", "0");
      Sql.AddColIfNotExists("TourPosBewegungsDaten", "TOURPOSBEWEG_PFAND", "FLOAT", "0");
      Sql.AddColIfNotExists("TourPosBewegungsDaten", "TOURPOSBEWEG_RETOUREN_PFAND", "FLOAT", "0");
      Sql.AddColIfNotExists("TourPosBewegungsDaten", "TOURPOSBEWEG_LEERGUT", "FLOAT", "0");

      // CMengenBewegungsdaten
      sSql = "CREATE TABLE IF NOT EXISTS MengenBewegungsdaten  ( "

            + "MENGENBEWEG_ID INTEGER PRIMARY KEY,  "
            + "MENGENBEWEG_LADEN      INTEGER,  "
            + "MENGENBEWEG_TOURID     VARCHAR(20) NOT NULL,"
            + "MENGENBEWEG_TOURPOSID  VARCHAR(70) NOT NULL,"
            + "MENGENBEWEG_LFNR       INTEGER )            ";

      // A MengenBewegungsdaten row is one loading or unloading record for a tour station.
      // MENGENBEWEG_LADEN holds the integer that tells the two apart.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_MENGENBEWEG_TOURID ON MengenBewegungsdaten (MENGENBEWEG_TOURID ASC)");

      // CMengenBewegungsItem
      sSql = "CREATE TABLE IF NOT EXISTS MengenBewegungsItem  ( "

            + "MENGENITEM_ID INTEGER PRIMARY KEY,  "
            + "MENGENITEM_BEWEG_ID              INTEGER,"
            + "MENGENITEM_LFNR                  INTEGER,"
            + "MENGENITEM_STATUS                INTEGER,"
            + "MENGENITEM_MENGE                 FLOAT,"
            + "MENGENITEM_EINHEIT               VARCHAR(12),"
            + "MENGENITEM_VEID                  VARCHAR(50) NOT NULL,"
            + "MENGENITEM_ARTID                 VARCHAR(20) )";

      // MengenBewegungsItem rows refer to their parent record through MENGENITEM_BEWEG_ID, which
      // is indexed. Each must carry a shipping-unit id, since MENGENITEM_VEID is NOT NULL.
      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_MENGENITEM_BEWEG_ID ON MengenBewegungsItem (MENGENITEM_BEWEG_ID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_MENGENITEM_ARTID ON MengenBewegungsItem (MENGENITEM_ARTID ASC)");
      // CVEBewegungsDaten;

      sSql = "CREATE TABLE IF NOT EXISTS VEBewegungsDaten  ( "
            + "VEBEWEG_ID INTEGER PRIMARY KEY, "
            + "VEBEWEG_TOURID         VARCHAR(20) NOT NULL,  "
            + "VEBEWEG_TOURPOSID      VARCHAR(70) NOT NULL,  "
            + "VEBEWEG_VEID           VARCHAR(50) NOT NULL,  "
            + "VEBEWEG_ANZ            INTEGER,               "
            + "VEBEWEG_PACKART        VARCHAR(40)  )         ";

      // VEBewegungsDaten records counts and pack type per tour, station and shipping unit. All
      // three ids are NOT NULL and indexed separately.
      CreatePrabordTable(Sql, sSql);

      Sql.AddColIfNotExists("VEBewegungsDaten", "VEBEWEG_ANZ", "INTEGER", "0");
      Sql.AddColIfNotExists("VEBewegungsDaten", "VEBEWEG_PACKART", "VARCHAR(40)", "''");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VEBEWEG_TOURID ON VEBewegungsDaten (VEBEWEG_TOURID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VEBEWEG_TOURPOSID ON VEBewegungsDaten (VEBEWEG_TOURPOSID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VEBEWEG_VEID ON VEBewegungsDaten (VEBEWEG_VEID ASC)");

      // Each barcode row refers to a VEBewegungsDaten row through the NOT NULL
      // VEBEWEG_BARCODES_VEBEWEG_ID. It also repeats tour, station, shipping-unit and packing ids
      // so that it can be found by those alone.
      sSql = "CREATE TABLE IF NOT EXISTS VEBarcodesBewegungsDaten  ( "

            + "VEBEWEG_BARCODES_ID INTEGER PRIMARY KEY, "
            + "VEBEWEG_BARCODES_VEBEWEG_ID          INTEGER NOT NULL, "
            + "VEBEWEG_BARCODES_BARCODE             VARCHAR(70) NOT NULL,   "
            + "VEBEWEG_BARCODES_AUPOSID             VARCHAR(50),            "
            + "VEBEWEG_BARCODES_WAREN_BEZEICHNUNG   VARCHAR(70),            "
            + "VEBEWEG_BARCODES_TAETIGKEIT          INTEGER,                "
            + "VEBEWEG_BARCODES_ZUORD_ART           INTEGER,                "
            + "VEBEWEG_BARCODES_EBENE               INTEGER,                "
            + "VEBEWEG_BARCODES_VPID                VARCHAR(20) NOT NULL,   "
            + "VEBEWEG_BARCODES_TOURID              VARCHAR(20) NOT NULL,   "
            + "VEBEWEG_BARCODES_TOURPOSID           VARCHAR(70) NOT NULL,   "
            + "VEBEWEG_BARCODES_VEID                VARCHAR(50) NOT NULL,   "
            + "VEBEWEG_BARCODES_PALETTE             VARCHAR(70) )  ";

      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VEBEWEG_BARCODES_TOURID ON VEBarcodesBewegungsDaten (VEBEWEG_BARCODES_TOURID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VEBEWEG_BARCODES_TOURPOSID ON VEBarcodesBewegungsDaten (VEBEWEG_BARCODES_TOURPOSID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_VEBEWEG_BARCODES_VEID ON VEBarcodesBewegungsDaten (VEBEWEG_BARCODES_VEID ASC)");

      // EinzelTank rows are keyed by an 80-character EZT_ID and must name a shipping unit and a
      // tank number. They are indexed by id and by tank number.
      sSql = "CREATE TABLE IF NOT EXISTS EinzelTank ( "

            + "EZT_ID                      VARCHAR(80) PRIMARY KEY, "
            + "EZT_VEID                    VARCHAR(50) NOT NULL, "
            + "EZT_TANKNR                  VARCHAR(20) NOT NULL, "
            + "EZT_KAPAZITAET_EINHEIT      INTEGER, "
            + "EZT_FUELL_MESSUNG_EINHEIT   VARCHAR(10), "
            + "EZT_KAPAZITAET_INCH         INTEGER, "
            + "EZT_FKT_FUELLSTAND_2_INCH   FLOAT, "
            + "EZT_BEHAELTER_TYP           VARCHAR(20) )";

      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_EZT_ID ON EinzelTank (EZT_ID ASC)");
      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_EZT_TANKNR ON EinzelTank (EZT_TANKNR ASC)");

      Sql.AddColIfNotExists("EinzelTank", "EZT_KAPAZITAET_INCH", "INTEGER", "0");
      // The level-to-inch factor gets a default of 1.0, while the other columns added to
      // EinzelTank default to 0 or ''.
      Sql.AddColIfNotExists("EinzelTank", "EZT_FKT_FUELLSTAND_2_INCH", "DOUBLE", "1.0");
      Sql.AddColIfNotExists("EinzelTank", "EZT_BEHAELTER_TYP", "VARCHAR(20)", "''");

      // Belege rows are keyed by BELEG_ID and must carry a tour id and a service date, since both
      // are NOT NULL. Only the key is indexed.
      sSql = "CREATE TABLE IF NOT EXISTS Belege ( "

           + "BELEG_ID               VARCHAR(40) PRIMARY KEY, "
           + "BELEG_TOUR_ID          VARCHAR(20) NOT NULL, "
           + "BELEG_KATEGORIE_ID     INTEGER, "
           + "BELEG_KATEGORIE        VARCHAR(20), "
           + "BELEG_BETRAG           FLOAT, "
           + "BELEG_LEISTUNGS_DATUM  DATETIME NOT NULL, "
           + "BELEG_WAEHRUNG         VARCHAR(10), "
           + "BELEG_BEMERKUNG        VARCHAR(255), "
           + "BELEG_MENGE            FLOAT )";

      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_BELEG_ID ON Belege (BELEG_ID ASC)");

      Sql.AddColIfNotExists("Belege", "BELEG_MENGE", "DOUBLE", "0.0");

      // ABArtikel keeps one row per tour and article with start and end stock, remarks, times and
      // load/unload sums. Tour id and article number are both NOT NULL.
      sSql = "CREATE TABLE IF NOT EXISTS ABArtikel  ( "

          + "AB_ARTIKEL_ID                  INTEGER PRIMARY KEY, "
          + "AB_ARTIKEL_TOURID	            VARCHAR(20) NOT NULL, "
          + "AB_ARTIKEL_NR   	            VARCHAR(20) NOT NULL, "
          + "AB_ARTIKEL_BESTAND             FLOAT, "
          + "AB_ARTIKEL_BESTAND_ENDE        FLOAT,"
          + "AB_ARTIKEL_BEMERKUNG_ANFANG    VARCHAR(40), "
          + "AB_ARTIKEL_BEMERKUNG_ENDE      VARCHAR(40), "
          + "AB_ARTIKEL_ZEITPUNKT_ANFANG    DATETIME, "
          + "AB_ARTIKEL_ZEITPUNKT_ENDE      DATETIME, "
          + "AB_ARTIKEL_SUM_GELADEN         FLOAT, "
          + "AB_ARTIKEL_SUM_ENTLADEN        FLOAT  "
          + " ) ";

      CreatePrabordTable(Sql, sSql);

      Sql.CreateIndex("CREATE INDEX IF NOT EXISTS PK_AB_ARTIKEL_ID ON ABArtikel (AB_ARTIKEL_ID ASC)");

      // Everything after AB_ARTIKEL_BESTAND is added here for older ABArtikel tables. The numeric
      // sums and end stock default to 0.0.
      Sql.AddColIfNotExists("ABArtikel", "AB_ARTIKEL_BESTAND_ENDE", "DOUBLE", "0.0");
      Sql.AddColIfNotExists("ABArtikel", "AB_ARTIKEL_BEMERKUNG_ANFANG", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("ABArtikel", "AB_ARTIKEL_BEMERKUNG_ENDE", "VARCHAR(40)", "''");
      Sql.AddColIfNotExists("ABArtikel", "AB_ARTIKEL_ZEITPUNKT_ANFANG", "DATETIME", "''");
      Sql.AddColIfNotExists("ABArtikel", "AB_ARTIKEL_ZEITPUNKT_ENDE", "DATETIME", "''");
      Sql.AddColIfNotExists("ABArtikel", "AB_ARTIKEL_SUM_GELADEN", "DOUBLE", "0.0");
      Sql.AddColIfNotExists("ABArtikel", "AB_ARTIKEL_SUM_ENTLADEN", "DOUBLE", "0.0");

      // Closes the cursor shared by every step above, including the Setup SELECT. No statement may
      // run on Sql after this point.
      Sql.Close();
      }
    }
  }
