namespace SchemaTrading
{
    /// <summary>
    /// Enumeration of the various trades
    /// </summary>
    public enum ETrade
    {
        /// <summary>
        /// Buy
        /// </summary>
        Buy,
        /// <summary>
        /// Sell
        /// </summary>
        Sell,
        /// <summary>
        /// Cancel
        /// </summary>
        Cancel
    }
}
