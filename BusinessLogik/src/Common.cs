namespace BusinessLogik
{
    /// <summary>
    /// Button sets are single bit values, except MB_OKCANCEL, which is MB_OK | MB_CANCEL.
    /// Declaration order does not follow the numbers.
    /// </summary>
    public enum MessageBoxBtn
    {
        MB_UNDEFINED = 0, // Marker not defined
        MB_OK = 1,            // OK button only
        MB_CANCEL = 2,        // Cancel button only
        MB_OKCANCEL = 3,      // OK and Cancel buttons
        MB_RETRYCANCEL = 32,  // Retry and Cancel buttons
        MB_YESNO = 16,        // Yes and No buttons
        MB_YESNOCANCEL = 8,   // Yes, No and Cancel buttons
        MB_ABORTRETRYIGNORE = 4, // Abort, Retry, and Ignore buttons
        WK_MB_PRINTCANCEL = 64, // Print and Cancel buttons
    }

    /// <summary>
    /// Identifies a tour by number and date, both kept as strings.
    /// </summary>
    public struct TourKey
    {
        public string Number;
        public string Date;
    }

    public struct TourHeader
    {
        public string stNumber;
        public string stDate;
        public string stDescription;
        public string stPosition;
    }

    /// <summary>
    /// Kind of order at a tour stop; BOTH covers delivery and shuttle.
    /// </summary>
    public enum TourPosOrderType : int
    {
        DELIVERY = 0,
        SHUTTLE = 1,
        BOTH = 2,
    }
}
