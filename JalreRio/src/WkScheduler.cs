using System;
using System.Collections.Generic;

namespace JalreRio
{
    /// <summary>
    /// Hands data of type T to every registered listener (one scheduler per T, e.g. scans, GPS
    /// positions, incoming records). A listener belongs to the object its handler is a method of;
    /// RemoveListener(owner) and SchedulerContainer.RemoveAllListeners(owner) drop all handlers of
    /// that owner. A listener whose owner reports InstanceIsInvalid is dropped instead of called.
    /// </summary>
    public class WkScheduler<T> : IWkHasRemoveListener
    {
        public delegate void ChangedEventHandler(T data);

        private static readonly object m_InstanceLock = new object();
        private static WkScheduler<T> m_Instance;
        private readonly List<ChangedEventHandler> m_Listeners = new List<ChangedEventHandler>();

        public static WkScheduler<T> Instance
        {
            get
            {
                lock (m_InstanceLock)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new WkScheduler<T>();
                        SchedulerContainer.Instance.Register(m_Instance.RemoveListenersOf);
                    }
                    return m_Instance;
                }
            }
        }

        public void AddListener(ChangedEventHandler listener)
        {
            if (listener == null)
                return;
            lock (m_Listeners)
                m_Listeners.Add(listener);
        }

        /// <summary>
        /// Adds listener in place of those its owner has registered already, so an owner is
        /// registered once however often it asks.
        /// </summary>
        public void AddOrReplaceListener(ChangedEventHandler listener)
        {
            if (listener == null)
                return;
            lock (m_Listeners)
            {
                m_Listeners.RemoveAll(l => listener.Target == null ? l.Method == listener.Method : ReferenceEquals(l.Target, listener.Target));
                m_Listeners.Add(listener);
            }
        }

        /// <summary>With replace as AddOrReplaceListener, else as AddListener.</summary>
        public void AddOrReplaceListener(ChangedEventHandler listener, bool replace)
        {
            if (replace)
                AddOrReplaceListener(listener);
            else
                AddListener(listener);
        }

        public bool Contains(ChangedEventHandler listener)
        {
            lock (m_Listeners)
                return listener != null && m_Listeners.Contains(listener);
        }

        public void RemoveListener(IWkDisposable class_that_contains_OnChanged)
        {
            RemoveListenersOf(class_that_contains_OnChanged);
        }

        private void RemoveListenersOf(object owner)
        {
            if (owner == null)
                return;
            lock (m_Listeners)
                m_Listeners.RemoveAll(l => ReferenceEquals(l.Target, owner));
        }

        /// <summary>
        /// Calls every listener with data on the calling thread, in the order they were added. A
        /// listener that throws is logged and the others are still called.
        /// </summary>
        public void ScheduleData(T data)
        {
            ChangedEventHandler[] listeners;
            lock (m_Listeners)
            {
                m_Listeners.RemoveAll(l => l.Target is IWkDisposable && ((IWkDisposable)l.Target).InstanceIsInvalid);
                listeners = m_Listeners.ToArray();
            }
            foreach (ChangedEventHandler listener in listeners)
            {
                try
                {
                    listener(data);
                }
                catch (Exception e)
                {
                    if (WkEnvironment.Instance != null && WkEnvironment.Instance.Logger != null)
                        WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("WkScheduler<") + typeof(T).Name + CWKLNG.NOWKT(">.ScheduleData: ") + e.ToString());
                }
            }
        }
    }

    /// <summary>Knows every WkScheduler, so an owner's listeners can be dropped from all of them at once.</summary>
    public class SchedulerContainer
    {
        public static readonly SchedulerContainer Instance = new SchedulerContainer();

        private readonly List<Action<object>> m_Removers = new List<Action<object>>();

        internal void Register(Action<object> remover)
        {
            lock (m_Removers)
                m_Removers.Add(remover);
        }

        public void RemoveAllListeners(object owner)
        {
            Action<object>[] removers;
            lock (m_Removers)
                removers = m_Removers.ToArray();
            foreach (Action<object> remove in removers)
                remove(owner);
        }
    }
}
