/*
 * Carries an int, an ApiError value and two doubles as EventArgs for an event handler. The
 * constructor stores each argument in order, and the properties only read those values back.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	public  class GetDestinationCoordinateResultEventArgs : EventArgs
	{

		private int p0;
		private DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		private double p2;
		private double p3;

		public GetDestinationCoordinateResultEventArgs (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, double p2, double p3)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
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

		public double P2 { 
			get { 
				return this.p2; 
			}
		}

		public double P3 { 
			get { 
				return this.p3; 
			}
		}
	}
}
