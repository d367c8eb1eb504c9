/*
 * Maps unit and package codes to display text and scales kilogram quantities for output. Init
 * builds a static table of code triples, and the static constructor calls Init once. IsoToText
 * looks codes up in that table and keeps each answer in a shared Hashtable, so later calls for the
 * same code skip the scan. The KGM helpers compare a code against the KGM text and, on a match,
 * divide the value by 1000, returning either the number or a string with a comma as decimal mark.
 * Calling Init again rebuilds the table and empties the cache, so lookups read the new texts.
 */
using System;
using System.Collections;

namespace JalreRio {
    /// <summary>
    /// All members are static and the class holds no instance state; every lookup goes through the
    /// shared table and cache below.
    /// </summary>
    public class WkIsoMasseinheit {
        /// <summary>
        /// Each row is {code, name, display text}; IsoToText matches on index 0 and returns index
        /// 2. Row order matters because a lookup stops at the first matching code.
        /// </summary>
        static private string[][] aTabelle;
        /// <summary>
        /// Cache from normalized code to the text IsoToText returned for it, including codes that
        /// were not found, which map to themselves. IsoToText locks on this object while reading
        /// and adding.
        /// </summary>
        static Hashtable mConversion = new Hashtable();
        /// <summary>
        /// Runs Init before the first use of any static member, so aTabelle is set by the time
        /// IsoToText scans it.
        /// </summary>
        static WkIsoMasseinheit() {
            Init();
        }

