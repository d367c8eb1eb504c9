/*
 * Holds the two values passed to TriggerUpdateResult as read-only event data; the constructor
 * stores them, and P0 and P1 return them unchanged.
 */
using System;

namespace DE.Velviren.Android.Lorriria
{
	public class OpenLREventArgs : global::System.EventArgs {

		public OpenLREventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		int p0;
		public int P0 {
			get { return p0; }
		}

		global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}
}
