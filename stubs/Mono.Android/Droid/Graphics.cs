// Part of the Mono.Android stand-in (Android.Graphics, .Drawables): bitmaps, canvas and paint over
// SkiaSharp (decoding, drawing, JPEG/PNG encoding), colours as Android packs them (ARGB in an int).
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
	public partial struct Color
	{
		readonly int m_Argb;

		public Color(int argb)
		{
			m_Argb = argb;
		}

		public Color(uint argb)
		{
			m_Argb = unchecked((int)argb);
		}

		public Color(byte r, byte g, byte b) : this(r, g, b, 255)
		{
		}

		public Color(byte r, byte g, byte b, byte a)
		{
			m_Argb = (a << 24) | (r << 16) | (g << 8) | b;
		}

		public byte A => (byte)((m_Argb >> 24) & 0xff);
		public byte R => (byte)((m_Argb >> 16) & 0xff);
		public byte G => (byte)((m_Argb >> 8) & 0xff);
		public byte B => (byte)(m_Argb & 0xff);

		public int ToArgb() => m_Argb;

		public static Color Argb(int alpha, int red, int green, int blue) => new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);

		public static int GetRedComponent(int color) => (color >> 16) & 0xff;
		public static int GetGreenComponent(int color) => (color >> 8) & 0xff;
		public static int GetBlueComponent(int color) => color & 0xff;

		public static implicit operator int(Color c) => c.m_Argb;

		public static bool operator ==(Color a, Color b) => a.m_Argb == b.m_Argb;
		public static bool operator !=(Color a, Color b) => a.m_Argb != b.m_Argb;
		public override bool Equals(object obj) => obj is Color c && c.m_Argb == m_Argb;
		public override int GetHashCode() => m_Argb;
		public override string ToString() => "#" + m_Argb.ToString("x8");

		public static Color Black => new Color(0xff000000);
		public static Color White => new Color(0xffffffff);
		public static Color Red => new Color(0xffff0000);
		public static Color Green => new Color(0xff00ff00);
		public static Color Blue => new Color(0xff0000ff);
		public static Color Gray => new Color(0xff888888);
		public static Color LightGray => new Color(0xffcccccc);
		public static Color DarkGray => new Color(0xff444444);
		public static Color Yellow => new Color(0xffffff00);
		public static Color Transparent => new Color(0);

		internal SKColor ToSK() => new SKColor(unchecked((uint)m_Argb));
	}

	public partial struct Point
	{
		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}

		public int X { get; set; }
		public int Y { get; set; }
	}

	public partial class Rect : Java.Lang.Object
	{
		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width() => Right - Left;
		public int Height() => Bottom - Top;
		public bool IsEmpty => Left >= Right || Top >= Bottom;
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}

	public partial class Typeface : Java.Lang.Object
	{
		Typeface(string familyName, TypefaceStyle style)
		{
			FamilyName = familyName;
			Style = style;
		}

		public string FamilyName { get; }

		public TypefaceStyle Style { get; }

		public bool IsBold => (Style & TypefaceStyle.Bold) != 0;

		public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

		public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName ?? "sans-serif", style);

		public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.FamilyName ?? "sans-serif", style);

		public static Typeface CreateFromFile(string path) => new Typeface(System.IO.Path.GetFileNameWithoutExtension(path), TypefaceStyle.Normal);

		public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => CreateFromFile(path);
	}

	/// <summary>A bitmap: SkiaSharp pixels.</summary>
	public sealed partial class Bitmap : Java.Lang.Object
	{
		internal readonly SKBitmap Sk;

		internal Bitmap(SKBitmap sk)
		{
			Sk = sk;
		}

		public sealed partial class CompressFormat : Java.Lang.Object
		{
			CompressFormat(SKEncodedImageFormat format)
			{
				Format = format;
			}

			internal SKEncodedImageFormat Format { get; }

			public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
			public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
		}

		public sealed partial class Config : Java.Lang.Object
		{
			Config()
			{
			}

			public static Config Argb8888 { get; } = new Config();
		}

		public int Width => Sk.Width;
		public int Height => Sk.Height;
		public int ByteCount => Sk.ByteCount;
		public bool IsRecycled { get; private set; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			var sk = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
			sk.Erase(SKColors.Transparent);
			return new Bitmap(sk);
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			// Sizes below 1 are raised to 1 here, where Android throws IllegalArgumentException
			// for a width or height of 0 or less.
			var info = new SKImageInfo(Math.Max(1, dstWidth), Math.Max(1, dstHeight), SKColorType.Rgba8888, SKAlphaType.Premul);
			return new Bitmap(src.Sk.Resize(info, filter ? SKFilterQuality.Medium : SKFilterQuality.None));
		}

		public int GetPixel(int x, int y) => unchecked((int)(uint)Sk.GetPixel(x, y));

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			using (var image = SKImage.FromBitmap(Sk))
			using (var data = image.Encode(format.Format, quality))
			{
				if (data == null)
					return false;
				data.SaveTo(stream);
				return true;
			}
		}

		public void Recycle()
		{
			// Only the flag is set and the pixels stay readable and drawable, whereas Android
			// frees them and throws on later pixel access.
			IsRecycled = true;
		}
	}

	public static partial class BitmapFactory
	{
		public partial class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}

		static Bitmap Decode(SKCodec codec, Options opts)
		{
			if (codec == null)
				return null;
			using (codec)
			{
				var info = codec.Info;
				if (opts != null)
				{
					opts.OutWidth = info.Width;
					opts.OutHeight = info.Height;
					if (opts.InJustDecodeBounds)
						return null;
				}
				var sk = SKBitmap.Decode(codec);
				if (sk == null)
					return null;
				int sample = opts?.InSampleSize ?? 1;
				// The image is divided by the exact factor, so 3 gives a third of the size,
				// whereas Android rounds the factor down to a power of 2.
				if (sample > 1)
				{
					var scaled = sk.Resize(new SKImageInfo(Math.Max(1, info.Width / sample), Math.Max(1, info.Height / sample)), SKFilterQuality.Medium);
					sk.Dispose();
					sk = scaled;
				}
				if (opts != null)
				{
					opts.OutWidth = sk.Width;
					opts.OutHeight = sk.Height;
				}
				return new Bitmap(sk);
			}
		}

		public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			if (!File.Exists(pathName))
				return null;
			return Decode(SKCodec.Create(pathName), opts);
		}

		public static Bitmap DecodeStream(Stream stream) => DecodeStream(stream, null, null);

		public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
		{
			if (stream == null)
				return null;
			var ms = new MemoryStream();
			stream.CopyTo(ms);
			return DecodeByteArray(ms.ToArray(), 0, (int)ms.Length, opts);
		}

		public static Task<Bitmap> DecodeStreamAsync(Stream stream) => Task.Run(() => DecodeStream(stream));

		public static Task<Bitmap> DecodeStreamAsync(Stream stream, Rect outPadding, Options opts) => Task.Run(() => DecodeStream(stream, outPadding, opts));

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
		{
			if (data == null || length <= 0)
				return null;
			var bytes = new byte[length];
			Array.Copy(data, offset, bytes, 0, length);
			return Decode(SKCodec.Create(new MemoryStream(bytes)), opts);
		}

		/// <summary>The app's drawables have no files here: a resource id decodes to nothing.</summary>
		public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => null;

		public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts) => null;

		public static Task<Bitmap> DecodeResourceAsync(Android.Content.Res.Resources res, int id) => Task.FromResult<Bitmap>(null);

		public static Task<Bitmap> DecodeResourceAsync(Android.Content.Res.Resources res, int id, Options opts) => Task.FromResult<Bitmap>(null);
	}

	[Flags]
	public enum SaveFlags
	{
		HasAlphaLayer = 4,
		All = 31,
	}

	public partial class Canvas : Java.Lang.Object
	{
		internal readonly SKCanvas Sk;
		readonly Bitmap m_Bitmap;

		public Canvas(Bitmap bitmap)
		{
			m_Bitmap = bitmap;
			Sk = new SKCanvas(bitmap.Sk);
		}

		public int Width => m_Bitmap.Width;
		public int Height => m_Bitmap.Height;

		/// <summary>
		/// Skia's Clear replaces every pixel, so a translucent colour is not blended over the old
		/// content as Android's source-over drawColor does.
		/// </summary>
		public void DrawColor(Color color) => Sk.Clear(color.ToSK());

		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) => Sk.DrawLine(startX, startY, stopX, stopY, paint.Sk);

		public int SaveLayerAlpha(float left, float top, float right, float bottom, int alpha, SaveFlags saveFlags)
		{
			return Sk.SaveLayer(SKRect.Create(left, top, right - left, bottom - top), new SKPaint { Color = new SKColor(0, 0, 0, (byte)alpha) });
		}

		public int SaveLayerAlpha(float left, float top, float right, float bottom, int alpha) => SaveLayerAlpha(left, top, right, bottom, alpha, SaveFlags.All);

		public int SaveCount => Sk.SaveCount;

		public void RestoreToCount(int saveCount) => Sk.RestoreToCount(saveCount);
	}

	public partial class Paint : Java.Lang.Object
	{
		internal readonly SKPaint Sk = new SKPaint { IsAntialias = true };

		public sealed partial class Style : Java.Lang.Object
		{
			Style(SKPaintStyle s)
			{
				Sk = s;
			}

			internal SKPaintStyle Sk { get; }

			public static Style Fill { get; } = new Style(SKPaintStyle.Fill);
			public static Style Stroke { get; } = new Style(SKPaintStyle.Stroke);
		}

		public Paint()
		{
		}

		public Color Color
		{
			get => new Color(unchecked((int)(uint)Sk.Color));
			set => Sk.Color = value.ToSK();
		}

		public float StrokeWidth
		{
			get => Sk.StrokeWidth;
			set => Sk.StrokeWidth = value;
		}

		public float TextSize
		{
			get => Sk.TextSize;
			set => Sk.TextSize = value;
		}

		Style m_Style = Style.Fill;

		public void SetStyle(Style style)
		{
			m_Style = style;
			Sk.Style = style.Sk;
		}

		public Style GetStyle() => m_Style;
	}

	public partial class PorterDuff : Java.Lang.Object
	{
		public sealed partial class Mode : Java.Lang.Object
		{
			Mode(SKBlendMode m)
			{
				Sk = m;
			}

			internal SKBlendMode Sk { get; }

			public static Mode Multiply { get; } = new Mode(SKBlendMode.Multiply);
		}
	}
}