        /// <summary>
        /// Rebuilds the whole table from CWKLNG and LNG calls each time it runs, so the texts
        /// produced through LNG.DE are read afresh. It is public, so callers can refresh the texts.
        /// </summary>
        public static void Init() {
            // Cleared first so cached results from the previous table are not returned after the
            // rebuild.
            mConversion.Clear();
            // Several codes share one display source: ZCO through ZC9 all use WKT_(47992), and ZP2
            // through ZP6 and the first PF row share WKT_(37830). PF appears twice, first as
            // Palette and later as Portionsflasche. Because the scan in IsoToText returns the
            // first hit, PF yields the Palette row's text. TG and TO both carry Topf, and PCE and
            // ST both carry Stück as name.
            aTabelle = new string[][] {new string[]{CWKLNG.NOWKT("ZCO"), CWKLNG.NOWKT("Colis"), LNG.DE(CWKLNG.WKT_(47992))}, 
new string[]{CWKLNG.NOWKT("ZC2"), CWKLNG.NOWKT("Colis2"), LNG.DE(CWKLNG.WKT_(47992))}, 
new string[]{CWKLNG.NOWKT("ZC3"), CWKLNG.NOWKT("Colis3"), LNG.DE(CWKLNG.WKT_(47992))}, 
new string[]{CWKLNG.NOWKT("ZC4"), CWKLNG.NOWKT("Colis4"), LNG.DE(CWKLNG.WKT_(47992))}, 
new string[]{CWKLNG.NOWKT("ZC5"), CWKLNG.NOWKT("Colis5"), LNG.DE(CWKLNG.WKT_(47992))}, 
new string[]{CWKLNG.NOWKT("ZC6"), CWKLNG.NOWKT("Colis6"), LNG.DE(CWKLNG.WKT_(47992))}, 
new string[]{CWKLNG.NOWKT("ZC7"), CWKLNG.NOWKT("Colis7"), LNG.DE(CWKLNG.WKT_(47992))}, 
new string[]{CWKLNG.NOWKT("ZC8"), CWKLNG.NOWKT("Colis8"), LNG.DE(CWKLNG.WKT_(47992))}, 
new string[]{CWKLNG.NOWKT("ZC9"), CWKLNG.NOWKT("Colis9"), LNG.DE(CWKLNG.WKT_(47992))}, 
new string[]{CWKLNG.NOWKT("KGM"), CWKLNG.NOWKT("Kilogramm"), LNG.DE(CWKLNG.NOWKT("kg"))}, 
new string[]{CWKLNG.NOWKT("ZP2"), CWKLNG.NOWKT("Palette2"), LNG.DE(CWKLNG.WKT_(37830))}, 
new string[]{CWKLNG.NOWKT("ZP3"), CWKLNG.NOWKT("Palette3"), LNG.DE(CWKLNG.WKT_(37830))}, 
new string[]{CWKLNG.NOWKT("ZP4"), CWKLNG.NOWKT("Palette4"), LNG.DE(CWKLNG.WKT_(37830))}, 
new string[]{CWKLNG.NOWKT("ZP5"), CWKLNG.NOWKT("Palette5"), LNG.DE(CWKLNG.WKT_(37830))}, 
new string[]{CWKLNG.NOWKT("ZP6"), CWKLNG.NOWKT("Palette6"), LNG.DE(CWKLNG.WKT_(37830))}, 
new string[]{CWKLNG.NOWKT("PF"), CWKLNG.NOWKT("Palette"), LNG.DE(CWKLNG.WKT_(37830))}, 
new string[]{CWKLNG.NOWKT("ZL2"), CWKLNG.NOWKT("Palettenlage2"), LNG.DE(CWKLNG.WKT_(83501))}, 
new string[]{CWKLNG.NOWKT("ZL3"), CWKLNG.NOWKT("Palettenlage3"), LNG.DE(CWKLNG.WKT_(83501))}, 
new string[]{CWKLNG.NOWKT("ZL4"), CWKLNG.NOWKT("Palettenlage4"), LNG.DE(CWKLNG.WKT_(83501))}, 
new string[]{CWKLNG.NOWKT("ZL5"), CWKLNG.NOWKT("Palettenlage5"), LNG.DE(CWKLNG.WKT_(83501))}, 
new string[]{CWKLNG.NOWKT("ZL6"), CWKLNG.NOWKT("Palettenlage6"), LNG.DE(CWKLNG.WKT_(83501))}, 
new string[]{CWKLNG.NOWKT("PLL"), CWKLNG.NOWKT("Palettenlage"), LNG.DE(CWKLNG.WKT_(83501))}, 
new string[]{CWKLNG.NOWKT("PCE"), CWKLNG.NOWKT("Stück"), LNG.DE(CWKLNG.WKT_(17187))}, 
new string[]{CWKLNG.NOWKT("BA"), CWKLNG.NOWKT("Ballen"), LNG.DE(CWKLNG.NOWKT("Ballen"))}, 
new string[]{CWKLNG.NOWKT("BD"), CWKLNG.NOWKT("Bund"), LNG.DE(CWKLNG.NOWKT("Bund"))}, 
new string[]{CWKLNG.NOWKT("BE"), CWKLNG.NOWKT("Becher"), LNG.DE(CWKLNG.NOWKT("Becher"))}, 
new string[]{CWKLNG.NOWKT("BF"), CWKLNG.NOWKT("Beutel, flach"), LNG.DE(CWKLNG.NOWKT("Beutel, flach"))}, 
new string[]{CWKLNG.NOWKT("BG"), CWKLNG.NOWKT("Bogen"), LNG.DE(CWKLNG.NOWKT("Bogen"))}, 
new string[]{CWKLNG.NOWKT("BK"), CWKLNG.NOWKT("Block"), LNG.DE(CWKLNG.NOWKT("Block"))}, 
new string[]{CWKLNG.NOWKT("BP"), CWKLNG.NOWKT("Blockpackung"), LNG.DE(CWKLNG.NOWKT("Blockpackung"))}, 
new string[]{CWKLNG.NOWKT("BR"), CWKLNG.NOWKT("Brief"), LNG.DE(CWKLNG.NOWKT("Brief"))}, 
new string[]{CWKLNG.NOWKT("BS"), CWKLNG.NOWKT("Beutel, standf."), LNG.DE(CWKLNG.NOWKT("Beutel, standf."))}, 
new string[]{CWKLNG.NOWKT("BT"), CWKLNG.NOWKT("Beutel"), LNG.DE(CWKLNG.NOWKT("Beutel"))}, 
new string[]{CWKLNG.NOWKT("BX"), CWKLNG.NOWKT("Box"), LNG.DE(CWKLNG.NOWKT("Box"))}, 
new string[]{CWKLNG.NOWKT("CF"), CWKLNG.NOWKT("Klarsichtpack."), LNG.DE(CWKLNG.NOWKT("Klarsichtpack."))}, 
new string[]{CWKLNG.NOWKT("CL"), CWKLNG.NOWKT("Zentiliter"), LNG.DE(CWKLNG.NOWKT("Zentiliter"))}, 
new string[]{CWKLNG.NOWKT("CM"), CWKLNG.NOWKT("Zentimeter"), LNG.DE(CWKLNG.NOWKT("Zentimeter"))}, 
new string[]{CWKLNG.NOWKT("CO"), CWKLNG.NOWKT("Container"), LNG.DE(CWKLNG.NOWKT("Container"))}, 
new string[]{CWKLNG.NOWKT("DP"), CWKLNG.NOWKT("Doppelpackung"), LNG.DE(CWKLNG.NOWKT("Doppelpackung"))}, 
new string[]{CWKLNG.NOWKT("DS"), CWKLNG.NOWKT("Dose"), LNG.DE(CWKLNG.NOWKT("Dose"))}, 
new string[]{CWKLNG.NOWKT("DT"), CWKLNG.NOWKT("Stift"), LNG.DE(CWKLNG.NOWKT("Stift"))}, 
new string[]{CWKLNG.NOWKT("DY"), CWKLNG.NOWKT("Display"), LNG.DE(CWKLNG.NOWKT("Display"))}, 
new string[]{CWKLNG.NOWKT("DZ"), CWKLNG.NOWKT("Dutzend"), LNG.DE(CWKLNG.NOWKT("Dutzend"))}, 
new string[]{CWKLNG.NOWKT("EC"), CWKLNG.NOWKT("Ecke"), LNG.DE(CWKLNG.NOWKT("Ecke"))}, 
new string[]{CWKLNG.NOWKT("EI"), CWKLNG.NOWKT("Eimer"), LNG.DE(CWKLNG.NOWKT("Eimer"))}, 
new string[]{CWKLNG.NOWKT("EK"), CWKLNG.NOWKT("Einwegfla. I"), LNG.DE(CWKLNG.NOWKT("Einwegfla. I"))}, 
new string[]{CWKLNG.NOWKT("EP"), CWKLNG.NOWKT("Einwegfla. II"), LNG.DE(CWKLNG.NOWKT("Einwegfla. II"))}, 
new string[]{CWKLNG.NOWKT("ES"), CWKLNG.NOWKT("Einwegfla. III"), LNG.DE(CWKLNG.NOWKT("Einwegfla. III"))}, 
new string[]{CWKLNG.NOWKT("ET"), CWKLNG.NOWKT("Etui"), LNG.DE(CWKLNG.NOWKT("Etui"))}, 
new string[]{CWKLNG.NOWKT("FA"), CWKLNG.NOWKT("Fass"), LNG.DE(CWKLNG.NOWKT("Fass"))}, 
new string[]{CWKLNG.NOWKT("FF"), CWKLNG.NOWKT("Fensterbeutel"), LNG.DE(CWKLNG.NOWKT("Fensterbeutel"))}, 
new string[]{CWKLNG.NOWKT("FL"), CWKLNG.NOWKT("Flasche"), LNG.DE(CWKLNG.NOWKT("Flasche"))}, 
new string[]{CWKLNG.NOWKT("FO"), CWKLNG.NOWKT("Form"), LNG.DE(CWKLNG.NOWKT("Form"))}, 
new string[]{CWKLNG.NOWKT("GA"), CWKLNG.NOWKT("Garnitur"), LNG.DE(CWKLNG.NOWKT("Garnitur"))}, 
new string[]{CWKLNG.NOWKT("GK"), CWKLNG.NOWKT("Geschenkkarton"), LNG.DE(CWKLNG.NOWKT("Geschenkkarton"))}, 
new string[]{CWKLNG.NOWKT("GL"), CWKLNG.NOWKT("Glas"), LNG.DE(CWKLNG.NOWKT("Glas"))}, 
new string[]{CWKLNG.NOWKT("GR"), CWKLNG.NOWKT("Gramm"), LNG.DE(CWKLNG.NOWKT("Gramm"))}, 
new string[]{CWKLNG.NOWKT("GS"), CWKLNG.NOWKT("Gros"), LNG.DE(CWKLNG.NOWKT("Gros"))}, 
new string[]{CWKLNG.NOWKT("GW"), CWKLNG.NOWKT("Gewickelt"), LNG.DE(CWKLNG.NOWKT("Gewickelt"))}, 
new string[]{CWKLNG.NOWKT("HB"), CWKLNG.NOWKT("Hobbock"), LNG.DE(CWKLNG.NOWKT("Hobbock"))}, 
new string[]{CWKLNG.NOWKT("HE"), CWKLNG.NOWKT("Heft"), LNG.DE(CWKLNG.NOWKT("Heft"))}, 
new string[]{CWKLNG.NOWKT("HG"), CWKLNG.NOWKT("Händlergebinde"), LNG.DE(CWKLNG.NOWKT("Händlergebinde"))}, 
new string[]{CWKLNG.NOWKT("HL"), CWKLNG.NOWKT("Hektoliter"), LNG.DE(CWKLNG.NOWKT("Hektoliter"))}, 
new string[]{CWKLNG.NOWKT("HP"), CWKLNG.NOWKT("Hülse aus Plast"), LNG.DE(CWKLNG.NOWKT("Hülse aus Plast"))}, 
new string[]{CWKLNG.NOWKT("HS"), CWKLNG.NOWKT("Handtuchsack"), LNG.DE(CWKLNG.NOWKT("Handtuchsack"))}, 
new string[]{CWKLNG.NOWKT("JS"), CWKLNG.NOWKT("Jutesack"), LNG.DE(CWKLNG.NOWKT("Jutesack"))}, 
new string[]{CWKLNG.NOWKT("KA"), CWKLNG.NOWKT("Karton"), LNG.DE(CWKLNG.NOWKT("Karton"))}, 
new string[]{CWKLNG.NOWKT("KB"), CWKLNG.NOWKT("Kunststoffbehälter"), LNG.DE(CWKLNG.NOWKT("Kunststoffbehälter"))}, 
new string[]{CWKLNG.NOWKT("KC"), CWKLNG.NOWKT("Köcher"), LNG.DE(CWKLNG.NOWKT("Köcher"))}, 
new string[]{CWKLNG.NOWKT("KF"), CWKLNG.NOWKT("Kunststoff-Fla."), LNG.DE(CWKLNG.NOWKT("Kunststoff-Fla."))}, 
new string[]{CWKLNG.NOWKT("KH"), CWKLNG.NOWKT("Kasten"), LNG.DE(CWKLNG.NOWKT("Kasten"))}, 
new string[]{CWKLNG.NOWKT("KI"), CWKLNG.NOWKT("Kiste"), LNG.DE(CWKLNG.NOWKT("Kiste"))}, 
new string[]{CWKLNG.NOWKT("KN"), CWKLNG.NOWKT("Kanister"), LNG.DE(CWKLNG.NOWKT("Kanister"))}, 
new string[]{CWKLNG.NOWKT("KO"), CWKLNG.NOWKT("Korb"), LNG.DE(CWKLNG.NOWKT("Korb"))}, 
new string[]{CWKLNG.NOWKT("KR"), CWKLNG.NOWKT("Krug"), LNG.DE(CWKLNG.NOWKT("Krug"))}, 
new string[]{CWKLNG.NOWKT("KS"), CWKLNG.NOWKT("Kissen"), LNG.DE(CWKLNG.NOWKT("Kissen"))}, 
new string[]{CWKLNG.NOWKT("KT"), CWKLNG.NOWKT("Karte"), LNG.DE(CWKLNG.NOWKT("Karte"))}, 
new string[]{CWKLNG.NOWKT("KTU"), CWKLNG.NOWKT("Kartusche"), LNG.DE(CWKLNG.NOWKT("Kartusche"))}, 
new string[]{CWKLNG.NOWKT("LI"), CWKLNG.NOWKT("Liter"), LNG.DE(CWKLNG.NOWKT("Liter "))}, 
new string[]{CWKLNG.NOWKT("LL"), CWKLNG.NOWKT("Laugenfilter"), LNG.DE(CWKLNG.NOWKT("Laugenfilter"))}, 
new string[]{CWKLNG.NOWKT("LS"), CWKLNG.NOWKT("lose Ware"), LNG.DE(CWKLNG.NOWKT("lose Ware"))}, 
new string[]{CWKLNG.NOWKT("MA"), CWKLNG.NOWKT("Magazin"), LNG.DE(CWKLNG.NOWKT("Magazin"))}, 
new string[]{CWKLNG.NOWKT("ME"), CWKLNG.NOWKT("Meter"), LNG.DE(CWKLNG.NOWKT("Meter"))}, 
new string[]{CWKLNG.NOWKT("MG"), CWKLNG.NOWKT("Milligramm"), LNG.DE(CWKLNG.NOWKT("Milligramm"))}, 
new string[]{CWKLNG.NOWKT("MH"), CWKLNG.NOWKT("Mehrwegfla. I"), LNG.DE(CWKLNG.NOWKT("Mehrwegfla. I"))}, 
new string[]{CWKLNG.NOWKT("MK"), CWKLNG.NOWKT("Mehrwegfla. II"), LNG.DE(CWKLNG.NOWKT("Mehrwegfla. II"))}, 
new string[]{CWKLNG.NOWKT("ML"), CWKLNG.NOWKT("Milliliter"), LNG.DE(CWKLNG.NOWKT("Milliliter"))}, 
new string[]{CWKLNG.NOWKT("MM"), CWKLNG.NOWKT("Millimeter"), LNG.DE(CWKLNG.NOWKT("Millimeter"))}, 
new string[]{CWKLNG.NOWKT("MP"), CWKLNG.NOWKT("Mehrwegfla. III"), LNG.DE(CWKLNG.NOWKT("Mehrwegfla. III"))}, 
new string[]{CWKLNG.NOWKT("MS"), CWKLNG.NOWKT("Mehrwegfla. IV"), LNG.DE(CWKLNG.NOWKT("Mehrwegfla. IV"))}, 
new string[]{CWKLNG.NOWKT("MY"), CWKLNG.NOWKT("Mehrwegfla. V"), LNG.DE(CWKLNG.NOWKT("Mehrwegfla. V"))}, 
new string[]{CWKLNG.NOWKT("NB"), CWKLNG.NOWKT("Nachfüllbeutel"), LNG.DE(CWKLNG.NOWKT("Nachfüllbeutel"))}, 
new string[]{CWKLNG.NOWKT("NP"), CWKLNG.NOWKT("Normalpackung"), LNG.DE(CWKLNG.NOWKT("Normalpackung"))}, 
new string[]{CWKLNG.NOWKT("NV"), CWKLNG.NOWKT("Nennvolumen"), LNG.DE(CWKLNG.NOWKT("Nennvolumen"))}, 
new string[]{CWKLNG.NOWKT("NZ"), CWKLNG.NOWKT("Netz"), LNG.DE(CWKLNG.NOWKT("Netz"))}, 
new string[]{CWKLNG.NOWKT("PR"), CWKLNG.NOWKT("Paar"), LNG.DE(CWKLNG.NOWKT("Paar"))}, 
new string[]{CWKLNG.NOWKT("PB"), CWKLNG.NOWKT("Papierbeutel"), LNG.DE(CWKLNG.NOWKT("Papierbeutel"))}, 
new string[]{CWKLNG.NOWKT("PE"), CWKLNG.NOWKT("Premix-Beutel"), LNG.DE(CWKLNG.NOWKT("Premix-Beutel"))}, 
new string[]{CWKLNG.NOWKT("PF"), CWKLNG.NOWKT("Portionsflasche"), LNG.DE(CWKLNG.NOWKT("Portionsflasche"))}, 
new string[]{CWKLNG.NOWKT("PG"), CWKLNG.NOWKT("Packung"), LNG.DE(CWKLNG.NOWKT("Packung"))}, 
new string[]{CWKLNG.NOWKT("PH"), CWKLNG.NOWKT("Phiole"), LNG.DE(CWKLNG.NOWKT("Phiole"))}, 
new string[]{CWKLNG.NOWKT("PK"), CWKLNG.NOWKT("Paket"), LNG.DE(CWKLNG.NOWKT("Paket"))}, 
new string[]{CWKLNG.NOWKT("PL"), CWKLNG.NOWKT("Platte"), LNG.DE(CWKLNG.NOWKT("Platte"))}, 
new string[]{CWKLNG.NOWKT("PP"), CWKLNG.NOWKT("Portionspackung"), LNG.DE(CWKLNG.NOWKT("Portionspackung"))}, 
new string[]{CWKLNG.NOWKT("PS"), CWKLNG.NOWKT("Papiersack"), LNG.DE(CWKLNG.NOWKT("Papiersack"))}, 
new string[]{CWKLNG.NOWKT("RD"), CWKLNG.NOWKT("Runddose"), LNG.DE(CWKLNG.NOWKT("Runddose"))}, 
new string[]{CWKLNG.NOWKT("RG"), CWKLNG.NOWKT("Riegel"), LNG.DE(CWKLNG.NOWKT("Riegel"))}, 
new string[]{CWKLNG.NOWKT("RH"), CWKLNG.NOWKT("Röhre"), LNG.DE(CWKLNG.NOWKT("Röhre"))}, 
new string[]{CWKLNG.NOWKT("RL"), CWKLNG.NOWKT("Rolle"), LNG.DE(CWKLNG.NOWKT("Rolle"))}, 
new string[]{CWKLNG.NOWKT("RP"), CWKLNG.NOWKT("Riesenpaket"), LNG.DE(CWKLNG.NOWKT("Riesenpaket"))}, 
new string[]{CWKLNG.NOWKT("SB"), CWKLNG.NOWKT("Stahlballon"), LNG.DE(CWKLNG.NOWKT("Stahlballon"))}, 
new string[]{CWKLNG.NOWKT("SC"), CWKLNG.NOWKT("Schachtel"), LNG.DE(CWKLNG.NOWKT("Schachtel"))}, 
new string[]{CWKLNG.NOWKT("SD"), CWKLNG.NOWKT("Sprühdose"), LNG.DE(CWKLNG.NOWKT("Sprühdose"))}, 
new string[]{CWKLNG.NOWKT("SE"), CWKLNG.NOWKT("Spender"), LNG.DE(CWKLNG.NOWKT("Spender"))}, 
new string[]{CWKLNG.NOWKT("SF"), CWKLNG.NOWKT("Stahlflasche"), LNG.DE(CWKLNG.NOWKT("Stahlflasche"))}, 
new string[]{CWKLNG.NOWKT("SG"), CWKLNG.NOWKT("Stange"), LNG.DE(CWKLNG.NOWKT("Stange"))}, 
new string[]{CWKLNG.NOWKT("SI"), CWKLNG.NOWKT("Sichtpackung"), LNG.DE(CWKLNG.NOWKT("Sichtpackung"))}, 
new string[]{CWKLNG.NOWKT("SK"), CWKLNG.NOWKT("Sack"), LNG.DE(CWKLNG.NOWKT("Sack"))}, 
new string[]{CWKLNG.NOWKT("SL"), CWKLNG.NOWKT("Schale"), LNG.DE(CWKLNG.NOWKT("Schale"))}, 
new string[]{CWKLNG.NOWKT("SO"), CWKLNG.NOWKT("Sortimentspack."), LNG.DE(CWKLNG.NOWKT("Sortimentspack."))}, 
new string[]{CWKLNG.NOWKT("SP"), CWKLNG.NOWKT("Sammelpackung"), LNG.DE(CWKLNG.NOWKT("Sammelpackung"))}, 
new string[]{CWKLNG.NOWKT("SR"), CWKLNG.NOWKT("Streuer"), LNG.DE(CWKLNG.NOWKT("Streuer"))}, 
new string[]{CWKLNG.NOWKT("ST"), CWKLNG.NOWKT("Stück"), LNG.DE(CWKLNG.NOWKT("Stück"))}, 
new string[]{CWKLNG.NOWKT("TB"), CWKLNG.NOWKT("Tube"), LNG.DE(CWKLNG.NOWKT("Tube"))}, 
new string[]{CWKLNG.NOWKT("TE"), CWKLNG.NOWKT("Tetrapackung"), LNG.DE(CWKLNG.NOWKT("Tetrapackung"))}, 
new string[]{CWKLNG.NOWKT("TF"), CWKLNG.NOWKT("Tafel"), LNG.DE(CWKLNG.NOWKT("Tafel"))}, 
new string[]{CWKLNG.NOWKT("TG"), CWKLNG.NOWKT("Topf"), LNG.DE(CWKLNG.NOWKT("Topf"))}, 
new string[]{CWKLNG.NOWKT("TI"), CWKLNG.NOWKT("Tischpackung"), LNG.DE(CWKLNG.NOWKT("Tischpackung"))}, 
new string[]{CWKLNG.NOWKT("TL"), CWKLNG.NOWKT("Trommel"), LNG.DE(CWKLNG.NOWKT("Trommel"))}, 
new string[]{CWKLNG.NOWKT("TO"), CWKLNG.NOWKT("Topf"), LNG.DE(CWKLNG.NOWKT("Topf"))}, 
new string[]{CWKLNG.NOWKT("TP"), CWKLNG.NOWKT("Tragepackung"), LNG.DE(CWKLNG.NOWKT("Tragepackung"))}, 
new string[]{CWKLNG.NOWKT("TR"), CWKLNG.NOWKT("Tray"), LNG.DE(CWKLNG.NOWKT("Tray"))}, 
new string[]{CWKLNG.NOWKT("TS"), CWKLNG.NOWKT("Taschenpackung"), LNG.DE(CWKLNG.NOWKT("Taschenpackung"))}, 
new string[]{CWKLNG.NOWKT("TT"), CWKLNG.NOWKT("Tüte"), LNG.DE(CWKLNG.NOWKT("Tüte"))}, 
new string[]{CWKLNG.NOWKT("UV"), CWKLNG.NOWKT("unverpackt"), LNG.DE(CWKLNG.NOWKT("unverpackt"))}, 
new string[]{CWKLNG.NOWKT("VC"), CWKLNG.NOWKT("Vakuumpackung"), LNG.DE(CWKLNG.NOWKT("Vakuumpackung"))}, 
new string[]{CWKLNG.NOWKT("VP"), CWKLNG.NOWKT("Vorratspaket"), LNG.DE(CWKLNG.NOWKT("Vorratspaket"))}, 
new string[]{CWKLNG.NOWKT("WA"), CWKLNG.NOWKT("Wanne"), LNG.DE(CWKLNG.NOWKT("Wanne"))}, 
new string[]{CWKLNG.NOWKT("WF"), CWKLNG.NOWKT("Würfel"), LNG.DE(CWKLNG.NOWKT("Würfel"))}, 
new string[]{CWKLNG.NOWKT("YB"), CWKLNG.NOWKT("Poly-Beutel"), LNG.DE(CWKLNG.NOWKT("Poly-Beutel"))}, 
new string[]{CWKLNG.NOWKT("YS"), CWKLNG.NOWKT("Poly-Sack"), LNG.DE(CWKLNG.NOWKT("Poly-Sack"))}, 
new string[]{CWKLNG.NOWKT("ZG"), CWKLNG.NOWKT("Ziegel"), LNG.DE(CWKLNG.NOWKT("Ziegel"))}, 
new string[]{CWKLNG.NOWKT("ZO"), CWKLNG.NOWKT("Zoll"), LNG.DE(CWKLNG.NOWKT("Zoll"))}, 
new string[]{CWKLNG.NOWKT("FS"), CWKLNG.NOWKT("Faltschachtel"), LNG.DE(CWKLNG.NOWKT("Faltschachtel"))},
new string[]{CWKLNG.NOWKT("KU"), CWKLNG.NOWKT("Kuchen"), LNG.DE(CWKLNG.NOWKT("Kuchen"))},
new string[]{CWKLNG.NOWKT("TN"), CWKLNG.NOWKT("Torte"), LNG.DE(CWKLNG.NOWKT("Torte"))},
new string[]{CWKLNG.NOWKT("PO"), CWKLNG.NOWKT("Portion"), LNG.DE(CWKLNG.NOWKT("Portion"))},
new string[]{CWKLNG.NOWKT("PA"), CWKLNG.NOWKT("Päckchen"), LNG.DE(CWKLNG.NOWKT("Päckchen"))},
new string[]{CWKLNG.NOWKT("DM"), CWKLNG.NOWKT("Wert-Artikel"), LNG.DE(CWKLNG.NOWKT("Wert-Artikel"))},
            }; 
        }

