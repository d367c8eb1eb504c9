/*
 * Action bar contracts: a disposable base with display toggles and SetActionBar, and standard, tab
 * and list variants built on it. The standard variant adds items that come back as plain object,
 * and the tab variant switches between IWkTabPage pages.
 */
using System;
namespace Interfaces
{
	public interface IWkActionBar : IDisposable
	{
		void ShowCustomEnabled(bool b);

		void HomeAsUpEnabled(bool b);

		void ShowHomeEnabled(bool b);

		void ShowTitleEnabled(bool b);

		void UseLogoEnabled(bool b);

		void SetActionBar();
	}

	public interface IWkActionBarStandard : IWkActionBar
	{
		/// <summary>
		/// Layout-rule values are read from the implementation, not fixed here, so callers pass
		/// these properties as the layoutRule argument of the Add methods.
		/// </summary>
		int AlignParentRight { get;  }

		int AlignParentLeft { get;  }

		int RightOFLastElement { get;  }

		int CenterInParent { get;  }

		int PlaceNotSpecified { get; }

		object AddDrawable(string filename, int layoutRule, EventHandler onclick);


		object AddText(string text, int layoutRule, int size, EventHandler onclick);

		object AddEditText(int width, int layoutRule, EventHandler onclick, EventHandler onKey, EventHandler onTextChanged);

		object AddButton(string text, int layoutRule, int textSize, EventHandler onclick);

		void SetText(string text);

		void SetBgColor(IWkColor c);

		/// <summary>
		/// Only the standard variant takes an Action for returning to the parent.
		/// </summary>
		void SetReturnToParentAction(Action returnToParentAction);

        void SetTitle(int dlgNumber, string title);

	}

	public interface IWkActionBarTab : IWkActionBar
	{
		void AddTab(string txt, EventHandler evhTabListener, IWkTabPage flayout);

		void Select(IWkTabPage flayout);

		void Select(IWkTabPage flayout, IWkTabPage newflayout);

		IWkTabPage AktuelleTabPage { get; }

		void RemoveAllTabpages();
	}

	/// <summary>
	/// Action bar with a list menu of the activity window.
	/// </summary>
	public interface IWkActionBarList : IWkActionBar
	{
	}
    
}
