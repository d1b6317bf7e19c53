/*
 * Checks the query text that CloudStorageQueryBuilder makes from lambda expressions over a private
 * Item type. Field paths start with a dot, comparisons become key and value pairs or operator
 * objects, && becomes $and, and captured variables are read and formatted by their type.
 */
using System;
using System.Globalization;
using Telerik.TestStudio.Shared.Storage;
using Telerik.TestStudio.Shared.Storage.Cloud;
using Xunit;

namespace Tests.Shared
{
    public class QueryBuilderTests
    {
        /// <summary>
        /// Has one property for each value type the formatter handles: string, int, bool, Guid,
        /// DateTime, double and enum.
        /// </summary>
        private class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public bool Done { get; set; }
            public Guid Key { get; set; }
            public DateTime When { get; set; }
            public double Price { get; set; }
            public DayOfWeek Day { get; set; }
        }

        private readonly CloudStorageQueryBuilder _builder = new CloudStorageQueryBuilder();

        [Fact]
        public void ComparisonsBecomeKeyValueQueries()
        {
            // Strings are quoted with inner quotes escaped, so a"b is written as a\"b inside the
            // quotes.
            Assert.Equal("{ \".Name\" : \"a\\\"b\" }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Name == "a\"b"));
            Assert.Equal("{ \".Count\" : { $gte : 3 } }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Count >= 3));
            Assert.Equal("{ \".Done\" : { $ne : true } }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Done != true));
            // The parenthesised && is not flattened; it becomes a second $and nested inside the
            // first.
            Assert.Equal("{ $and : [ { \".Name\" : \"a\" }, { $and : [ { \".Count\" : { $lt : 2 } }, { \".Count\" : { $gt : 0 } } ] } ] }",
                _builder.BuildQueryFromExpression<Item, bool>(x => x.Name == "a" && (x.Count < 2 && x.Count > 0)));
            Assert.Equal("{ \".Name\" : null }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Name == null));
            // An enum is written as its number, so Monday becomes 1.
            Assert.Equal("{ \".Day\" : 1 }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Day == DayOfWeek.Monday));
            // A bare bool member counts as a comparison with true.
            Assert.Equal("{ $and : [ { \".Done\" : true }, { \".Count\" : { $gt : 1 } } ] }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Done && x.Count > 1));
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // Under de-DE, default formatting of 1.5 uses a comma, so this shows that numbers
                // are written independently of culture. The old culture is restored afterwards so
                // other tests are not affected.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("{ \".Price\" : { $lt : 1.5 } }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Price < 1.5));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CapturedValuesAreFormatted()
        {
            var key = Guid.NewGuid();
            var when = new DateTime(2024, 5, 6, 7, 8, 9, 10, DateTimeKind.Utc);
            var path = @"a\b";

            Assert.Equal("{ \".Key\" : \"" + key + "\" }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Key == key));
            // DateTime values are written in UTC with milliseconds and a Z suffix.
            Assert.Equal("{ \".When\" : { $lte : \"2024-05-06T07:08:09.010Z\" } }", _builder.BuildQueryFromExpression<Item, bool>(x => x.When <= when));
            Assert.Equal("{ \".Name\" : \"a\\\\b\" }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Name == path));

            string none = null;
            var other = new Item { Name = "b", Count = 2 };
            Assert.Equal("{ \".Name\" : null }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Name == none));
            Assert.Equal("{ \".Name\" : \"b\" }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Name == other.Name));
            // Members of captured objects and arithmetic are evaluated before formatting:
            // other.Count + 1 gives 3.
            Assert.Equal("{ \".Count\" : { $gt : 3 } }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Count > other.Count + 1));

            var zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                Environment.SetEnvironmentVariable("TZ", "Asia/Kolkata");
                // TimeZoneInfo caches the local zone, so the cache is cleared after TZ changes,
                // both here and on restore.
                TimeZoneInfo.ClearCachedData();
                var local = new DateTime(2024, 5, 6, 12, 38, 9, 10, DateTimeKind.Local);
                // Asia/Kolkata is UTC+5:30, so 12:38:09.010 local time becomes 07:08:09.010Z.
                Assert.Equal("{ \".When\" : \"2024-05-06T07:08:09.010Z\" }", _builder.BuildQueryFromExpression<Item, bool>(x => x.When == local));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
