/*
 * Defines six argument holders, one per listener callback, which the implementor fills with the
 * callback's values when it raises a handler. Each copies its constructor arguments into private
 * fields and exposes them through get-only properties named P0, P1 and so on, in the Java
 * callback's parameter order, with nothing checked or converted.
 */
using System;

namespace DE.Velviren.Android.Lorriria
{
    public class ActivateExtendedVehicleAttributesResultEventArgs : global::System.EventArgs
    {
        /// <summary>
        /// Values are stored exactly as received; a null ApiError stays null.
        /// </summary>
        public ActivateExtendedVehicleAttributesResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        /// <summary>
        /// The fields are assigned only in the constructor and have no setters, so values cannot
        /// change once the event has been raised.
        /// </summary>
        int p0;
        public int P0 {
            get { return p0; }
        }

        global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
        public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
            get { return p1; }
        }
    }

    public class ActivateVehicleProfileResultEventArgs : global::System.EventArgs
    {
        public ActivateVehicleProfileResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        int p0;
        public int P0 {
            get { return p0; }
        }

        global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
        public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
            get { return p1; }
        }
    }

    /// <summary>
    /// P2 is the extra int that this callback adds after the ApiError.
    /// </summary>
    public class GetActiveVehicleProfileResultEventArgs : global::System.EventArgs
    {
        public GetActiveVehicleProfileResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }

        int p0;
        public int P0 {
            get { return p0; }
        }

        global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
        public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
            get { return p1; }
        }

        int p2;
        public int P2 {
            get { return p2; }
        }
    }

    /// <summary>
    /// Holds twelve values in Java order: P0 an int, P1 the ApiError, P2 the string, P3 the
    /// VehicleType, P4 an int, P5 to P9 the five doubles, P10 an int and P11 the VehicleLoadTrc.
    /// </summary>
    public class GetVehicleProfileResultEventArgs : global::System.EventArgs
    {
        public GetVehicleProfileResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, string p2, global::DE.Velviren.Android.Lorriria.Enums.VehicleType p3, int p4, double p5, double p6, double p7, double p8, double p9, int p10, global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc p11)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            this.p4 = p4;
            this.p5 = p5;
            this.p6 = p6;
            this.p7 = p7;
            this.p8 = p8;
            this.p9 = p9;
            this.p10 = p10;
            this.p11 = p11;
        }

        int p0;
        public int P0 {
            get { return p0; }
        }

        global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
        public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
            get { return p1; }
        }

        /// <summary>
        /// Kept as passed in; no check for null or empty text is made here.
        /// </summary>
        string p2;
        public string P2 {
            get { return p2; }
        }

        global::DE.Velviren.Android.Lorriria.Enums.VehicleType p3;
        public global::DE.Velviren.Android.Lorriria.Enums.VehicleType P3 {
            get { return p3; }
        }

        int p4;
        public int P4 {
            get { return p4; }
        }

        /// <summary>
        /// The five doubles P5 to P9 keep the order they had in the Java call, so swapping two of
        /// them anywhere on the path silently mixes values of the same type.
        /// </summary>
        double p5;
        public double P5 {
            get { return p5; }
        }

        double p6;
        public double P6 {
            get { return p6; }
        }

        double p7;
        public double P7 {
            get { return p7; }
        }

        double p8;
        public double P8 {
            get { return p8; }
        }

        double p9;
        public double P9 {
            get { return p9; }
        }

        int p10;
        public int P10 {
            get { return p10; }
        }

        global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc p11;
        public global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc P11 {
            get { return p11; }
        }
    }

    /// <summary>
    /// Unlike the other holders, both ints come first as P0 and P1 and the ApiError is last as P2;
    /// code that reads P1 as the error here gets an int instead.
    /// </summary>
    public class GetVehicleProfilesCountResultEventArgs : global::System.EventArgs
    {
        public GetVehicleProfilesCountResultEventArgs (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }

        int p0;
        public int P0 {
            get { return p0; }
        }

        int p1;
        public int P1 {
            get { return p1; }
        }

        global::DE.Velviren.Android.Lorriria.Enums.ApiError p2;
        public global::DE.Velviren.Android.Lorriria.Enums.ApiError P2 {
            get { return p2; }
        }
    }

    /// <summary>
    /// Same two-value layout as the activation holders: P0 is the int and P1 the ApiError.
    /// </summary>
    public class SetExtendedVehicleAttributesResultEventArgs : global::System.EventArgs
    {
        public SetExtendedVehicleAttributesResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        int p0;
        public int P0 {
            get { return p0; }
        }

        global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
        public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
            get { return p1; }
        }
    }
}
