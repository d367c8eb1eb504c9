// Stand-in for the office server that the app talks to: the dispatch
// server behind webconn/PrabordConnect.aspx (record exchange and ping), webconn/FileUpload.aspx
// (signature, photo, INI and log files), xchg/ (attachments and update packages) and the
// warehouse SOAP service /ValralixMDEServer. Plain: it plans no tours and holds no data of its
// own; it logs what the app sends and answers with what a tester put into its data folder.
//
//   OfficeServer [port] [data folder]        (defaults: 8085, ./office)
using System;
using System.IO;
using System.Threading;

namespace OfficeServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            string dataDir = args.Length > 1 ? args[1] : "office";
            using (Server server = new Server(port, dataDir))
            {
                server.Start();
                Console.WriteLine("OfficeServer on http://127.0.0.1:" + port + "/, data folder " + Path.GetFullPath(dataDir));
                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                stop.Wait();
            }
            return 0;
        }
    }
}
