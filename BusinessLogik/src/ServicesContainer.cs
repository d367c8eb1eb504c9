/*
 * Builds telemetry query paths and fetches them through one shared web client. The
 * RequestServiceTelemetry overloads compose a path from the mode, access key, an optional
 * URL-encoded vehicle id and the login, then hand it to RequestService. RequestService prefixes
 * server and port from the communication settings, sends a GET and fills the caller's
 * StringBuilder. The first two overloads parse the response into a VehicleContainer, while the
 * others return only success.
 */
using System;
using System.Text;
using Valralix.Tools;
using JalreRio;

namespace BusinessLogik
{
  public class ServicesContainer
  {
    public const int DATA5B=4;
    public const int DATATEMP2=6;
    public const int DATAVHID=99;

    /// <summary>
    /// Created on the first request and reused afterwards; sends lock on it, so only one request at
    /// a time runs through it.
    /// </summary>
    static IWkWebClient client;

    public static readonly string AccessKey = "<ACCESS_KEY>";

    public static VehicleContainer RequestServiceTelemetry(string strFzId, string customer)
    {
      return RequestServiceTelemetry(strFzId, customer, null, null);
    }

    public static VehicleContainer RequestServiceTelemetry(string strFzId, string customer, Action OnSuccess, Action OnFail)
    {
      StringBuilder res = new StringBuilder();
      int mode = DATAVHID;

      string service = "/telemetry/Telemetry.aspx?mode=" + mode.ToString() + "&key=" + AccessKey + "&vhid=" + WkUtil.UrlPathEncode(strFzId) + "&login=" + customer;

      if(!RequestService(res, OnSuccess, OnFail, service))
      {
        WkEnvironment.Instance.Logger.error( "Telemetrie !RequestService" );
        return null;
      }

      // A send can succeed yet return nothing, and both failure paths log distinct messages and
      // return null.
      if(res.Length == 0)
      {
        WkEnvironment.Instance.Logger.error( "Telemetrie res.Length == 0" );
        return null;
      }

      WkEnvironment.Instance.Logger.log( "Telemetrie Result=" + res.ToString() );

      // The response is a ';'-separated token stream that VehicleContainer.Create reads in a fixed
      // order.
      return VehicleContainer.Create(new WkStringBuilderTokenizer("FZ", res, ';'));
    }

    public static bool RequestServiceTelemetry(String strFzKennzeichen, String customer, StringBuilder res, Action OnSuccess, Action OnFail)
    {
      int mode = DATAVHID;
      String service = "/telemetry/Telemetry.aspx?mode=" + mode.ToString() + "&key=" + AccessKey + "&vhid=" + WkUtil.UrlPathEncode(strFzKennzeichen) + "&login=" + customer;

      return RequestService(res, OnSuccess, OnFail, service);
    }

    /// <summary>
    /// Omits the vehicle id, so the caller-chosen mode alone selects the data.
    /// </summary>
    public static bool RequestServiceTelemetry(int mode, string customer, StringBuilder res, Action OnSuccess, Action OnFail)
    {
      String service = "/telemetry/Telemetry.aspx?mode=" + mode.ToString() + "&key=" + AccessKey + "&login=" + customer;

      return RequestService(res, OnSuccess, OnFail, service);
    }

    public static bool RequestService(StringBuilder res, Action OnSuccess, Action OnFail, String service)
    {
      // A missing buffer or path counts as a failure: OnFail runs and nothing is sent.
      if(res == null || String.IsNullOrEmpty(service))
      {
    	  if (OnFail != null)
    		  OnFail();
          
    	  return false;
      }
      // The service path already contains '?', so the appended TickCount parameter extends its
      // query and makes successive identical requests produce different URLs.
      String url = WkSessionData.Instance.INI_Kommunikation.GetString("Server", "servername", "http://10.198.3.62") + ":" + WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "serverport", 80) + service + "&dummy=" + System.Environment.TickCount.ToString();
      String strHostHeader = WkSessionData.Instance.INI_Kommunikation.GetString("Server", "HostHeader", "");
      try
      {
        if(client == null)
        {
          client = MobileMain.GetOsAdapter().GetWkWebClient();
        }

        lock (client)
        {
          client.SendGetHttps(url, new byte[0], res, strHostHeader);
        }
        if(OnSuccess != null)
        {
          OnSuccess();
        }
        return true;
      }
      catch
      {
    	  if(OnFail != null)
        {
          OnFail();
        }
        return false;
      }
    }
  }
}
