namespace EnterpriseDT.Util.License
{
	using System;
	using System.Security.Cryptography;

	using EnterpriseDT.Util.Debug;

	/// <summary>
	/// Class for handling the license info
	/// </summary>
	public class LicenseProperties
	{
		public const string EX_BASE_REGISTRY_PATH  = "Software\\Northwind Systems\\norremexFTPnet Express";
		public const string PRO_BASE_REGISTRY_PATH = "Software\\Northwind Systems\\norremexFTPnet PRO";
		public const string REGISTRY_LICENSE_OWNER_NAME    = "LicenseOwner";
		public const string REGISTRY_LICENSE_KEY_NAME      = "LicenseKey";

		public const string OWNER       = "license.owner";
		public const string PRODUCT     = "license.product";
		public const string LICENSE_KEY = "license.key";
		internal const string LICENSE_FILE = "license.xml";

		internal readonly static string outputFormat = "dd' 'MMM' 'yyyy";

		string key;
		string owner;
		EdtProduct product;
        LicenseReader reader = new LicenseReader();
        bool isTrial = true;

        // Set an expiry date well in the past to force validation
        System.DateTime expiryDate = new DateTime(0);
		
		/// <summary>
		/// Logger
		/// </summary>
		static readonly Logger log = Logger.GetLogger("LicenseProperties");

		internal bool Trial { get { return isTrial;} }
		public DateTime ExpiryDate { get { return expiryDate;} }
		public EdtProduct ProductId { get { return product; } }
		public string LicenseOwner { get { return owner;} }
		public string LicenseKey { get { return key;} }

		/// <summary>
		/// Constructor. Stores the owner and key and, where both are
		/// given, derives the expiry date, trial flag and product from them.
		/// </summary>
		/// <param name="ownerStr">unencrypted owner string</param>
		/// <param name="keyStr">unencrypted key string</param>
		public LicenseProperties(string ownerStr, string keyStr)
		{
			owner = ownerStr;
			key = keyStr;
			if(owner != null && key != null) 
			{
                // Both fields are non-null here, so a missing owner or key leaves the expiry at
                // tick zero, trial true and the product at its default, and CheckLicense rejects
                // it before any of these are read.
                expiryDate = reader.CalcRegExpiryDateNew(owner, key);
				bool[] flags = reader.CalcRegFlagsNew(owner, key);
                
                // There was an old bug around the expiry date leap year calculation.
                // Retain backward compatibility with old license keys, but revalidate
                // with the new algorithm.
				if (expiryDate.CompareTo(DateTime.Now) <= 0) {                
                    // Reached only when the new scheme gives a date that has already passed; the
                    // older scheme is tried so keys issued under it still validate.
                    DateTime oldExpiryDate = reader.CalcRegExpiryDateOld(owner, key);
                    if (oldExpiryDate.CompareTo(DateTime.Now) > 0) {
                        // Flags are taken from the same scheme that supplied the accepted date, so
                        // trial status and product stay consistent with the expiry.
                        flags = reader.CalcRegFlagsOld(owner, key);
                        expiryDate = oldExpiryDate;
                    }
                    else if (oldExpiryDate.CompareTo(expiryDate) > 0) {
                        expiryDate = oldExpiryDate;
                    }
                }

                // The first flag marks a trial key; the whole array then decides the product.
                isTrial = flags[0];
                product = ProductNames.GetProduct(flags);
			}
		}

		/// <summary>
		/// Validates licence.  
		/// </summary>
		/// <param name="clazz">the name of the API class being validated</param>
		/// <param name="requiredProduct">the product(s) expected in order for us to continue</param>
		public void CheckLicense(string clazz, EdtProduct[] requiredProduct)
		{
            // Check for missing key/owner
            if (owner == null || key == null)
            {
                string msg = "License owner and/or key not found. Please "
                        + "set the LicenseOwner and LicenseKey properties.";
                log.Error (msg);
                throw new NORREMEXLicenseException(msg, 
                    NORREMEXLicenseInfo.INVALID_INFO);
            }

            // The product required is passed in. Validate the licensed product accordingly
            bool valid = false;
            // Any single match in the list is enough; an empty list never matches, so every owner
            // and key is rejected.
            for (int i = 0; i < requiredProduct.Length; ++i) {
                if (product.Equals(requiredProduct[i])) {
                    valid = true;
                    break;
                }
            }

            if (!valid) {
                string msg = "Licensed product '" + product 
                        + "' does not contain this class: '" + clazz + "'";
                log.Error (msg);
                throw new NORREMEXLicenseException(msg, 
                    NORREMEXLicenseInfo.INVALID_INFO);
            }

            // The expiry date is also checked
            if (DateTime.Compare(DateTime.Now, ExpiryDate) > 0) {
                    string msg = "The license has expired";
                    log.Error (msg + "(Expiry date: " + 
                        ExpiryDate.ToShortDateString() + ")");
                    throw new NORREMEXLicenseException(msg, 
                        NORREMEXLicenseInfo.EXPIRED);
            }

            // Logging happens only after all three checks pass; each failure logs its reason and
            // throws instead.
            log.Info("Licence expiry date: " + ExpiryDate.ToShortDateString());
            log.Info(Trial ? "Trial license" : "Production license");
        }
	}
}
