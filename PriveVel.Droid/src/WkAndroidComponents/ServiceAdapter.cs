/*
 * Hands a background worker to an Android service. Prepare parks the worker in a static slot, the
 * service constructor takes it and empties the slot, and OnStartCommand runs the worker's
 * ServiceWorker method on a lowest-priority thread. Prepare must run before Android creates the
 * service, otherwise the service holds no worker and its thread does nothing.
 */
using System;
using System.Threading;
using JalreRio;
using Android.Content;
using Android.App;
using Android.OS;
using PriveVel.Droid;
using AndroidApp = Android.App.Application;

namespace WkAndroidComponents
{
	// Intent Service for managing BackgroundTasks

	[Service]
	public class ServiceAdapter : Service
	{
		private Thread m_Worker;
		private readonly Interfaces.IWkServiceWorker m_ServiceWorker;
		private static Object m_Semaphore = new Object();
		private static Interfaces.IWkServiceWorker static_service = null;

		public ServiceAdapter()
		{
			if(static_service==null)
			{
				WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("ServiceAdapter:  static_service == null"));
				return;
			}
			lock(m_Semaphore)
			{
				this.m_ServiceWorker = static_service;
				static_service = null;
			}
		}

		public Interfaces.IWkServiceWorker GetWorker()
		{ 
			return m_ServiceWorker; 
		}

		public static void Prepare(Interfaces.IWkServiceWorker serviceToPrepare, int timeoutInSec)
		{
			// Polls once per second until the slot is free, for up to timeoutInSec seconds, so
			// with 3 it sleeps at most three times. If the slot is still taken, it logs and keeps
			// the earlier worker.
			while ((static_service != null) && (timeoutInSec-- > 0))
			{
				WkUtil.Sleep(1000);
			}

			lock (m_Semaphore)
			{
				if (static_service != null)
				{
					WkEnvironment.Instance.Logger.error(LNG.DE("ServiceAdapter.Prepare  static_service != null"));
					return;
				}
				static_service = serviceToPrepare;
			}
		}

		public override IBinder OnBind(Intent intent)
		{
			throw new WkException(LNG.DE(CWKLNG.WKT_(78887), CWKLNG.NOWKT("AdapterService.OnBind")));
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			var result = base.OnStartCommand(intent, flags, startId);

			// Main Intent Service worker thread
			if ((m_Worker == null) || (!m_Worker.IsAlive))
			{
				m_Worker = new Thread(ServiceWorker);
				m_Worker.Priority = ThreadPriority.Lowest;
				m_Worker.Start();
			}
			return result;
		}

		private void ServiceWorker()
		{
			m_ServiceWorker?.ServiceWorker();
		}
	}
}
