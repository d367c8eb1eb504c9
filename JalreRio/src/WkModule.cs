/*
 * Module contracts: availability and enabled checks, initialisation, named function calls, a
 * result and stop control.
 */
using System;

namespace JalreRio
{
	public interface IWkModuleAvailableOrNot {
		bool IsAvailable();
		bool Enabled { get; }
	}

	public interface IWkModuleBase : IWkModuleAvailableOrNot, IWkStoppable {
		object Result { get; }
		String OK { get; }

		bool Init( Object par);

		Object InvokeFunction(String function, Object[] mParam);
	}
}
