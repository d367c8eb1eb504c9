/*
 * Collects headline and item strings and reports whether it is still empty.
 */
using System;

namespace JalreRio {
    public interface IWkReport {
        void AddHeadline(String s);
        void AddItem(String s);
        bool IsEmpty {
            get;
        }
    }
}
