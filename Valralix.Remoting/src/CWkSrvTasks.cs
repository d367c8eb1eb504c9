using System;
using System.Collections.Generic;

namespace Valralix.Remoting
{
    /// <summary>
    /// Unter-CWKSrv-Objekt zur Bearbeitung der Serveraufgaben.
    /// </summary>
    public class CWkSrvTasks
    {
        /// <summary>
        /// Maps server task names to handlers. Ping looks up the name of each task element received
        /// here.
        /// </summary>
        internal Dictionary<String, TaskFromServerDelegate> m_mapTaskFunctions = new Dictionary<string, TaskFromServerDelegate>();
        /// <summary>
        /// Registriert die Methode <paramref name="fnTaskFunction"/> zur Bearbeitung der Aufgabe mit dem Namen <paramref name="sTaskName"/>.
        /// </summary>
        /// <param name="sTaskName">Name einer Aufgabe vom Server.</param>
        /// <param name="fnTaskFunction">Methode zur Bearbeitung der Aufgabe. Muss auf <see cref="TaskFromServerDelegate"/> registriert sein.</param>
        /// <seealso cref="CWkSrvExec.RegisterClientTask"/>
        public void RegisterTask(String sTaskName, TaskFromServerDelegate fnTaskFunction)
        {
            // Removes any existing entry first, so registering again replaces the handler and
            // passing null unregisters it. Add would throw on a duplicate key.
            m_mapTaskFunctions.Remove(sTaskName);
            if (fnTaskFunction != null)
                m_mapTaskFunctions.Add(sTaskName, fnTaskFunction);
        }
    }
}
