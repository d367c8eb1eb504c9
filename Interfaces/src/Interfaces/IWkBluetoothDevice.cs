/*
 * External, pingable device with action and bond state. The UNKNOWN through ACL_DISCONNECTED
 * properties expose the action codes and IWkBond the bond codes as properties, so their int values
 * come from the implementation and not from constants here.
 */
using System;
using JalreRio;

namespace Interfaces
{
	public interface IWkBluetoothDevice : IWkExternalDevice, IWkIsPingable
	{
		string Action { get; }

		int ActionId {get;}

		int UNKNOWN { get;}

		int FOUND { get; }

		int ACL_CONNECTED { get; }

		int ACL_DISCONNECT_REQUESTED { get;}

		int BOND_STATE_CHANGED { get; }

		int ACL_DISCONNECTED { get; }

		string[] GetUUIDs();

		IWkBluetoothClass BluetoothClass { get; }

		int BondState { get; }
	}

	public interface IWkBond
	{
		int None { get; }

		int Bonding { get; }

		int Bonded { get; }
	}
}
