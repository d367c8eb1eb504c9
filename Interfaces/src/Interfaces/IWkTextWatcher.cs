/*
 * A snapshot of one text change: the text, start, before and count, the last character and the
 * length.
 */
using System;

namespace Interfaces
{
    public interface IWkTextWatcher
    {
        String s { get; }
        int start { get; }
        int before { get; }
        int count { get; }
        char lastchar { get; }
        int Length { get; }
    }
}
