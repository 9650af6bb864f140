/*
 * Checks that bars and series export as identical CSV text whether written to a file or sent
 * through an HttpResponse. A SimpleWorkerRequest subclass captures the headers and body that the
 * response would send to the client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Hosting;
using SchemaTrading;
using Xunit;

namespace SchemaTrading.Tests
{
	public class ExportTests : CDbTest
	{
		/// <summary>The host's side of a response: its headers and body.</summary>
		private class CWorkerRequest : SimpleWorkerRequest
		{
			/// <summary>
			/// Only the last value sent for each header name is kept.
			/// </summary>
			public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
			/// <summary>
			/// The response body is written to the given writer; "export" and the empty query are
			/// only the arguments the base constructor requires.
			/// </summary>
			public CWorkerRequest(TextWriter body) : base("export", string.Empty, body) { }
			public override void SendKnownResponseHeader(int index, string value) { Headers[GetKnownResponseHeaderName(index)] = value; }
			public override void SendUnknownResponseHeader(string name, string value) { Headers[name] = value; }
		}

		private static void AssertCsvResponse(string fileName, string body, Action<HttpResponse> export)
		{
			StringWriter written = new StringWriter();
			CWorkerRequest request = new CWorkerRequest(written);
			HttpResponse response = new HttpContext(request).Response;
			// The expected body contains only the CSV, so exporting must discard this text that
			// was already buffered.
			response.Write("written before");
			export(response);
			// the host sends what the request left in the response
			response.Flush();
			Assert.Equal("text/csv", request.Headers["Content-Type"]);
			// Contains is used because the disposition header carries more than the bare file
			// name.
			Assert.Contains(fileName, request.Headers["Content-Disposition"]);
			Assert.Equal(body, written.ToString());
		}

		[Fact]
		public void BarsAndSeriesExportAsCsv()
		{
			CSeries series = NewSeries("PATH", 2, Days(Day1, 2), PathTo(2));
			List<EData> columns = new List<EData> { EData.Close, EData.Total, EData.Notes };
			List<EDecision> decisions = new List<EDecision> { EDecision.Long3 };
			// The decision header is quoted because its description contains commas. Empty notes
			// give an empty cell, dates are written as dd-MMM-yyyy, and the final empty string
			// makes the text end with a newline.
			string bars = string.Join(Environment.NewLine,
				"Date,Close,Total,Notes,\"Long3 (ADX is rising, and has risen by more than 1)\"",
				"28-Feb-2024,10,100000,,False",
				"29-Feb-2024,14,100000,,True",
				string.Empty);
			// The one temp file is reused for both exports and deleted afterwards.
			string file = System.IO.Path.GetTempFileName();
			series.Datas.ExportToCsv(file, columns, decisions);
			Assert.Equal(bars, File.ReadAllText(file));
			AssertCsvResponse("bars.csv", bars, response => series.Datas.ExportToCsv(response, "bars.csv", columns, decisions));

			// closes 10 and 14: mean 12, variance 148 - 144
			string all = string.Join(Environment.NewLine,
				"SeriesName,Length,From,To,Total,Profit,Returns,Ann.Returns,Avg.Exposure,Max.Exposure,Mean Closing,Std.Dev.Closing,Variance Closing",
				"PATH,2,2/28/2024 12:00:00 AM,2/29/2024 12:00:00 AM,\"$100,000.00\",$0.00,0.00 %,0.00 %,0.00 %,0.00 %,12,2,4",
				string.Empty);
			// The expected text assumes a US-English current culture: dollar currency, M/d/yyyy
			// dates, and the comma-bearing total in quotes.
			CSeries.Cache.ExportToCsv(file);
			Assert.Equal(all, File.ReadAllText(file));
			File.Delete(file);
			// The series export names its own file Series.csv, with a capital S.
			AssertCsvResponse("Series.csv", all, response => CSeries.Cache.ExportToCsv(response));
		}
	}
}
