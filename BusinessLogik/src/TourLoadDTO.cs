/*
 * Carries the state of one tour-loading session: dialog flags, tour header and position records,
 * swap trailer choices, vehicle plates, thermo flags, shuttle order data and several running
 * counters. Its only logic is reset, which calls SetDeliveryDateFilter and then returns the
 * counters to their reset values.
 */
using System.Collections.Generic;
using Valralix.RemotingUtils;

namespace BusinessLogik
{
    public class TourLoadDTO
    {
        private string _DeliveryDateBegin;
        private string _DeliveryDateEnd;

        public bool ShowLaderaumDlg { get; set; } = false;
        public string LaderaumNummer { get; set; }

        public bool showSwapTrailerDlg { get; set; } = false;
        public string SwapTrailerNumber { get; set; }
        public bool showDepotSelectDlg { get; set; } = false;

        public bool ShowDepotList { get; set; } = false;

        public TourHeader TourHeadData { get; set; }
        public List<TourDataRec> TourPosDataList { get; set; }
        public List<string> SwapTrailerList { get; set; }

        /// <summary>
        /// The counters start at 0; reset sets them back to 0, except top_komm_status.
        /// </summary>
        public int vol_kum { get; set; } = 0;
        public int count_top_lgt { get; set; } = 0;
        public int top_komm_status { get; set; } = 0;
        public int top_verladefolge_nicht_halten { get; set; } = 0;
        public int top_verlade_modus { get; set; } = 0;

        public string KennzeichenLkw { get; set; }
        public string KennzeichenAnhaenger { get; set; }

        public bool TourEingabeOptional { get; set; } = false;

        public string TourPosition { get; set; }

        public TourPosOrderType IsShuttleOrder { get; set; }
        public string ShuttleOrderNo { get; set; }
        public string ShuttleOrderSubNo { get; set; }

        public bool LorryIsThermo { get; set; } = false;
        public bool TrailerIsThermo { get; set; } = false;

        public byte LaderaumIdent { get; set; } = 0;
        public string DeliveryDateBegin { get => _DeliveryDateBegin; }
        public string DeliveryDateEnd { get => _DeliveryDateEnd; }
        public int UseExternBarcodeField { get; set; } = 0;
        public string DispatchWherePart { get; set; }
        public string ThermoNumber { get => "_SessionData.ActualVLTemplate.KennzeichenThermo.ToString()"; }

        /// <summary>
        /// After reset, top_komm_status is -1 rather than the 0 a fresh instance has, so a reset
        /// object and a new one differ in that field.
        /// </summary>
        public void reset() {
            SetDeliveryDateFilter();

            vol_kum = 0;
            count_top_lgt = 0;
            top_komm_status = -1;
            top_verladefolge_nicht_halten = 0;
            top_verlade_modus = 0;
        }

        public void SetDeliveryDateFilter() {
        }
    }
}