namespace Android.Graphics.Drawables
{
	public abstract partial class Drawable : Java.Lang.Object
	{
		/// <summary>
		/// Neither drawable here applies Alpha when drawing, unlike Android, where BitmapDrawable
		/// and ColorDrawable draw with it.
		/// </summary>
		public int Alpha { get; set; } = 255;

		public Rect Bounds { get; private set; } = new Rect();

		public virtual int IntrinsicWidth => -1;

		public virtual int IntrinsicHeight => -1;

		public Color? ColorFilterColor { get; private set; }

		public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

		/// <summary>
		/// The colour is only stored, the mode is ignored, and no Draw applies it, whereas Android
		/// tints what it draws with the filter.
		/// </summary>
		public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilterColor = color;

		public abstract void Draw(Canvas canvas);

		/// <summary>
		/// Android's base Drawable returns null here, while this stub gives every drawable a state
		/// whose NewDrawable returns a shallow member copy.
		/// </summary>
		public virtual ConstantState GetConstantState() => new SameState(this);

		public abstract partial class ConstantState : Java.Lang.Object
		{
			public abstract Drawable NewDrawable();
		}

		sealed class SameState : ConstantState
		{
			readonly Drawable m_Drawable;

			public SameState(Drawable d)
			{
				m_Drawable = d;
			}

