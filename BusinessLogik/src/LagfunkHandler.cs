/*
 * Keeps one process-wide handle to the warehouse server and turns each request into a background
 * task whose outcome is reported only through the caller's handlers. Init looks up the remoting
 * handler once; BaseInstance calls Init and casts the handler's base to the function set that Call
 * and GetSQLAsDataTable use. Configure stores the URL and credentials that Login later sends, so
 * the order is Init (or BaseInstance), then Configure, then Login. The public methods return as
 * soon as the task is started, and every handler runs on a thread-pool thread, not on the caller's
 * thread.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using JalreRio;
using Valralix.RemotingAdapter;
using Valralix.RemotingUtils;

namespace BusinessLogik
{
    /// <summary>
    /// Access to the warehouse server (Lagfunk SOAP service) for the loading screens. The
    /// connection is the remoting handler "Lagfunk" of the front end
    /// (Valralix.RemotingAdapter.RemoteServiceHandlerLagfunk, an IWkRemotingHandler); BaseInstance
    /// is its function set (CRemoteFunctionsBase) for the calls made directly. The calls of
    /// Instance run in the background and end in one of three handlers: success with
    /// WkRemoteEventArgs (Data: the server's XML or a DataTable), fail with WkRemoteEventArgs
    /// (Data: the CWkErr), error with WkObjectEventArgs (Value: the exception).
    /// </summary>
    public class LagfunkHandler
    {
        /// <summary>
        /// Created eagerly with the class, so every caller shares the handler and credentials
        /// below.
        /// </summary>
        private static readonly LagfunkHandler m_Instance = new LagfunkHandler();

        /// <summary>
        /// Stays null until Init finds the handler; while it is null, Configure and Login return
        /// false.
        /// </summary>
        private IWkRemotingHandler m_Handler;
        /// <summary>
        /// Empty until Configure stores the user and password; Login sends whatever is stored at
        /// that moment.
        /// </summary>
        private string m_strUser = "";
        private string m_strPasswd = "";

        public static LagfunkHandler Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Each access calls Init, so a handler that was missing before is looked up again. The
        /// result is null when there is no handler or when its base is not a CRemoteFunctionsBase,
        /// because of the as cast.
        /// </summary>
        public static CRemoteFunctionsBase BaseInstance
        {
            get
            {
                m_Instance.Init();
                return m_Instance.m_Handler == null ? null : m_Instance.m_Handler.GetBase() as CRemoteFunctionsBase;
            }
        }

        /// <summary>
        /// Does the lookup only while the handler is null, so a failed lookup is retried on the
        /// next call. The return value says whether a handler is now available.
        /// </summary>
        public bool Init()
        {
            if (m_Handler == null)
                m_Handler = WkEnvironment.Instance.GetRemotingHandler(CWKLNG.NOWKT("Lagfunk"), CWKLNG.NOWKT("PriveVel.Droid"));
            return m_Handler != null;
        }

        /// <summary>
        /// Does not call Init, so it returns false if Init or BaseInstance has not yet found the
        /// handler. An empty URL is also rejected, and then nothing is changed. A null password or
        /// user is stored as an empty string.
        /// </summary>
        public bool Configure(string strURL, string strPasswd, string strUser)
        {
            if (m_Handler == null || string.IsNullOrEmpty(strURL))
                return false;
            m_Handler.SetURL(strURL);
            m_strPasswd = strPasswd ?? "";
            m_strUser = strUser ?? "";
            return true;
        }

        /// <summary>
        /// Returning true only means the task was started; whether the login worked arrives through
        /// the handlers. The first argument of Connect depends on CLagFunkSessionBase.IsBC.
        /// </summary>
        public bool Login(string strBranch, EventHandler onSuccess, EventHandler onFail, EventHandler onError)
        {
            if (m_Handler == null)
                return false;
            Run(() => m_Handler.Connect(CLagFunkSessionBase.IsBC ? CWKLNG.NOWKT("BC:") : CWKLNG.NOWKT("MDE:"), m_strUser, m_strPasswd, strBranch), onSuccess, onFail, onError);
            return true;
        }

        /// <summary>
        /// On success, Data holds the XML that getXmlOutput returns right after GetTourDataXML.
        /// </summary>
        public bool GetTourData(string strTourNr, string strTourDatum, EventHandler onSuccess, EventHandler onFail, EventHandler onError)
        {
            return Call(f => f.GetTourDataXML(strTourNr, strTourDatum, CWKLNG.NOWKT("0"), ""), onSuccess, onFail, onError);
        }

        /// <summary>Packages and load carriers of the stop (loading list of the stop's order).</summary>
        public bool GetVpeLgtrData(string strTourNr, string strTourDatum, EventHandler onSuccess, EventHandler onFail, EventHandler onError,
            TourDataRec tourDataRec, TourPosPackagesList tp, string strUseExtBarcode, string strDatumBeginn, string strDatumEnde)
        {
            // The parameter object is filled on the caller's thread, so a null tourDataRec throws
            // here and is not reported through onError.
            LadelisteParameter par = new LadelisteParameter();
            par.tonr = strTourNr;
            par.todatum = strTourDatum;
            par.toposnr = tourDataRec.TourPos;
            par.aunr = tourDataRec.ShuttleOrderNo;
            par.auUnternr = tourDataRec.ShuttleOrderSubNo;
            par.datumBeginn = strDatumBeginn;
            par.datumEnde = strDatumEnde;
            par.useExtBarcode = WkUtil.ToInt(strUseExtBarcode);
            return Call(f => f.LadelisteLaden(par), onSuccess, onFail, onError);
        }

        public bool FinishTourLoad(string strTourNr, string strTourDatum, EventHandler onSuccess, EventHandler onFail, EventHandler onError, string strPositionNo, string strPositionType)
        {
            return Call(f => f.FinishTourLoad(strTourNr, strTourDatum, strPositionNo, strPositionType), onSuccess, onFail, onError);
        }

        public bool SetTourPosStatBelScan(string strTourNr, string strTourDatum, EventHandler onSuccess, EventHandler onFail, EventHandler onError, string strTourPos)
        {
            return Call(f => f.SetTourPosStatBelScan(strTourNr, strTourDatum, strTourPos), onSuccess, onFail, onError);
        }

        /// <summary>Books packages or load carriers (strVpe, strLhm, or strVpeNumber) to a storage area.</summary>
        public bool PutStorageArea(string strVpe, string strLhm, EventHandler onSuccess, EventHandler onFail, EventHandler onError,
            string strStorageArea, int iNbaCode, int iNlsgIst, bool bIsTraeger, string strVpeNumber)
        {
            // Picks one id in this order: strVpeNumber, then strVpe, then strLhm. For example,
            // strVpeNumber "" and strVpe "A1" send "A1". When the first two are empty, strLhm is
            // used as it is, and a null becomes "" in the one-element array.
            string strVpeLhm = !string.IsNullOrEmpty(strVpeNumber) ? strVpeNumber : (!string.IsNullOrEmpty(strVpe) ? strVpe : strLhm);
            return Call(f => f.PutStorageArea(new string[] { strVpeLhm ?? "" }, strStorageArea, iNbaCode, iNlsgIst, bIsTraeger), onSuccess, onFail, onError);
        }

        /// <summary>
        /// Does not go through Call or Run. The DataTable is placed in Data with status 0 and goes
        /// to onSuccess, so onFail is never called here; any exception goes to onError. Returns
        /// false without starting a task when there is no function set.
        /// </summary>
        public bool GetSQLAsDataTable(string strSQL, EventHandler onSuccess, EventHandler onFail, EventHandler onError, params string[] values)
        {
            CRemoteFunctionsBase functions = BaseInstance;
            if (functions == null)
                return false;
            Task.Run(() =>
            {
                try
                {
                    DataTable dt = functions.GetSQLAsDataTable(strSQL, values);
                    WkRemotingResult res = new WkRemotingResult(0);
                    res.Data = dt;
                    onSuccess?.Invoke(this, new WkRemoteEventArgs(res));
                }
                catch (Exception e)
                {
                    onError?.Invoke(this, new WkObjectEventArgs(e));
                }
            });
            return true;
        }

        /// <summary>
        /// Returns false at once when there is no function set, and then no handler is called.
        /// Otherwise the CWkErr of the call decides the status: 0 if it is CWkErr.OK, -1 if not.
        /// </summary>
        private bool Call(Func<CRemoteFunctionsBase, CWkErr> call, EventHandler onSuccess, EventHandler onFail, EventHandler onError)
        {
            CRemoteFunctionsBase functions = BaseInstance;
            if (functions == null)
                return false;
            Run(() =>
            {
                CWkErr err = call(functions);
                WkRemotingResult res = new WkRemotingResult(err.Status == CWkErr.OK ? 0 : -1);
                // On OK, Data is the function set's XML output read right after the call. On
                // failure, Data is the CWkErr itself, so a fail handler can read its status.
                res.Data = err.Status == CWkErr.OK ? (object)functions.getXmlOutput() : err;
                return res;
            }, onSuccess, onFail, onError);
            return true;
        }

        /// <summary>
        /// Status 0 goes to onSuccess. A null result is replaced by a new result with status -1 and
        /// goes to onFail. Exceptions go to onError, including exceptions thrown inside onSuccess
        /// or onFail, because the handlers are invoked within the try. Null handlers are skipped.
        /// </summary>
        private void Run(Func<WkRemotingResult> call, EventHandler onSuccess, EventHandler onFail, EventHandler onError)
        {
            Task.Run(() =>
            {
                try
                {
                    WkRemotingResult res = call();
                    if (res != null && res.Status == 0)
                        onSuccess?.Invoke(this, new WkRemoteEventArgs(res));
                    else
                        onFail?.Invoke(this, new WkRemoteEventArgs(res ?? new WkRemotingResult(-1)));
                }
                catch (Exception e)
                {
                    onError?.Invoke(this, new WkObjectEventArgs(e));
                }
            });
        }
    }
}
