using System;

namespace SchemaTrading
{
    /// <summary>
    /// Enumeration of market data types.
    /// </summary>
    public enum EData
    {
        /// <summary>
        /// Intraday high.
        /// </summary>
        High,
        /// <summary>
        /// Intraday low.
        /// </summary>
        Low,
        /// <summary>
        /// Opening price.
        /// </summary>
        Open,
        /// <summary>
        /// Closing price.
        /// </summary>
        Close,
        /// <summary>
        /// Average True Range.
        /// </summary>
        ATR,
        /// <summary>
        /// True Range.
        /// </summary>
        TrueRange,
        /// <summary>
        /// Plus DM.
        /// </summary>
        PlusDM,
        /// <summary>
        /// Minus DM.
        /// </summary>
        MinusDM,
        /// <summary>
        /// Avg's Plus DM.
        /// </summary>
        AvgPlusDM,
        /// <summary>
        /// Avg's Minus DM.
        /// </summary>
        AvgMinusDM,
        /// <summary>
        /// Plus DI
        /// </summary>
        PlusDI,
        /// <summary>
        /// Minus DI
        /// </summary>
        MinusDI,
        /// <summary>
        /// Item used to compute ADX.
        /// </summary>
        ADX_Item,
        /// <summary>
        /// Average Directional Index.
        /// </summary>
        ADX,
        /// <summary>
        /// StopLoss price
        /// </summary>
        StopLoss,
        /// <summary>
        /// Total Capital
        /// </summary>
        Total,
        /// <summary>
        /// Held in a position
        /// </summary>
        Held,
        /// <summary>
        /// Long
        /// </summary>
        Long,
        /// <summary>
        /// Short
        /// </summary>
        Short,
        /// <summary>
        /// Outlook
        /// </summary>
        Outlook,
        /// <summary>
        /// Notes are written when the system places a stop.
        /// </summary>
        Notes,
        /// <summary>
        /// Long stop price.
        /// </summary>
        StopLong,
        /// <summary>
        /// Short stop price.
        /// </summary>
        StopShort,
        /// <summary>
        /// The daily return.
        /// </summary>
        Returns,
        /// <summary>
        /// The exponentially adjusted return.
        /// </summary>
        ExpAdjRet,
        /// <summary>
        /// The quantity held.
        /// </summary>
        LongQty,
        /// <summary>
        /// The quantity held.
        /// </summary>
        ShortQty,
        /// <summary>
        /// Exposure is the (quantity x value) of some position.
        /// </summary>
        Exposure,
        /// <summary>
        /// The dollar value of one tick movement.
        /// </summary>
        PointValue,
    }
}
