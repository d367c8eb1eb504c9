/*
 * Exposes the Android bond states none, bonding and bonded as their integer values.
 */
using JalreRio;



using Android.Bluetooth;


using PriveVel.Droid;

namespace WkAndroidComponents {
  public class WkBond : Interfaces.IWkBond {
    public int None    { get { return (int)Bond.None; ; } }
    public int Bonding { get { return (int)Bond.Bonding; } }
    public int Bonded  { get { return (int)Bond.Bonded;  } }
  }

}
