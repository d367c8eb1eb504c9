/*
 * Cursor-style traversal: move to the first or next element, test for the last, fetch an object by
 * index.
 */
namespace JalreRio {
	public interface IWkEnumerator {
		object GetObject( int i );
		bool MoveNext();
		bool MoveFirst();
		bool IsLast();
	}
}
