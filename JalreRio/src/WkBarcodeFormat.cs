/*
 * Converts between a bit set of barcode symbologies and a space-separated list of their names.
 * Each symbology has its own bit, and All_1D is the union of the one-dimensional ones, so values
 * combine with OR. ToWkBarcodeFormat parses names into the bit set. ToString writes the set back
 * in a fixed order that ToWkBarcodeFormat can read again.
 */
using System;
using System.Text;

namespace JalreRio
{
	/// <summary>
	/// Handles the values for bar or dataconde for ZXing. Allows to diplay short name and convert from short name to value.  
	/// The ZXing variant defines the symbols as internal strings. The one we allow only a more distinct set.
	/// </summary>
	public class WkBarcodeFormat
	{
		public static readonly int AZTEC                = 0x00000001;
		public static readonly int CODABAR              = 0x00000002;
		public static readonly int CODE_39              = 0x00000004;
		public static readonly int CODE_93              = 0x00000008;
		public static readonly int CODE_128             = 0x00000010;
		public static readonly int DATA_MATRIX          = 0x00000020;
		public static readonly int EAN_8                = 0x00000040;
		public static readonly int EAN_13               = 0x00000080;
		public static readonly int ITF                  = 0x00000100;
		public static readonly int MAXICODE             = 0x00000200;
		public static readonly int PDF_417              = 0x00000400;
		public static readonly int QR_CODE              = 0x00000800;
		public static readonly int RSS_14               = 0x00001000;
		public static readonly int RSS_EXPANDED         = 0x00002000;
		public static readonly int UPC_A                = 0x00004000;
		public static readonly int UPC_E                = 0x00008000;
		public static readonly int UPC_EAN_EXTENSION    = 0x00010000;
		public static readonly int MSI                  = 0x00020000;
		/// <summary>
		/// 0x2F1DE is the OR of CODABAR, CODE_39, CODE_93, CODE_128, EAN_8, EAN_13, ITF, RSS_14,
		/// RSS_EXPANDED, UPC_A, UPC_E and MSI. AZTEC, DATA_MATRIX, MAXICODE, PDF_417, QR_CODE,
		/// UPC_EAN_EXTENSION and PLESSEY lie outside it.
		/// </summary>
		public static readonly int All_1D               = 0x0002F1DE;
		public static readonly int PLESSEY              = 0x00040000;

		public static int ToWkBarcodeFormat(string strBarcodeFormat)
		{ 
			if(strBarcodeFormat == null) return 0;
			strBarcodeFormat = strBarcodeFormat.Trim();
			if(string.IsNullOrEmpty(strBarcodeFormat)) return 0;
			
			int ret = 0;
			// Names are split only at single spaces, so repeated spaces give empty parts, which
			// add 0. A tab inside the text stays part of a name, so that name is unknown. Names
			// are compared case-sensitively, and unknown names add 0 without error. Example:
			// "QR_CODE  EAN_13 foo" gives 0x800 | 0x80 = 0x880.
			string[] parts = strBarcodeFormat.Split(' ');
			foreach(string s in parts)
				ret |= ConvertBarcodeFormat(s.Trim());
			return ret;
		}
		private static int ConvertBarcodeFormat(string barcodeBez)
		{
			if(string.IsNullOrEmpty(barcodeBez)) return 0;

			if(barcodeBez == CWKLNG.NOWKT("AZTEC"))				return AZTEC;
			if(barcodeBez == CWKLNG.NOWKT("CODABAR"))			return CODABAR;
			if(barcodeBez == CWKLNG.NOWKT("CODE_39"))			return CODE_39;
			if(barcodeBez == CWKLNG.NOWKT("CODE_93"))			return CODE_93;
			if(barcodeBez == CWKLNG.NOWKT("CODE_128"))			return CODE_128;
			if(barcodeBez == CWKLNG.NOWKT("DATA_MATRIX"))		return DATA_MATRIX;
			if(barcodeBez == CWKLNG.NOWKT("EAN_8"))				return EAN_8;
			if(barcodeBez == CWKLNG.NOWKT("EAN_13"))			return EAN_13;
			if(barcodeBez == CWKLNG.NOWKT("ITF"))				return ITF;
			if(barcodeBez == CWKLNG.NOWKT("MAXICODE"))			return MAXICODE;
			if(barcodeBez == CWKLNG.NOWKT("PDF_417"))			return PDF_417;
			if(barcodeBez == CWKLNG.NOWKT("QR_CODE"))			return QR_CODE;
			if(barcodeBez == CWKLNG.NOWKT("RSS_14"))			return RSS_14;
			if(barcodeBez == CWKLNG.NOWKT("RSS_EXPANDED"))		return RSS_EXPANDED;
			if(barcodeBez == CWKLNG.NOWKT("UPC_A"))				return UPC_A;
			if(barcodeBez == CWKLNG.NOWKT("UPC_E"))				return UPC_E;
			if(barcodeBez == CWKLNG.NOWKT("UPC_EAN_EXTENSION"))	return UPC_EAN_EXTENSION;
			if(barcodeBez == CWKLNG.NOWKT("MSI"))				return MSI;
			if(barcodeBez == CWKLNG.NOWKT("All_1D"))			return All_1D;
			if(barcodeBez == CWKLNG.NOWKT("PLESSEY"))			return PLESSEY;
			return 0;
		}

