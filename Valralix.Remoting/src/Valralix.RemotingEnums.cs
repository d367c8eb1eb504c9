namespace Valralix.Remoting
{
    public delegate void TaskFromServerDelegate(IWkRemoteObject aObj, Valralix.Mobile.Utils.CWkXml aTask);

    #region common enums 

    // communication state status
    // do not change the oder
    public enum EState
    {
        /// <summary>
        /// eInitialised is last, so ordered comparisons against it keep working only while this
        /// order holds.
        /// </summary>
        eNotInitialised = 0,
        eWaitOnUserAction,
        eCanceledByUser,
        eInitialised
    }

    // binding type ( see also JalreRio.h )
    public enum EBindingType
    {
        /// <summary>
        /// Values are matched by position on the other side, so new entries go at the end.
        /// </summary>
        eBindingBasicHttp = 0,		// do not change the oder
        eBindingWSHttp,
        eBindingWSDualHttp,
        eBindingWSFederationHttp,
        eBindingNetTcp,
        eBindingNetNamedPipe,
    }

    // transport level authentication
    public enum ETranspAuth
    {
        eTranspAuthNone = 0,
        eTranspAuthBasic
    }


    #endregion
}
