using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	/// <summary>
	/// Holds four doubles as EventArgs, with no ApiError field. The constructor stores them in
	/// argument order and P0 through P3 read them back, so the values never change after creation.
	/// </summary>
	public  class StatusInfoEventArgs : EventArgs
	{

		private double p0;
		private double p1;
		private double p2;
		private double p3;

		public StatusInfoEventArgs (double p0, double p1, double p2, double p3)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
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
