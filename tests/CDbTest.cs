using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Threading;
using Framework;
using SchemaTrading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SchemaTrading.Tests
{
	/// <summary>
	/// Each test starts from empty tables and caches, with every average over 3 bars (alpha 0.5),
	/// and puts the library's static settings back when it ends.
	/// </summary>
	public abstract class CDbTest : IDisposable
	{
		/// <summary>
		/// Read before any test runs: once a test has made an HttpContext, Mono's System.Web
		/// answers for the configuration and no longer reads this test assembly's config file.
		/// </summary>
		protected static readonly string ConnectionString;
		private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;

		static CDbTest()
		{
			ConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
		}

		protected CDbTest()
		{
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			using (IDbConnection conn = CDataSrc.Default.Local.Connection())
			using (IDbCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "DELETE FROM \"tblData\"; DELETE FROM \"tblSeries\"";
				cmd.ExecuteNonQuery();
			}
			CData.Cache = null;
			CSeries.Cache = null;
			CData.PERIOD_ADX = CData.PERIOD_DM = CData.PERIOD_TR = 3;
		}

		public void Dispose()
		{
			CData.PERIOD_ADX = CData.PERIOD_DM = CData.PERIOD_TR = 14;
			CData.STOP_RATIO = 1.5;
			CData.MIN_ADX = 15;
			CData.MIN_ADX_CHANGE = 1;
			CData.FROM_DATE = CData.TO_DATE = DateTime.MinValue;
			CSimulation.INVEST = 0.02;
			CSimulation.INVEST_MORE_IF_ADX_IS_HIGHER = false;
			CSimulation.KEEP_INVESTING_WHILE_BUY = false;
			CSimulation.STOP_WHEN_SEED_CAPITAL_GONE = false;
			CSimulation.CANCEL_OPEN_TRADES_IF_STOP = false;
			CData.Cache = null;
			CSeries.Cache = null;
			Thread.CurrentThread.CurrentCulture = _culture;
		}

		/// <summary>Open, high, low, close.</summary>
		protected static double[] Bar(double open, double high, double low, double close)
		{
			return new double[] { open, high, low, close };
		}

		protected static DateTime[] Days(DateTime first, int count)
		{
			DateTime[] days = new DateTime[count];
			for (int i = 0; i < count; i++) days[i] = first.AddDays(i);
			return days;
		}

		/// <summary>Saves a series and its bars the way a caller does.</summary>
		protected static CSeries NewSeries(string name, int decimalPlaces, DateTime[] dates, params double[][] bars)
		{
			CSeries series = new CSeries();
			series.SeriesName = name;
			series.SeriesDecimalPlaces = decimalPlaces;
			series.Save(null);
			CDataList list = new CDataList();
			for (int i = 0; i < bars.Length; i++)
			{
				CData data = new CData();
				data.DataSeriesId = series.SeriesId;
				data.DataDate = dates[i];
				data.DataOpen = bars[i][0];
				data.DataHigh = bars[i][1];
				data.DataLow = bars[i][2];
				data.DataClose = bars[i][3];
				list.Add(data);
			}
			list.SaveAll();
			return series;
		}

		protected static readonly DateTime Day1 = new DateTime(2024, 2, 28);

		/// <summary>
		/// A trading path worked through by hand in CSimulationTests: Neutral, Long (ADX 50), buy
		/// at 10 then Short, sell and go short at 10 then Neutral, then Long, cover and buy at 12,
		/// an overnight stop at 7.7734375, a short bought at 6 and stopped in the day at 12.48828125.
		/// </summary>
		protected static readonly double[][] Path = new double[][] {
			Bar(10, 14, 6, 10),
			Bar(10, 14.5, 10, 14),
			Bar(10, 11, 9, 9.5),
			Bar(10, 11.25, 9.5, 9.8),
			Bar(9.8, 12.25, 9.5, 12),
			Bar(12, 12.25, 9.25, 12),
			Bar(7, 9, 5, 6),
			Bar(6, 13, 5.5, 12),
		};

		protected static double[][] PathTo(int count)
		{
			double[][] bars = new double[count][];
			Array.Copy(Path, bars, count);
			return bars;
		}
	}
}
