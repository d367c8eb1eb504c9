/*
 * Lets an object drop a listener it holds, identified by an IWkDisposable instance.
 */
namespace JalreRio {
	public interface IWkHasRemoveListener {
		void RemoveListener( IWkDisposable class_that_contains_OnChanged );
	}
}
