namespace BusinessLogik
{
    public partial class TourenUtils
    {
        /// <summary>
        /// Tour state of the device (CBcSetup.m_iTourStatus), same values as ProgrammTourStatus:
        /// waiting for a tour, tour without a current stop, driving to a stop, tour to be handed in.
        /// </summary>
        public enum eTourStatus
        {
            Tourannahme = 0,
            TourOhneStop = 1,
            TourMitStop = 2,
            TourAbgeben = 3,
        }
    }
}
