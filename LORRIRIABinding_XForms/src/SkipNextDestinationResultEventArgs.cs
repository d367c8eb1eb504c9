/*
 * Passes an int and an ApiError value to event handlers. They are stored once at construction and
 * exposed through P0 and P1, which have no setters.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	public  class SkipNextDestinationResultEventArgs : EventArgs
	{

		private int p0;
		private DE.Velviren.Android.Lorriria.Enums.ApiError p1;

		public SkipNextDestinationResultEventArgs (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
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
	}
}
