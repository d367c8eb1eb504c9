/*
 * A stoppable background worker with a name, a body method and an IntentStopped flag.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkServiceWorker : IWkStoppable
    {
        string Name { get; }
        void ServiceWorker();
        bool IntentStopped { get; set; }
    }              
}
