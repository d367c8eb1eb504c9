namespace PriveVel.Utils
{
    /// <summary>
    /// A bitmap stored row by row.
    /// </summary>
    public class BinaryData
    {
        /// <summary>
        /// byte array for each line of Binary image
        /// </summary>
        public byte[][] Bytes { get; set; }

        /// <summary>
        /// this expression should be equale to Bytes[x].Length
        /// </summary>
        public int WidthInBytes { get; set; }

        /// <summary>
        /// Number of rows, that is, the length of Bytes.
        /// </summary>
        public int HeightInBits { get; set; }
    }
}
