namespace SchemaTrading
{
    /// <summary>
    /// Enumeration of the various decisions.
    /// </summary>
    public enum EDecision
    {
        /// <summary>
        /// Long.
        /// </summary>
        Long,
        /// <summary>
        /// Long 1.
        /// </summary>
        Long1,
        /// <summary>
        /// Long 2
        /// </summary>
        Long2,
        /// <summary>
        /// Long 3.
        /// </summary>
        Long3,
        /// <summary>
        /// Short.
        /// </summary>
        Short,
        /// <summary>
        /// Short 1.
        /// </summary>
        Short1,
        /// <summary>
        /// Short 2.
        /// </summary>
        Short2,
        /// <summary>
        /// Short 3.
        /// </summary>
        Short3,
        /// <summary>
        /// Stop.
        /// </summary>
        Stop
    }
}