			public override Drawable NewDrawable() => m_Drawable.Copy();
		}

		internal virtual Drawable Copy() => (Drawable)MemberwiseClone();
	}

	public partial class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		/// <summary>
		/// The resources argument is ignored, so the intrinsic size is the bitmap's raw pixel size
		/// with no density scaling.
		/// </summary>
		public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) : this(bitmap)
		{
		}

		public Bitmap Bitmap { get; }

		public override int IntrinsicWidth => Bitmap?.Width ?? -1;

		public override int IntrinsicHeight => Bitmap?.Height ?? -1;

		public override void Draw(Canvas canvas)
		{
			if (Bitmap != null)
				canvas.Sk.DrawBitmap(Bitmap.Sk, SKRect.Create(Bounds.Left, Bounds.Top, Bounds.Width(), Bounds.Height()));
		}
	}

	public partial class ColorDrawable : Drawable
	{
		public ColorDrawable()
		{
		}

		public ColorDrawable(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }

		public override void Draw(Canvas canvas)
		{
			using (var p = new SKPaint { Color = Color.ToSK() })
				canvas.Sk.DrawRect(SKRect.Create(Bounds.Left, Bounds.Top, Bounds.Width(), Bounds.Height()), p);
		}
	}

	public partial class StateListDrawable : Drawable
	{
		readonly System.Collections.Generic.List<System.Tuple<int[], Drawable>> m_States = new System.Collections.Generic.List<System.Tuple<int[], Drawable>>();

		public void AddState(int[] stateSet, Drawable drawable) => m_States.Add(System.Tuple.Create(stateSet, drawable));

		/// <summary>
		/// The drawable's current state is never matched: only the first empty-set entry is drawn,
		/// and nothing is drawn if there is none, whereas Android draws the first entry that
		/// matches the current state.
		/// </summary>
		public override void Draw(Canvas canvas)
		{
			// The default state is the entry without required states.
			foreach (var s in m_States)
				if (s.Item1.Length == 0)
				{
					s.Item2.Draw(canvas);
					return;
				}
		}
	}
}
