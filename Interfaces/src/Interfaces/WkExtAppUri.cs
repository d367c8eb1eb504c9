/*
 * Keeps seven external application or service identifiers in reverse-domain form as static
 * strings. Each string is run once through CWKLNG.NOWKT when the class is first initialized. The
 * class has no instance members, so it is read only through these static fields.
 */
namespace Interfaces
{
    public class WkExtAppUri
    {
        public static readonly string MapTrip =                   CWKLNG.NOWKT("de.velviren.maptrip.navi" );
        public static readonly string MapTripLic =                CWKLNG.NOWKT("de.velviren.maptrip.navi.license" );
        public static readonly string ZenmeFen =                    CWKLNG.NOWKT("com.zenmefen.navpad.navapp");
        public static readonly string ZebraDataWedge =            CWKLNG.NOWKT("com.symbol.datawedge.ScanningService");
        public static readonly string SymbolDataWedge =           CWKLNG.NOWKT("com.symbol.datawedge");
        public static readonly string MotorolaDataWedge =         CWKLNG.NOWKT("com.motorolasolutions.emdk.datawedge");
        public static readonly string M3DataWedge =               CWKLNG.NOWKT("com.m3.scanemul");
    }
}
