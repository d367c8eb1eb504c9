/*
 * Navigation app state: a status enum for app lifecycle and route progress, plus versions, device
 * id, current status and init success.
 */
namespace JalreRio {
    public enum eNavigationStatus {
        /// <summary>
        /// As the first member, undefined is the default (0) of any unassigned eNavigationStatus.
        /// </summary>
        undefined,
        NavappStarted,
        NavappWasMinimized,
        NavappWasRestored,
        NavigationStarted,
        ReachedDestination,
        ReachedInterstation,
        ReadyForInput
    }


    public interface IWkNavigationInfo {

        string NaviSoftware { get; }
        string MapVersion { get; }
        string NaviVersion { get; }
        string ApiVersion { get; }
        string DeviceID { get; }
        eNavigationStatus NavigationStatus { get; }
        bool InitOk {
            get;
        }



    }
}
