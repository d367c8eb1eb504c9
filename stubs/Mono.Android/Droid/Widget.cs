// Part of the Mono.Android stand-in (Android.Widget and the android.R ids): widgets without a screen.
// Text views keep their text and measure it (length times the text size in pixels); edit texts keep a
// selection; lists and pickers keep their items and values and raise their events when performed.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android
{
	/// <summary>The platform's own resource ids (android.R).</summary>
	public sealed partial class Resource
	{
		public sealed partial class Id
		{
			public const int Text1 = 16908308;
		}

		public sealed partial class Layout
		{
			public const int SelectDialogItem = 17367057;
			public const int SimpleListItem1 = 17367043;
		}

		public sealed partial class Attribute
		{
			public const int StateChecked = 16842912;
			public const int StatePressed = 16842919;
		}
	}
}

namespace Android.Widget
{
	public partial class TextView : View
	{
		public enum BufferType
		{
			Normal = 0,
			Spannable = 1,
			Editable = 2,
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
			{
				Handled = handled;
				ActionId = actionId;
				Event = e;
			}

			public bool Handled { get; set; }
			public ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}

		string m_Text = "";
		bool m_AllCaps;
		int m_Lines = -1;

		public TextView(Context context) : base(context)
		{
		}

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public string Text
		{
			get => m_Text;
			set
			{
				var old = m_Text;
				m_Text = value ?? "";
				// TextChanged fires only when the text differs; Android notifies its text watchers
				// on every SetText, even with the same text.
				if (old != m_Text)
					TextChanged?.Invoke(this, new TextChangedEventArgs(m_Text, 0, old.Length, m_Text.Length));
			}
		}

		/// <summary>The text size in pixels (as Android reports it).</summary>
		public float TextSize { get; set; } = 14 * DisplayMetrics.Default.ScaledDensity;

		public Typeface Typeface { get; set; }

		public InputTypes InputType { get; set; } = InputTypes.ClassText;

		public ImeAction ImeOptions { get; set; }

		public string ImeActionLabel { get; private set; }

		public Color CurrentTextColor { get; private set; } = Color.Black;

		public int SelectionStart { get; protected set; }

		public int SelectionEnd { get; protected set; }

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public event EventHandler<EditorActionEventArgs> EditorAction;

		public void SetText(string text, BufferType type) => Text = text;

		public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();

		public void SetText(string text) => Text = text;

		public void SetTextSize(ComplexUnitType unit, float size)
		{
			var m = DisplayMetrics.Default;
			switch (unit)
			{
				case ComplexUnitType.Px: TextSize = size; break;
				case ComplexUnitType.Dip: TextSize = size * m.Density; break;
				// Points, inches and millimetres are all scaled like sp here, unlike Android's
				// per-unit conversion.
				default: TextSize = size * m.ScaledDensity; break;
			}
		}

		public void SetTextColor(Color color) => CurrentTextColor = color;

		public void SetTextColor(Android.Content.Res.ColorStateList colors)
		{
			// Only the first color of the list is kept, so colors for states such as pressed or
			// disabled are lost, unlike Android.
			if (colors?.Colors?.Length > 0)
				CurrentTextColor = new Color(colors.Colors[0]);
		}

		public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

		public void SetAllCaps(bool allCaps) => m_AllCaps = allCaps;

		/// <summary>
		/// SetLines and SetMaxLines share one limit here; on Android SetLines also fixes the
		/// minimum line count.
		/// </summary>
		public void SetLines(int lines) => m_Lines = lines;

		public void SetMaxLines(int maxLines) => m_Lines = maxLines;

		public void SetImeActionLabel(string label, ImeAction actionId)
		{
			ImeActionLabel = label;
		}

		public void SetImeActionLabel(Java.Lang.ICharSequence label, ImeAction actionId) => SetImeActionLabel(label?.ToString(), actionId);

		public void SetSelectAllOnFocus(bool selectAllOnFocus)
		{
		}

		/// <summary>The keyboard's action key: the field's editor action listener gets the action code.</summary>
		public void OnEditorAction(ImeAction actionCode)
		{
			// Only raises EditorAction; Android also runs the default action when no listener
			// handles it, such as moving focus on Next or closing the keyboard on Done.
			EditorAction?.Invoke(this, new EditorActionEventArgs(true, actionCode, null));
		}

