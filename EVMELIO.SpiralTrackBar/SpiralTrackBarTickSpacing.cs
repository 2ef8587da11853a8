namespace EVMELIO.SpiralTrackBar {
    /// <summary>
    /// The tick spacing modes for a SpiralTrackBarControl.
    /// </summary>
    public enum SpiralTrackBarTickSpacing {
        /// <summary>
        /// The number and spacing for the ticks is specified by arc length.
        /// </summary>
        ArcLength,
        /// <summary>
        /// The number and spacing for the ticks is specified by angle.
        /// </summary>
        Angular };
}
