// Stand-in for the phone that runs the app: it creates the activity marked
// [Activity(MainLauncher = true)], drives its life cycle on the main (UI) thread, and is the
// screen: the current Forms page (and any dialog over it) is shown as numbered text lines, and
// commands act on those lines as a finger would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;

namespace AndroidHost
{
	public sealed class Phone
	{
		/// <summary>The hardware scanner's broadcast (the M3 scanner protocol the app listens to).</summary>
		const string ScannerAction = "com.android.server.scannerservice.broadcast";
		const string ScannerExtraData = "m3scannerdata";
		const string ScannerExtraCodeType = "m3scanner_code_type";

		readonly Dictionary<int, object> m_Lines = new Dictionary<int, object>();
		bool m_Shown;

		public Activity Activity { get; private set; }

		/// <summary>The phone's storage folder.</summary>
		public string DeviceRoot { get; }

		public Phone(string deviceRoot = null)
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			var root = deviceRoot ?? System.Environment.GetEnvironmentVariable("DEVICE_ROOT");
			DeviceRoot = Path.GetFullPath(string.IsNullOrEmpty(root) ? "device" : root);
			Directory.CreateDirectory(DeviceRoot);
			// Every stand-in finds the phone's storage here.
			System.Environment.SetEnvironmentVariable("DEVICE_ROOT", DeviceRoot);
			// The navigation apps the app hands destinations to are installed on this phone.
			NavigationApps.Device.Install(DeviceRoot);
			// The home screen answers the HOME intent: it comes to the front and the app goes to the background.
			Java.Interop.JniDispatcher.On("android/content/Context", "startActivity.(Landroid/content/Intent;)V", c =>
			{
				var intent = c.Args[0] as Intent;
				if (intent == null || intent.Action != Intent.ActionMain || !intent.Categories.Contains(Intent.CategoryHome))
					return null;
				new Handler(Looper.MainLooper).Post(() =>
				{
					Activity?.PerformPause();
					Activity?.PerformStop();
					Console.WriteLine("(home screen: the app is in the background)");
				});
				return true;
			});
		}

		/// <summary>The activity class marked as the app's main launcher.</summary>
		public static Type FindLauncherActivity()
		{
			var assembly = Assembly.Load("PriveVel.Droid");
			foreach (var type in assembly.GetTypes())
			{
				var attr = type.GetCustomAttribute<ActivityAttribute>();
				if (attr != null && attr.MainLauncher && typeof(Activity).IsAssignableFrom(type))
					return type;
			}
			return null;
		}

		/// <summary>Launches the app: creates its launcher activity (or the one given) with the intent (else MAIN) and calls OnCreate, OnStart and OnResume on the main thread.</summary>
		public void Launch(Type activityType = null, Intent intent = null)
		{
			var type = activityType ?? FindLauncherActivity() ?? throw new InvalidOperationException("The app has no activity marked MainLauncher.");
			RunOnMain(() =>
			{
				var activity = (Activity)Activator.CreateInstance(type);
				Activity = activity;
				activity.Intent = intent ?? new Intent(Intent.ActionMain);
				activity.PerformCreate(null);
				activity.PerformStart();
				activity.PerformResume();
			});
		}

