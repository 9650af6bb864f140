namespace SchemaTrading
{
    /// <summary>
    /// Long or Short
    /// </summary>
    public enum EDirection
    {
        /// <summary>
        /// Long is the default value, so an unset direction reads as Long.
        /// </summary>
        Long,
        Short,
    }
}
