/*
 * Set/reset signal with untimed or millisecond-bounded waits; disposable.
 */
using System;

namespace Valralix.Mobile.Utils
{
    public interface CWkEvent : IDisposable
    {

        void Set();

        void Reset();

        void Wait();

        bool Wait(UInt32 nWaitMs);

    }
}
