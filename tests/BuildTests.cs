/*
 * Checks what the scripts rely on: JsonManager.Read must return an event's args already typed as
 * the arrays the scripts cast them to, the shipped data tables must load, and StringToInteger must
 * give 0 for text that is not a whole number.
 */
using System.Linq;
using System.Collections.Generic;
using Xunit;

public class BuildTests : HostTest
{
    [Fact]
    public void JsonManagerTypesWhatTheScriptsCast()
    {
        var list = JsonManager.Read("{\"name\":\"list\",\"args\":[[{\"room_id\":\"1\",\"players\":2}]]}")["args"] as Dictionary<string, object>[][];
        Assert.Equal("1", list[0][0]["room_id"]);
        // JSON numbers come back boxed as long, so the expected value is 2L; a boxed int 2 would
        // never equal the boxed long.
        Assert.Equal(2L, list[0][0]["players"]);
        var enter = JsonManager.Read("{\"args\":[{\"rs\":1,\"players\":[{\"user_nick\":\"a\"}]}]}")["args"] as Dictionary<string, object>[];
        Assert.Equal("a", (enter[0]["players"] as Dictionary<string, object>[])[0]["user_nick"]);
        Assert.Equal("a : hi", (JsonManager.Read("{\"args\":[\"a : hi\"]}")["args"] as string[])[0]);
        Assert.Equal("hi", (JsonManager.Read("{\"args\":[[\"a\",\"hi\"]]}")["args"] as string[][])[0][1]);
        // Empty arrays, outer or inner, still give empty typed arrays and not null; a wrong type
        // would make `as` give null, and Assert.Empty would then throw.
        Assert.Empty(JsonManager.Read("{\"args\":[]}")["args"] as Dictionary<string, object>[]);
        Assert.Empty((JsonManager.Read("{\"args\":[[]]}")["args"] as Dictionary<string, object>[][])[0]);
    }

    [Fact]
    public void GameDataManagerLoadsTheShippedTables()
    {
        var data = GameDataManager.Instance;
        Assert.Equal(new[] { "D", "M", "P" }, data.GetMissionList().ConvertAll(m => m.TYPE).Distinct());
        Assert.Equal(new[] { "A", "F", "E", "W" }, data.GetMonsterList().ConvertAll(m => m.MTYPE).Distinct());
        Assert.Equal(7, data.GetEventList().Count);
        Assert.Equal(5000, data.GetDiceList()[1].PRICE);
        Assert.Equal("Stone Golem", data.GetMonsterDataByNo(3).NAME);
        // A number with no row in the table gives null rather than an exception.
        Assert.Null(data.GetMonsterDataByNo(99));
    }

    [Fact]
    public void StringToIntegerIsZeroForTextThatIsNoNumber()
    {
        Assert.Equal(0, GameManager.Instance.StringToInteger("abc"));
        // A decimal is refused too, so only whole numbers parse.
        Assert.Equal(0, GameManager.Instance.StringToInteger("1.5"));
        Assert.Equal(42, GameManager.Instance.StringToInteger("42"));
    }
}
