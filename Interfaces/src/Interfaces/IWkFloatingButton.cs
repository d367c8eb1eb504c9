/*
 * Exposes only a read-only image; IWkGrafik.ResumePageLayout takes one as an optional argument.
 */
namespace Interfaces
{
    public interface IWkFloatingButton
    {
        IWkImage Image { get; }
    }
}
