/*
 * Wraps a single int as event data; P0 returns the value the constructor was given.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	public  class DestinationReachedEventArgs : EventArgs
	{

		private int p0;

		public DestinationReachedEventArgs (int p0)
		{
			this.p0 = p0;
		}

		public int P0 { 
			get { 
				return this.p0; 
			}
		}
	}
}
