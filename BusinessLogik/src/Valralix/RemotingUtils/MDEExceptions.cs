/*
 * Defines exceptions for login, connection and XML-format failures. The wrapping constructors
 * reuse the inner exception's message and keep it as InnerException, so passing null throws a
 * NullReferenceException.
 */
using System;


namespace Valralix.RemotingUtils
{
    public class MDEAnmeldeException : System.Exception
    {
        public MDEAnmeldeException( string sMessage):base( sMessage)
        {
        }
        public MDEAnmeldeException(System.Exception innerEx)
            : base( innerEx.Message, innerEx)
        {
        }
    }

    public class MDEVerbindungException : System.Exception
    {
        public MDEVerbindungException(System.Exception innerEx)
            : base( innerEx.Message, innerEx)
        {
        }
    }

    public class BadXMLFormat : System.Exception
    {

        public BadXMLFormat(string errorMessage)
            : base(errorMessage)
        {

        }
    }        
    


}
