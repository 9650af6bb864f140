/*
 * Records one trade action: its kind, direction, price, cash value and reason. It renders itself
 * as one tab-separated text line and reports whether its reason was a stop.
 */
namespace SchemaTrading
{
	public class CNote
	{
		public ETrade Trade;
		public EDirection Direction;
		public EReason Reason;
		public double Price;
		public double Value;

		public CNote(ETrade trade, EDirection direction, double price, double value, EReason reason)
		{
			Trade = trade;
			Direction = direction;
			Price = price;
			Value = value;
			Reason = reason;
		}

		public override string ToString()
		{
			// A NaN value leaves the value column empty but keeps its tab, so the other columns
			// stay in place.
			return
				Trade + "\t" +
				((double.IsNaN(Value)) ? string.Empty : Value.ToString("C4")) + "\t" +
				Direction + "\t@\t" + Price.ToString("F4") + "\tbecause\t" + Reason + '\n';
		}

		public bool LongWasStopped { get { return (Direction == EDirection.Long) && WasStopped; } }
		public bool ShortWasStopped { get { return (Direction == EDirection.Short) && WasStopped; } }
		public bool WasStopped
		{
			get
			{
				// Only these five reasons count as stopped; any other reason returns false.
				switch (Reason)
				{
					case EReason.OvernightStop:
					case EReason.DaytimeStop:
					case EReason.YesterdaySaysStop:
					case EReason.OpenBelowLongStop:
					case EReason.OpenAboveShortStop:
						return true;
					default:
						return false;
				}
			}
		}
	}
}
