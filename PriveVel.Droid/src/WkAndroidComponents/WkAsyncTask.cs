/*
 * Bridges Android's AsyncTask lifecycle to an IWkTaskService: pre- and post-execute run the base
 * step first and then the service, while the background step hands the parameters over as an
 * object array and casts the service's return value to a Java object, so the service must return
 * one or null.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using JObject = Java.Lang.Object;

using JalreRio;
using CommonUtilities;
using Interfaces;

namespace WkAndroidComponents
{
	public class WkAsyncTask : AsyncTask
	{
		IWkTaskService m_TaskService;
		public WkAsyncTask(IWkTaskService taskService)
		{
			m_TaskService = taskService;
		}
		protected override void OnPreExecute()
		{
			base.OnPreExecute();
			m_TaskService.OnPreExecute();
		}

		protected override  JObject DoInBackground(params JObject[] @params)
		{
			object[] oParams;
			object[] objects = @params;
			oParams = objects;
			return  (JObject)m_TaskService.DoInBackground(oParams);
		}

		protected override void OnPostExecute(JObject result)
		{
			base.OnPostExecute(result);
			m_TaskService.OnPostExecute(result);
		}
	}
}
