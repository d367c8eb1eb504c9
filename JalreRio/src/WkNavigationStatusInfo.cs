/*
 * Holds one navigation status snapshot that is read-only once built: either a position with
 * distance and time to go, or only whether the destination was reached.
 */
namespace JalreRio {
  public class WkNavigationStatusInfo : IWkNavigationStatusInfo {
    /// <summary>
    /// destinationReached stays false here, because only the other constructor sets it.
    /// </summary>
    public WkNavigationStatusInfo(double latitude, double longitude, double metersToDestination, double remainingTimeInSeconds) {
      this.latitude = latitude;
      this.longitude = longitude;
      this.metersToDestination = metersToDestination;
      this.remainingTimeInSeconds = remainingTimeInSeconds;
    }

    /// <summary>
    /// Latitude, longitude, distance and time all stay 0 here, so they read the same as real zero
    /// values.
    /// </summary>
    public WkNavigationStatusInfo(bool destinationReached) {
      this.destinationReached = destinationReached;
    }

    public double latitude {
      get;
      private set;
    }

    public double longitude {
      get;
      private set;
    }

    public double metersToDestination {
      get;
      private set;
    }

    public double remainingTimeInSeconds {
      get;
      private set;
    }

    public bool destinationReached {
      get;
      private set;
    }
  }
}
