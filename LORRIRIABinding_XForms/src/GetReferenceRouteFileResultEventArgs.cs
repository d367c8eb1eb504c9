/*
 * Packs an int, a string and an ApiError value into EventArgs. Here the ApiError comes last, as
 * P2, after the string in P1. The constructor stores a null string unchanged.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	public  class GetReferenceRouteFileResultEventArgs : EventArgs
	{

		private int p0;
		private string p1;
		private DE.Velviren.Android.Lorriria.Enums.ApiError p2;

		public GetReferenceRouteFileResultEventArgs (int p0, string p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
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

		public string P1 { 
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
