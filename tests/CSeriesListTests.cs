/*
 * Checks per-series and portfolio statistics against figures worked out by hand from the shared
 * test path, and checks what empty lists report. Each expected value can be traced through the
 * totals and closes listed in the class summary.
 */
using System;
using SchemaTrading;
using Xunit;

namespace SchemaTrading.Tests
{
	/// <summary>
	/// Statistics of the first four days of the path: totals 100000, 100000, 99900 and 100040;
	/// exposures 0, 0, 1900 / 99900 and 2000 / 100040.
	/// </summary>
	public class CSeriesListTests : CDbTest
	{
		private const double Exposure3 = 1900 / 99900.0;
		private const double Exposure4 = 2000 / 100040.0;

		[Fact]
		public void SeriesStatistics()
		{
			DateTime[] dates = Days(Day1, 4);
			CSeries series = NewSeries("A", 2, dates, PathTo(4));
			Assert.Equal(4, series.Length);
			Assert.Equal(dates[0], series.From);
			Assert.Equal(dates[3], series.To);
			Assert.Equal(100040, series.Total, 6);
			Assert.Equal(40, series.Profit, 6);
			// 0.04 is the profit of 40 over 1000; the portfolio test below gets 80 over 2000 from
			// two series.
			Assert.Equal(0.04, series.Returns, 6);
			Assert.Equal(Math.Pow(1.04, 365 / 4.0) - 1, series.AnnualisedReturns, 6);
			// The average runs over all four days, including the two days with zero exposure.
			Assert.Equal((Exposure3 + Exposure4) / 4, series.AverageExposure, 9);
			Assert.Equal(Exposure4, series.MaxExposure, 9);
			// The closes are 10, 14, 9.5 and 9.8, whose squares appear in the next assertion; they
			// sum to 43.3, giving a mean of 10.825.
			Assert.Equal(43.3 / 4, series.MeanClosing, 9);
			// The variance is the mean of the squares minus the squared mean: 120.5725 −
			// 117.180625 = 3.391875, which the next assertion takes the root of.
			Assert.Equal((100 + 196 + 90.25 + 96.04) / 4 - 10.825 * 10.825, series.VolatilityClosing, 9);
			Assert.Equal(Math.Sqrt(3.391875), series.StdDevClosing, 9);
			// the first day's return is NaN and the second's 0: both flat
			Assert.Equal(1, series.Wins);
			Assert.Equal(1, series.Losses);
			Assert.Equal(2, series.Flat);
			// Low and High are extremes of the daily totals, not of prices.
			Assert.Equal(99900, series.Low, 6);
			Assert.Equal(100040, series.High, 6);
		}

		[Fact]
		public void PortfolioStatisticsOverSeriesOfDifferentDates()
		{
			// Day1 is 28 February 2024, as the XML test shows, so A ends on 1 April.
			NewSeries("A", 2, new DateTime[] { Day1, Day1.AddDays(1), new DateTime(2024, 3, 1), new DateTime(2024, 4, 1) }, PathTo(4));
			NewSeries("B", 2, new DateTime[] { new DateTime(2024, 3, 1), new DateTime(2024, 4, 1), new DateTime(2024, 4, 2), new DateTime(2024, 4, 3) }, PathTo(4));
			CSeriesList list = CSeries.Cache;

			// Dates is the sorted union of both series' dates, so 1 March and 1 April appear once
			// each.
			Assert.Equal(new DateTime[] { Day1, Day1.AddDays(1), new DateTime(2024, 3, 1), new DateTime(2024, 4, 1), new DateTime(2024, 4, 2), new DateTime(2024, 4, 3) }, list.Dates.ToArray());
			// B has not started on the first two days and counts as 1000 * 100; A has ended on the last two and counts its last total
			Assert.Equal(new double[] { 200000, 200000, 99900 + 100000, 100040 + 100000, 100040 + 99900, 100040 + 100040 }, list.Totals.ToArray());
			// Months keeps the first date seen in each month.
			Assert.Equal(new DateTime[] { Day1, new DateTime(2024, 3, 1), new DateTime(2024, 4, 1) }, list.Months.ToArray());
			Assert.Equal(new DateTime[] { Day1, new DateTime(2024, 3, 1) }, list.Quarters.ToArray());

			Assert.Equal(80, list.TotalProfit, 6);
			Assert.Equal(80 / 2000.0, list.TotalReturns, 9);
			// 28 February to 3 April 2024 is 35 days apart including the leap day, and the count
			// is inclusive, giving 36.
			Assert.Equal(36, list.TotalDays);
			Assert.Equal(Math.Pow(1.04, 365 / 36.0) - 1, list.AnnualisedReturns, 9);
			// each series spans 34 days
			Assert.Equal(Math.Pow(1.04, 365 / 34.0) - 1, list.AverageAnnualisedReturns, 9);
			// Both series share the path, so the average of their averages equals one series'
			// value.
			Assert.Equal((Exposure3 + Exposure4) / 4, list.AverageExposure, 9);
			// each day's exposure is shared over both series
			Assert.Equal(100 * (Exposure3 + Exposure4) / 6, list.AverageTotalExposure, 9);
			Assert.Equal(100 * Exposure4 / 2, list.MaxTotalExposure, 9);

			// the first total is flat, and so is the unchanged second
			Assert.Equal(6, list.Length);
			// The totals change by NaN, 0, −100, +140, −100 and +140, giving two rises and two
			// falls.
			Assert.Equal(2, list.Wins);
			Assert.Equal(2, list.Losses);
			Assert.Equal(2, list.Flat);
			// The percentages divide by all six days, the flat ones included.
			Assert.Equal(2 / 6.0, list.WinsPercent, 9);
			Assert.Equal(2 / 6.0, list.LossesPercent, 9);
			Assert.Equal(2 / 6.0, list.FlatPercent, 9);
			Assert.Equal(199900, list.Low, 6);
			Assert.Equal(200080, list.High, 6);
		}

		[Fact]
		public void EmptyListsFigures()
		{
			CDataList days = new CDataList();
			Assert.Equal(100000, days.SimulatedTotal);
			Assert.Equal(0, days.SimulatedProfit);
			Assert.Equal(DateTime.MinValue, days.MinDate);
			// Counts and extremes of an empty list come out as int.MinValue and NaN, not zero.
			Assert.Equal(int.MinValue, days.Wins);
			Assert.Equal(int.MinValue, days.Flat);
			Assert.True(double.IsNaN(days.Low) && double.IsNaN(days.High));
			Assert.True(double.IsNaN(days.AverageExposure));

			CSeriesList list = new CSeriesList();
			Assert.Equal(0, list.TotalProfit);
			Assert.Equal(0, list.TotalDays);
			Assert.Equal(0, list.Length);
			// An empty CSeriesList reports DateTime.MaxValue as MinDate, whereas an empty
			// CDataList reports DateTime.MinValue.
			Assert.Equal(DateTime.MaxValue, list.MinDate);
			Assert.Equal(DateTime.MinValue, list.MaxDate);
			Assert.Equal(int.MinValue, list.Losses);
			Assert.True(double.IsNaN(list.Low) && double.IsNaN(list.High));
			Assert.True(double.IsNaN(list.AverageAnnualisedReturns));
		}
	}
}
