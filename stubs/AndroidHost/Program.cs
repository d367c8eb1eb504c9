// Stand-in for the phone (see Phone.cs): starts the app and reads the tester's fingers from
// standard input, one command a line:
//   tap N | hold N | key N | draw N | type N TEXT | back | scan CODE | nfc HEXID | link URI | gps LAT LON [SPEED] | wait S | quit
// Started with the arguments `link URI`, the app starts from that link.
// After each step the screen is printed. The phone's storage is ./device or $DEVICE_ROOT.
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;

namespace AndroidHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// The app's own threads (service loop, GPS) run on; leaving the phone ends them as
			// Android ends the process.
			int rc = Run(args);
			Console.Out.Flush();
			System.Environment.Exit(rc);
			return rc;
		}

		static int Run(string[] args)
		{
			var phone = new Phone();
			Console.WriteLine("device: " + phone.DeviceRoot);
			try
			{
				phone.Launch(null, args.Length > 1 && args[0] == "link" ? Phone.LinkIntent(args[1]) : null);
			}
			catch (Exception e)
			{
				Console.WriteLine("the app did not start: " + (e is TargetInvocationException t ? t.InnerException : e));
				return 1;
			}
			Print(phone.Settle(30));

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				Console.WriteLine("> " + line);
				var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
				try
				{
					switch (parts[0])
					{
						case "quit":
							return 0;
						case "tap":
							phone.Tap(int.Parse(parts[1]));
							break;
						case "hold":
							phone.Hold(int.Parse(parts[1]));
							break;
						case "key":
							phone.Key(int.Parse(parts[1]));
							break;
						case "nfc":
							phone.Nfc(parts[1]);
							break;
						case "link":
							phone.Link(parts[1]);
							break;
						case "draw":
							phone.Draw(int.Parse(parts[1]));
							break;
						case "type":
							phone.Type(int.Parse(parts[1]), parts.Length > 2 ? parts[2] : "");
							break;
						case "back":
							phone.Back();
							break;
						case "scan":
							phone.Scan(line.Substring(5).Trim());
							break;
						case "gps":
							var fix = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
							phone.Gps(double.Parse(fix[1], CultureInfo.InvariantCulture), double.Parse(fix[2], CultureInfo.InvariantCulture), fix.Length > 3 ? float.Parse(fix[3], CultureInfo.InvariantCulture) : 0);
							break;
						case "wait":
							Thread.Sleep(TimeSpan.FromSeconds(double.Parse(parts[1], CultureInfo.InvariantCulture)));
							break;
						default:
							Console.WriteLine("commands: tap N | hold N | key N | draw N | type N TEXT | back | scan CODE | nfc HEXID | link URI | gps LAT LON [SPEED] | wait S | quit");
							continue;
					}
				}
				catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is TargetInvocationException)
				{
					Console.WriteLine("! " + (e is TargetInvocationException t ? t.InnerException?.Message : e.Message));
				}
				Print(phone.Settle());
			}
			return 0;
		}

		static void Print(System.Collections.Generic.IList<string> screen)
		{
			Console.WriteLine("----------------------------------------");
			foreach (var l in screen)
				Console.WriteLine(l);
			Console.WriteLine("----------------------------------------");
		}
	}
}
