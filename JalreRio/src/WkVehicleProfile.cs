using System;

namespace JalreRio {
  /// <summary>
  /// Truck and trailer data for route calculation. Values of 0 mean unset; length and speed limit
  /// use -1 to mean not yet computed.
  /// </summary>
  public class WkVehicleProfile {
    private double iTotalLengthMM = -1;
    private int iSpeedLimit = -1;
    public int LoadType;/*!< Load type of the vehicle */

    public const int AGRICULTURE_LOAD = 1;
    public const int BUILDING_LOAD = 4;
    public const int COMMODITY_LOAD = 32;
    public const int DEAD_LOAD = 16;
    public const int EXPLOSIVE_LOAD = 128;
    public const int GENERAL_HAZARDOUS_LOAD = 64;
    public const int HARMFUL_TO_WATER = 256;
    public const int LIVESTOCK_LOAD = 2;
    public const int SANITARY_WASTE = 8;
    public double TrailerTotalWeightInKg;/*!< weight in KG */
    public int TrailerLengthMM;/*!< Length in mm */
    public int TrailerWidthMM;/*!< Width in mm */
    public int TrailerHeightMM;/*!< Height in mm */
    public int TrailerNoOfAxles;/*!< Number of axles */
    public double TruckTotalWeightInKg;/*!< weight in KG */
    public int TruckLengthMM;/*!< Length in mm */
    public int TruckWidthMM;/*!< Width in mm */
    public int TruckHeightMM;/*!< Height in mm */
    public int TruckNoOfAxles;/*!< Number of axles */
    public bool isGas;/*!< Flag is the used gas is a combustible gas */
    public String licensePlateNumber;/**< license number of the vehicle */

    /// <summary>
    /// returns the total length of the vehicle
    /// </summary>
    public double TotalLengthMM {
      get {
        if(iTotalLengthMM >= 0) {
          return iTotalLengthMM;
        }
        // Computed once and cached. Changes to the truck or trailer length after the first read
        // are not picked up unless a value is set.
        return iTotalLengthMM = (TruckLengthMM + TrailerLengthMM);
      }
      set {
        iTotalLengthMM = value;
      }
    }

    /// <summary>
    /// Returns the speed filter in Km/h
    /// </summary>
    public int SpeedLimitKmh {
      get {
        if(iSpeedLimit >= 0) {
          return iSpeedLimit;
        }

        // The result is cached on first read. Any trailer data gives 80. No data at all gives 0.
        // An unknown weight or more than 3500 kg gives 80. Otherwise 120. A later data change
        // needs an explicit set to take effect.
        if(TrailerDataValid()) {
          return iSpeedLimit = 80;
        }

        if(!TruckDataValid()) {
          return iSpeedLimit = 0;
        }

        if(TruckTotalWeightInKg == 0) {
          return iSpeedLimit = 80;
        }

        if(TruckTotalWeightInKg > 3500) {
          return iSpeedLimit = 80;
        }

        return iSpeedLimit = 120;
      }
      set {
        iSpeedLimit = value;
      }
    }

    /// <summary>
    /// Checks if truck data is present to create a valid Profile
    /// </summary>
    /// <returns>true, if there is truck data, otherwise: false</returns>
    public bool TruckDataValid() {
      // Counts a speed limit that is already set, so a cached nonzero limit alone makes the truck
      // data valid.
      return (TruckTotalWeightInKg > 0 || TruckLengthMM > 0 || TruckWidthMM > 0 || TruckHeightMM > 0 || TruckNoOfAxles > 0 || iSpeedLimit > 0);
    }

    /// <summary>
    /// checks if trailer data is present to create a valid Profile
    /// </summary>
    /// <returns>true, if there is trailer data, otherwise: false</returns>
    public bool TrailerDataValid() {
      return (TrailerTotalWeightInKg > 0 || TrailerLengthMM > 0 || TrailerWidthMM > 0 || TrailerHeightMM > 0 || TrailerNoOfAxles > 0);
    }

    /// <summary>
    /// Checks if the data, stored in the Profile object, is valid and can be used for route calculation.
    /// </summary>
    /// <returns>true if the data is valid, false otherwise. a valid property is either a non zero truck oder a non zero trailer</returns>
    public bool DataValid() {
      return TruckDataValid() || TrailerDataValid();
    }
  }
}
