/*
 * Runs save, change, delete, clone, XML and list operations on series and bars against the test
 * database. Each result is checked both through the live caches and, after a cache is set to null,
 * through a fresh read from storage.
 */
using System;
using System.Collections.Generic;
using Framework;
using SchemaTrading;
using Xunit;

namespace SchemaTrading.Tests
{
	public class CSeriesTests : CDbTest
	{
		[Fact]
		public void SeriesAndBarsAreSavedChangedAndDeleted()
		{
			// loaded caches are kept up to date by each change
			Assert.Empty(CSeries.Cache);
			Assert.Empty(CData.Cache);
			// The new series has no usable id until Save(null) inserts it and writes back the
			// generated key.
			CSeries series = new CSeries();
			series.SeriesName = "EURUSD";
			series.SeriesDecimalPlaces = 4;
			series.Save(null);
			// Assert.Same shows that saving adds this very object to the loaded cache, not a copy
			// of it.
			Assert.Same(series, Assert.Single(CSeries.Cache));

			CDataList bars = new CDataList();
			foreach (DateTime date in Days(Day1, 3))
			{
				CData bar = new CData();
				// Each bar takes the id that the series insert produced.
				bar.DataSeriesId = series.SeriesId;
				bar.DataDate = date;
				bar.DataOpen = 1.1;
				bar.DataHigh = 1.3;
				bar.DataLow = 1.0;
				bar.DataClose = 1.2;
				bars.Add(bar);
			}
			bars.SaveAll();
			// Setting both caches to null discards them, so the next access reloads from the
			// database and the checks that follow test what was stored.
			CSeries.Cache = null;
			CData.Cache = null;
			CDataList stored = CSeries.Cache.GetById(series.SeriesId).Datas;
			// The reloaded bars come back with the same ids in the order they were saved.
			Assert.Equal(bars.Ids, stored.Ids);
			Assert.Equal(Day1.AddDays(1), stored[1].DataDate);
			Assert.Equal(1.3, stored[1].DataHigh);

			series.SeriesName = "EURUSD2";
			series.Save(null);
			stored[2].DataClose = 1.25;
			stored[2].Save(null);
			// This passes before any reload because a save outside a transaction updates the
			// cached object in place.
			Assert.Equal(1.25, series.Datas[2].DataClose);
			CSeries.Cache = null;
			CData.Cache = null;
			Assert.Equal("EURUSD2", Assert.Single(CSeries.Cache).SeriesName);
			// After the reload the value still reads 1.25, so the change reached the database.
			Assert.Equal(1.25, series.Datas[2].DataClose);

			// Top(1) selects the first bar; DeleteAll removes it from both the database and the
			// cache.
			series.Datas.Top(1).DeleteAll();
			Assert.Equal(2, series.Datas.Count);
			// the series takes its bars with it
			series.Delete(null);
			Assert.Empty(CSeries.Cache);
			Assert.Empty(CData.Cache);
		}

		[Fact]
		public void ClonesStoreCopiesUnderNewIdsOrNothing()
		{
			CSeries series = NewSeries("A", 2, Days(Day1, 2), PathTo(2));
			// Cloning into the default source inserts a copy under a new id, so the cache now
			// holds two series.
			CSeries copy = Assert.Single(CSeries.Cache.Clone(CDataSrc.Default));
			Assert.NotEqual(series.SeriesId, copy.SeriesId);
			Assert.Equal(2, CSeries.Cache.Count);
			Assert.Equal("A", CSeries.Cache.GetById(copy.SeriesId).SeriesName);

			CDataList bars = series.Datas;
			CDataList copies = bars.Clone(CDataSrc.Default);
			Assert.Equal(bars.ConvertAll(bar => bar.DataClose), copies.ConvertAll(bar => bar.DataClose));
			// No id is shared between the originals and their copies.
			Assert.Empty(new List<int>(bars.Ids).FindAll(copies.Ids.Contains));
			// The cache holds the two original bars plus their two copies.
			Assert.Equal(4, CData.Cache.Count);

			// the last bar belongs to no series, so its copy fails
			CData orphan = new CData();
			// -1 matches no series, so storing this bar's copy fails.
			orphan.DataSeriesId = -1;
			orphan.DataDate = Day1;
			CDataList failing = new CDataList(bars);
			failing.Add(orphan);
			Assert.ThrowsAny<Exception>(() => failing.Clone(CDataSrc.Default));
			CData.Cache = null;
			// The count is still 4 after the reload, so nothing from the failed clone remains.
			Assert.Equal(4, CData.Cache.Count);
			// a remote source has no transaction around the clone: the copies made before the failure stay
			Assert.ThrowsAny<Exception>(() => failing.Clone(new CDataSrcRemote(ConnectionString)));
			CData.Cache = null;
			// The count rises from 4 by the two copies made before the orphan failed.
			Assert.Equal(6, CData.Cache.Count);
		}

