using System;
using System.IO;
using Valralix.RemotingAdapter;

namespace WkRemotingInterface
{
    /// <summary>
    /// Base of the remoting handlers that WkEnvironment.GetRemotingHandler creates by name. A
    /// handler overrides what its source offers; a function call it does not offer answers with
    /// status -1, and it holds no connection to close.
    /// </summary>
    public abstract class AbstractRemotingHandler : IWkRemotingHandler
    {
        public abstract void SetURL(string url);

        public abstract Stream GetStream(params string[] par);

        public abstract WkRemotingResult Connect(params string[] par);

        public virtual WkRemotingResult CallFunction(string function, params string[] par)
        {
            return new WkRemotingResult(-1);
        }

        public virtual object GetBase()
        {
            return this;
        }

        public virtual void Disconnect()
        {
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
