namespace Interfaces
{
	public interface IWkHasFontStyle : IWkHasText,IWkHasBgColor
	{
		/// <summary>
		/// setzt den Style mittels Namenskonvention
		/// </summary>
		/// <param name="fontStyle">Font style.</param>
		void SetFontStyle(string fontStyle);
	}
}
