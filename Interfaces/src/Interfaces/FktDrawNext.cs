/*
 * Callback type for IWkGrafikElement.DrawNext; it receives an IWkHasAddView, the type that offers
 * AddView.
 */
namespace Interfaces
{
	public delegate void FktDrawNext(IWkHasAddView data);
}