		internal override Point MeasureContent()
		{
			var text = m_AllCaps ? m_Text.ToUpperInvariant() : m_Text;
			var lines = text.Split('\n');
			int longest = 0;
			foreach (var l in lines)
				longest = Math.Max(longest, l.Length);
			int lineCount = m_Lines > 0 ? Math.Min(m_Lines, lines.Length) : lines.Length;
			return new Point((int)Math.Ceiling(longest * TextSize * 0.55), (int)Math.Ceiling(lineCount * TextSize * 1.2));
		}
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		public string Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public partial class EditText : TextView
	{
		public EditText(Context context) : base(context)
		{
			Focusable = true;
		}

		public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public void SelectAll()
		{
			SelectionStart = 0;
			SelectionEnd = Text.Length;
		}

		public void SetSelection(int index)
		{
			SelectionStart = SelectionEnd = Math.Min(Math.Max(index, 0), Text.Length);
		}

		public void SetSelection(int start, int stop)
		{
			SelectionStart = Math.Min(Math.Max(start, 0), Text.Length);
			SelectionEnd = Math.Min(Math.Max(stop, 0), Text.Length);
		}
	}

	public partial class Button : TextView
	{
		public Button(Context context) : base(context)
		{
			Clickable = true;
		}

		public Button(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Clickable = true;
		}

		internal override Point MeasureContent()
		{
			var p = base.MeasureContent();
			// A button's own padding and minimum size (88 x 48 dp).
			var d = DisplayMetrics.Default.Density;
			return new Point(Math.Max(p.X + (int)(32 * d), (int)(88 * d)), Math.Max(p.Y + (int)(28 * d), (int)(48 * d)));
		}
	}

	public partial class CompoundButton : Button
	{
		public CompoundButton(Context context) : base(context)
		{
		}

		bool m_Checked;

		public bool Checked
		{
			get => m_Checked;
			set
			{
				if (m_Checked == value)
					return;
				m_Checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; }
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public Drawable ButtonDrawable { get; private set; }

		public void SetButtonDrawable(Drawable drawable) => ButtonDrawable = drawable;

		public void Toggle() => Checked = !Checked;

		public override bool PerformClick()
		{
			Toggle();
			base.PerformClick();
			// Returns true even without a Click handler; Android returns what the base
			// performClick returns.
			return true;
		}
	}

	public partial class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context)
		{
		}
	}

	public partial class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
		{
		}

		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
		{
		}

		protected ImageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Drawable Drawable { get; private set; }

		public void SetImageDrawable(Drawable drawable) => Drawable = drawable;

		public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(Context?.Resources, bm);

		public void SetImageURI(Android.Net.Uri uri)
		{
			var path = uri?.ToString();
			if (path != null && path.StartsWith("file://"))
				path = path.Substring(7);
			var bm = path == null ? null : BitmapFactory.DecodeFile(path);
			SetImageBitmap(bm);
		}

