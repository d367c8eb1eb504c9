// The resource ids of the files under Resources/ (what the Android build generates as
// Resource.designer.cs), written out in plain C#: one constant per layout, menu, style and id.
[assembly: global::Android.Runtime.ResourceDesignerAttribute("PriveVel.Droid.Resource", IsApplication = true)]

namespace PriveVel.Droid
{
	public partial class Resource
	{
		public partial class Drawable
		{
		}

		public partial class Id
		{
			public const int sliding_tabs = 0x7f080000;
			public const int toolbar = 0x7f080001;
		}

		public partial class Layout
		{
			public const int simplelistitem2 = 0x7f0b0000;
			public const int Tabbar = 0x7f0b0001;
			public const int Toolbar = 0x7f0b0002;
		}

		public partial class Menu
		{
			public const int context_menu = 0x7f0c0000;
		}

		public partial class Style
		{
			public const int MaterialTheme = 0x7f0e0000;
			public const int ValralixTheme_Splash = 0x7f0e0001;
		}
	}
}
