// Stand-in for the office server (see Program.cs): the HTTP listener on 127.0.0.1, the uploads
// of webconn/FileUpload.aspx and the files served under xchg/.
//
// Data folder:
//   records.log  every record the app sends (and each warehouse SOAP call), one line each
//   outbox/      records for the app, one or more lines per file; each file is sent once and
//                moved to outbox/sent/ when the app confirms it
//   uploads/     uploaded signature and photo files; INI and log files under uploads/<device id>/
//   xchg/        served as /xchg/...: Attachments/<name>; an update is a folder of plain files,
//                <relurl>/<version>/ (e.g. pup/<version>/ for the relurl /xchg/pup of a 700 record)
//   telemetry/   answers of the telemetry service, <vhid>.txt (plate;driver id;km;...) or mode<n>.txt
//   telemetryimport/ meter readings of the telemetry import service, <ident>.txt ('|'-separated lines)
//   lagfunk/     answers of the warehouse service, <function number>.xml (an <s:Fault> element: a SOAP fault)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using JalreRio;

namespace OfficeServer
{
    public partial class Server : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly object m_LogLock = new object();

        public string DataDir { get; }

        public Server(int port, string dataDir)
        {
            DataDir = Path.GetFullPath(dataDir);
            foreach (string dir in new[] { "outbox/sent", "uploads", "xchg/Attachments", "lagfunk" })
                Directory.CreateDirectory(Path.Combine(DataDir, dir));
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            m_Listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "OfficeServer" }.Start();
        }

        public void Dispose()
        {
            m_Listener.Close();
        }

        private void Listen()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string path = req.Url.AbsolutePath;
            int status = 200;
            byte[] answer;
            try
            {
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    req.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                if (path.Equals("/webconn/PrabordConnect.aspx", StringComparison.OrdinalIgnoreCase))
                    answer = Exchange(body);
                else if (path.Equals("/webconn/FileUpload.aspx", StringComparison.OrdinalIgnoreCase))
                    answer = Upload(req, body);
                else if (path.Equals("/ValralixMDEServer", StringComparison.OrdinalIgnoreCase))
                    answer = Soap(body, out status);
                else if (path.Equals("/telemetry/Telemetry.aspx", StringComparison.OrdinalIgnoreCase))
                    answer = Telemetry(req, out status);
                else if (path.Equals("/telemetryimport/TelemetryImport.aspx", StringComparison.OrdinalIgnoreCase))
                    answer = DataFile("telemetryimport", req.QueryString["ident"], out status);
                else if (!(path.StartsWith("/xchg/", StringComparison.OrdinalIgnoreCase) && ServeFile(path, out answer)))
                {
                    status = 404;
                    answer = Encoding.ASCII.GetBytes("not found");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(path + ": " + e);
                status = 500;
                answer = Encoding.UTF8.GetBytes(e.Message);
            }
            Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery + " -> " + status);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentLength64 = answer.Length;
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // the app gave up waiting
            }
        }

        /// <summary>Appends one line to records.log.</summary>
        private void Log(string device, string text)
        {
            lock (m_LogLock)
            {
                File.AppendAllText(Path.Combine(DataDir, "records.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + device + "\t" + text + "\n");
            }
        }

        /// <summary>
        /// FileUpload.aspx: one multipart part (boundary from the Content-Type), its name in the
        /// header uploaded_file. "cmd=...&amp;param=&lt;device id&gt;" marks the device's INI and
        /// log files, which go under uploads/&lt;device id&gt;/. The app takes any 200 answer as done.
        /// </summary>
        private byte[] Upload(HttpListenerRequest req, byte[] body)
        {
            string name = Path.GetFileName(req.Headers["uploaded_file"] ?? "");
            if (name.Length == 0)
                throw new InvalidDataException("upload without the header uploaded_file");
            string dir = Path.Combine(DataDir, "uploads", Path.GetFileName(req.QueryString["param"] ?? ""));
            Directory.CreateDirectory(dir);

            string contentType = req.ContentType ?? "";
            string boundary = contentType.Substring(contentType.IndexOf("boundary=", StringComparison.Ordinal) + "boundary=".Length);
            ReadOnlySpan<byte> span = body;
            int start = span.IndexOf("\r\n\r\n"u8) + 4;
            int end = span.LastIndexOf(Encoding.ASCII.GetBytes("\r\n--" + boundary));
            File.WriteAllBytes(Path.Combine(dir, name), span.Slice(start, end - start).ToArray());
            return Encoding.ASCII.GetBytes("OK");
        }

        /// <summary>
        /// GET /xchg/...: a file of the data folder's xchg/ (attachments), or the update package
        /// made of a folder of plain files (see UpdatePackage).
        /// </summary>
        private bool ServeFile(string path, out byte[] content)
        {
            content = null;
            string root = Path.Combine(DataDir, "xchg");
            string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path.Substring("/xchg/".Length))));
            if (!file.StartsWith(root + Path.DirectorySeparatorChar))
                return false;
            if (File.Exists(file))
                content = File.ReadAllBytes(file);
            else if (Directory.Exists(Path.GetDirectoryName(file)))
                content = UpdatePackage(Path.GetDirectoryName(file), Path.GetFileName(file));
            return content != null;
        }

        /// <summary>
        /// GET /telemetry/Telemetry.aspx: the vehicle's telemetry as the data folder holds it,
        /// telemetry/&lt;vhid&gt;.txt (or telemetry/mode&lt;mode&gt;.txt for a request without a vehicle).
        /// </summary>
        private byte[] Telemetry(HttpListenerRequest req, out int status)
        {
            string vhid = req.QueryString["vhid"];
            return DataFile("telemetry", string.IsNullOrEmpty(vhid) ? "mode" + req.QueryString["mode"] : vhid, out status);
        }

        /// <summary>The data folder's &lt;folder&gt;/&lt;name&gt;.txt as it is (404 where there is none).</summary>
        private byte[] DataFile(string folder, string name, out int status)
        {
            string file = Path.Combine(DataDir, folder, Path.GetFileName(name) + ".txt");
            status = File.Exists(file) ? 200 : 404;
            return status == 200 ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("not found");
        }

        private const int UPDATE_PART = 32768;

        /// <summary>
        /// An update as 009's CUpdateHandlerSSN fetches it from &lt;relurl&gt;/&lt;version&gt;/: the
        /// list PORTARIS_INSTALL_INFO (one " lib_....ssn" name a line), lib_.ssn (the number of parts)
        /// and lib_001.ssn ... (encode6 of 8 bytes the app skips and a piece of the tar.gz of the
        /// folder's files, which the app joins and unpacks into its update folder).
        /// </summary>
        private static byte[] UpdatePackage(string dir, string name)
        {
            int part = 0;
            if (name != "PORTARIS_INSTALL_INFO" && name != "lib_.ssn" && !(name.StartsWith("lib_") && name.EndsWith(".ssn")
                && int.TryParse(name.Substring(4, name.Length - 8), out part)))
                return null;
            MemoryStream tgz = new MemoryStream();
            using (GZipOutputStream gz = new GZipOutputStream(tgz) { IsStreamOwner = false })
            using (TarOutputStream tar = new TarOutputStream(gz, Encoding.UTF8))
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    byte[] data = File.ReadAllBytes(file);
                    TarEntry entry = TarEntry.CreateTarEntry(Path.GetRelativePath(dir, file).Replace('\\', '/'));
                    entry.Size = data.Length;
                    tar.PutNextEntry(entry);
                    tar.Write(data, 0, data.Length);
                    tar.CloseEntry();
                }
            }
            byte[] all = tgz.ToArray();
            int parts = (all.Length + UPDATE_PART - 1) / UPDATE_PART;
            if (name == "PORTARIS_INSTALL_INFO")
            {
                StringBuilder list = new StringBuilder(parts.ToString().Length + " lib_.ssn\n");
                for (int i = 1; i <= parts; i++)
                    list.Append(Math.Min(UPDATE_PART, all.Length - (i - 1) * UPDATE_PART) + " lib_" + i.ToString("000") + ".ssn\n");
                return Encoding.ASCII.GetBytes(list.ToString());
            }
            if (name == "lib_.ssn")
                return Encoding.ASCII.GetBytes(parts.ToString());
            if (part < 1 || part > parts)
                return null;
            int len = Math.Min(UPDATE_PART, all.Length - (part - 1) * UPDATE_PART);
            byte[] block = new byte[8 + len];
            BitConverter.GetBytes(part).CopyTo(block, 0);
            BitConverter.GetBytes(len).CopyTo(block, 4);
            Array.Copy(all, (part - 1) * UPDATE_PART, block, 8, len);
            byte[] coded = new byte[2 * block.Length + 64];
            int n = new WkASCIIEnc().encode6(block, block.Length, coded);
            return coded[..n];
        }
    }
}