		internal override Point MeasureContent() => new Point(Drawable?.IntrinsicWidth ?? 0, Drawable?.IntrinsicHeight ?? 0);
	}

	public partial class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}

		public new partial class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
			}

			public LayoutParams(int width, int height, float weight) : base(width, height)
			{
				Weight = weight;
			}

			public float Weight { get; set; }
		}
	}

	public partial interface IAdapter
	{
		int Count { get; }

		Java.Lang.Object GetItem(int position);

		long GetItemId(int position);

		View GetView(int position, View convertView, ViewGroup parent);
	}

	public partial interface IListAdapter : IAdapter
	{
	}

	public partial interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		public abstract int Count { get; }

		public abstract Java.Lang.Object GetItem(int position);

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
	}

	public partial class ArrayAdapter : BaseAdapter
	{
		readonly List<object> m_Items;

		public ArrayAdapter(Context context, int resource)
			: this(context, resource, 0, (System.Collections.IList)null)
		{
		}

		public ArrayAdapter(Context context, int resource, int textViewResourceId, System.Collections.IList objects)
		{
			Context = context;
			m_TextViewResourceId = textViewResourceId;
			m_Items = new List<object>();
			if (objects != null)
				foreach (var o in objects)
					m_Items.Add(o);
		}

		public Context Context { get; }

		readonly int m_TextViewResourceId;

		public override int Count => m_Items.Count;

		public override Java.Lang.Object GetItem(int position)
		{
			var item = m_Items[position];
			return item as Java.Lang.Object ?? new Java.Lang.String(item?.ToString());
		}

		public override long GetItemId(int position) => position;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// The layout resource is ignored and a bare TextView is made; Android inflates the
			// resource and, when given, finds the text view by its id.
			var tv = convertView as TextView ?? new TextView(Context) { Id = m_TextViewResourceId == 0 ? Android.Resource.Id.Text1 : m_TextViewResourceId };
			tv.Text = m_Items[position]?.ToString();
			return tv;
		}
	}

	public partial class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId)
		{
		}

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
			: base(context, textViewResourceId, 0, (System.Collections.IList)new List<T>(objects ?? new T[0]))
		{
		}

		public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
			: base(context, resource, textViewResourceId, (System.Collections.IList)new List<T>(objects ?? new T[0]))
		{
		}
	}

	public abstract partial class AdapterView : ViewGroup
	{
		protected AdapterView(Context context) : base(context)
		{
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemLongClickEventArgs : ItemClickEventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
			{
				Handled = handled;
			}

			public bool Handled { get; set; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
			{
			}
		}

		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		public int SelectedItemPosition { get; private set; } = -1;

		public bool PerformItemLongClick(int position)
		{
			var h = ItemLongClick;
			if (h == null)
				return false;
			// The id passed is the position, not the adapter's item id, and the view is null.
			var args = new ItemLongClickEventArgs(true, this, null, position, position);
			h(this, args);
			return args.Handled;
		}

		/// <summary>Selects the item; as on Android, ItemSelected is raised only when the selection changes.</summary>
		public void SetSelection(int position)
		{
			if (position == SelectedItemPosition)
				return;
			SelectedItemPosition = position;
			ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, position));
		}
	}

	public partial class AbsListView : AdapterView
	{
		public AbsListView(Context context) : base(context)
		{
		}

		public Drawable Selector { get; private set; } = new StateListDrawable();

		public void SetSelector(Drawable sel) => Selector = sel;

		public void SetSelector(int resId)
		{
		}

		/// <summary>The list's state: the selected position.</summary>
		public IParcelable OnSaveInstanceState()
		{
			var b = new Bundle();
			b.PutInt("position", SelectedItemPosition);
			return b;
		}

		public void OnRestoreInstanceState(IParcelable state)
		{
			if (state is Bundle b && b.ContainsKey("position"))
				SetSelection(b.GetInt("position"));
		}
	}

	public partial class ListView : AbsListView
	{
		public ListView(Context context) : base(context)
		{
		}
	}

	public partial class Spinner : AdapterView
	{
		public Spinner(Context context) : base(context)
		{
		}

		/// <summary>The adapter that gives the spinner its items and draws them.</summary>
		public ISpinnerAdapter Adapter { get; set; }
	}

	public partial class NumberPicker : LinearLayout
	{
		int m_Value;

		public NumberPicker(Context context) : base(context)
		{
		}

		public NumberPicker(Context context, IAttributeSet attrs) : this(context)
		{
		}

		public class ValueChangeEventArgs : EventArgs
		{
			public ValueChangeEventArgs(NumberPicker picker, int oldVal, int newVal)
			{
				Picker = picker;
				OldVal = oldVal;
				NewVal = newVal;
			}

			public NumberPicker Picker { get; }
			public int OldVal { get; }
			public int NewVal { get; }
		}

		public event EventHandler<ValueChangeEventArgs> ValueChanged;

		public int MinValue { get; set; }

		public int MaxValue { get; set; }

		public string[] DisplayedValues { get; private set; }

		public void SetDisplayedValues(string[] displayedValues) => DisplayedValues = displayedValues;

		public int Value
		{
			get => m_Value;
			set
			{
				int v = Math.Min(Math.Max(value, MinValue), Math.Max(MaxValue, MinValue));
				if (v == m_Value)
					return;
				int old = m_Value;
				m_Value = v;
				// Raised on every change of Value, also when set from code; Android calls the
				// value change listener only for changes made by the user.
				ValueChanged?.Invoke(this, new ValueChangeEventArgs(this, old, v));
			}
		}
	}
}
