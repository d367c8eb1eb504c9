namespace JalreRio
{
    /// <summary>
    /// 6-bit transfer encoding: every 3 bytes become 4 printable characters ('0' + 6-bit value),
    /// a last group of 1 or 2 bytes becomes 2 or 3 characters. Control characters such as STX/ETX
    /// that frame a record thus never appear inside it.
    /// </summary>
    public class WkASCIIEnc
    {
        private const int OFFSET = 0x30;

        /// <summary>Encodes len bytes of src into dst; the encoded length, or -1 when dst is too small.</summary>
        public int encode6(byte[] src, int len, byte[] dst)
        {
            if (src == null || dst == null || len < 0 || len > src.Length)
                return -1;
            int need = len / 3 * 4 + (len % 3 == 0 ? 0 : len % 3 + 1);
            if (need > dst.Length)
                return -1;
            int o = 0;
            for (int i = 0; i < len; i += 3)
            {
                int n = len - i;
                int v = src[i] << 16 | (n > 1 ? src[i + 1] << 8 : 0) | (n > 2 ? src[i + 2] : 0);
                dst[o++] = (byte)(OFFSET + (v >> 18 & 0x3f));
                dst[o++] = (byte)(OFFSET + (v >> 12 & 0x3f));
                if (n > 1)
                    dst[o++] = (byte)(OFFSET + (v >> 6 & 0x3f));
                if (n > 2)
                    dst[o++] = (byte)(OFFSET + (v & 0x3f));
            }
            return o;
        }

        /// <summary>Decodes len characters of src into dst; the decoded length, or -1 on a character
        /// outside the code, a group of 1 character, or a dst too small.</summary>
        public int decode6(byte[] src, int len, byte[] dst)
        {
            if (src == null || dst == null || len < 0 || len > src.Length || len % 4 == 1)
                return -1;
            int o = 0;
            for (int i = 0; i < len; i += 4)
            {
                int n = len - i < 4 ? len - i : 4;
                int v = 0;
                for (int k = 0; k < 4; k++)
                {
                    int c = k < n ? src[i + k] - OFFSET : 0;
                    if (c < 0 || c > 0x3f)
                        return -1;
                    v = v << 6 | c;
                }
                if (o + n - 1 > dst.Length)
                    return -1;
                dst[o++] = (byte)(v >> 16);
                if (n > 2)
                    dst[o++] = (byte)(v >> 8);
                if (n > 3)
                    dst[o++] = (byte)v;
            }
            return o;
        }
    }
}
