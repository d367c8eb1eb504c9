/*
 * Background task hooks; DoInBackground returns an object of the same type OnPostExecute accepts.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkTaskService
    {
        void OnPreExecute();
        object DoInBackground(params object[] param);
        void OnPostExecute(object result);
    }              
}
