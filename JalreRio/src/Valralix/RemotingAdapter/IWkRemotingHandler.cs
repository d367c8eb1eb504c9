/*
 * Disposable remote-service connection: set a URL, connect, call named functions with string
 * arguments, get a stream, disconnect. WkEnvironment.GetRemotingHandler creates implementations by
 * reflection through a static Create method.
 */
using System;

using JalreRio;


namespace Valralix.RemotingAdapter
{
    public interface IWkRemotingHandler : IDisposable
    {

        void SetURL(string url);
        System.IO.Stream GetStream(params string[] par);
        WkRemotingResult Connect(params string[] par);

        WkRemotingResult CallFunction(string function, params string[] par);

        object GetBase();

        /// <summary>
        /// Close the current connection.
        /// </summary>
        void Disconnect();

    }

}
