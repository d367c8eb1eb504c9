/*
 * Declares an internal SupportedOSPlatform attribute so code can carry that annotation.
 * Conditional("NEVER") keeps its uses only where a NEVER symbol is defined.
 */
namespace System.Runtime.Versioning
{
	[System.Diagnostics.Conditional ("NEVER")]
	[AttributeUsage (AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, AllowMultiple = true, Inherited = false)]
	internal sealed class SupportedOSPlatformAttribute : Attribute
	{
		public SupportedOSPlatformAttribute (string platformName) { }
	}
}
