/*
 * Reads a CSV file of daily bars into a new series and then reports on every series in the
 * database. The series is saved first because the insert produces the SeriesId that each bar must
 * carry. The bars are all saved together once the whole file has been parsed. CSeries.Cache then
 * feeds both the per-series figures and the portfolio figures, and the new series' own Datas list
 * feeds the trade list, the last-bar dump and the bars CSV.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SchemaTrading.Example
{
	/// <summary>
	/// mono Example.exe BARS.csv NAME [DECIMAL_PLACES]: stores the daily bars of the CSV file
	/// (header Date,Open,High,Low,Close) as a new series, prints the figures of every series in the
	/// database, and writes NAME-bars.csv and series.csv into the current folder.
	/// </summary>
	public class CExample
	{
		public static void Main(string[] args)
		{
			// args[0] is the CSV path and args[1] the series name; with fewer than two arguments
			// these reads throw IndexOutOfRangeException before anything is saved.
			CSeries series = new CSeries();
			series.SeriesName = args[1];
			// Without a third argument SeriesDecimalPlaces keeps the value CSeries starts with;
			// int.Parse throws on text that is not a whole number.
			if (args.Length > 2) series.SeriesDecimalPlaces = int.Parse(args[2]);
			series.Save(null);

			CDataList bars = new CDataList();
			string[] lines = File.ReadAllLines(args[0]);
			// Starting at 1 skips the header row. Cells are taken by position, so the file must
			// keep the order Date, Open, High, Low, Close, and a blank line makes DateTime.Parse
			// throw.
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split(',');
				CData bar = new CData();
				bar.DataSeriesId = series.SeriesId;
				// InvariantCulture makes parsing independent of the machine's locale: "1.25" stays
				// one and a quarter even where the comma is the decimal separator.
				bar.DataDate = DateTime.Parse(cells[0], CultureInfo.InvariantCulture);
				bar.DataOpen = double.Parse(cells[1], CultureInfo.InvariantCulture);
				bar.DataHigh = double.Parse(cells[2], CultureInfo.InvariantCulture);
				bar.DataLow = double.Parse(cells[3], CultureInfo.InvariantCulture);
				bar.DataClose = double.Parse(cells[4], CultureInfo.InvariantCulture);
				bars.Add(bar);
			}
			// Because the series was saved before parsing began, a parse error leaves a stored
			// series with no bars.
			bars.SaveAll();

			#region Figures
			// The cache holds every stored series, not only the one just added.
			CSeriesList all = CSeries.Cache;
			foreach (CSeries each in all)
			{
				Console.WriteLine("Series " + each.SeriesName);
				Print("Length", each.Length);
				Print("From", each.From.ToString("yyyy-MM-dd"));
				Print("To", each.To.ToString("yyyy-MM-dd"));
				Print("Total", each.Total.ToString("N2"));
				Print("Profit", each.Profit.ToString("N2"));
				// P2 multiplies by 100 before printing, so a Returns of 0.04 shows as 4.00 %.
				Print("Returns", each.Returns.ToString("P2"));
				Print("AnnualisedReturns", each.AnnualisedReturns.ToString("P2"));
				Print("AverageExposure", each.AverageExposure.ToString("P4"));
				Print("MaxExposure", each.MaxExposure.ToString("P4"));
				// For a series with no bars these counts come out as int.MinValue, as the
				// empty-list test shows, and they are printed unformatted.
				Print("Wins", each.Wins);
				Print("Losses", each.Losses);
				Print("Flat", each.Flat);
				Print("Low", each.Low.ToString("N2"));
				Print("High", each.High.ToString("N2"));
			}
			Console.WriteLine("All series");
			Print("TotalProfit", all.TotalProfit.ToString("N2"));
			Print("TotalReturns", all.TotalReturns.ToString("P2"));
			Print("AnnualisedReturns", all.AnnualisedReturns.ToString("P2"));
			Print("AverageTotalExposure", all.AverageTotalExposure.ToString("P4"));
			Print("MaxTotalExposure", all.MaxTotalExposure.ToString("P4"));
			Print("Wins", all.Wins);
			Print("Losses", all.Losses);
			Print("Flat", all.Flat);
			#endregion

			#region Trades and the last bar of the new series
			// Enum.GetValues returns the values in numeric order, so the dump below and the bars
			// CSV cover every column and decision.
			List<EData> columns = new List<EData>((EData[])Enum.GetValues(typeof(EData)));
			List<EDecision> decisions = new List<EDecision>((EDecision[])Enum.GetValues(typeof(EDecision)));
			CDataList days = series.Datas;
			Console.WriteLine("Trades of " + series.SeriesName);
			// Only days that carry notes are listed; these are the trades.
			foreach (CData day in days)
				if (day.Notes.Count > 0)
					Console.Write(day.DataDate.ToString("yyyy-MM-dd") + "\t" + day.GetString(EData.Notes) + Environment.NewLine);
			Console.WriteLine("Last bar of " + series.SeriesName + ", " + days.Last.DataDate.ToString("yyyy-MM-dd"));
			foreach (EData column in columns)
				Print(column.ToString(), days.Last.GetString(column));
			foreach (EDecision decision in decisions)
				Print(decision.ToString(), days.Last.GetString(decision));
			#endregion

			// Both files are written by relative name, so they land in the current working folder.
			days.ExportToCsv(series.SeriesName + "-bars.csv", columns, decisions);
			all.ExportToCsv("series.csv");
		}

		private static void Print(string name, object value)
		{
			// {0,-22} left-aligns the name in 22 characters so the values line up; a longer name
			// pushes its value to the right.
			Console.WriteLine("  {0,-22}{1}", name, value);
		}
	}
}
