/*
 * Generic read-only wrapper around one value; missing-XML-comment warnings are suppressed around
 * it.
 */
namespace Interfaces
{
#pragma warning disable 1591

    public interface IWkHolder<T>
    {
        T Value { get; }
    }

    #pragma warning restore 1591
}