		public static string ToString(int barcodeformat)
		{ 
			if(barcodeformat == 0) return "";
			StringBuilder sbBuf = new StringBuilder();
			if((barcodeformat & AZTEC)				!= 0)   sbBuf.Append(CWKLNG.NOWKT(" AZTEC"));
			if((barcodeformat & CODABAR)			!= 0)   sbBuf.Append(CWKLNG.NOWKT(" CODABAR"));
			if((barcodeformat & CODE_39)			!= 0)   sbBuf.Append(CWKLNG.NOWKT(" CODE_39"));
			if((barcodeformat & CODE_93)			!= 0)   sbBuf.Append(CWKLNG.NOWKT(" CODE_93"));
			if((barcodeformat & CODE_128)			!= 0)   sbBuf.Append(CWKLNG.NOWKT(" CODE_128"));
			if((barcodeformat & DATA_MATRIX)		!= 0)   sbBuf.Append(CWKLNG.NOWKT(" DATA_MATRIX"));
			if((barcodeformat & EAN_8)				!= 0)   sbBuf.Append(CWKLNG.NOWKT(" EAN_8"));
			if((barcodeformat & EAN_13)				!= 0)   sbBuf.Append(CWKLNG.NOWKT(" EAN_13"));
			if((barcodeformat & ITF)				!= 0)   sbBuf.Append(CWKLNG.NOWKT(" ITF"));
			if((barcodeformat & MAXICODE)			!= 0)   sbBuf.Append(CWKLNG.NOWKT(" MAXICODE"));
			if((barcodeformat & PDF_417)			!= 0)   sbBuf.Append(CWKLNG.NOWKT(" PDF_417"));
			if((barcodeformat & QR_CODE)			!= 0)   sbBuf.Append(CWKLNG.NOWKT(" QR_CODE"));
			if((barcodeformat & RSS_14)				!= 0)   sbBuf.Append(CWKLNG.NOWKT(" RSS_14"));
			if((barcodeformat & RSS_EXPANDED)		!= 0)   sbBuf.Append(CWKLNG.NOWKT(" RSS_EXPANDED"));
			if((barcodeformat & UPC_A)				!= 0)   sbBuf.Append(CWKLNG.NOWKT(" UPC_A"));
			if((barcodeformat & UPC_E)				!= 0)   sbBuf.Append(CWKLNG.NOWKT(" UPC_E"));
			if((barcodeformat & UPC_EAN_EXTENSION)	!= 0)   sbBuf.Append(CWKLNG.NOWKT(" UPC_EAN_EXTENSION"));
			if((barcodeformat & MSI)				!= 0)   sbBuf.Append(CWKLNG.NOWKT(" MSI"));
			// All_1D is listed only when every one of its bits is set, and then it comes after the
			// individual names it contains. ToString(All_1D) therefore gives "CODABAR CODE_39 ...
			// MSI All_1D", which parses back to the same value. PLESSEY is a single bit, so ==
			// here tests the same as != 0.
			if((barcodeformat & All_1D)			    == All_1D) sbBuf.Append(CWKLNG.NOWKT(" All_1D"));
			if((barcodeformat & PLESSEY)			== PLESSEY) sbBuf.Append(CWKLNG.NOWKT(" PLESSEY"));
			
			// Every appended name starts with a space, and Trim removes the leading one. Bits
			// without a name add nothing, so 0x80000 alone gives the empty string.
			return sbBuf.ToString().Trim();
		}
	}
}
