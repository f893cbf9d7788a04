namespace AutoEq_ns
{
    /// <summary>
    /// A static class containing names of the commandline string names for Target Response DropDown of GUI.
    /// </summary>
    public static class AutoEQTargetInputString
    {
        // Used when zero frequency response is used.
        public static readonly string ZeroCurve = "-zerocurve";

        // Used when user specifies the response file.
        public static readonly string UserCurve = "-usercurve";

        // Used when user specifies the stored response file.
        public static readonly string SavedCurve = "-savedcurve";
    }
}
