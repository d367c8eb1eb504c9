// Stand-in for Xamarin.Forms.Visual.Material on Android: FormsMaterial.Init and MaterialButtonRenderer,
// a material button that is its own native control and follows its Forms Button (text, enabled, click).
using System;
using System.ComponentModel;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
	public static class FormsMaterial
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(Context context, Bundle bundle)
		{
			IsInitialized = true;
		}
	}
}

namespace Xamarin.Forms.Material.Android
{
	public class MaterialButtonRenderer : Google.Android.Material.Button.MaterialButton, IVisualElementRenderer
	{
		public MaterialButtonRenderer(Context context) : base(context)
		{
			Click += (s, e) => ((IButtonController)Element)?.SendClicked();
		}

		protected MaterialButtonRenderer Control => this;

		protected Button Element { get; private set; }

		VisualElement IVisualElementRenderer.Element => Element;

		AView IVisualElementRenderer.View => this;

		void IVisualElementRenderer.SetElement(VisualElement element)
		{
			var oldElement = Element;
			Element = (Button)element;
			Xamarin.Forms.Platform.Android.Platform.Follow(this, oldElement, Element, OnElementPropertyChanged);
			if (Element != null)
			{
				Text = Element.Text;
				Enabled = Element.IsEnabled;
			}
			OnElementChanged(new ElementChangedEventArgs<Button>(oldElement, Element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<Button> e)
		{
		}

		/// <summary>
		/// Only Text and IsEnabled are followed here; the package's renderer also applies the
		/// button's colors, font, border and corner radius.
		/// </summary>
		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == Button.TextProperty.PropertyName)
				Text = Element.Text;
			else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
				Enabled = Element.IsEnabled;
		}
	}
}
