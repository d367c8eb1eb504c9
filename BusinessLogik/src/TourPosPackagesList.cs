/*
 * Holds an order-type filter for tour positions, a thermo number that defaults to "0", and a
 * TourLoadDTO field.
 */
using Valralix.RemotingUtils;
 
namespace BusinessLogik
{
    public class TourPosPackagesList
    {
        TourLoadDTO data;
        private TourPosOrderType _FilterOrderType;
        public TourPosOrderType FilterOrderType { get => _FilterOrderType; set => _FilterOrderType = value; }

        public string thermoNo = CWKLNG.NOWKT("0");

    }
}
