/*
 * Defines the contracts for using a remote object. An execution context carries the connection
 * URL, transport authentication, timeouts and an activity object, and is set up through
 * Initialise. A disposable remote object registers a client, creates or deletes a server session,
 * and then reads, writes and invokes server fields and functions by numeric id.
 */
using System;

namespace Valralix.Remoting
{
    public interface IWkRemotingExecContext
    {
        string URLString { get; set; }
        ETranspAuth TranspAuth { get; set; }
        string TranspAuthUsername { get; set; }
        string TranspAuthPassword { get; set; }
        string TranspAuthSSL { get; set; }
        TimeSpan LogTime { get; set; }
        TimeSpan ConnectionRenewTime { get; set; }
        TimeSpan OperationTimeout { get; set; }
        TimeSpan ConnectionTimeout { get; set; }
        TimeSpan WaitOnUserActionTimeout { get; set; }

	    object Activity { get; set; }
        /// <summary>
        /// Read-only to callers; the EState value ordering is meant to stay fixed, so the values
        /// may be compared by order.
        /// </summary>
        EState State { get; }
        void Initialise();
    }

    public interface IWkRemoteObject : IDisposable
    {
        string RegisterClient(string sRegistrationData);
        string Create(string sObjCreateCreds);
        void Delete();

	    IWkRemotingExecContext ExecContext { get; }
	    bool GetFieldBool(int nFieldId);
        int GetFieldLong(int nFieldId);
        short GetFieldShort(int nFieldId);
        string GetFieldString(int nFieldId);
        double GetFieldDouble(int nFieldId);
        DateTime GetFieldDateTime(int nFieldId);
        void SetFieldBool(int nFieldId, bool aValue);
        void SetFieldLong(int nFieldId, int aValue);
        void SetFieldShort(int nFieldId, Int16 aValue);
        void SetFieldString(int nFieldId, string aValue);
        void SetFieldDouble(int nFieldId, double aValue);
        void SetFieldDateTime(int nFieldId, DateTime aValue);
        void CallFunction(int nFuncId);
        /// <summary>
        /// Parameters go out and results come back as untyped object arrays, so callers must know
        /// each function id's expected layout.
        /// </summary>
        object[] CallFunctionWithParams(int nFuncId, object[] arrParams);
        string CallFunctionWithStringInOut(int nFuncId, string sParam);
        string Function(string sFunc, string sParam);
        void ContinueLastRequest();
        /// <summary>
        /// Exposes whether the previous request was flagged to be continued, so a caller can decide
        /// whether to call ContinueLastRequest.
        /// </summary>
        bool LastRequestToBeContinued { get; }
        string SessionId { get; }
        string CreateCreds { get; }
    }
}
