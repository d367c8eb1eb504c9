/*
 * Turns the query part of a URI into a dictionary of decoded parameter values, parsed by
 * HttpUtility.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace WebUtils
{
    public static class UriExtensions
    {
        /// <summary>Query parameters of a link, e.g. ?tn=4711 gives tn = 4711 (last one wins).</summary>
        public static Dictionary<string, string> ParseQueryString(this Uri uri)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            NameValueCollection query = System.Web.HttpUtility.ParseQueryString(uri.Query);
            foreach (string key in query.AllKeys)
            {
                // A part without '=' such as ?flag comes back under a null key, which a Dictionary
                // cannot hold, so it is dropped.
                if (key != null)
                    result[key] = query[key];
            }
            return result;
        }
    }
}
