/*
 * Read-only address with optional coordinates; Latitude and Longitude are plain doubles, so
 * hasLatitude and hasLongitude must be checked first.
 */
namespace Interfaces
{
	public interface IWkAddress
	{
		string AdminArea { get; }

		string CountryCode { get; }

		string CountryName { get; }

		string FeatureName { get; }

		bool hasLatitude { get; }

		bool hasLongitude { get; }

		double Latitude { get; }

		string Locality { get; }

		double Longitude { get; }

		string Phone { get; }

		string PostalCode { get; }

		string Premises { get; }

		string SubAdminArea { get; }

		string SubLocality { get; }

		string SubThoroughfare { get; }

		string Thoroughfare { get; }

		string Url { get; }
	}
}