		/// <summary>A link opened on the phone (VIEW intent), for the app's activity that declares its scheme.</summary>
		public static Intent LinkIntent(string uri)
		{
			var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
			intent.AddCategory(Intent.CategoryBrowsable);
			var scheme = uri.Split(':')[0];
			var type = FindLauncherActivity();
			if (type == null || !type.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(Intent.ActionView) && f.Categories != null && f.Categories.Contains(Intent.CategoryBrowsable) && string.Equals(f.DataScheme, scheme, StringComparison.OrdinalIgnoreCase)))
				throw new ArgumentException("no app on the phone opens " + uri);
			return intent;
		}

		/// <summary>Opens a link: the running activity (single top) gets it as a new intent, else the app starts with it.</summary>
		public void Link(string uri)
		{
			var intent = LinkIntent(uri);
			if (Activity == null)
			{
				Launch(null, intent);
				return;
			}
			if (Activity.GetType().GetCustomAttribute<ActivityAttribute>()?.LaunchMode != Android.Content.PM.LaunchMode.SingleTop)
				throw new ArgumentException("the app's activity would start anew (its launch mode is not single top)");
			RunOnMain(() => Activity.PerformNewIntent(intent));
		}

		/// <summary>Runs action on the main thread and waits for it; its exception is rethrown here.</summary>
		public void RunOnMain(Action action)
		{
			Exception error = null;
			var done = new ManualResetEventSlim();
			{
				new Handler(Looper.MainLooper).Post(() =>
				{
					try
					{
						action();
					}
					catch (Exception e)
					{
						error = e;
					}
					finally
					{
						done.Set();
					}
				});
				// A main thread that does not come back is reported rather than waited for.
				if (!done.Wait(TimeSpan.FromSeconds(30)))
					throw new TimeoutException("the main thread is busy");
			}
			if (error != null)
				throw new TargetInvocationException(error);
		}

		T OnMain<T>(Func<T> f)
		{
			T result = default(T);
			RunOnMain(() => result = f());
			return result;
		}

		/// <summary>Waits until the screen has not changed for half a second (at most maxSeconds).</summary>
		public IList<string> Settle(double maxSeconds = 10)
		{
			var until = DateTime.UtcNow.AddSeconds(maxSeconds);
			IList<string> last;
			try
			{
				last = Screen();
			}
			catch (TimeoutException e)
			{
				return new[] { "(" + e.Message + ")" };
			}
			var stableSince = DateTime.UtcNow;
			while (DateTime.UtcNow < until)
			{
				Thread.Sleep(100);
				IList<string> now;
				try
				{
					now = Screen();
				}
				catch (TimeoutException e)
				{
					return new[] { "(" + e.Message + ")" };
				}
				// An empty screen (at most the navigation bar, before any page showed lines) is the app still starting (splash), not a settled one.
				if (!now.SequenceEqual(last) || now.Count == 0 || !m_Shown)
				{
					last = now;
					stableSince = DateTime.UtcNow;
				}
				else if ((DateTime.UtcNow - stableSince).TotalMilliseconds >= 500)
					break;
			}
			return last;
		}

		/// <summary>The screen as numbered lines: dialogs on top first, then the current page.</summary>
		public IList<string> Screen()
		{
			return OnMain(() =>
			{
				m_Lines.Clear();
				var lines = new List<string>();
				lock (Dialog.Showing)
				{
					foreach (var dialog in Dialog.Showing.AsEnumerable().Reverse())
						AddDialog(lines, dialog);
				}
				var page = CurrentPage();
				int before = lines.Count;
				if (page != null)
					AddElement(lines, page, 0);
				m_Shown |= lines.Count > 0;
				// The navigation bar's title view (the app's action bar with its menu button), listed
				// after the page's lines.
				var titleView = page == null ? null : NavigationPage.GetTitleView(page);
				if (titleView != null)
				{
					// The phone draws the bar: it gets a native view (renderer) as the page's content has.
					if (Xamarin.Forms.Platform.Android.Platform.GetRenderer(titleView) == null)
						Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(titleView, Activity);
					AddElement(lines, titleView, 0);
				}
				return lines;
			});
		}

		public Page CurrentPage()
		{
			var main = Xamarin.Forms.Application.Current?.MainPage;
			if (main == null)
				return null;
			var modal = main.Navigation?.ModalStack?.LastOrDefault();
			var page = modal ?? main;
			while (true)
			{
				switch (page)
				{
					case NavigationPage nav when nav.CurrentPage != null:
						page = nav.CurrentPage;
						continue;
					case TabbedPage tab when tab.CurrentPage != null:
						page = tab.CurrentPage;
						continue;
					case FlyoutPage flyout when flyout.Detail != null:
						page = flyout.Detail;
						continue;
				}
				return page;
			}
		}

		int Add(List<string> lines, int depth, string text, object target)
		{
			int n = lines.Count + 1;
			lines.Add(n.ToString().PadLeft(3) + " " + new string(' ', depth * 2) + text);
			m_Lines[n] = target;
			return n;
		}

		void AddDialog(List<string> lines, Dialog dialog)
		{
			var alert = dialog as AlertDialog;
			Add(lines, 0, "[dialog] " + (dialog.Title ?? ""), null);
			if (alert?.Message != null)
				Add(lines, 1, alert.Message, null);
			if (alert != null)
			{
				var buttons = alert.ButtonTexts;
				for (int i = 0; i < buttons.Count; i++)
					Add(lines, 1, "[" + buttons[i] + "]", new DialogButton(alert, i));
			}
		}

		sealed class DialogButton
		{
			public DialogButton(AlertDialog dialog, int index)
			{
				Dialog = dialog;
				Index = index;
			}

			public AlertDialog Dialog { get; }
			public int Index { get; }
		}

		sealed class ListRow
		{
			public ListRow(Xamarin.Forms.ListView list, int index)
			{
				List = list;
				Index = index;
			}

			public Xamarin.Forms.ListView List { get; }
			public int Index { get; }
		}

		sealed class WebRow
		{
			public WebRow(Android.Webkit.WebView web, int index)
			{
				Web = web;
				Index = index;
			}

			public Android.Webkit.WebView Web { get; }
			public int Index { get; }
		}

		/// <summary>The native view of type T that draws the element (a web view, a spinner): the phone draws it when the element's renderer is one of T's.</summary>
		T NativeOf<T>(View view) where T : Android.Views.View
		{
			var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(view);
			if (renderer == null)
			{
				var type = Xamarin.Forms.Internals.Registrar.Registered.GetHandlerType(view.GetType());
				for (var t = type; t != null && renderer == null; t = t.BaseType)
				{
					if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Xamarin.Forms.Platform.Android.ViewRenderer<,>) && typeof(T).IsAssignableFrom(t.GetGenericArguments()[1]))
						renderer = Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(view, Activity);
				}
			}
			var group = renderer?.View as Android.Views.ViewGroup;
			for (int i = 0; group != null && i < group.ChildCount; i++)
			{
				if (group.GetChildAt(i) is T native)
					return native;
			}
			return null;
		}

		static bool IsTappable(View view)
		{
			return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || EffectCommand(view, "ClickEffect") != null || EffectCommand(view, "TouchEffect") != null || EffectCommand(view, "LongPressedEffect") != null;
		}

		void AddElement(List<string> lines, Element element, int depth)
		{
			if (element is VisualElement ve && !ve.IsVisible)
				return;
			switch (element)
			{
				case Page page:
					if (!string.IsNullOrEmpty(page.Title))
						Add(lines, depth, "== " + page.Title + " ==", null);
					break;
				case Button button:
					Add(lines, depth, "[" + button.Text + "]" + (button.IsEnabled ? "" : " (disabled)"), button);
					return;
				case Entry entry:
					Add(lines, depth, "entry: " + (string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : (entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text)), entry);
					return;
				case Editor editor:
					Add(lines, depth, "editor: " + (string.IsNullOrEmpty(editor.Text) ? "(" + editor.Placeholder + ")" : editor.Text), editor);
					return;
				case Xamarin.Forms.CheckBox check:
					Add(lines, depth, (check.IsChecked ? "[x]" : "[ ]"), check);
					return;
				case Switch sw:
					Add(lines, depth, (sw.IsToggled ? "(on)" : "(off)"), sw);
					return;
				case Picker picker:
					Add(lines, depth, "picker: " + (picker.SelectedItem?.ToString() ?? "(" + picker.Title + ")"), picker);
					return;
				case DatePicker date:
					Add(lines, depth, "date: " + date.Date.ToString(date.Format ?? "d"), date);
					return;
				case TimePicker time:
					Add(lines, depth, "time: " + new DateTime(time.Time.Ticks).ToString(time.Format ?? "t"), time);
					return;
				case Label label:
				{
					var text = label.FormattedText?.ToString() ?? label.Text;
					if (!string.IsNullOrEmpty(text) || IsTappable(label))
						Add(lines, depth, text + (IsTappable(label) ? " (tap)" : ""), IsTappable(label) ? label : null);
					return;
				}
				case Xamarin.Forms.ListView list:
				{
					Add(lines, depth, "list:", null);
					int i = 0;
					if (list.ItemsSource != null)
						foreach (var item in list.ItemsSource)
							Add(lines, depth + 1, "- " + RowText(list, item), new ListRow(list, i++));
					return;
				}
				case View view when NativeOf<Android.Webkit.WebView>(view) is Android.Webkit.WebView web:
				{
					// The page's rows that answer a touch; a page without any shows its text.
					var rows = web.TouchableTexts();
					Add(lines, depth, "web:" + (rows.Count > 0 ? "" : " " + System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(web.Data ?? "", "<script.*?</script>|<style.*?</style>|<[^>]*>", " ", System.Text.RegularExpressions.RegexOptions.Singleline)), @"\s+", " ").Trim()), null);
					for (int i = 0; i < rows.Count; i++)
						Add(lines, depth + 1, "- " + rows[i] + " (tap)", new WebRow(web, i));
					return;
				}
				case View view when NativeOf<Android.Widget.Spinner>(view) is Android.Widget.Spinner spinner:
				{
					// A combo box: its chosen item, then its drop-down's items (type N TEXT chooses one).
					var items = ItemsOf(spinner);
					Add(lines, depth, "combo: " + (spinner.SelectedItemPosition >= 0 && spinner.SelectedItemPosition < items.Count ? items[spinner.SelectedItemPosition] : "") + " (" + string.Join(" | ", items) + ")", spinner);
					return;
				}
				case View view when NativeOf<Android.Widget.NumberPicker>(view) is Android.Widget.NumberPicker wheel:
				{
					// A number wheel: its value, then its values, a long range by its ends (type N TEXT turns it to one).
					var values = WheelValues(wheel);
					Add(lines, depth, "wheel: " + values[wheel.Value - wheel.MinValue] + " (" + (values.Count > 20 ? values[0] + " … " + values[^1] : string.Join(" | ", values)) + ")", wheel);
					return;
				}
				case View view when view.GetType().GetInterface("Interfaces.IWkLineCashe") != null:
					// A signature pad: a surface the finger draws on (draw N).
					Add(lines, depth, "(drawing area) (draw)", view);
					return;
				case View view when IsTappable(view):
				{
					var text = string.Join(" ", TextsOf(view));
					// A picture without text shows its image file's name, as the phone shows the picture.
					Add(lines, depth, "(" + (text.Length > 0 ? text : ((view as Image)?.Source as PriveVel.Utils.FileImageCustomSource)?.File ?? view.GetType().Name) + ") (tap)", view);
					return;
				}
			}
			foreach (var child in ((IElementController)element).LogicalChildren)
				AddElement(lines, child, depth + (element is Page ? 0 : 1));
		}

		/// <summary>A spinner's items as its adapter draws them.</summary>
		static List<string> ItemsOf(Android.Widget.Spinner spinner)
		{
			var items = new List<string>();
			for (int i = 0; spinner.Adapter != null && i < spinner.Adapter.Count; i++)
				items.Add((spinner.Adapter.GetDropDownView(i, null, spinner) as Android.Widget.TextView)?.Text);
			return items;
		}

		/// <summary>The values a number wheel shows, from MinValue to MaxValue.</summary>
		static List<string> WheelValues(Android.Widget.NumberPicker wheel)
		{
			return Enumerable.Range(wheel.MinValue, Math.Max(wheel.MaxValue - wheel.MinValue + 1, 0)).Select(v => wheel.DisplayedValues != null && v - wheel.MinValue < wheel.DisplayedValues.Length ? wheel.DisplayedValues[v - wheel.MinValue] : v.ToString()).ToList();
		}

		/// <summary>A list row as the phone draws it: the list's row template bound to the item.</summary>
		static string RowText(Xamarin.Forms.ListView list, object item)
		{
			var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
			switch (template?.CreateContent())
			{
				case TextCell text:
					text.BindingContext = item;
					return string.Join(" ", new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrEmpty(t)));
				case ViewCell cell when cell.View != null:
					cell.BindingContext = item;
					return cell.View is Label label ? label.Text : string.Join(" ", TextsOf(cell.View));
				default:
					return item?.ToString();
			}
		}

		static IEnumerable<string> TextsOf(Element element)
		{
			foreach (var child in ((IElementController)element).LogicalChildren)
			{
				if (child is VisualElement v && !v.IsVisible)
					continue;
				if (child is Label l && !string.IsNullOrEmpty(l.Text))
					yield return l.Text;
				else if (child is Button b && !string.IsNullOrEmpty(b.Text))
					yield return b.Text;
				else
					foreach (var t in TextsOf(child))
						yield return t;
			}
		}

		/// <summary>The command a routing effect of the app ("PriveVel.&lt;name&gt;") holds for the element.</summary>
		static ICommand EffectCommand(Element element, string effectName)
		{
			// A RoutingEffect keeps no ResolveId of its own: its type names it.
			if (!element.Effects.Any(e => e.ResolveId == "PriveVel." + effectName || e.GetType().FullName == "PriveVel.Effects." + effectName))
				return null;
			var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("PriveVel.Effects." + effectName)).FirstOrDefault(t => t != null);
			var get = type?.GetMethod("GetCommand", BindingFlags.Public | BindingFlags.Static);
			return get?.Invoke(null, new object[] { element }) as ICommand;
		}

		/// <summary>A finger on line n: press the button, tick the box, pick the row, or whatever the element's tap handler is.</summary>
		public void Tap(int n)
		{
			RunOnMain(() =>
			{
				if (!m_Lines.TryGetValue(n, out var target) || target == null)
					throw new ArgumentException("line " + n + " cannot be tapped");
				switch (target)
				{
					case DialogButton db:
						db.Dialog.Press(db.Index);
						return;
					case ListRow row:
					{
						var item = row.List.ItemsSource.Cast<object>().ElementAt(row.Index);
						row.List.SelectedItem = item;
						((IListViewController)row.List).NotifyRowTapped(row.Index, null);
						return;
					}
					case WebRow row:
						row.Web.Touch(row.Index);
						return;
					case Button button:
						((IButtonController)button).SendClicked();
						return;
					case Xamarin.Forms.CheckBox check:
						check.IsChecked = !check.IsChecked;
						return;
					case Switch sw:
						sw.IsToggled = !sw.IsToggled;
						return;
					case Entry entry:
						entry.Focus();
						return;
					case View view:
						TapView(view);
						return;
				}
			});
		}

		void TapView(View view)
		{
			foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
				tap.SendTapped(view);
			// The finger touches the element's native view: its effects (click, touch) take it there.
			var native = NativeViewOf(view);
			native.DispatchTouchEvent(new Android.Views.MotionEvent(Android.Views.MotionEventActions.Down, 1, 1));
			native.DispatchTouchEvent(new Android.Views.MotionEvent(Android.Views.MotionEventActions.Up, 1, 1));
		}

		Android.Views.View NativeViewOf(View view)
		{
			return (Xamarin.Forms.Platform.Android.Platform.GetRenderer(view) ?? Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(view, Activity)).View;
		}

		/// <summary>A finger rests on line n past the long press timeout, then lifts.</summary>
		public void Hold(int n)
		{
			Android.Views.View native = null;
			ListRow row = null;
			WebRow webRow = null;
			RunOnMain(() =>
			{
				m_Lines.TryGetValue(n, out var target);
				row = target as ListRow;
				// A web view's row: the page's script times the press.
				if ((webRow = target as WebRow) != null)
					return;
				if (row != null)
				{
					// The list draws the row's cell; the finger rests on the row.
					_ = row.List.TemplatedItems[row.Index];
					native = NativeOf<Android.Widget.ListView>(row.List);
					return;
				}
				if (!(target is View view))
					throw new ArgumentException("line " + n + " cannot be held");
				native = NativeViewOf(view);
				native.DispatchTouchEvent(new Android.Views.MotionEvent(Android.Views.MotionEventActions.Down, 1, 1));
			});
			Thread.Sleep(Android.Views.View.LongPressTimeout + 200);
			// Forms' native list has its header at position 0, so a row's position is one past its index.
			if (webRow != null)
				RunOnMain(() => webRow.Web.Hold(webRow.Index));
			else if (row != null)
				RunOnMain(() => ((Android.Widget.ListView)native)?.PerformItemLongClick(row.Index + 1));
			else
				RunOnMain(() => native.DispatchTouchEvent(new Android.Views.MotionEvent(Android.Views.MotionEventActions.Up, 1, 1)));
		}

		/// <summary>The keyboard's action key (Done, Next …) on the field on line n: the field is focused and its editor action runs.</summary>
		public void Key(int n)
		{
			RunOnMain(() =>
			{
				if (!m_Lines.TryGetValue(n, out var target) || !(target is InputView field))
					throw new ArgumentException("line " + n + " has no keyboard");
				field.Focus();
				if (!((Xamarin.Forms.Platform.Android.Platform.GetRenderer(field) as Android.Views.ViewGroup)?.GetChildAt(0) is Android.Widget.TextView edit))
					throw new ArgumentException("line " + n + " has no native field");
				// The keyboard sends the field's action; with none set, Done.
				var action = edit.ImeOptions & Android.Views.InputMethods.ImeAction.ImeMaskAction;
				edit.OnEditorAction(action == Android.Views.InputMethods.ImeAction.ImeNull ? Android.Views.InputMethods.ImeAction.Done : action);
			});
		}

		/// <summary>A finger draws a stroke across the surface on line n: down, moves, up, each drawn by its native view.</summary>
		public void Draw(int n)
		{
			RunOnMain(() =>
			{
				if (!m_Lines.TryGetValue(n, out var target) || !(target is View view))
					throw new ArgumentException("line " + n + " cannot be drawn on");
				var native = (Xamarin.Forms.Platform.Android.Platform.GetRenderer(view) ?? Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(view, Activity)).View;
				var canvas = new Android.Graphics.Canvas(Android.Graphics.Bitmap.CreateBitmap(Math.Max(native.Width, 400), Math.Max(native.Height, 120), Android.Graphics.Bitmap.Config.Argb8888));
				// a wave of 60 points, as a hand writes a name
				const int Points = 60;
				for (int i = 0; i < Points; i++)
				{
					var action = i == 0 ? Android.Views.MotionEventActions.Down : (i == Points - 1 ? Android.Views.MotionEventActions.Up : Android.Views.MotionEventActions.Move);
					native.DispatchTouchEvent(new Android.Views.MotionEvent(action, 10 + 6 * i, (float)(60 + 40 * Math.Sin(i / 2.0))));
					native.Draw(canvas);
				}
			});
		}

		/// <summary>Types text into the entry, editor or picker on line n, or chooses it in the combo box.</summary>
		public void Type(int n, string text)
		{
			RunOnMain(() =>
			{
				if (!m_Lines.TryGetValue(n, out var target))
					throw new ArgumentException("no line " + n);
				switch (target)
				{
					case Entry entry:
						entry.Text = text;
						return;
					case Editor editor:
						editor.Text = text;
						return;
					case Picker picker:
						picker.SelectedIndex = picker.Items.IndexOf(text);
						return;
					case Android.Widget.NumberPicker wheel:
					{
						// A finger turns the wheel to the value.
						int index = WheelValues(wheel).IndexOf(text);
						if (index < 0)
							throw new ArgumentException("line " + n + " has no value " + text);
						wheel.Value = wheel.MinValue + index;
						return;
					}
					case Android.Widget.Spinner spinner:
					{
						// A finger chooses the item from the drop-down.
						int index = ItemsOf(spinner).IndexOf(text);
						if (index < 0)
							throw new ArgumentException("line " + n + " has no item " + text);
						spinner.SetSelection(index);
						return;
					}
					default:
						throw new ArgumentException("line " + n + " takes no text");
				}
			});
		}

		/// <summary>The back key: closes the dialog on top, else goes to the activity.</summary>
		public void Back()
		{
			RunOnMain(() =>
			{
				Dialog top;
				lock (Dialog.Showing)
					top = Dialog.Showing.LastOrDefault();
				if (top != null)
				{
					if (top.Cancelable)
						top.Cancel();
					return;
				}
				Activity?.PerformBackPressed();
			});
		}

		/// <summary>A barcode read by the hardware scanner.</summary>
		public void Scan(string code)
		{
			var intent = new Intent(ScannerAction);
			intent.PutExtra(ScannerExtraData, code);
			intent.PutExtra(ScannerExtraCodeType, "");
			Activity?.SendBroadcast(intent);
		}

		/// <summary>An NFC tag (NfcA) with the id in hex held to the phone's reader.</summary>
		public void Nfc(string hexId)
		{
			var tag = new Android.Nfc.Tag(Convert.FromHexString(hexId), new[] { "android.nfc.tech.NfcA" });
			RunOnMain(() =>
			{
				if (!Android.Nfc.NfcAdapter.Hold(tag))
					Console.WriteLine("(no app takes the tag)");
			});
		}

		/// <summary>A GPS fix, with the speed in m/s the receiver measures (0: standing).</summary>
		public void Gps(double latitude, double longitude, float speed = 0)
		{
			Android.Locations.LocationManager.SetLocation(latitude, longitude, speed);
		}
	}
}
