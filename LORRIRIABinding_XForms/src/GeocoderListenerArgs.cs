/*
 * Event argument classes for geocoder callbacks. Each copies its constructor arguments into
 * read-only properties that keep the same numbering.
 */
using System;
using DE.Velviren.Android.Lorriria.Enums;

namespace DE.Velviren.Android.Lorriria {

	/// <summary>
	/// ApiError comes third here (P2), after two ints, unlike the GPS result classes where it comes
	/// second.
	/// </summary>
	public class GeocodeAddressResultEventArgs : EventArgs {
		public GeocodeAddressResultEventArgs (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			P0 = p0;
			P1 = p1;
			P2 = p2;
		}

		public int P0 { get; private set; }
		public int P1 { get; private set; }
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P2 { get; private set; }
	}

	/// <summary>
	/// ApiError is P1, followed by two doubles (P2, P3) and six strings (P4 to P9). The strings are
	/// stored as given, so any of them may be null or empty.
	/// </summary>
	public class GetGeocodedAddressResultEventArgs : EventArgs {
		public GetGeocodedAddressResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, double p2, double p3, string p4, string p5, string p6, string p7, string p8, string p9)
		{
			P0 = p0;
			P1 = p1;
			P2 = p2;
			P3 = p3;
			P4 = p4;
			P5 = p5;
			P6 = p6;
			P7 = p7;
			P8 = p8;
			P9 = p9;
		}

		public int P0 { get; private set; }
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 { get; private set; }
		public double P2 { get; private set; }
		public double P3 { get; private set; }
		public string P4 { get; private set; }
		public string P5 { get; private set; }
		public string P6 { get; private set; }
		public string P7 { get; private set; }
		public string P8 { get; private set; }
		public string P9 { get; private set; }
	}
}
