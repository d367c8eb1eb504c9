/*
 * Read-only event data of two doubles, two strings and a double, returned by P0 to P4 in
 * constructor order.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	public  class CoiInfoEventArgs : EventArgs
	{

		private double p0;
		private double p1;
		private string p2;
		private string p3;
		private double p4;

		/// <summary>
		/// Arguments are stored without checks, so P2 and P3 return null if null was passed.
		/// </summary>
		public CoiInfoEventArgs (double p0, double p1, string p2, string p3, double p4)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
			this.p4 = p4;
		}

		public double P0 { 
			get { 
				return this.p0; 
			}
		}

		public double P1 { 
			get { 
				return this.p1; 
			}
		}

		public string P2 { 
			get { 
				return this.p2; 
			}
		}

		public string P3 { 
			get { 
				return this.p3; 
			}
		}

		public double P4 { 
			get { 
				return this.p4; 
			}
		}
	}
}
