/*
 * Bundles an int, an ApiError value and a second int into EventArgs. The constructor is the only
 * place the fields are written, so each property returns exactly what was passed in.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	public  class GetEmergencyRouteRadiusResultEventArgs : EventArgs
	{

		private int p0;
		private DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		private int p2;

		public GetEmergencyRouteRadiusResultEventArgs (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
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

		public DE.Velviren.Android.Lorriria.Enums.ApiError P1 { 
			get { 
				return this.p1; 
			}
		}

		public int P2 { 
			get { 
				return this.p2; 
			}
		}
	}
}
