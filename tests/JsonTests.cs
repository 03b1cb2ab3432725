/*
 * Checks that SimpleJSON's encoder turns a dictionary of an int, a double, strings, a list with
 * booleans and null, and a nested dictionary into compact JSON, in insertion order, escaping
 * quote, backslash, newline, tab and control characters.
 */
using System.Collections.Generic;
using Xunit;

public class JsonTests
{
    [Fact]
    public void EncodesADictionaryOfIntsStringsListsAndLiterals()
    {
        var dict = new Dictionary<string, object>
        {
            { "appId", -1 },
            { "guid", "a\"b\\c\nd\te\u0001" },
            { "ratio", 1.5 },
            { "list", new List<object> { 1, "x", true, false, null } },
            { "inner", new Dictionary<string, object> { { "k", 2 } } },
        };
        Assert.Equal("{\"appId\":-1,\"guid\":\"a\\\"b\\\\c\\nd\\te\\u0001\",\"ratio\":1.5,\"list\":[1,\"x\",true,false,null],\"inner\":{\"k\":2}}",
            SimpleJSON.JSONEncoder.Encode(dict));
    }
}
