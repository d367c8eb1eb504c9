using System.Collections.Specialized;
using EnterpriseDT.Net.Ftp.Http;

namespace EnterpriseDT.Net.Ftp {
    /// <summary>
    /// This class contains optional parameters that can be provided
    /// per transfer.
    /// </summary>
    public class TransferParameters {
        /// <summary>
        /// A dictionary of values that can be passed to an HTTP server during
        /// an HTTP GET or POST request.
        /// </summary>
        public NameValueCollection HttpParameters {
            // The same collection instance is always returned and there is no setter, so callers
            // add or remove parameters on it in place rather than replacing it.
            get {
                return httpParameters;
            }
        }
        
        /// <summary>
        /// The HTTP method type to use when getting a file over HTTP(S).
        /// Default is GET.
        /// </summary>
        public HttpMethod HttpMethod {
            get {
                return httpMethod;
            }
            // Any value is accepted unchecked; the field starts as GET, so an instance that never
            // sets this fetches with GET.
            set {
                httpMethod = value;
            }
        }
        
        /// <summary>
        /// The httpParameters field.
        /// </summary>
        NameValueCollection httpParameters = new NameValueCollection();
        
        /// <summary>
        /// The httpMethod field.
        /// </summary>
        HttpMethod httpMethod = HttpMethod.GET;
        
    }

}
