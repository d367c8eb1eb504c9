// Stand-in for the office server (see Program.cs): webconn/PrabordConnect.aspx, the record
// exchange that 004's PrabordService runs on every send and ping.
//
// The app posts 2, 2, encode6(block), 3. The block is the device id (19 characters, blank-padded)
// and a 0, the highest Nachrichtenausgang id in it (4 bytes), 2 bytes, the text length (2 bytes)
// and the text in UTF-16LE: units separated by \x08, each a record, or "A<id>" confirming a block
// this server sent. A record that carries a file (122, 131, 500) is followed by 0, the name of its
// upload and 0 and the local file name.
//
// The answer, as PrabordService reads it: 2, the status character ('V', anything but P/E/F/X
// accepts the records and the app deletes them), the server version letter ('A' = 1, so the app
// sends its confirmation together with the next records), the echoed id and a 0. When the outbox
// holds a file: its id (digits) and a 0, encode6 of a block of 44 bytes that the app skips (device
// id and 0, the id) followed by the records in UTF-16LE, and a closing 3.
using System;
using System.IO;
using System.Text;
using JalreRio;

namespace OfficeServer
{
    public partial class Server
    {
        private readonly object m_OutboxLock = new object();
        // ids of the blocks sent; unique across restarts, so an old confirmation matches nothing
        private long m_NextId = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        private long m_PendingId;
        private string m_PendingFile;

        private byte[] Exchange(byte[] body)
        {
            WkASCIIEnc enc = new WkASCIIEnc();
            byte[] plain = new byte[body.Length + 64];
            int n = enc.decode6(body[2..^1], body.Length - 3, plain);
            if (n < 28)
                throw new InvalidDataException("record block too short: " + n);
            string device = Encoding.ASCII.GetString(plain, 0, 19).TrimEnd(' ', '\0');
            int naid = BitConverter.ToInt32(plain, 20);
            int len = plain[26] | (plain[27] << 8);
            string text = Encoding.Unicode.GetString(plain, 28, Math.Min(2 * len, n - 28));

            MemoryStream reply = new MemoryStream();
            lock (m_OutboxLock)
            {
                foreach (string unit in text.Split('\x08'))
                {
                    if (unit.Length == 0)
                        continue;
                    long id;
                    if (unit[0] == 'A' && long.TryParse(unit.Substring(1), out id))
                    {
                        Confirm(id);
                        continue;
                    }
                    int nul = unit.IndexOf('\0');
                    Log(device, nul < 0 ? unit : unit.Substring(0, nul));
                }

                reply.WriteByte(2);
                reply.Write(Encoding.ASCII.GetBytes("VA" + naid));
                reply.WriteByte(0);

                if (m_PendingFile == null)
                {
                    string[] files = Directory.GetFiles(Path.Combine(DataDir, "outbox"));
                    Array.Sort(files, StringComparer.Ordinal);
                    if (files.Length > 0)
                    {
                        m_PendingFile = files[0];
                        m_PendingId = m_NextId++;
                    }
                }
                if (m_PendingFile != null)
                {
                    string records = File.ReadAllText(m_PendingFile);
                    if (!records.EndsWith("\n"))
                        records += "\r\n";    // the app takes a record as ended by CR or LF
                    byte[] block = new byte[44 + 2 * records.Length];
                    Encoding.ASCII.GetBytes(device.PadRight(19)).CopyTo(block, 0);
                    BitConverter.GetBytes((int)m_PendingId).CopyTo(block, 20);
                    Encoding.Unicode.GetBytes(records).CopyTo(block, 44);
                    byte[] coded = new byte[2 * block.Length + 64];
                    int m = enc.encode6(block, block.Length, coded);
                    reply.Write(Encoding.ASCII.GetBytes(m_PendingId.ToString()));
                    reply.WriteByte(0);
                    reply.Write(coded, 0, m);
                    reply.WriteByte(3);
                    Console.WriteLine("sent " + Path.GetFileName(m_PendingFile) + " as " + m_PendingId);
                }
            }
            return reply.ToArray();
        }

        /// <summary>"A&lt;id&gt;": the app took the block; its outbox file moves to outbox/sent/.</summary>
        private void Confirm(long id)
        {
            if (m_PendingFile == null || id != m_PendingId)
                return;
            File.Move(m_PendingFile, Path.Combine(DataDir, "outbox", "sent", Path.GetFileName(m_PendingFile)), true);
            Console.WriteLine("confirmed " + Path.GetFileName(m_PendingFile));
            m_PendingFile = null;
        }
    }
}
