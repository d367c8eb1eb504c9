// Stand-in for the renderer base classes of Xamarin.Forms.Platform.Android. A renderer is a native
// view group that follows its Forms element: it keeps the element, hands property changes to
// OnElementPropertyChanged, gives the element's children their renderers, takes the element's focus
// requests and effects to its native view; the platform's own renderers create their native control
// on the first element change.
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;
using FocusChangeEventArgs = Android.Views.View.FocusChangeEventArgs;
using AViewGroup = Android.Views.ViewGroup;
using AListView = Android.Widget.ListView;
using ACheckBox = Android.Widget.CheckBox;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Xamarin.Forms.Material")]

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}

		public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals)
		{
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public interface IVisualElementRenderer : IRegisterable, IDisposable
	{
		VisualElement Element { get; }

		AView View { get; }

		void SetElement(VisualElement element);
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement NewElement { get; private set; }

		public TElement OldElement { get; private set; }
	}

	public static class Platform
	{
		static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

		public static IVisualElementRenderer GetRenderer(VisualElement bindable)
		{
			return (IVisualElementRenderer)bindable.GetValue(RendererProperty);
		}

		public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value)
		{
			bindable.SetValue(RendererProperty, value);
			bindable.IsPlatformEnabled = value != null;
		}

		/// <summary>Moves a renderer from its old element to the new one: property changes and the element's renderer link.</summary>
		internal static void Follow(IVisualElementRenderer renderer, VisualElement oldElement, VisualElement newElement, PropertyChangedEventHandler onPropertyChanged)
		{
			if (oldElement != null)
				oldElement.PropertyChanged -= onPropertyChanged;
			if (newElement == null)
				return;
			newElement.PropertyChanged += onPropertyChanged;
			if (GetRenderer(newElement) != renderer)
				SetRenderer(newElement, renderer);
		}

		/// <summary>The renderer registered for the element's type (ExportRenderer), else a plain one.</summary>
		public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
		{
			var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context)
				?? new DefaultRenderer(context);
			renderer.SetElement(element);
			return renderer;
		}
	}

	public static class VisualElementExtensions
	{
		public static IVisualElementRenderer GetRenderer(this VisualElement self)
		{
			return Platform.GetRenderer(self);
		}
	}

	public static class ContextExtensions
	{
		public static float ToPixels(this Context self, double dp)
		{
			float density = self?.Resources?.DisplayMetrics?.Density ?? 1f;
			return (float)Math.Round(dp * density);
		}

		public static double FromPixels(this Context self, double pixels)
		{
			float density = self?.Resources?.DisplayMetrics?.Density ?? 1f;
			return pixels / density;
		}
	}

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color self)
		{
			if (self.IsDefault)
				return global::Android.Graphics.Color.Black;
			return new global::Android.Graphics.Color((byte)(byte.MaxValue * self.R), (byte)(byte.MaxValue * self.G), (byte)(byte.MaxValue * self.B), (byte)(byte.MaxValue * self.A));
		}

		public static Color ToColor(this global::Android.Graphics.Color color)
		{
			return Color.FromUint((uint)color.ToArgb());
		}
	}

	public static class FontExtensions
	{
		public static Typeface ToTypeface(this Font self)
		{
			var style = TypefaceStyle.Normal;
			if ((self.FontAttributes & FontAttributes.Bold) != 0)
				style = (self.FontAttributes & FontAttributes.Italic) != 0 ? TypefaceStyle.BoldItalic : TypefaceStyle.Bold;
			else if ((self.FontAttributes & FontAttributes.Italic) != 0)
				style = TypefaceStyle.Italic;
			return Typeface.Create(self.FontFamily, style);
		}
	}

	/// <summary>Loads an image source into a bitmap (registered for a source type with Registrar).</summary>
	public interface IImageSourceHandler : IRegisterable
	{
		Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default(CancellationToken));
	}

	/// <summary>Loads an image source straight into an image view.</summary>
	public interface IImageViewHandler : IRegisterable
	{
		Task LoadImageAsync(ImageSource imagesource, ImageView imageView, CancellationToken cancellationToken = default(CancellationToken));
	}

	public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
	{
		protected VisualElementRenderer(Context context) : base(context)
		{
		}

		public TElement Element { get; private set; }

		VisualElement IVisualElementRenderer.Element => Element;

		AView IVisualElementRenderer.View => this;

		/// <summary>The native view that takes focus and effects: the control where there is one.</summary>
		internal virtual AView NativeView => null;

		public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

		public void SetElement(TElement element)
		{
			var oldElement = Element;
			Element = element;
			Platform.Follow(this, oldElement, element, OnElementPropertyChanged);
			if (oldElement != null)
			{
				oldElement.FocusChangeRequested -= OnFocusChangeRequested;
				oldElement.ChildAdded -= OnChildAdded;
				oldElement.ChildRemoved -= OnChildRemoved;
			}
			OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
			if (element == null)
				return;
			element.FocusChangeRequested += OnFocusChangeRequested;
			if (NativeView != null)
				NativeView.FocusChange += OnNativeFocusChange;
			// The element's effects attach to its native views (as EffectUtilities.RegisterEffectControlProvider does).
			element.EffectControlProvider = this;
			// The children get their renderers inside this one (as Forms' VisualElementPackager does).
			element.ChildAdded += OnChildAdded;
			element.ChildRemoved += OnChildRemoved;
			foreach (var child in ((IElementController)element).LogicalChildren)
				OnChildAdded(element, new ElementEventArgs(child));
		}

		void IVisualElementRenderer.SetElement(VisualElement element)
		{
			SetElement((TElement)element);
		}

		void IEffectControlProvider.RegisterEffect(Effect effect)
		{
			if (effect is PlatformEffect platformEffect)
			{
				platformEffect.SetContainer(this);
				platformEffect.SetControl(NativeView);
			}
		}

		void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
		{
			var view = NativeView ?? this;
			if (e.Focus)
				e.Result = view.RequestFocus();
			else
			{
				view.ClearFocus();
				e.Result = true;
			}
		}

		void OnNativeFocusChange(object sender, FocusChangeEventArgs e)
		{
			((IElementController)Element)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.HasFocus);
		}

		void OnChildAdded(object sender, ElementEventArgs e)
		{
			if (e.Element is VisualElement child && Platform.GetRenderer(child) == null)
				AddView(Platform.CreateRendererWithContext(child, Context).View);
		}

		void OnChildRemoved(object sender, ElementEventArgs e)
		{
			if (e.Element is VisualElement child && Platform.GetRenderer(child) is IVisualElementRenderer renderer)
			{
				RemoveView(renderer.View);
				renderer.Dispose();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && Element != null)
			{
				var element = Element;
				element.EffectControlProvider = null;
				for (int i = ChildCount - 1; i >= 0; i--)
					(GetChildAt(i) as IVisualElementRenderer)?.Dispose();
				SetElement(null);
				Platform.SetRenderer(element, null);
			}
			base.Dispose(disposing);
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
			ElementChanged?.Invoke(this, e);
		}

		/// <summary>
		/// This method is empty in this stub. The Forms renderer updates the native view here on
		/// changes such as the background colour.
		/// </summary>
		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}
	}

	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
	{
		protected ViewRenderer(Context context) : base(context)
		{
		}

		public TNativeView Control { get; private set; }

		internal override AView NativeView => Control;

		protected virtual TNativeView CreateNativeControl()
		{
			return default(TNativeView);
		}

		protected void SetNativeControl(TNativeView control)
		{
			if (Control != null)
				RemoveView(Control);
			Control = control;
			if (control != null)
				AddView(control);
		}

		/// <summary>The control fills the renderer, so a finger on the element reaches the control first.</summary>
		public override bool DispatchTouchEvent(global::Android.Views.MotionEvent e)
		{
			return (Control != null && Control.DispatchTouchEvent(e)) || base.DispatchTouchEvent(e);
		}
	}

	/// <summary>The platform's own renderers create their native control on the first element (as EntryRenderer, LabelRenderer … do).</summary>
	public abstract class ControlRenderer<TView, TNativeView> : ViewRenderer<TView, TNativeView> where TView : View where TNativeView : AView
	{
		protected ControlRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
			if (e.NewElement != null && Control == null)
				SetNativeControl(CreateNativeControl());
			base.OnElementChanged(e);
		}
	}

	public abstract class ViewRenderer : ViewRenderer<View, AView>
	{
		protected ViewRenderer(Context context) : base(context)
		{
		}
	}

	class DefaultRenderer : VisualElementRenderer<VisualElement>
	{
		public DefaultRenderer(Context context) : base(context)
		{
		}
	}

	/// <summary>The edit text of Entry and Editor.</summary>
	public class FormsEditText : EditText
	{
		public FormsEditText(Context context) : base(context)
		{
		}
	}

	/// <summary>Native text fields follow the element's text both ways.</summary>
	public abstract class EditTextRendererBase<TElement> : ControlRenderer<TElement, FormsEditText> where TElement : InputView
	{
		protected EditTextRendererBase(Context context) : base(context)
		{
		}

		protected override FormsEditText CreateNativeControl()
		{
			var control = new FormsEditText(Context);
			control.TextChanged += (s, e) =>
			{
				if (Element != null && Element.Text != control.Text)
					Element.SetValueFromRenderer(InputView.TextProperty, control.Text);
			};
			return control;
		}

		protected override void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null && Control != null)
				Control.Text = e.NewElement.Text;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == InputView.TextProperty.PropertyName && Control != null && Control.Text != Element.Text)
				Control.Text = Element.Text;
		}
	}

	public class EntryRenderer : EditTextRendererBase<Entry>
	{
		public EntryRenderer(Context context) : base(context)
		{
		}
	}

	public class EditorRenderer : EditTextRendererBase<Editor>
	{
		public EditorRenderer(Context context) : base(context)
		{
		}
	}

	/// <summary>
	/// Only the label's text reaches the TextView in this stub. The Forms label renderer also
	/// applies the font, text colour and alignment.
	/// </summary>
	public class LabelRenderer : ControlRenderer<Label, TextView>
	{
		public LabelRenderer(Context context) : base(context)
		{
		}

		protected override TextView CreateNativeControl()
		{
			return new TextView(Context);
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null && Control != null)
				Control.Text = e.NewElement.Text;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == Label.TextProperty.PropertyName && Control != null)
				Control.Text = Element.Text;
		}
	}

	/// <summary>
	/// The ImageView stays empty in this stub because the element's image source is never loaded.
	/// The Forms image renderer loads that source into the view.
	/// </summary>
	public class ImageRenderer : ControlRenderer<Image, ImageView>
	{
		public ImageRenderer(Context context) : base(context)
		{
		}

		protected override ImageView CreateNativeControl()
		{
			return new ImageView(Context);
		}
	}

	/// <summary>
	/// The native list gets no adapter in this stub, so it shows no rows. The Forms list view
	/// renderer fills it from the element's items.
	/// </summary>
	public class ListViewRenderer : ControlRenderer<ListView, AListView>
	{
		public ListViewRenderer(Context context) : base(context)
		{
		}

		protected override AListView CreateNativeControl()
		{
			return new AListView(Context);
		}
	}

	/// <summary>
	/// No native control is made in this stub, so nothing scrolls. The Forms scroll view renderer
	/// is itself a native scroll view.
	/// </summary>
	public class ScrollViewRenderer : ViewRenderer<ScrollView, AView>
	{
		public ScrollViewRenderer(Context context) : base(context)
		{
		}
	}

	/// <summary>
	/// The edit text shows no date and opens no dialog in this stub. The Forms date picker renderer
	/// shows the formatted date and opens a date picker dialog when tapped.
	/// </summary>
	public class DatePickerRenderer : ControlRenderer<DatePicker, EditText>
	{
		public DatePickerRenderer(Context context) : base(context)
		{
		}

		protected override EditText CreateNativeControl()
		{
			return new EditText(Context);
		}
	}

	/// <summary>
	/// The edit text shows no time and opens no dialog in this stub. The Forms time picker renderer
	/// shows the formatted time and opens a time picker dialog when tapped.
	/// </summary>
	public class TimePickerRenderer : ControlRenderer<TimePicker, EditText>
	{
		public TimePickerRenderer(Context context) : base(context)
		{
		}

		protected override EditText CreateNativeControl()
		{
			return new EditText(Context);
		}
	}

	/// <summary>A check box that is its own native control (fast renderer).</summary>
	public class CheckBoxRendererBase : ACheckBox, IVisualElementRenderer
	{
		public CheckBoxRendererBase(Context context) : base(context)
		{
			CheckedChange += (s, e) =>
			{
				if (Element != null && Element.IsChecked != e.IsChecked)
					Element.IsChecked = e.IsChecked;
			};
		}

		protected ACheckBox Control => this;

		protected CheckBox Element { get; private set; }

		VisualElement IVisualElementRenderer.Element => Element;

		AView IVisualElementRenderer.View => this;

		void IVisualElementRenderer.SetElement(VisualElement element)
		{
			var oldElement = Element;
			Element = (CheckBox)element;
			Platform.Follow(this, oldElement, Element, OnElementPropertyChanged);
			if (Element != null)
				Checked = Element.IsChecked;
			OnElementChanged(new ElementChangedEventArgs<CheckBox>(oldElement, Element));
		}

		/// <summary>
		/// This returns null in this stub, so the box gets no tint. The Forms check box renderer
		/// builds the tint from the element's Color here.
		/// </summary>
		protected virtual ColorStateList GetColorStateList()
		{
			return null;
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<CheckBox> e)
		{
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == CheckBox.IsCheckedProperty.PropertyName)
				Checked = Element.IsChecked;
		}
	}

	public class CheckBoxRenderer : CheckBoxRendererBase
	{
		public CheckBoxRenderer(Context context) : base(context)
		{
		}
	}

	/// <summary>An effect on Android: the renderer is the container, its native control the control.</summary>
	public abstract class PlatformEffect : PlatformEffect<AViewGroup, AView>
	{
	}
}

namespace Xamarin.Forms.Platform.Android
{
	/// <summary>The app's drawable resources by name (ResourceManager of the Forms Android platform).</summary>
	public static class ResourceManager
	{
		public static int GetDrawableByName(string name)
		{
			return global::Android.App.Application.Context?.Resources.GetIdentifier(System.IO.Path.GetFileNameWithoutExtension(name ?? ""), "drawable", null) ?? 0;
		}

		/// <summary>The bitmap of the drawable named by the file name; null when the app has no such drawable.</summary>
		public static Bitmap GetBitmap(this global::Android.Content.Res.Resources resource, string name, Context context)
		{
			int id = GetDrawableByName(name);
			return id == 0 ? null : BitmapFactory.DecodeResource(resource, id);
		}
	}
}
