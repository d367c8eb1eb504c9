/*
 * Models the booked movement items of stops, empties and services, and stores them in two tables
 * that share one column layout under the prefixes LGB and DLB. The base class holds every field,
 * the merge rule (Key and Update), the sort order (CompareTo) and all SQL; the two subclasses only
 * supply table name, column prefix and typed constructors. Load fills a CBewegungsdatenContainer
 * from the rows of one stop, merging rows with the same Key by adding packs and units. WriteToDB
 * stores one item, the first item of a stop removing that stop's rows beforehand, and WriteSA132
 * writes the item's order quantity record.
 */
using System;
using System.Collections.Generic;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// One booked quantity of an article at a stop (empties in table Leergutbewegungen, services in
    /// Dienstleistungbewegungen): article, loading and unloading stop, packs, units and the
    /// loading/unloading point. Items of the same article, stops and unloading point are one item
    /// (Key); adding another one adds its packs and units.
    /// </summary>
    public abstract class CBewegungsdatenItemBasis : IBewegungsdatenItem
    {
        public string strPrefix;
        public string strArtikelNummer;
        public string strArtikelName;
        public string strArtikelName5;
        public string strPosIDLaden;
        public string strPosIDEntladen;
        public string strTourPosID;
        public string strAuKopfNr;
        public int iPackAnz;
        public double dPreis;
        public double dUSt;
        public string strMengeDifferenzierung;
        public string BeladestelleNummer;
        public string BeladstelleArt;
        public string EntladestellenNummer;
        public string EntladestellenArt;
        /// <summary>
        /// Changed only by SetEinheiten and by Update, which adds the units of a merged item.
        /// </summary>
        public double Einheiten { get; private set; }

        /// <summary>
        /// The manager of an item is its loading point; GetEntladestellenItems filters by these
        /// values.
        /// </summary>
        public string VerwalterNummer { get { return BeladestelleNummer; } }
        public string VerwalterArt { get { return BeladstelleArt; } }
        public string TourPosIdEntladestelle { get { return strPosIDEntladen; } }

        /// <summary>
        /// Every SQL column name is Spalte plus a suffix, e.g. LGB_ARTIKEL_NR or DLB_PACK_ANZ, in
        /// table Tabelle.
        /// </summary>
        protected abstract string Tabelle { get; }
        protected abstract string Spalte { get; }

        protected CBewegungsdatenItemBasis(string prefix, string artikelNummer, string posIDLaden, string posIDEntladen, int packAnz, double preis, double ust,
            string beladestelleNummer, string beladestelleArt, string entladestellenNummer, string entladestellenArt, string tourPosID, double einheiten)
        {
            // Null arguments become empty strings, so Key and the SQL parameters never hold null
            // and comparisons with "" match.
            strPrefix = prefix ?? "";
            strArtikelNummer = artikelNummer ?? "";
            strPosIDLaden = posIDLaden ?? "";
            strPosIDEntladen = posIDEntladen ?? "";
            iPackAnz = packAnz;
            dPreis = preis;
            dUSt = ust;
            BeladestelleNummer = beladestelleNummer ?? "";
            BeladstelleArt = beladestelleArt ?? "";
            EntladestellenNummer = entladestellenNummer ?? "";
            EntladestellenArt = entladestellenArt ?? "";
            // Without a stop given, the item belongs to the stop it was taken at (loading), else to its unloading stop.
            strTourPosID = !string.IsNullOrEmpty(tourPosID) ? tourPosID : (strPosIDLaden.Length > 0 ? strPosIDLaden : strPosIDEntladen);
            // With tourPosID empty, posIDLaden empty and posIDEntladen "T2", the item belongs to
            // stop "T2".
            Einheiten = einheiten;
            // Name, order number and differentiation start empty; Load sets name, order number and
            // price from the row afterwards.
            strArtikelName = "";
            strArtikelName5 = "";
            strAuKopfNr = "";
            strMengeDifferenzierung = "";
        }

        public string Key
        {
            // Packs, units, price, loading point and strTourPosID are not part of the key, so
            // items differing only there merge; e.g. article A1 from T1 to T2 at point 5 of kind K
            // gives "A1|T1|T2|5|K".
            get { return strArtikelNummer + "|" + strPosIDLaden + "|" + strPosIDEntladen + "|" + EntladestellenNummer + "|" + EntladestellenArt; }
        }

        public void Update(IBewegungsdatenItem item)
        {
            // The other item must be a CBewegungsdatenItemBasis, else the cast throws; only packs
            // and units are added, e.g. 3 + 2 packs give 5, and its other fields are dropped.
            CBewegungsdatenItemBasis other = (CBewegungsdatenItemBasis)item;
            iPackAnz += other.iPackAnz;
            Einheiten += other.Einheiten;
        }

        public int CompareTo(object obj)
        {
            CBewegungsdatenItemBasis other = (CBewegungsdatenItemBasis)obj;
            // Ordinal compare of the unloading point first, then the article, so "10" sorts before
            // "9".
            int i = string.Compare(EntladestellenNummer, other.EntladestellenNummer, StringComparison.Ordinal);
            return i != 0 ? i : string.Compare(strArtikelNummer, other.strArtikelNummer, StringComparison.Ordinal);
        }

        /// <summary>
        /// These change the item in place; the container's IsProcessed is reset only through its
        /// Add.
        /// </summary>
        public void SetPackAnz(int packAnz) { iPackAnz = packAnz; }
        public void AddPackAnz(int packAnz) { iPackAnz += packAnz; }
        public void SetEinheiten(double einheiten) { Einheiten = einheiten; }
        public void SetEntladestelle(string tourPosIDEntladen) { strPosIDEntladen = tourPosIDEntladen ?? ""; }

        public void SaveToDB()
        {
            // Never deletes first and always uses running number 999, e.g. order number
            // "P4711|999".
            WriteToDB(false, 999, Einheiten);
        }

        /// <summary>
        /// Stores the item; the first item of a stop first removes what was stored for the stop
        /// before. The dummy order number is prefix, stop and running number (e.g. P4711|999).
        /// </summary>
        public void WriteToDB(bool bErster, int iSatzNr, double dEinheiten)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                // Deletes by {Spalte}_TOURPOS_ID of this item, so bErster must be true for exactly
                // the first item of a stop written in one run; otherwise old rows stay or rows
                // just written are removed.
                if (bErster)
                    cursor.SQLExecute(string.Format(CWKLNG.NOWKT("DELETE FROM {0} WHERE {1}_TOURPOS_ID = ?"), Tabelle, Spalte), strTourPosID);
                // Prefix "P", stop "4711" and running number 3 give "P4711|3".
                string strDummyAuNr = strPrefix + strTourPosID + CWKLNG.NOWKT("|") + iSatzNr;
                // The units stored are the dEinheiten argument, not the item's Einheiten.
                cursor.SQLExecute(string.Format(
                    CWKLNG.NOWKT("INSERT INTO {0} ({1}_ARTIKEL_NR, {1}_ARTIKEL_NAME, {1}_DUMMY_AUNR, {1}_ORG_AUNR, {1}_TOURPOS_LADEN, {1}_TOURPOS_ENTLADEN, {1}_PREIS, {1}_UST, {1}_PACK_ANZ, {1}_BELADEST_NR, {1}_BELADEST_ART, {1}_ENTLADEST_NR, {1}_ENTLADEST_ART, {1}_TOURPOS_ID, {1}_EINHEITEN) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)"), Tabelle, Spalte),
                    strArtikelNummer, strArtikelName, strDummyAuNr, strAuKopfNr,
                    strPosIDLaden, strPosIDEntladen, dPreis, dUSt, iPackAnz, BeladestelleNummer, BeladstelleArt,
                    EntladestellenNummer, EntladestellenArt, strTourPosID, dEinheiten);
            }
        }

        /// <summary>Order quantity record (132) for the item: order, tour, article, packs, units, kind.</summary>
        public void WriteSA132(string strAuNr, string strAuKopfNr, double dEinheiten, int iKommissionierung)
        {
            // The tour is the current setup tour; the order numbers and units come from the
            // caller.
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart132(iKommissionierung, strAuNr, strAuKopfNr, CBcSetup.Instance.m_strTourID, strTourPosID,
                strPosIDLaden, strPosIDEntladen, strArtikelNummer, iPackAnz, dEinheiten, EntladestellenNummer, EntladestellenArt);
        }

        protected static void Load<T>(CBewegungsdatenContainer<T> container, string tourPosID, bool bAlsEntladestelle, string tabelle, string spalte, Func<CDbCursorSql, T> create)
            where T : CBewegungsdatenItemBasis
        {
            // The container is emptied and bound to the stop before any row is read.
            container.SetContext(tourPosID);
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                // With bAlsEntladestelle the rows whose unloading stop is tourPosID are read,
                // otherwise the rows stored for the stop.
                string strFeld = bAlsEntladestelle ? spalte + CWKLNG.NOWKT("_TOURPOS_ENTLADEN") : spalte + CWKLNG.NOWKT("_TOURPOS_ID");
                cursor.SQLQuery(string.Format(CWKLNG.NOWKT("SELECT * FROM {0} WHERE {1} = ? ORDER BY {2}_ID"), tabelle, strFeld, spalte), tourPosID);
                for (bool b = cursor.MoveFirst(); b; b = cursor.MoveNext())
                {
                    // create builds the item from the common columns; name, order number and price
                    // are set here since the constructors used do not take them.
                    T item = create(cursor);
                    item.strArtikelName = cursor.GetString(spalte + CWKLNG.NOWKT("_ARTIKEL_NAME"));
                    item.strAuKopfNr = cursor.GetString(spalte + CWKLNG.NOWKT("_ORG_AUNR"));
                    item.dPreis = cursor.GetDouble(spalte + CWKLNG.NOWKT("_PREIS"));
                    // Rows with the same Key merge into one item.
                    container.Add(item);
                }
            }
            // A container loaded with items counts as processed, an empty one as not processed.
            container.SetProcessed(container.Count > 0);
        }

        protected static object[] Felder(CDbCursorSql c, string s)
        {
            // The eleven values are in the order the subclass constructors expect (indices 0 to
            // 10); the price is not among them, and changing the order breaks the casts in the
            // Load lambdas.
            return new object[] {
                c.GetString(s + "_ARTIKEL_NR"), c.GetString(s + "_TOURPOS_LADEN"), c.GetString(s + "_TOURPOS_ENTLADEN"), c.GetInt(s + "_PACK_ANZ"), c.GetDouble(s + "_UST"),
                c.GetString(s + "_BELADEST_NR"), c.GetString(s + "_BELADEST_ART"), c.GetString(s + "_ENTLADEST_NR"), c.GetString(s + "_ENTLADEST_ART"),
                c.GetString(s + "_TOURPOS_ID"), c.GetDouble(s + "_EINHEITEN") };
        }

        /// <summary>New dummy order numbers start again for the tour (running numbers in Setup).</summary>
        public static void InitLfNr_AuftragsNummerNeu()
        {
            // Resets both running-number entries of the setup to their start values.
            CBcSetup.Instance.WriteSetup(CWKLNG.NOWKT("SETUP_XE_NR = '1'"));
            CBcSetup.Instance.WriteSetup(CWKLNG.NOWKT("SETUP_XF_NR = '999'"));
        }
    }

    public class CLeergutBewegungsdatenItem : CBewegungsdatenItemBasis
    {
        protected override string Tabelle { get { return CWKLNG.NOWKT("Leergutbewegungen"); } }
        protected override string Spalte { get { return CWKLNG.NOWKT("LGB"); } }

        public CLeergutBewegungsdatenItem(string prefix, string artikelNummer, string posIDLaden, string posIDEntladen, int packAnz, double ust,
            string beladestelleNummer, string beladestelleArt, string entladestellenNummer, string entladestellenArt, string tourPosID, double einheiten)
            : base(prefix, artikelNummer, posIDLaden, posIDEntladen, packAnz, 0, ust, beladestelleNummer, beladestelleArt, entladestellenNummer, entladestellenArt, tourPosID, einheiten)
        {
        }

        /// <summary>Empties taken back at stop strTourPosID for the unloading stop (or warehouse) given.</summary>
        public CLeergutBewegungsdatenItem(string prefix, string artikelNummer, string tourPosID, string posIDZiel, int packAnz, int preis, string mengeDifferenzierung,
            string posIDLaden, string posIDEntladen, string entladestellenNummer, string entladestellenArt)
            : base(prefix, artikelNummer, string.IsNullOrEmpty(posIDLaden) ? tourPosID : posIDLaden, string.IsNullOrEmpty(posIDEntladen) ? posIDZiel : posIDEntladen, packAnz, preis, 0,
                  "", "", entladestellenNummer, entladestellenArt, tourPosID, 0)
        {
            // The loading stop defaults to tourPosID and the unloading stop to posIDZiel when not
            // given; the VAT is 0.
            strMengeDifferenzierung = mengeDifferenzierung ?? "";
        }

        /// <summary>Empties of a loading point (manager) for an unloading point.</summary>
        public CLeergutBewegungsdatenItem(string prefix, string artikelNummer, string tourPosID, string posIDEntladen, int packAnz, int preis, bool bBeladestelle,
            string beladestelleNummer, string beladestelleArt, string entladestellenNummer, string entladestellenArt)
            : base(prefix, artikelNummer, tourPosID, posIDEntladen, packAnz, preis, 0, bBeladestelle ? beladestelleNummer : "", bBeladestelle ? beladestelleArt : "",
                  entladestellenNummer, entladestellenArt, tourPosID, 0)
        {
        }

        public static void Load(CBewegungsdatenContainer<CLeergutBewegungsdatenItem> container, string tourPosID, bool bAlsEntladestelle)
        {
            Load(container, tourPosID, bAlsEntladestelle, CWKLNG.NOWKT("Leergutbewegungen"), CWKLNG.NOWKT("LGB"), c =>
            {
                object[] f = Felder(c, CWKLNG.NOWKT("LGB"));
                // Items read back get the prefix "P" whatever prefix they were written with.
                return new CLeergutBewegungsdatenItem(CWKLNG.NOWKT("P"), (string)f[0], (string)f[1], (string)f[2], (int)f[3], (double)f[4], (string)f[5], (string)f[6], (string)f[7], (string)f[8], (string)f[9], (double)f[10]);
            });
        }

        public static List<CLeergutBewegungsdatenItem> GetEntladestellenItems(CBewegungsdatenContainer<CLeergutBewegungsdatenItem> container, string entladestellenNummer, string entladestellenArt, string verwalterNummer, string verwalterArt)
        {
            List<CLeergutBewegungsdatenItem> items = new List<CLeergutBewegungsdatenItem>();
            foreach (CLeergutBewegungsdatenItem item in container)
            {
                // All four values must match exactly, with null arguments compared as empty
                // strings; the manager is the item's loading point.
                if (item.EntladestellenNummer == (entladestellenNummer ?? "") && item.EntladestellenArt == (entladestellenArt ?? "")
                    && item.VerwalterNummer == (verwalterNummer ?? "") && item.VerwalterArt == (verwalterArt ?? ""))
                    items.Add(item);
            }
            return items;
        }
    }

    /// <summary>
    /// Services use the same fields and rules as empties, stored in table Dienstleistungbewegungen
    /// with prefix DLB.
    /// </summary>
    public class CDienstleistungBewegungsdatenItem : CBewegungsdatenItemBasis
    {
        protected override string Tabelle { get { return CWKLNG.NOWKT("Dienstleistungbewegungen"); } }
        protected override string Spalte { get { return CWKLNG.NOWKT("DLB"); } }

        public CDienstleistungBewegungsdatenItem(string prefix, string artikelNummer, string posIDLaden, string posIDEntladen, int packAnz, double ust,
            string beladestelleNummer, string beladestelleArt, string entladestellenNummer, string entladestellenArt, string tourPosID, double einheiten)
            : base(prefix, artikelNummer, posIDLaden, posIDEntladen, packAnz, 0, ust, beladestelleNummer, beladestelleArt, entladestellenNummer, entladestellenArt, tourPosID, einheiten)
        {
        }

        public static void Load(CBewegungsdatenContainer<CDienstleistungBewegungsdatenItem> container, string tourPosID, bool bAlsEntladestelle)
        {
            Load(container, tourPosID, bAlsEntladestelle, CWKLNG.NOWKT("Dienstleistungbewegungen"), CWKLNG.NOWKT("DLB"), c =>
            {
                object[] f = Felder(c, CWKLNG.NOWKT("DLB"));
                // Built like empties, with prefix "P", price 0 until Load sets it from the row.
                return new CDienstleistungBewegungsdatenItem(CWKLNG.NOWKT("P"), (string)f[0], (string)f[1], (string)f[2], (int)f[3], (double)f[4], (string)f[5], (string)f[6], (string)f[7], (string)f[8], (string)f[9], (double)f[10]);
            });
        }
    }
}
