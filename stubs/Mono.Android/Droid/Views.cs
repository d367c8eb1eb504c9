// Part of the Mono.Android stand-in (Android.Views, Android.Views.InputMethods): views without a
// screen. A view keeps its state (text, visibility, padding, children) and raises its events when
// the stand-in phone performs them; text views measure their text from its length and size.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	public enum SoftInput
	{
		AdjustResize = 16,
	}

	public enum SurfaceOrientation
	{
		Rotation0 = 0,
		Rotation90 = 1,
		Rotation180 = 2,
		Rotation270 = 3,
	}

	public enum Keycode
	{
		Unknown = 0,
		Enter = 66,
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
		Multiple = 2,
	}

	[Flags]
	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		Outside = 4,
		Scroll = 8,
		Mask = 255,
	}

	public partial class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public KeyEventActions Action { get; }

		public Keycode KeyCode { get; }
	}

	public partial class MotionEvent : Java.Lang.Object
	{
		readonly float m_X, m_Y;

		public MotionEvent(MotionEventActions action, float x, float y)
		{
			Action = action;
			m_X = x;
			m_Y = y;
		}

		public MotionEventActions Action { get; }

		public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;

		public float GetX() => m_X;

		public float GetY() => m_Y;
	}

	public partial interface IViewParent
	{
		IViewParent Parent { get; }

		void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
	}

	public partial interface IMenuItem
	{
		string TitleFormatted { get; }

		int ItemId { get; }
	}

	public partial interface IMenu
	{
		IMenuItem Add(Java.Lang.ICharSequence title);

		IMenuItem Add(string title);

		int Size();

		IMenuItem GetItem(int index);
	}

	public partial class MenuImpl : Java.Lang.Object, IMenu
	{
		readonly List<IMenuItem> m_Items = new List<IMenuItem>();

		public IMenuItem Add(Java.Lang.ICharSequence title) => Add(title?.ToString());

		public IMenuItem Add(string title)
		{
			var item = new MenuItemImpl(title, m_Items.Count);
			m_Items.Add(item);
			return item;
		}

		public int Size() => m_Items.Count;

		public IMenuItem GetItem(int index) => m_Items[index];

		class MenuItemImpl : Java.Lang.Object, IMenuItem
		{
			public MenuItemImpl(string title, int id)
			{
				TitleFormatted = title;
				ItemId = id;
			}

			public string TitleFormatted { get; }

			public int ItemId { get; }

			public override string ToString() => TitleFormatted;
		}
	}

	public partial interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	/// <summary>The stand-in phone's one display: 1080 x 1920 pixels, portrait.</summary>
	public partial class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display();
	}

	public partial class Display : Java.Lang.Object
	{
		public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;

		public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
		{
			outMetrics.SetTo(Android.Util.DisplayMetrics.Default);
		}
	}

	public partial class ContextThemeWrapper : ContextWrapper
	{
		public virtual void SetTheme(int resid)
		{
		}
	}

	public partial class LayoutInflater : Java.Lang.Object
	{
		readonly Context m_Context;

		LayoutInflater(Context context)
		{
			m_Context = context;
		}

		public static LayoutInflater FromContext(Context context) => new LayoutInflater(context);

		/// <summary>Layouts have no views of their own here but a text view with the id android:id/text1.</summary>
		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var view = new Android.Widget.TextView(m_Context) { Id = Android.Resource.Id.Text1 };
			if (attachToRoot)
				root?.AddView(view);
			// With attachToRoot Android returns the root, but this returns the new text view.
			return view;
		}

		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
	}

	public partial class View : Java.Lang.Object
	{
		public interface IOnKeyListener
		{
			bool OnKey(View v, Keycode keyCode, KeyEvent e);
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e)
			{
				Handled = handled;
				Event = e;
			}

			public bool Handled { get; set; }

			public MotionEvent Event { get; }
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus)
			{
				HasFocus = hasFocus;
			}

			public bool HasFocus { get; }
		}

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled)
			{
				Handled = handled;
			}

			public bool Handled { get; set; }
		}

		/// <summary>How long a finger rests on a view before it is a long press (ViewConfiguration's long press timeout).</summary>
		public const int LongPressTimeout = 500;

		int m_PaddingLeft, m_PaddingTop, m_PaddingRight, m_PaddingBottom;
		int m_Press;
		bool m_LongPressed;

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, Android.Util.IAttributeSet attrs) : this(context)
		{
		}

		protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Context Context { get; }

		public int Id { get; set; } = -1;

		public IViewParent Parent { get; internal set; }

		public ViewStates Visibility { get; set; }

		public bool Enabled { get; set; } = true;

		public bool Clickable { get; set; }

		public bool LongClickable { get; set; }

		/// <summary>
		/// Starts true for every view here; a plain Android view is not focusable by default.
		/// </summary>
		public bool Focusable { get; set; } = true;

		public bool HasFocus { get; private set; }

		public Drawable Background { get; set; }

		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }
		public int Width => Right - Left;
		public int Height => Bottom - Top;

		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }

		public int ScrollX { get; set; }
		public int ScrollY { get; set; }

		public int PaddingLeft => m_PaddingLeft;
		public int PaddingTop => m_PaddingTop;
		public int PaddingRight => m_PaddingRight;
		public int PaddingBottom => m_PaddingBottom;

		/// <summary>The phone's window token while the app runs.</summary>
		public IBinder WindowToken => null;

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<FocusChangeEventArgs> FocusChange;

		public void SetPadding(int paddingLeft, int paddingTop, int paddingRight, int paddingBottom)
		{
			m_PaddingLeft = paddingLeft;
			m_PaddingTop = paddingTop;
			m_PaddingRight = paddingRight;
			m_PaddingBottom = paddingBottom;
		}

		public void SetBackgroundColor(Color color)
		{
			Background = new ColorDrawable(color);
		}

		public void SetWillNotDraw(bool willNotDraw)
		{
		}

		/// <summary>
		/// Invalidate, RequestLayout and BringToFront do nothing here; on Android they schedule a
		/// redraw, a layout pass and a move to the top of the view's siblings.
		/// </summary>
		public void Invalidate()
		{
		}

		public void RequestLayout()
		{
		}

		public void BringToFront()
		{
		}

		/// <summary>The view takes the window's focus from the view that had it.</summary>
		public bool RequestFocus()
		{
			if (!Focusable || !Enabled || Visibility != ViewStates.Visible)
				return false;
			if (HasFocus)
				return true;
			var activity = Context as Android.App.Activity;
			activity?.CurrentFocus?.ClearFocus();
			HasFocus = true;
			if (activity != null)
				activity.CurrentFocus = this;
			FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
			return true;
		}

		public void ClearFocus()
		{
			if (!HasFocus)
				return;
			HasFocus = false;
			if (Context is Android.App.Activity activity && activity.CurrentFocus == this)
				activity.CurrentFocus = null;
			FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
		}

		/// <summary>What the view wants: its padding plus its content (MeasureContent).</summary>
		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// The measure specs are ignored here, so a view does not fit itself to its parent's
			// limits as on Android.
			var size = MeasureContent();
			MeasuredWidth = size.X + m_PaddingLeft + m_PaddingRight;
			MeasuredHeight = size.Y + m_PaddingTop + m_PaddingBottom;
		}

		internal virtual Point MeasureContent() => new Point(0, 0);

		public void Layout(int l, int t, int r, int b)
		{
			// Only stores the bounds; Android's layout also calls onLayout, so children are not
			// placed here.
			Left = l;
			Top = t;
			Right = r;
			Bottom = b;
		}

		public virtual void Draw(Canvas canvas)
		{
			OnDraw(canvas);
		}

		protected virtual void OnDraw(Canvas canvas)
		{
		}

		/// <summary>A clickable view takes the touch: lifted before the long press timeout it is a click; held, a long click.</summary>
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			// A disabled clickable view returns false here, while on Android it still consumes the
			// touch without acting on it.
			if (!Enabled || (!Clickable && !LongClickable))
				return false;
			switch (e.ActionMasked)
			{
				case MotionEventActions.Down:
					int press = ++m_Press;
					m_LongPressed = false;
					if (LongClickable)
						new Handler(Looper.MainLooper).PostDelayed(() =>
						{
							if (press == m_Press)
								m_LongPressed = PerformLongClick();
						}, LongPressTimeout);
					break;
				case MotionEventActions.Up:
					m_Press++;
					if (!m_LongPressed && Clickable)
						PerformClick();
					break;
				case MotionEventActions.Cancel:
					m_Press++;
					break;
			}
			return true;
		}

		public bool PerformLongClick()
		{
			var handler = LongClick;
			if (handler == null)
				return false;
			var args = new LongClickEventArgs(true);
			handler(this, args);
			return args.Handled;
		}

		/// <summary>A finger on the view: its touch listener gets the event first, else OnTouchEvent.</summary>
		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			var handler = Touch;
			if (handler != null)
			{
				var args = new TouchEventArgs(true, e);
				handler(this, args);
				if (args.Handled)
					return true;
			}
			return OnTouchEvent(e);
		}

		public virtual bool DispatchKeyEvent(KeyEvent e)
		{
			// Always false here; Android passes the key to the view's key listener and its key
			// handlers.
			return false;
		}

		public virtual bool PerformClick()
		{
			var handler = Click;
			// Refuses when disabled; Android's performClick calls the click listener whatever the
			// enabled state.
			if (handler == null || !Enabled)
				return false;
			handler(this, EventArgs.Empty);
			return true;
		}

		public virtual View FindViewById(int id) => id == Id ? this : null;

		public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
	}

	public partial class ViewGroup : View, IViewParent
	{
		readonly List<View> m_Children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		protected ViewGroup(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		IViewParent IViewParent.Parent => Parent;

		public int ChildCount => m_Children.Count;

		public View GetChildAt(int index) => index >= 0 && index < m_Children.Count ? m_Children[index] : null;

		public virtual void AddView(View child)
		{
			// A null child is skipped, and a child that already has a parent is taken without
			// leaving the old one; Android throws in both cases.
			if (child == null)
				return;
			m_Children.Add(child);
			child.Parent = this;
		}

		public virtual void AddView(View child, LayoutParams @params)
		{
			child.LayoutParameters = @params;
			AddView(child);
		}

		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			child.LayoutParameters = @params;
			AddView(child, index);
		}

		public virtual void AddView(View child, int index)
		{
			if (child == null)
				return;
			// The index is clamped, so -1 puts the child first; Android treats -1 as the end and
			// throws for other out-of-range values.
			m_Children.Insert(Math.Min(Math.Max(index, 0), m_Children.Count), child);
			child.Parent = this;
		}

		public virtual void RemoveView(View child)
		{
			if (m_Children.Remove(child))
				child.Parent = null;
		}

		public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
		{
		}

		public override View FindViewById(int id)
		{
			if (id == Id)
				return this;
			foreach (var c in m_Children)
			{
				var v = c.FindViewById(id);
				if (v != null)
					return v;
			}
			return null;
		}

		internal override Point MeasureContent()
		{
			int w = 0, h = 0;
			foreach (var c in m_Children)
			{
				c.Measure(LayoutParams.WrapContent, LayoutParams.WrapContent);
				w = Math.Max(w, c.MeasuredWidth);
				h += c.MeasuredHeight;
			}
			return new Point(w, h);
		}

		public partial class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int FillParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public partial class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height)
			{
			}

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction
	{
		ImeNull = 0,
		None = 1,
		Go = 2,
		Search = 3,
		Send = 4,
		Next = 5,
		Done = 6,
		Previous = 7,
		ImeMaskAction = 255,
	}

	[Flags]
	public enum ShowFlags
	{
		Implicit = 1,
		Forced = 2,
	}

	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1,
		NotAlways = 2,
	}

	/// <summary>The soft keyboard: the stand-in phone types through its own commands, so this only keeps its state.</summary>
	public partial class InputMethodManager : Java.Lang.Object
	{
		public bool IsShowing { get; private set; }

		public bool ShowSoftInput(View view, ShowFlags flags)
		{
			IsShowing = true;
			return true;
		}

		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			IsShowing = false;
			return true;
		}

		public bool HideSoftInputFromWindow(IBinder windowToken, int flags) => HideSoftInputFromWindow(windowToken, (HideSoftInputFlags)flags);

	}
}
