using System;
using SchemaTrading;
using Xunit;

namespace SchemaTrading.Tests
{
	public class CSimulationTests : CDbTest
	{
		private static void AssertNote(CNote note, ETrade trade, EDirection direction, double price, double value, EReason reason)
		{
			Assert.Equal(trade, note.Trade);
			Assert.Equal(direction, note.Direction);
			Assert.Equal(price, note.Price, 6);
			Assert.Equal(value, note.Value, 6);
			Assert.Equal(reason, note.Reason);
		}

		[Fact]
		public void TradesEachDayOnYesterdaysOutlookAndSellsAtStops()
		{
			CDataList days = NewSeries("PATH", 2, Days(Day1, 8), Path).Datas;

			Assert.Equal(new EOutlook[] { EOutlook.Neutral, EOutlook.Long, EOutlook.Short, EOutlook.Neutral, EOutlook.Long, EOutlook.Neutral, EOutlook.Short, EOutlook.Neutral },
				days.ConvertAll(day => day.Outlook).ToArray());
			Assert.Empty(days[0].Notes);
			Assert.Empty(days[1].Notes);
			Assert.Equal(100000, days[1].SimulatedTotal);

			// day 3: the Long outlook buys 2% of 100000 at the open
			Assert.Equal("Buy\t$2,000.0000\tLong\t@\t10.0000\tbecause\tYesterdaySaysLong\n", days[2].Notes[0].ToString());
			Assert.Equal(98000, days[2].SimulatedHeld, 6);
			Assert.Equal(200, days[2].SimulatedLongQty, 6);
			Assert.Equal(98000 + 200 * 9.5, days[2].SimulatedTotal, 6);

			// day 4: the Short outlook sells the long at the open, then shorts 2% of the 98000 held at dawn
			Assert.Equal(2, days[3].Notes.Count);
			AssertNote(days[3].Notes[0], ETrade.Sell, EDirection.Long, 10, 2000, EReason.YesterdaySaysShort);
			AssertNote(days[3].Notes[1], ETrade.Buy, EDirection.Short, 10, 1960, EReason.YesterdaySaysShort);
			Assert.Equal(0, days[3].SimulatedLongQty);
			Assert.Equal(1960 * 10, days[3].SimulatedShortQty, 6);
			Assert.Equal(98040, days[3].SimulatedHeld, 6);
			Assert.Equal(98040 + 19600 / 9.8, days[3].SimulatedTotal, 6);
			Assert.False(days[3].Notes.LongWasStopped);

			// day 5: on day 4 -DI led, ADX fell and the close rose 0.3, no stop: the Neutral outlook keeps the
			// short, valued at 12
			Assert.Empty(days[4].Notes);
			Assert.Equal(98040 + 19600 / 12.0, days[4].SimulatedTotal, 6);

			// day 6: the Long outlook covers the short at 12, then buys 2% of the 98040 held at dawn
			Assert.Equal(2, days[5].Notes.Count);
			AssertNote(days[5].Notes[0], ETrade.Sell, EDirection.Short, 12, 19600 / 12.0, EReason.YesterdaySaysLong);
			AssertNote(days[5].Notes[1], ETrade.Buy, EDirection.Long, 12, 1960.8, EReason.YesterdaySaysLong);
			Assert.False(days[5].Notes.ShortWasStopped);
			Assert.Equal(1960.8 / 12, days[5].SimulatedLongQty, 6);

			// day 7: opens at 7, below yesterday's stop 12.25 - 1.5 * 2.984375 = 7.7734375, which lay below
			// yesterday's close of 12: the position bought yesterday is sold overnight at that stop
			double held = 98040 + 19600 / 12.0 - 1960.8 + 1960.8 / 12 * 7.7734375;
			AssertNote(Assert.Single(days[6].Notes), ETrade.Sell, EDirection.Long, 7.7734375, 1960.8 / 12 * 7.7734375, EReason.OvernightStop);
			Assert.True(days[6].Notes.LongWasStopped);
			Assert.Equal(held, days[6].SimulatedTotal, 6);

			// day 8: shorts 2% at 6; the day trades through yesterday's short stop 5 + 1.5 * 4.9921875
			double amount = held * 0.02;
			Assert.Equal(2, days[7].Notes.Count);
			AssertNote(days[7].Notes[0], ETrade.Buy, EDirection.Short, 6, amount, EReason.YesterdaySaysShort);
			AssertNote(days[7].Notes[1], ETrade.Sell, EDirection.Short, 12.48828125, amount * 6 / 12.48828125, EReason.DaytimeStop);
			Assert.True(days[7].Notes.ShortWasStopped);
			Assert.Equal(0, days[7].SimulatedShortQty);
			Assert.Equal(held - amount + amount * 6 / 12.48828125, days[7].SimulatedTotal, 6);

			// ADX up 25 only, less than 30: not Long; the close rose 14, more than the stop loss 1.5 * 9.125,
			// so the long bought at 14 is sold at the next open
			CData.MIN_ADX_CHANGE = 30;
			days = NewSeries("STOP", 2, Days(Day1, 4), Path[0], Path[1], Bar(14, 28, 14, 28), Bar(27, 28, 26, 27)).Datas;
			Assert.Equal(EOutlook.Stop, days[2].Outlook);
			AssertNote(Assert.Single(days[3].Notes), ETrade.Sell, EDirection.Long, 27, 2000 / 14.0 * 27, EReason.YesterdaySaysStop);
			Assert.True(days[3].Notes.LongWasStopped);
		}