        /// <summary>
        /// Recomputed through CWKLNG.NOWKT on each access rather than stored; every KGM check below
        /// compares against this value.
        /// </summary>
        public static string KGM { get { return CWKLNG.NOWKT("KGM"); } }

        /// <summary>
        /// Exact, case-sensitive comparison with no trimming, unlike IsoToText, so a padded or
        /// lower-case variant of the KGM text does not match. A null argument gives false.
        /// </summary>
        public static bool IsKGM(string str) {
            return KGM.Equals(str);
        }

        /// <summary>
        /// Divides by 1000 only when the code matches KGM; for example, 2500 with KGM gives 2.5.
        /// Any other code, including null, returns x unchanged.
        /// </summary>
        public static double ConvertKGM(double x, string strISO) {
            if (KGM.Equals(strISO)) {
                x = x / 1000;
            }
            return x;
        }
        /// <summary>
        /// For non-KGM codes the int cast truncates toward zero, so 3.7 gives "3" and -3.7 gives
        /// "-3".
        /// </summary>
        public static string ConvertFormatKGM(double x, string strISO) {
            if (!KGM.Equals(strISO)) {
                return ((int)x).ToString();
            } else {
                x = x / 1000;
                // The 0.### pattern keeps at most three decimals, drops trailing zeros and adds no
                // group separators. If the pattern comes back from NOWKT as written, 1234 becomes
                // 1.234 and is shown as "1,234", and 2000 becomes "2". String.Format here uses the
                // current culture. The Replace turns a dot decimal mark into a comma and changes
                // nothing where the culture already uses a comma.
                return String.Format(CWKLNG.NOWKT("{0:0.###}"), x).Replace('.', ',');
            }
        }

