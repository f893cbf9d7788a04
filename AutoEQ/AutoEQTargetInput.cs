namespace AutoEq_ns
{
    /// <summary>
    /// Represents the various types of methods for target response used.
    /// </summary>
    public enum AutoEQTargetInput : int
    {
        /// <summary>
        /// Zero frequency response is used.
        /// </summary>
        ZeroCurve = 0,

        /// <summary>
        /// Whether the response has to be derived from frequency response file(CSV or ASR).
        /// </summary>
        UserCurve,

        /// <summary>
        /// The response has to be derived from a stored frequency response file.
        /// </summary>
        SavedCurve
    }
}