		[Fact]
		public void SettingsChangeTheTrades()
		{
			// Neutral, Long, Long (ADX 75), Long: the long is bought at 12.5 on day 3
			CSeries series = NewSeries("S", 2, Days(Day1, 4), Path[0], Path[1], Bar(12.5, 15, 12.5, 14.5), Bar(12, 15.5, 12.25, 15));
			CDataList days = series.Datas;
			AssertNote(Assert.Single(days[2].Notes), ETrade.Buy, EDirection.Long, 12.5, 2000, EReason.YesterdaySaysLong);
			Assert.Empty(days[3].Notes);

			CSimulation.KEEP_INVESTING_WHILE_BUY = true;
			CData.Cache = null;
			days = series.Datas;
			AssertNote(Assert.Single(days[3].Notes), ETrade.Buy, EDirection.Long, 12, 98000 * 0.02, EReason.YesterdaySaysLong);
			Assert.Equal(160 + 1960 / 12.0, days[3].SimulatedLongQty, 6);
			CSimulation.KEEP_INVESTING_WHILE_BUY = false;

			// ADX 75 on day 3 triples the amount
			CSimulation.INVEST_MORE_IF_ADX_IS_HIGHER = true;
			CData.Cache = null;
			AssertNote(Assert.Single(series.Datas[2].Notes), ETrade.Buy, EDirection.Long, 12.5, 6000, EReason.YesterdaySaysLong);
			CSimulation.INVEST_MORE_IF_ADX_IS_HIGHER = false;

			// half of 100000 bought at 12.5 is worth 48000 at 12: 2000 lost, more than the seed of 1000
			CSimulation.INVEST = 0.5;
			CSimulation.STOP_WHEN_SEED_CAPITAL_GONE = true;
			CData.Cache = null;
			days = series.Datas;
			AssertNote(Assert.Single(days[3].Notes), ETrade.Sell, EDirection.Long, 12, 48000, EReason.SeedCapitalIsGone);
			Assert.Equal(98000, days[3].SimulatedTotal, 6);
			CSimulation.STOP_WHEN_SEED_CAPITAL_GONE = false;
			CData.Cache = null;
			Assert.Empty(series.Datas[3].Notes);

			// an open at 8, below yesterday's long stop 14.5 - 1.5 * 4.25 = 8.125, cancels the buy
			CSimulation.CANCEL_OPEN_TRADES_IF_STOP = true;
			days = NewSeries("C", 2, Days(Day1, 3), Path[0], Path[1], Bar(8, 11, 8, 9.5)).Datas;
			CNote cancel = Assert.Single(days[2].Notes);
			Assert.Equal("Cancel\t\tLong\t@\t8.0000\tbecause\tOpenBelowLongStop\n", cancel.ToString());
			Assert.True(days[2].Notes.LongWasStopped);
			Assert.Equal(0, days[2].SimulatedLongQty);
		}

		[Fact]
		public void GetStringFormatsEachKindOfColumn()
		{
			CDataList days = NewSeries("PATH", 3, Days(Day1, 3), PathTo(3)).Datas;
			CData day = days[2];
			Assert.Equal("9.500", day.GetString(EData.Close));
			Assert.Equal("11.000", day.GetString(EData.High));
			Assert.Equal("-0.1000%", day.GetString(EData.Returns));
			Assert.Equal("1.9019%", day.GetString(EData.Exposure));
			Assert.Equal("$99,900.00", day.GetString(EData.Total));
			Assert.Equal("$0.2000", day.GetString(EData.PointValue));
			Assert.Equal("Short", day.GetString(EData.Outlook));
			Assert.Equal("55.0", day.GetString(EData.ADX));
			Assert.Equal("5.000", day.GetString(EData.TrueRange));
			Assert.Equal("4.625000", day.GetString(EData.ATR));
			Assert.Equal("Buy\t$2,000.0000\tLong\t@\t10.0000\tbecause\tYesterdaySaysLong\n<br />", day.GetString(EData.Notes));
			Assert.Equal(string.Empty, days[0].GetString(EData.Returns));

			// each column's property holds what GetData returns; Outlook there is the enum's number
			foreach (EData column in Enum.GetValues(typeof(EData)))
			{
				object value = typeof(CData).GetProperty(CData.GetPropertyName(column)).GetValue(day, null);
				Assert.Equal(day.GetData(column), value is EOutlook ? (double)(EOutlook)value : value);
			}
		}
	}
}
