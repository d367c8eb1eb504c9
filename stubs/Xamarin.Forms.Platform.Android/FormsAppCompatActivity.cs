// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that hosts a
// Forms application. LoadApplication makes the app Application.Current; the activity's start,
// resume and pause are handed on to the app (OnStart, OnResume, OnSleep) as on a phone.
using System;
using Android.OS;
using Android.Runtime;

namespace Xamarin.Forms.Platform.Android
{
	public partial class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
	{
		Xamarin.Forms.Application _application;
		bool _started;
		bool _paused;

		public static int TabLayoutResource { get; set; }

		public static int ToolbarResource { get; set; }

		/// <summary>The application this activity hosts (the host prints its current page).</summary>
		public Xamarin.Forms.Application FormsApplication => _application;

		/// <summary>Raised after LoadApplication has made the app current.</summary>
		public static event EventHandler ApplicationLoaded;

		protected FormsAppCompatActivity()
		{
		}

		protected FormsAppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		protected void LoadApplication(Xamarin.Forms.Application application)
		{
			if (application == null)
				throw new ArgumentNullException(nameof(application));
			_application = application;
			Xamarin.Forms.Application.SetCurrentApplication(application);
			// The pages shown get their renderers (as the platform's SetPage and PushModal do).
			application.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
					Show(application.MainPage);
			};
			application.ModalPushed += (s, e) => Show(e.Modal);
			application.ModalPopped += (s, e) => Platform.GetRenderer(e.Modal)?.Dispose();
			Show(application.MainPage);
			ApplicationLoaded?.Invoke(this, EventArgs.Empty);
			// Loaded after the activity has started (as on a configuration change): start it now.
			if (_started)
				_application.SendStart();
		}

		void Show(Page page)
		{
			if (page != null && Platform.GetRenderer(page) == null)
				Platform.CreateRendererWithContext(page, this);
		}

		protected override void OnStart()
		{
			base.OnStart();
			if (!_started && _application != null)
			{
				_started = true;
				_application.SendStart();
			}
			_started = true;
		}

		protected override void OnResume()
		{
			base.OnResume();
			// The first resume follows the start; only a resume after a pause reaches the app.
			if (_paused)
				_application?.SendResume();
			_paused = false;
		}

		protected override void OnPause()
		{
			_paused = true;
			_application?.SendSleep();
			base.OnPause();
		}

		public override void OnBackPressed()
		{
			var page = _application?.MainPage;
			if (page != null && page.SendBackButtonPressed())
				return;
			base.OnBackPressed();
		}
	}
}
