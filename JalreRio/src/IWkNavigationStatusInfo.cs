/*
 * Read-only navigation snapshot: position, meters and seconds left to the destination, and whether
 * it was reached.
 */
namespace JalreRio {
	public interface IWkNavigationStatusInfo {
		double latitude {
			get;
		}

		double longitude {
			get;
		}

		double metersToDestination {
			get;
		}

		double remainingTimeInSeconds {
			get;
		}

		bool destinationReached {
			get;
		}

	}

}
