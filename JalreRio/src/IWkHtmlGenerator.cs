/*
 * Builds HTML around a WkHtmlElement, for a selected position or with an optional style, and
 * exposes click URL and hash-tag strings.
 */
using System;

namespace JalreRio {
	public interface IWkHtmlGenerator {
		WkHtmlElement Generate( WkHtmlElement html, int selectedPos);

		WkHtmlElement Generate( WkHtmlElement html, String style = null);

		string InternalClickUrl {
			get;
		}

		string InternalClickUrlExtra {
			get;
		}

		string InternalClickUrlExtra2 {
			get;
		}

		string ClickHashTag {
			get;
		}

		string ClickHashTagExtra {
			get;
		}

		string ClickHashTagExtra2 {
			get;
		}
	}
}
