namespace Interfaces
{
	public interface IWkHasText : IWkHasBgColor
	{
		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		string Text { get; set; }

		/// <summary>
		/// Appends the given text.
		/// </summary>
		/// <param name="text">Text.</param>
		void Append(string text);

		/// <summary>
		/// Sets the textcolor.
		/// </summary>
		/// <param name="color">Color.</param>
		void SetTextcolor(IWkColor color);

		/// <summary>
		/// Sets the text colour through a resource key instead of an IWkColor.
		/// </summary>
		void SetTextColorKey(string key);

		/// <summary>
		/// sets die Textgröße auf den übergeben Wert ( textSize in Pixel)
		/// </summary>
		/// <param name="textsize"></param>
		void SetTextSize(int textsize);
	}
}
