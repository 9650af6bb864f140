using System;
using SchemaTrading;
using Xunit;

namespace SchemaTrading.Tests
{
	/// <summary>
	/// Indicators and decisions, worked by hand with alpha 0.5 on the bars below.
	/// </summary>
	public class CDataTests : CDbTest
	{
		private static readonly double[][] Bars = new double[][] {
			Bar(10, 11, 9, 10),
			Bar(10, 13, 10, 12),
			Bar(12, 12.5, 9.5, 10),
			Bar(10, 10, 6, 6.5),
			Bar(7, 14, 7, 14),
		};

		private static void AssertIndicators(CData day, double trueRange, double plusDM, double minusDM, double atr, double avgPlusDM, double avgMinusDM, double adx)
		{
			Assert.Equal(trueRange, day.TrueRange, 6);
			Assert.Equal(plusDM, day.PlusDM, 6);
			Assert.Equal(minusDM, day.MinusDM, 6);
			Assert.Equal(atr, day.AverageTrueRange, 6);
			Assert.Equal(avgPlusDM, day.ExponentialMovingAverage_PlusDM, 6);
			Assert.Equal(avgMinusDM, day.ExponentialMovingAverage_MinusDM, 6);
			Assert.Equal(adx, day.ADX, 6);
		}

		[Fact]
		public void EachBarCarriesItsIndicators()
		{
			CSeries series = NewSeries("I", 2, Days(Day1, 3), Bars[0], Bars[1], Bars[2]);
			// a bar read before any list links it is seeded on its own
			Assert.Equal(1, CData.Cache[0].AverageTrueRange, 6);
			CDataList days = series.Datas;

			// the first bar seeds the averages with half of its own values
			AssertIndicators(days[0], 2, 0, 0, 1, 0, 0, 0);
			AssertIndicators(days[1], 3, 2, 0, 2, 1, 0, 50);
			Assert.Equal(0.5, days[1].PlusDI, 6);
			Assert.Equal(0, days[1].MinusDI, 6);
			Assert.Equal(1, days[1].ADX_Item, 6);
			// ADX_Item = (0.2 - 0.1) / (0.2 + 0.1); ADX = 0.5 * 100 / 3 + 0.5 * 50
			AssertIndicators(days[2], 3, 0, 0.5, 2.5, 0.5, 0.25, 50 / 3.0 + 25);
			Assert.Equal(0.2, days[2].PlusDI, 6);
			Assert.Equal(0.1, days[2].MinusDI, 6);
			Assert.Equal(1 / 3.0, days[2].ADX_Item, 6);
			Assert.Equal(3.75, days[2].StopLoss, 6);
			Assert.Equal(12.5 - 3.75, days[2].StopLong, 6);
			Assert.Equal(9.5 + 3.75, days[2].StopShort, 6);
		}

		[Fact]
		public void DateWindowKeepsBarsInsideAndCarriesTheAveragesOn()
		{
			DateTime[] dates = Days(Day1, 5);
			CSeries series = NewSeries("W", 2, dates, Bars);
			CData.FROM_DATE = dates[2];
			CData.TO_DATE = dates[3];
			CData.Cache = null;

			CDataList days = series.Datas;
			Assert.Equal(new DateTime[] { dates[2], dates[3] }, days.ConvertAll(day => day.DataDate).ToArray());
			// the first bar in the window takes the averages of the bar before it (day 2 above)
			Assert.Equal(2, days[0].AverageTrueRange, 6);
			Assert.Equal(1, days[0].ExponentialMovingAverage_PlusDM, 6);
			Assert.Equal(0, days[0].ExponentialMovingAverage_MinusDM, 6);
			Assert.Equal(50, days[0].ADX, 6);
			// and the next one smooths on from there: 0.5 * 4 + 0.5 * 2
			Assert.Equal(3, days[1].AverageTrueRange, 6);
		}

		[Fact]
		public void DecisionsFollowTheIndicators()
		{
			CDataList days = NewSeries("D", 2, Days(Day1, 4), Bars[0], Bars[1], Bars[2], Bars[3]).Datas;
			EDecision[] all = (EDecision[])Enum.GetValues(typeof(EDecision));

			// day 2: +DI 0.5 over -DI 0, ADX up from 0 to 50; the close rose 2, less than the stop loss of 3
			Assert.Equal(new bool[] { true, true, true, true, false, false, true, true, false }, Array.ConvertAll(all, days[1].GetDecision));
			// day 4: -DI over +DI, ADX up to 59.07; the close fell 3.5, less than the stop loss of 4.875
			Assert.Equal(new bool[] { false, false, true, true, true, true, true, true, false }, Array.ConvertAll(all, days[3].GetDecision));
			Assert.Equal("True", days[1].GetString(EDecision.Long));
			Assert.Equal("ADX >= 15", CData.GetTooltip(EDecision.Long2));
			foreach (EDecision decision in all)
				Assert.Equal(days[1].GetDecision(decision), typeof(CData).GetProperty(CData.GetPropertyName(decision)).GetValue(days[1], null));

			// the long rule stops on a rise above the stop loss: 2 > 0.5 * 2
			CData.STOP_RATIO = 0.5;
			Assert.True(days[1].Stop);
			// and the short rule on a fall below minus the stop loss: -3.5 < -0.5 * 3.25
			Assert.True(days[3].Stop);
		}

		[Fact]
		public void TrueRangeWidensOverGapsAndTiedMovesCountForNeither()
		{
			CDataList days = NewSeries("G", 2, Days(Day1, 4), Bar(10, 11, 9, 10), Bar(12, 13, 12, 12.5), Bar(9, 10, 8, 9), Bar(9, 11, 7, 8)).Datas;
			// a gap up reaches down to the previous close 10, a gap down up to 12.5
			Assert.Equal(13 - 10, days[1].TrueRange, 6);
			Assert.Equal(2, days[1].PlusDM, 6);
			Assert.Equal(12.5 - 8, days[2].TrueRange, 6);
			Assert.Equal(4, days[2].MinusDM, 6);
			// up 1 and down 1: a tie
			Assert.Equal(4, days[3].TrueRange, 6);
			Assert.Equal(0, days[3].PlusDM);
			Assert.Equal(0, days[3].MinusDM);

			// a tie on the second bar leaves both DI at 0, and the long stop rule applies: a fall is no stop
			CData tie = NewSeries("T", 2, Days(Day1, 2), Bar(10, 11, 9, 10), Bar(9, 12, 8, 6)).Datas[1];
			Assert.True(tie.Long1 && tie.Short1);
			Assert.False(tie.Stop);
		}

		[Fact]
		public void ThresholdsOfLongShortAndRising()
		{
			CData day = NewSeries("R", 2, Days(Day1, 2), Bars[0], Bars[1]).Datas[1];
			// ADX is exactly 50, up from 0
			CData.MIN_ADX = 50;
			Assert.True(day.Long2);
			Assert.False(day.Short2);
			Assert.Equal("ADX >= 50", CData.GetTooltip(EDecision.Long2));
			CData.MIN_ADX_CHANGE = 50;
			Assert.False(day.ADXIsRising);
			CData.MIN_ADX_CHANGE = 49.5;
			Assert.True(day.ADXIsRising);
		}
	}
}
