using System;
using Android.Runtime;


/// <summary>
/// IGPSListener.OnGps, with seven doubles, a GpsMsgType object and seven ints, reduces to
/// DDDDDDDLIIIIIII. This delegate therefore takes the two leading pointers plus those fifteen
/// values.
/// </summary>
internal delegate void _JniMarshal_PPDDDDDDDLIIIIIII_V (IntPtr jnienv, IntPtr klass, double p0, double p1, double p2, double p3, double p4, double p5, double p6, IntPtr p7, int p8, int p9, int p10, int p11, int p12, int p13, int p14);

internal delegate void _JniMarshal_PPDDDD_V (IntPtr jnienv, IntPtr klass, double p0, double p1, double p2, double p3);

internal delegate void _JniMarshal_PPDDLLD_V (IntPtr jnienv, IntPtr klass, double p0, double p1, IntPtr p2, IntPtr p3, double p4);

internal delegate void _JniMarshal_PPDDLLLD_V (IntPtr jnienv, IntPtr klass, double p0, double p1, IntPtr p2, IntPtr p3, IntPtr p4, double p5);

internal delegate void _JniMarshal_PPIIDDDLL_V (IntPtr jnienv, IntPtr klass, int p0, int p1, double p2, double p3, double p4, IntPtr p5, IntPtr p6);

/// <summary>
/// Callbacks of the form (int, int, ApiError), such as GetFollowMeEventsResult and
/// GeocodeAddressResult, reduce to IIL and match this shape.
/// </summary>
internal delegate void _JniMarshal_PPIIL_V (IntPtr jnienv, IntPtr klass, int p0, int p1, IntPtr p2);

internal delegate void _JniMarshal_PPILDDLLLLLL_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, double p2, double p3, IntPtr p4, IntPtr p5, IntPtr p6, IntPtr p7, IntPtr p8, IntPtr p9);

internal delegate void _JniMarshal_PPILDD_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, double p2, double p3);

internal delegate void _JniMarshal_PPILI_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, int p2);

internal delegate void _JniMarshal_PPILLLIDDDDDIL_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, IntPtr p2, IntPtr p3, int p4, double p5, double p6, double p7, double p8, double p9, int p10, IntPtr p11);

internal delegate void _JniMarshal_PPILLL_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, IntPtr p2, IntPtr p3);

internal delegate void _JniMarshal_PPILL_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, IntPtr p2);

internal delegate void _JniMarshal_PPILZZI_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, bool p2, bool p3, int p4);

/// <summary>
/// The int-plus-ApiError results and OnFollowMeEvent's int-plus-string all reduce to IL, since a
/// string and an enum each become one L, so they all match this shape.
/// </summary>
internal delegate void _JniMarshal_PPIL_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1);

internal delegate void _JniMarshal_PPIZL_V (IntPtr jnienv, IntPtr klass, int p0, bool p1, IntPtr p2);

internal delegate void _JniMarshal_PPI_V (IntPtr jnienv, IntPtr klass, int p0);

internal delegate void _JniMarshal_PPLD_V (IntPtr jnienv, IntPtr klass, IntPtr p0, double p1);

internal delegate void _JniMarshal_PPLI_V (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1);

internal delegate void _JniMarshal_PPLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);

internal delegate void _JniMarshal_PPLZ_V (IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1);

/// <summary>
/// Unlike the V delegates, this one and _JniMarshal_PP_L return an IntPtr, a JNI object handle
/// passed back to the caller.
/// </summary>
internal delegate IntPtr _JniMarshal_PPL_L (IntPtr jnienv, IntPtr klass, IntPtr p0);

internal delegate void _JniMarshal_PPL_V (IntPtr jnienv, IntPtr klass, IntPtr p0);

internal delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);

/// <summary>
/// This is the bare shape with no Java parameters, matching a ()V method such as
/// RouteRecordingStarted.
/// </summary>
internal delegate void _JniMarshal_PP_V (IntPtr jnienv, IntPtr klass);
