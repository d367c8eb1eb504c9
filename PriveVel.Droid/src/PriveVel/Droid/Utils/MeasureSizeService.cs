/*
 * Measures text size for shared layout code by building throwaway native views on the main
 * activity. Height and width use a TextView styled from the given properties: all caps, text size
 * in sp, font family and style. Button width uses a plain Button. Button height measures a
 * shared-code button through its renderer and converts the result to pixels. Empty or null text
 * measures 0.
 */
using System;

using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

using Xamarin.Forms.Platform.Android;

using Interfaces;

using JalreRio;

using WkBase;

using PriveVel.Utils;

[assembly: Xamarin.Forms.Dependency(typeof(PriveVel.Droid.Utils.MeasureSizeService))]

namespace PriveVel.Droid.Utils
{
	public class MeasureSizeService : IMeasureSizeService
	{
		public int MeasureHeight(string text, WkElementProperties props)
		{
			if (string.IsNullOrEmpty(text))
				return 0;

			var tv = new TextView(WkActivity.Instance) { Text = text };

			if ((props != null) && props.AllCaps)
				tv.SetAllCaps(true);

			if (props == null)
				tv.SetTextSize(ComplexUnitType.Sp, WkLayout.TEXT_SIZE);
			else
			{
				tv.SetTextSize(ComplexUnitType.Sp, (props.TextSize > 0) ? props.TextSize : WkLayout.TEXT_SIZE);
				TypefaceStyle typefaceStyle;
				try
				{
					// FontStyle must match a TypefaceStyle name with exact case because ignoreCase
					// is false, e.g. "Bold". Null or unknown names fall back to Normal.
					typefaceStyle = (TypefaceStyle)Enum.Parse(typeof(TypefaceStyle), props.FontStyle, false);
				}
				catch (Exception)
				{
					typefaceStyle = TypefaceStyle.Normal;
				}
				tv.Typeface = Typeface.Create(props.FontFamily, typefaceStyle);
			}

			tv.Measure(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			var res = tv.MeasuredHeight;
			// A non-positive height falls back to the default text size value, which is returned
			// as the height.
			if (res <= 0) res = WkLayout.TEXT_SIZE;
			return res;
		}

		public int MeasureWidth(string text, WkElementProperties props)
		{
			if (string.IsNullOrEmpty(text))
				return 0;

			var tv = new TextView(WkActivity.Instance) { Text = text };

			if ((props != null) && props.AllCaps)
				tv.SetAllCaps(true);

			if (props == null)
				tv.SetTextSize(ComplexUnitType.Sp, WkLayout.TEXT_SIZE);
			else
			{
				tv.SetTextSize(ComplexUnitType.Sp, (props.TextSize > 0) ? props.TextSize : WkLayout.TEXT_SIZE);
				TypefaceStyle typefaceStyle;
				try
				{
					typefaceStyle = (TypefaceStyle)Enum.Parse(typeof(TypefaceStyle), props.FontStyle, false);
				}
				catch (Exception)
				{
					typefaceStyle = TypefaceStyle.Normal;
				}
				tv.Typeface = Typeface.Create(props.FontFamily, typefaceStyle);
			}

			tv.Measure(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			// Padding counts on both sides: a measured width of 100 with Padding 8 returns 116.
			if ((props != null) && (props.Padding > 0))
			{
				return (2 * props.Padding) + tv.MeasuredWidth;
			}
			return tv.MeasuredWidth;
		}

		public int MeasureButtonWidth(string text, WkElementProperties props)
		{

			if (string.IsNullOrEmpty(text))
				return 0;

			// The Button is measured with default styling. The props only add padding, and
			// XFormsPadding, when set, takes precedence over Padding.
			var tv = new Button(WkActivity.Instance) { Text = text };

			tv.Measure(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			if ((props?.XFormsPadding != null))
			{
				return props.XFormsPadding.Left + props.XFormsPadding.Right + tv.MeasuredWidth;
			}

			if ((props != null) && (props.Padding > 0))
			{
				return (2 * props.Padding) + tv.MeasuredWidth;
			}
			return tv.MeasuredWidth;
		}

		public int MeasureButtonHeight(string text, WkElementProperties props)
		{
			if (string.IsNullOrEmpty(text))
				return 0;

			// A shared-code WkButton is built with fixed arguments and given a renderer on the
			// current activity if it has none, so the Measure below can use native metrics.
			var bt = new WkButton(null, "MeasureButtonName", -909090, null, null, props);
			var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(bt);
			if (renderer == null)
			{
				renderer = Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(bt, Xamarin.Essentials.Platform.CurrentActivity);
				Xamarin.Forms.Platform.Android.Platform.SetRenderer(bt, renderer);
			}

			bt.Text = text;

			// props.width is divided by density into device-independent units, then the horizontal
			// margins are subtracted. Width 720 at density 2 with margins 10 and 10 gives 340.
			// Without props the width is unbounded.
			float width = (props == null) ? float.PositiveInfinity : props.width / WkEnvironment.Instance.Density;
			if (props != null)
				width = width - (float)props.Margin.Left - (float)props.Margin.Right;

			double height = ((bt != null) ? bt.Measure(width, -2).Request.Height : -1.0);

			// Vertical margins are added only for a real measurement. The total is then scaled
			// back by density and rounded up: 40 + 5 + 5 at density 2 gives 100.
			height += ((height == -1 || props == null) ? 0 : (props.Margin.Top + props.Margin.Bottom));

			return (int)Math.Ceiling((height * WkEnvironment.Instance.Density));
		}
	}
}
