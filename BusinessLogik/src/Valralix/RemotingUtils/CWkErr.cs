/*
 * Holds a status code and a list of text hints for reporting an error result. The status defaults
 * to OK (1), and the exception constructor sets NOT_OK (0) and records the message and stack
 * trace. When read back, the hints are joined with single spaces.
 */
using System;
using System.Collections.Generic;
using JalreRio;


namespace Valralix.RemotingUtils 
{
    public class	CWkErr
    {
        private int		status;
        public int	Status
        {
            get { return status; }
            set { status = value; }
        }


        //Vorbelegung
        public  static readonly int OK  = 1   ;
        public  static readonly int NOT_OK  = 0   ;

        
        private List<string> message = new List<string>();
        /// <summary>
        /// The setter adds a hint instead of replacing the text: after Message = "a" and then
        /// Message = "b", the getter returns "a b".
        /// </summary>
        public string Message
        {
            get 
            {
                return string.Join( " ", message.ToArray()  );
            }
            set 
            {
                message.Add(value);
            }
        }
         
        public CWkErr()
        {
            message = new List<string>();
            this.status = OK;

        }

        public CWkErr(int status)
        {
            message = new List<string>();
            this.status = status;

        }
        public CWkErr(System.Exception e)
        {
            message = new List<string>();
            this.status = NOT_OK;
            if( null == e )
            {
                this.AddHint(CWKLNG.NOWKT("Null Exception"));
            }
            else
            {
                this.AddHint(e.Message);
                // StackTrace is null for an exception that was never thrown, and AddHint then
                // skips it.
                this.AddHint(e.StackTrace);
            }
        }


        /// <summary>
        /// Only the hints are removed; the status keeps its value.
        /// </summary>
        public void Clear()
        {
            if (null != message)
            {
                message.Clear();
            }
        }

        /// <summary>
        /// Null or empty text is ignored; the return value is the number of hints stored after the
        /// call.
        /// </summary>
        public int AddHint(string msg)
        {
            if (!string.IsNullOrEmpty(msg) )
            {
                message.Add(msg);
            }
            return message.Count;
        }

        public override string ToString()
        {
            return string.Join(" ", message.ToArray());
        }

    }
}
