/*
 * Resolves Java class names from four Java packages to .NET types for the Java interop layer.
 * RegisterPackages hands TypeManager the package prefixes together with one converter per package.
 * Each converter builds its package's table of "javaName:managedName" strings on first use, keeps
 * it in a static field, and passes it to Lookup. Lookup asks TypeManager.LookupTypeMapping for the
 * managed name and resolves it with Type.GetType.
 */
using System;
using Com.Zenmefen.Navapp;
using Com.Zenmefen.Navapp.Compatibility.Apilevel1;
using Com.Zenmefen.Navapp.Internals;
using Com.Zenmefen.Navui.Api;

namespace Java.Interop {
	class __TypeRegistrations {
		/// <summary>
		/// Each table stays null until its package's converter first runs, then is filled once and
		/// reused for every later lookup in that package.
		/// </summary>
		static string[] package_com_zenmefen_navapp_compatibility_apilevel1_mappings;
		static string[] package_com_zenmefen_navapp_mappings;
		static string[] package_com_zenmefen_navapp_internals_mappings;
		static string[] package_com_zenmefen_navui_api_mappings;

		public static void RegisterPackages ()
		{
			// The prefix array and the converter array list the same four packages in the same
			// order, so adding a package means appending to both at matching positions.
			TypeManager.RegisterPackages (
					new[] { "com/zenmefen/navapp/compatibility/apilevel1", "com/zenmefen/navapp", "com/zenmefen/navapp/internals", "com/zenmefen/navui/api" },
					new[] { new Converter <string, Type> (lookup_com_zenmefen_navapp_compatibility_apilevel1_package),  new Converter <string, Type> (lookup_com_zenmefen_navapp_package),  new Converter <string, Type> (lookup_com_zenmefen_navapp_internals_package),  new Converter <string, Type> (lookup_com_zenmefen_navui_api_package) }
			);
		}

		/// <summary>
		/// Each entry has the form "javaName:managedName". For example,
		/// "com/zenmefen/navapp/Trip$PlanResult" gives "Com.Zenmefen.Navapp.TripPlanResult". Returns
		/// null when no entry matches, or when Type.GetType cannot resolve the managed name.
		/// </summary>
		static Type Lookup (string[] mappings, string javaType)
		{
			var n = TypeManager.LookupTypeMapping (mappings, javaType);
			if (n == null)
				return null;
			// The mapped name carries no assembly, so Type.GetType searches only the calling
			// assembly and the core library, and a type defined elsewhere gives null here.
			return Type.GetType (n);
		}

		static Type lookup_com_zenmefen_navapp_compatibility_apilevel1_package (string klass)
		{
			if (package_com_zenmefen_navapp_compatibility_apilevel1_mappings == null) {
				// These Java names repeat ones in com/zenmefen/navapp but map to separate .NET
				// types. The package decides which table is searched, so they never clash.
				package_com_zenmefen_navapp_compatibility_apilevel1_mappings = new string[]{
					"com/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult:Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult",
					"com/zenmefen/navapp/compatibility/apilevel1/Trip$SpeedLimitResult:Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripSpeedLimitResult",
					"com/zenmefen/navapp/compatibility/apilevel1/Trip$SpeedShieldLuminance:Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripSpeedShieldLuminance",
					"com/zenmefen/navapp/compatibility/apilevel1/Trip$SpeedShieldShape:Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripSpeedShieldShape",
					"com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult:Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult",
				};
			}
			return Lookup (package_com_zenmefen_navapp_compatibility_apilevel1_mappings, klass);
		}

