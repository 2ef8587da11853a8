namespace EVMELIO.SpiralTrackBar {
    /// <summary>
    /// The track ends for a SpiralTrackBar
    /// </summary>
    public enum SpiralTrackBarTrackEnd {
        /// <summary>
        /// The ends of the drawn spiral arm are flat.
        /// </summary>
        Flat,
        /// <summary>
        /// The ends of the drawn spiral arm are rounded.
        /// </summary>
        Round};
}
