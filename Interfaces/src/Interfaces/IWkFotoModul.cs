/*
 * Configurable photo module: count, JPEG quality, rotation, folder, finish handler and size are
 * settable, SupportedPictureSizes lists the sizes on offer, and StartFotoModul returns a bool.
 */
using System;
using System.Collections.Generic;

namespace Interfaces
{
	public interface IWkFotoModul
	{
		int MaxCount { get; set; }

		int JpegQuality { get; set; }

		int Rotate4 { get; set; }

		string PathFotoVerzeichnis { get; set; }

		EventHandler OnFinishFoto { get; set; }

		string CurrentPictureFileName { get; }

		WkSize Size { get; set; }

		List<WkSize> SupportedPictureSizes { get; }

		bool StartFotoModul();
	}
}
