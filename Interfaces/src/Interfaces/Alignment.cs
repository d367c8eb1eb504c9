/*
 * Three alignment positions; IWkGrafik.CreateDataRowAdapter takes one cast to int and defaults to
 * Start.
 */
namespace Interfaces
{
	public enum Alignment { Start, Center, End }
}