        /// <summary>
        /// Same divide-by-1000 rule as ConvertKGM, but the unit tested is strISOGebindeEinheit: 500
        /// with KGM there gives 0.5.
        /// </summary>
        public static double ConvertKGMPackArt(double x, string strISO, string strISOGebindeEinheit) {
            if (KGM.Equals(strISOGebindeEinheit)) {
                x = x / 1000;
            }
            return x;
        }
        /// <summary>
        /// Mirrors ConvertFormatKGM, with the test made on strISOGebindeEinheit. With KGM there,
        /// 750 gives "0,75"; otherwise 750.9 gives "750".
        /// </summary>
        public static string ConvertFormatKGMPackArt(double x, string strISO, string strISOGebindeEinheit) {
            if (!KGM.Equals(strISOGebindeEinheit)) {
                return ((int)x).ToString();
            } else {
                x = x / 1000;
                return String.Format(CWKLNG.NOWKT("{0:0.###}"), x).Replace('.', ',');
            }
        }

        /// <summary>
        /// Returns the display text for a code. Null gives "", and blank input gives the trimmed
        /// empty string. A normalized code that matches a row gives that row's index 2 entry, and
        /// one that matches nothing comes back as itself. Each new non-empty result is cached.
        /// </summary>
        public static String IsoToText(string strISO) {
            if (strISO == null) {
                return "";
            }
            // Normalization turns " pce " into "PCE" before lookup and caching, so differently
            // spaced or cased inputs share one cache key. ToUpperInvariant keeps the casing
            // independent of the current culture.
            strISO = strISO.Trim().ToUpperInvariant();
            // Whitespace-only input ends here and is never cached or scanned.
            if (strISO.Length==0) {
                return strISO;
            }
            // The check and the Add must happen under one lock. Hashtable.Add throws on an
            // existing key, so two threads missing the same code at once could otherwise both try
            // to add it.
            lock (mConversion) {
                if (mConversion.ContainsKey(strISO)) {
                    return (string)mConversion[strISO];
                }
                // Linear scan in row order; the first row whose code equals the normalized input
                // wins.
                for (int i = 0; i < aTabelle.Length; i++) {
                    // Ordinal, case-sensitive comparison of the uppercased input with the stored
                    // code.
                    if (strISO.Equals(aTabelle[i][0])) {
                        // Caches the display text as it stands now; a later Init clears the cache
                        // so the rebuilt table is used.
                        mConversion.Add(strISO, aTabelle[i][2]);
                        return aTabelle[i][2];
                    }
                }
                // Unknown codes are cached as themselves, so "XYZ" returns "XYZ" and later calls
                // for it skip the scan.
                mConversion.Add(strISO, strISO);
            }
            return strISO;
        }
    }
}
