namespace SchemaTrading
{
    /// <summary>
    /// Enumeration of next-period outlooks.
    /// </summary>
    public enum EOutlook
    {
        /// <summary>
        /// Long.
        /// </summary>
        Long,
        /// <summary>
        /// Neutral and Stop extend the two directions for next-period outlooks.
        /// </summary>
        Short,
        Neutral,
        Stop,
    }
}
