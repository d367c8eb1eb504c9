/*
 * IME action codes. ImeNull and Unspecified both equal 0, and ImeMaskAction 255 isolates the
 * action bits, e.g. 5 & 255 gives Next.
 */
namespace Interfaces
{
    public enum WkImeAction
    {
        ImeNull = 0,
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7,
        ImeMaskAction = 255
    }
}
