/*
 * Event argument classes that carry the values of GPS listener callbacks to .NET event handlers.
 * Each constructor copies its arguments into properties with private setters, so handlers can read
 * an instance but cannot change it. Six of the classes hold an int followed by an ApiError.
 * GpsEventArgs holds seven doubles, then a GpsMsgType, then seven ints, in the order the
 * constructor receives them.
 */
using System;
using Android.Runtime;
using Java.Interop;
using DE.Velviren.Android.Lorriria.Enums;

namespace DE.Velviren.Android.Lorriria {

	/// <summary>
	/// Holds the int and ApiError of an AppendGpsSignalToNmeaFileResult callback, in that order, as
	/// P0 and P1.
	/// </summary>
	public class AppendGpsSignalToNmeaFileResultEventArgs : EventArgs {
		public AppendGpsSignalToNmeaFileResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			P0 = p0;
			P1 = p1;
		}

		public int P0 { get; private set; }
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 { get; private set; }
	}

	/// <summary>
	/// Each property P0 to P14 holds the constructor argument with the same number, so P7 is the
	/// GpsMsgType that sits between the seven doubles and the seven ints. Adding or reordering
	/// parameters means changing both this constructor and every caller that builds the arguments
	/// positionally.
	/// </summary>
	public class GpsEventArgs : EventArgs {
		public GpsEventArgs (double p0, double p1, double p2, double p3, double p4, double p5, double p6, global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType p7, int p8, int p9, int p10, int p11, int p12, int p13, int p14)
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
			P10 = p10;
			P11 = p11;
			P12 = p12;
			P13 = p13;
			P14 = p14;
		}

		public double P0 { get; private set; }
		public double P1 { get; private set; }
		public double P2 { get; private set; }
		public double P3 { get; private set; }
		public double P4 { get; private set; }
		public double P5 { get; private set; }
		public double P6 { get; private set; }
		/// <summary>
		/// The only property here that is not a number; it is stored exactly as passed, including
		/// null.
		/// </summary>
		public global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType P7 { get; private set; }
		public int P8 { get; private set; }
		public int P9 { get; private set; }
		public int P10 { get; private set; }
		public int P11 { get; private set; }
		public int P12 { get; private set; }
		public int P13 { get; private set; }
		public int P14 { get; private set; }
	}

	/// <summary>
	/// Same shape as AppendGpsSignalToNmeaFileResultEventArgs: the int is P0 and the ApiError is
	/// P1.
	/// </summary>
	public class SendGpsDataResultEventArgs : EventArgs {
		public SendGpsDataResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			P0 = p0;
			P1 = p1;
		}

		public int P0 { get; private set; }
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 { get; private set; }
	}

	/// <summary>
	/// Holds the int and ApiError of a SetGpsModeSendToServerResult callback as P0 and P1.
	/// </summary>
	public class SetGpsModeSendToServerResultEventArgs : EventArgs {
		public SetGpsModeSendToServerResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			P0 = p0;
			P1 = p1;
		}

		public int P0 { get; private set; }
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 { get; private set; }
	}

	/// <summary>
	/// Holds the int and ApiError of a SetOdometryResult callback as P0 and P1.
	/// </summary>
	public class SetOdometryResultEventArgs : EventArgs {
		public SetOdometryResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			P0 = p0;
			P1 = p1;
		}

		public int P0 { get; private set; }
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 { get; private set; }
	}

	/// <summary>
	/// Holds the int and ApiError of a StartCreatingNmeaFileResult callback as P0 and P1.
	/// </summary>
	public class StartCreatingNmeaFileResultEventArgs : EventArgs {
		public StartCreatingNmeaFileResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			P0 = p0;
			P1 = p1;
		}

		public int P0 { get; private set; }
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 { get; private set; }
	}

	/// <summary>
	/// Holds the int and ApiError of a StopCreatingNmeaFileResult callback as P0 and P1.
	/// </summary>
	public class StopCreatingNmeaFileResultEventArgs : EventArgs {
		public StopCreatingNmeaFileResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			P0 = p0;
			P1 = p1;
		}

		public int P0 { get; private set; }
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 { get; private set; }
	}

}
