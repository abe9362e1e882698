/*
 * Exercises JSONParser on input that spans lines and mixes nested objects, arrays, escapes,
 * numbers and literals, and on broken input. Parse2 takes an optional callback, which the first
 * test uses to record which nested objects are reported and in what order.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Utils.JSON;
using Xunit;

namespace Quaretix.InShop.Tests.Utils
{
    public class JsonParserTests
    {
        [Fact]
        public void Parse2_ReadsNestedObjectsArraysAndLiterals()
        {
            var paths = new List<string>();
            // The callback fires for each object finished inside an array, with the array's path
            // and the item's index. It also fires for an object held by a property, with index -1.
            // The order recorded below shows children reported before their parent, and the root
            // not reported at all.
            JSONObject json = JSONParser.Parse2("{\n \"table\": {\"items\": [{\"original\": \"a\\\"b\", \"target\": -1.5e2}, {\"x\": true}]},\n \"n\": 12, \"s\": null }",
                (path, obj, index) => paths.Add(path + "#" + index));

            Assert.Equal(new List<string> { "table", "n", "s" }, json.Keys);
            JSONObject[] items = ((JSONObject)json["table"]).GetJSONObjectsArray("items");
            Assert.Equal("a\"b", items[0]["original"]);
            // -1.5e2 comes back as the double -150.0, while a plain 12 stays an int.
            Assert.Equal(-150.0, items[0]["target"]);
            Assert.Equal(true, items[1]["x"]);
            Assert.Equal(12, json["n"]);
            Assert.True(json.Contains("s") && json["s"] == null);
            Assert.Equal(new List<string> { "/table/items#0", "/table/items#1", "/table#-1" }, paths);
        }

        [Fact]
        public void ArraysOverSeveralLines_KeepTheirItems()
        {
            JSONObject json = JSONParser.Parse2("{\n \"empty\": [\n ],\n \"n\": [\n 1,\n 2\n ]\n}");
            // An array whose brackets sit on different lines still yields an empty object[].
            Assert.Empty((object[])json["empty"]);
            Assert.Equal(new object[] { 1, 2 }, (object[])json["n"]);

            object[] nested = (object[])JSONParser.Parse("{\"m\": [\n [1, 2]\n]}")["m"];
            Assert.Equal(new object[] { 1, 2 }, Assert.IsType<object[]>(Assert.Single(nested)));
        }

        [Fact]
        public void Parse2_MissingValueOrBrace_Throws()
        {
            var e = Assert.Throws<FormatException>(() => JSONParser.Parse2("{\"a\": 1,\n \"b\": }"));
            // A missing value gives a FormatException whose message names the input line where
            // parsing stopped, here the second. An unclosed object gives a JSONParseException
            // instead.
            Assert.Contains("Řádek: 2", e.Message);
            Assert.Throws<JSONParseException>(() => JSONParser.Parse2("{\"a\": 1"));
        }
    }
}
