/*
 * Holds an int, an ApiError value, two bools and a final int as EventArgs for an event handler.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	public  class GetEmergencyRoutingEnabledResultEventArgs : EventArgs
	{

		private int p0;
		private DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		private bool p2;
		private bool p3;
		private int p4;

		/// <summary>
		/// The arguments map one to one onto P0 through P4, in the same order. Nothing in the class
		/// changes them afterwards, so the instance is read-only once built.
		/// </summary>
		public GetEmergencyRoutingEnabledResultEventArgs (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, bool p2, bool p3, int p4)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
			this.p4 = p4;
		}

		public int P0 { 
			get { 
				return this.p0; 
			}
		}

		public DE.Velviren.Android.Lorriria.Enums.ApiError P1 { 
			get { 
				return this.p1; 
			}
		}

		public bool P2 { 
			get { 
				return this.p2; 
			}
		}

		public bool P3 { 
			get { 
				return this.p3; 
			}
		}

		public int P4 { 
			get { 
				return this.p4; 
			}
		}
	}
}
