/*
 * Event data of two doubles, three strings and a final double, kept in private fields and exposed
 * by the getter-only properties P0 to P5 in the constructor's argument order.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	public  class CrossingInfoEventArgs : EventArgs
	{

		private double p0;
		private double p1;
		private string p2;
		private string p3;
		private string p4;
		private double p5;

		/// <summary>
		/// Nothing is validated: null strings and NaN doubles pass straight through to the
		/// properties.
		/// </summary>
		public CrossingInfoEventArgs (double p0, double p1, string p2, string p3, string p4, double p5)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
			this.p4 = p4;
			this.p5 = p5;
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

		public string P4 { 
			get { 
				return this.p4; 
			}
		}

		public double P5 { 
			get { 
				return this.p5; 
			}
		}
	}
}