		static Type lookup_com_zenmefen_navapp_package (string klass)
		{
			if (package_com_zenmefen_navapp_mappings == null) {
				package_com_zenmefen_navapp_mappings = new string[]{
					"com/zenmefen/navapp/Debug$CurrentLocationResult:Com.Zenmefen.Navapp.DebugCurrentLocationResult",
					"com/zenmefen/navapp/Debug$TripDemoResult:Com.Zenmefen.Navapp.DebugTripDemoResult",
					"com/zenmefen/navapp/LocationManager$DisplayLocationResult:Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult",
					"com/zenmefen/navapp/NavAppClient$Factory:Com.Zenmefen.Navapp.NavAppClientFactory",
					"com/zenmefen/navapp/NDSMapUpdateNetworkType$Attributes:Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeAttributes",
					"com/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError:Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError",
					"com/zenmefen/navapp/Track$Attributes:Com.Zenmefen.Navapp.TrackAttributes",
					"com/zenmefen/navapp/Trip$PlanResult:Com.Zenmefen.Navapp.TripPlanResult",
					"com/zenmefen/navapp/Trip$RequestError:Com.Zenmefen.Navapp.TripRequestError",
					"com/zenmefen/navapp/Trip$SpeedLimitResult:Com.Zenmefen.Navapp.TripSpeedLimitResult",
					"com/zenmefen/navapp/Trip$SpeedShieldLuminance:Com.Zenmefen.Navapp.TripSpeedShieldLuminance",
					"com/zenmefen/navapp/Trip$SpeedShieldShape:Com.Zenmefen.Navapp.TripSpeedShieldShape",
					"com/zenmefen/navapp/TripEvent$ModifyResult:Com.Zenmefen.Navapp.TripEventModifyResult",
					"com/zenmefen/navapp/VehicleProfile$Attributes:Com.Zenmefen.Navapp.VehicleProfileAttributes",
					"com/zenmefen/navapp/VehicleProfile$Error:Com.Zenmefen.Navapp.VehicleProfileError",
				};
			}
			return Lookup (package_com_zenmefen_navapp_mappings, klass);
		}

		static Type lookup_com_zenmefen_navapp_internals_package (string klass)
		{
			if (package_com_zenmefen_navapp_internals_mappings == null) {
				// The single entry maps "com/zenmefen/navapp/internals/ApiType$Type" to
				// Com.Zenmefen.Navapp.Internals.ApiTypeType, joining the outer and nested Java
				// names and dropping the '$'.
				package_com_zenmefen_navapp_internals_mappings = new string[]{
					"com/zenmefen/navapp/internals/ApiType$Type:Com.Zenmefen.Navapp.Internals.ApiTypeType",
				};
			}
			return Lookup (package_com_zenmefen_navapp_internals_mappings, klass);
		}

		static Type lookup_com_zenmefen_navui_api_package (string klass)
		{
			if (package_com_zenmefen_navui_api_mappings == null) {
				// The $Stub entries are flattened into one identifier like the other tables, but
				// the $Stub$Proxy entries keep the proxy as a separate segment after a '/', as in
				// ApiServiceStub/Proxy.
				package_com_zenmefen_navui_api_mappings = new string[]{
					"com/zenmefen/navui/api/IApiService$Stub:Com.Zenmefen.Navui.Api.ApiServiceStub",
					"com/zenmefen/navui/api/IApiService$Stub$Proxy:Com.Zenmefen.Navui.Api.ApiServiceStub/Proxy",
					"com/zenmefen/navui/api/IApiServiceCallback$Stub:Com.Zenmefen.Navui.Api.ApiServiceCallbackStub",
					"com/zenmefen/navui/api/IApiServiceCallback$Stub$Proxy:Com.Zenmefen.Navui.Api.ApiServiceCallbackStub/Proxy",
					"com/zenmefen/navui/api/IApiSession$Stub:Com.Zenmefen.Navui.Api.ApiSessionStub",
					"com/zenmefen/navui/api/IApiSession$Stub$Proxy:Com.Zenmefen.Navui.Api.ApiSessionStub/Proxy",
				};
			}
			// Like the other converters, this returns null for any class name missing from its
			// table, since Lookup stops when LookupTypeMapping finds no entry.
			return Lookup (package_com_zenmefen_navui_api_mappings, klass);
		}
	}
}
