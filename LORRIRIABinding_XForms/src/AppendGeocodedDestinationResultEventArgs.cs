/*
 * Event data with the same shape as the other append results: two ints, then an ApiError. They are
 * taken in the constructor's argument order and handed back read-only as P0, P1 and P2.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	public  class AppendGeocodedDestinationResultEventArgs : EventArgs
	{

		private int p0;
		private int p1;
		private DE.Velviren.Android.Lorriria.Enums.ApiError p2;

		public AppendGeocodedDestinationResultEventArgs (int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}

		public int P0 { 
			get { 
				return this.p0; 
			}
		}

		public int P1 { 
			get { 
				return this.p1; 
			}
		}

		public DE.Velviren.Android.Lorriria.Enums.ApiError P2 { 
			get { 
				return this.p2; 
			}
		}
	}
}
