using System;

namespace EnterpriseDT.Util.License
{
	/// <summary>
	/// The products a licence can be issued for.
	/// </summary>
	public enum EdtProduct
	{
		ZalvoTro,
		ZalvoTroPRO,
		ZalvoTroExpress,
		ZalvoTroCompact
	}

	/// <summary>
	/// Maps the product flags read from a licence to the product.
	/// </summary>
	internal class ProductNames
	{
		/// <summary>
		/// flags[0] marks a trial; flags[1], [2], [3] mark PRO, Express and Compact. No product flag
		/// means the base product.
		/// </summary>
		internal static EdtProduct GetProduct(bool[] flags)
		{
			if (flags.Length > 1 && flags[1]) return EdtProduct.ZalvoTroPRO;
			if (flags.Length > 2 && flags[2]) return EdtProduct.ZalvoTroExpress;
			if (flags.Length > 3 && flags[3]) return EdtProduct.ZalvoTroCompact;
			return EdtProduct.ZalvoTro;
		}
	}

	/// <summary>
	/// Reads expiry date and product flags from a licence owner and key. Nothing in this project
	/// can verify a key, so no key yields an expiry date: every date read is DateTime.MinValue and
	/// every key reads as a trial of the base product, which CheckLicense refuses as expired.
	/// </summary>
	internal class LicenseReader
	{
		internal DateTime CalcRegExpiryDateNew(string owner, string key)
		{
			return DateTime.MinValue;
		}

		internal DateTime CalcRegExpiryDateOld(string owner, string key)
		{
			return DateTime.MinValue;
		}

		internal bool[] CalcRegFlagsNew(string owner, string key)
		{
			return new bool[] { true, false, false, false };
		}

		internal bool[] CalcRegFlagsOld(string owner, string key)
		{
			return new bool[] { true, false, false, false };
		}
	}

	/// <summary>
	/// Why a licence was refused.
	/// </summary>
	public enum NORREMEXLicenseInfo
	{
		INVALID_INFO,
		EXPIRED
	}

	/// <summary>
	/// Thrown when the licence check refuses the owner and key.
	/// </summary>
	public class NORREMEXLicenseException : Exception
	{
		private readonly NORREMEXLicenseInfo info;

		public NORREMEXLicenseException(string message, NORREMEXLicenseInfo info) : base(message)
		{
			this.info = info;
		}

		public NORREMEXLicenseInfo Info { get { return info; } }
	}
}