		[Fact]
		public void EntityAsXmlHoldsItsColumns()
		{
			CSeries series = NewSeries("A", 3, Days(Day1, 1), Bar(1, 2, 0.5, 1.5));
			// There is one element per column in column order, with no XML declaration and no
			// whitespace between elements.
			Assert.Equal("<CSeries><SeriesId>" + series.SeriesId + "</SeriesId><SeriesName>A</SeriesName><SeriesDecimalPlaces>3</SeriesDecimalPlaces></CSeries>", series.ToXml());
			CData bar = series.Datas[0];
			// DataDate is written in ISO 8601 form, and doubles are written in their shortest
			// form: 1 rather than 1.0.
			Assert.Equal("<CData><DataId>" + bar.DataId + "</DataId><DataSeriesId>" + series.SeriesId + "</DataSeriesId><DataDate>2024-02-28T00:00:00</DataDate>"
				+ "<DataOpen>1</DataOpen><DataHigh>2</DataHigh><DataLow>0.5</DataLow><DataClose>1.5</DataClose></CData>", bar.ToXml());
		}

		[Fact]
		public void ListsSearchSortPageAndLookUp()
		{
			CSeries alpha = NewSeries("Alpha", 2, Days(Day1, 2), PathTo(2));
			CSeries beta = NewSeries("Beta", 4, Days(Day1, 1), PathTo(1));
			// Gamma has no dates, so it gets no bars.
			CSeries gamma = NewSeries("Gamma", 3, new DateTime[0]);
			CSeriesList list = CSeries.Cache;
			Converter<CSeries, string> name = each => each.SeriesName;

			Assert.Equal(new string[] { "Alpha", "Beta", "Gamma" }, list.ConvertAll(name));
			// The search trims its text and ignores case, so " mM " matches only "Gamma".
			Assert.Equal(new string[] { "Gamma" }, list.Search(" mM ").ConvertAll(name));
			// A blank search returns the same list object, not a copy.
			Assert.Same(list, list.Search(" "));
			Assert.Equal(new string[] { "Alpha", "Beta" }, list.Top(2).ConvertAll(name));
			// Asking Top for at least as many items as the list holds returns the list itself;
			// Bottom(5) on three items still yields three.
			Assert.Same(list, list.Top(3));
			Assert.Equal(new string[] { "Beta", "Gamma" }, list.Bottom(2).ConvertAll(name));
			Assert.Equal(3, list.Bottom(5).Count);
			Assert.Equal(new string[] { "Gamma" }, list.Page(2, 1).ConvertAll(name));
			// The decimal places are Alpha 2, Gamma 3 and Beta 4.
			Assert.Equal(new string[] { "Alpha", "Gamma", "Beta" }, list.SortBy("SeriesDecimalPlaces").ConvertAll(name));
			Assert.Equal(new string[] { "Beta", "Gamma", "Alpha" }, list.SortBy("SeriesDecimalPlaces", true).ConvertAll(name));
			// SortBy returns a new list and leaves the cached list's order unchanged.
			Assert.Equal("Alpha", list[0].SeriesName);

			Assert.Same(list[1], list.GetById(beta.SeriesId));
			// The result follows the order of the ids asked for, and -1, which matches no series,
			// is skipped.
			Assert.Equal(new string[] { "Gamma", "Alpha" }, list.GetByIds(new List<int> { gamma.SeriesId, -1, alpha.SeriesId }).ConvertAll(name));
			Assert.Equal(new List<int> { alpha.SeriesId, beta.SeriesId, gamma.SeriesId }, list.Ids);
			Assert.False(list.HaveSameValue("SeriesDecimalPlaces"));
			list.SetSameValue("SeriesDecimalPlaces", 5);
			Assert.True(list.HaveSameValue("SeriesDecimalPlaces"));
			// SetSameValue assigns the named column on every item.
			Assert.Equal(5, list[0].SeriesDecimalPlaces);

			CDataList alphaDays = CData.Cache.GetBySeriesId(alpha.SeriesId);
			Assert.Equal(2, alphaDays.Count);
			Assert.Empty(CData.Cache.GetBySeriesId(gamma.SeriesId));
			// The second day's close is 14 on the path.
			Assert.Equal(14, alphaDays.GetByDate(Day1.AddDays(1)).DataClose);
			// A date with no bar gives null.
			Assert.Null(alphaDays.GetByDate(Day1.AddDays(2)));
			// A bar is found by its id text even when the search text is padded with spaces.
			Assert.Same(alphaDays[1], Assert.Single(alphaDays.Search(" " + alphaDays[1].DataId + " ")));

			// the transactional select keeps the order asked for
			Assert.Equal(new string[] { "Gamma", "Beta", "Alpha" }, new CSeries().SelectWhere(new CCriteriaList(), null, "SeriesName DESC", null).ConvertAll(name));
		}
	}
}
