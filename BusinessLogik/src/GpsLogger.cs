/*
 * Logs GPS location updates. Init creates an instance and registers its LocationListener with the
 * location scheduler; in mode above 1 it also opens a timestamped status file, otherwise entries
 * go to the environment logger. Each update is formatted into one line, and in mode 1 a line equal
 * to the previous one is skipped. Dispose unregisters and closes the status file.
 */
using System;
using System.IO;
using JalreRio;
using Interfaces;
using System.Runtime.CompilerServices;
using static CWKLNG;

namespace BusinessLogik
{
	

	/// <summary>
	/// GpsLogger
	/// </summary>
	public class GpsLogger : IWkDisposable
	{
		/// <summary>
		/// <param name="mode">1=Normal Log 2=TestDetail-Log</param>
		/// </summary>
		public static void Init(int mode)
		{
			GpsLogger instance = new GpsLogger(mode);
			try
			{
				if (mode > 1)
				{
					DateTime now = DateTime.Now;
					// The name carries a timestamp to the second, so each Init gets its own file
					// unless two fall in the same second; FileMode.Append then adds to that file.
					GPSStatusLogger = new WkLoggerStd(new FileStream(WkEnvironment.Instance.GetLogDir() + NOWKT("GPSStatus_") + now.ToString(NOWKT("yyyyMMddHHmmss")) + NOWKT(".txt"), FileMode.Append));
					GPSStatusLogger.log(NOWKT("INIT"));
				}
				else
				{
					WkEnvironment.Instance.Logger.log(NOWKT("GpsLogger INIT"));
				}
				// Only noted here; AddOrReplaceListener below registers the listener either way.
				if (WkScheduler<IWkLocation>.Instance.Contains(instance.LocationListener))
				{
					WkEnvironment.Instance.Logger.log(NOWKT("WkScheduler<IWkLocation>.Instance.Contains(instance.LocationListener)"));
				}
				WkScheduler<IWkLocation>.Instance.AddOrReplaceListener(instance.LocationListener);
			}
			catch (Exception e)
			{
				// On failure a fresh instance is registered with AddListener instead.
				instance = new GpsLogger(mode);
				WkScheduler<IWkLocation>.Instance.AddListener(instance.LocationListener);
				WkEnvironment.Instance.Logger.error(NOWKT("GPSLogger.init ") + e.ToString());
			}
		}
		public static GpsLogger instance = null;
		public bool InstanceIsInvalid { get; private set;}
		private int m_Mode;
		string m_OldLogEntry = null;
		private static WkLoggerStd GPSStatusLogger = null;
		private GpsLogger(int mode)
		{
			this.m_Mode = mode;
		}
		public void LocationListener(IWkLocation location, string prefix)
		{
			string newLogEntry;
			if(location==null)
			{
				newLogEntry = prefix + "location==null";
			}
			else
			{
				// Speed is multiplied by 3.6 and truncated, so 10 gives 36; Time is divided by
				// 1000.
				newLogEntry = prefix +
					location.Latitude  + BL + location.Longitude + NOWKT(" Winkel=") + location.Bearing +
					NOWKT(" kmh=") + ((int)(location.Speed * 3.6)) +
					NOWKT(" Accur=") + location.Accuracy +
					NOWKT(" Time/s=" + (location.Time / 1000));
			}
			// The first entry is always written.
			if(this.m_Mode > 1 || m_OldLogEntry == null || newLogEntry.Equals(m_OldLogEntry)==false)
			{
				this.m_OldLogEntry = newLogEntry;
				// GPSStatusLogger is static, so all instances share one file.
				if(GPSStatusLogger!=null)
					GPSStatusLogger.log(NOWKT(" > ") + newLogEntry);
				else
					WkEnvironment.Instance.Logger.log(NOWKT("GpsLogger ") + newLogEntry);
			}
		}
		public void LocationListener(IWkLocation location)
		{
			LocationListener(location, "CU: ");
		}
		public void LastKnownLocationListener(IWkLocation location)
		{
			LocationListener(location, "LK: ");
		}
		public void Dispose()
		{
			InstanceIsInvalid = true;
			WkScheduler<IWkLocation>.Instance.RemoveListener(this);
			try
			{
				// Errors while closing are ignored.
				GPSStatusLogger?.Close();
				GPSStatusLogger=null;
			}
			catch
			{
			}
			GC.SuppressFinalize(this);
		}
	}
}
