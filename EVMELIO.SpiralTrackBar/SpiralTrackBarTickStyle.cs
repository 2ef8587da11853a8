namespace EVMELIO.SpiralTrackBar {
    /// <summary>
    /// The tick styles for a SpiralTrackBarControl
    /// </summary>
    public enum SpiralTrackBarTickStyle {
        /// <summary>
        /// No ticks are shown.
        /// </summary>
        None,
        /// <summary>
        /// Ticks are drawn on the inner side of the spiral arm.
        /// </summary>
        Inner,
        /// <summary>
        /// Ticks are drawn on the outer side of the spiral arm.
        /// </summary>
        Outer,
        /// <summary>
        /// Ticks are drawn on both sides of the spiral arm.
        /// </summary>
        Both };
}
