using System;
using Telerik.TestStudio.Shared.Storage;
using Telerik.TestStudio.Shared.Storage.Cloud;
using Xunit;

namespace Tests.Shared
{
    public class QueryBuilderTests
    {
        private class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public bool Done { get; set; }
            public Guid Key { get; set; }
            public DateTime When { get; set; }
        }

        private readonly CloudStorageQueryBuilder _builder = new CloudStorageQueryBuilder();

        [Fact]
        public void ComparisonsBecomeKeyValueQueries()
        {
            Assert.Equal("{ \".Name\" : \"a\\\"b\" }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Name == "a\"b"));
            Assert.Equal("{ \".Count\" : { $gte : 3 } }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Count >= 3));
            Assert.Equal("{ \".Done\" : { $ne : true } }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Done != true));
            Assert.Equal("{ $and : [ { \".Name\" : \"a\" }, { $and : [ { \".Count\" : { $lt : 2 } }, { \".Count\" : { $gt : 0 } } ] } ] }",
                _builder.BuildQueryFromExpression<Item, bool>(x => x.Name == "a" && (x.Count < 2 && x.Count > 0)));
        }

        [Fact]
        public void CapturedValuesAreFormatted()
        {
            var key = Guid.NewGuid();
            var when = new DateTime(2024, 5, 6, 7, 8, 9, 10, DateTimeKind.Utc);
            var path = @"a\b";

            Assert.Equal("{ \".Key\" : \"" + key + "\" }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Key == key));
            Assert.Equal("{ \".When\" : { $lte : \"2024-05-06T07:08:09.010Z\" } }", _builder.BuildQueryFromExpression<Item, bool>(x => x.When <= when));
            Assert.Equal("{ \".Name\" : \"a\\\\\\\\b\" }", _builder.BuildQueryFromExpression<Item, bool>(x => x.Name == path));
        }
    }
}
