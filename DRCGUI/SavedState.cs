using System;

namespace DRCGUI {
  /// <summary>
  /// Serialiable structure describing settings that should be reloaded
  /// when the application restarts - duplicates globals that are
  /// normally hard coded.
  /// </summary>
  [Serializable]
  public struct SavedState {
    /// <summary>
    /// Each field is kept as text exactly as it is written to or read from the settings.
    /// </summary>
    public string
      wrThresh1File, wrOffset1File, wrregion1File, wrenergy, wrattack,
      wrdecay, wrenhance_energy, wrae, wrae_1, wraa, wraa_1,
      wrad, wrad_1, wreae, wreae_1;
    /*
     * The next two declarations use "public enum" to define a set of
     * named integers, in this case SavedState.MeasurementMode.Peak == 0,
     * RDRMS == 1
     */
    public enum MeasurementMode : int { Peak, RDRMS };
    /*
     * this next declaration defines a field of the enum type described above.
     */
    public MeasurementMode selectedMode;
  };
}
