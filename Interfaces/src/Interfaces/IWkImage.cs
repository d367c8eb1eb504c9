namespace Interfaces
{
	/// <summary>
	/// Wird für Plattformspezifische (ANDROID, IOS) Bildd verwendet.
	/// </summary>
	public interface IWkImage
	{
        /// <summary>
        /// spehichert das Image in einen filename (Ordner, und Namen mit Endung)
        /// </summary>
        /// <param name="filename">Ordner und Dateinamen plus Endung</param>
        /// <returns>Dateigrösse</returns>
        long SaveImage(string filename);

        /// <summary>
        /// Saves the image together with a line cache and returns the file size, as
        /// SaveImage(string) does.
        /// </summary>
        long SaveImage(string filename, IWkLineCashe elem);

		/// <summary>
		/// lädt das Image aus einem filename (Ordner, und Namen mit Endung)
		/// </summary>
		/// <param name="filename">Ordner und Dateinamen plus Endung</param>
		/// <returns>true: ok, false: filename not found</returns>
		bool LoadImageFromFile(string filename);

		/// <summary>
		/// lädt das Image aus einem filename (Ordner, und Namen mit Endung)
		/// </summary>
		/// <param name="path">Ordnernamen</param>
		/// <param name="imgFileName">Dateinamen mit Endung</param>
		/// <returns>true: ok, false: filename not found</returns>
		bool LoadImageFromFile(string path, string imgFileName);

		/// <summary>
		/// doCache keeps the loaded image in the cache; IWkGrafik.GetImage advises setting it to
		/// true.
		/// </summary>
		bool LoadImageFromFile(string filename, bool doCache);

		bool LoadImageFromFile(string path, string imgFileName, bool doCache);

		/// <summary>
		/// image must be a platform image object, because this method takes object.
		/// </summary>
		void SetImage(object image);

		/// <summary>
		/// Removes the image from the cache and returns an int result.
		/// </summary>
		int DeleteImgFromContainer(string path, string imgFileName);

        void Visible(bool visible);

		/// <summary>
		/// limit is passed to the encoder that converts the image to bytes.
		/// </summary>
		byte[] ToByteArr(int limit);

		/// <summary>
		/// Converts to a black-and-white bitmap, scaled by scale and thresholded at contrastLimit;
		/// the out values give the size in bytes.
		/// </summary>
		byte[][] ToByteArrBW(out int widthInBytes, out int heightInBytes, double scale, int contrastLimit);

		/// <summary>
		/// The image's own width and height in pixels, before any scaling.
		/// </summary>
		int GetIntrinsicWidth();

		int GetIntrinsicHeight();
	}
}
