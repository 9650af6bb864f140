namespace SchemaTrading
{
    /// <summary>
    /// Reason for getting out of a position.
    /// </summary>
    public enum EReason
    {
        /// <summary>
        /// Stops triggered overnight and during the day are recorded separately.
        /// </summary>
        OvernightStop,
        DaytimeStop,
        YesterdaySaysLong,
        YesterdaySaysShort,
        YesterdaySaysStop,
        SeedCapitalIsGone,
        OpenBelowLongStop,
        OpenAboveShortStop,
    }
}
