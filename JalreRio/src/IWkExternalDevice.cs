/*
 * Describes an external device by name and address and lets the caller close it.
 */
namespace JalreRio {
	public interface IWkExternalDevice {
		string Name {
			get;
		}

		string Address {
			get;
		}

		void Close();
	}
}
