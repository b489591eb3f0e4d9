/*
 * Checks GD's text forms of integer lists and dictionaries, written comma-separated and read back,
 * including empty and null input. It also checks the cleanup GetAsceParas gives event parameters,
 * the shapes of GetInterRate's curves and the bounds of RandomFloat.
 */
using System.Collections.Generic;
using Xunit;

public class GDTests
{
    [Fact]
    public void ListTextRoundTripsAndEmptyTextIsEmptyList()
    {
        List<int> list = new List<int> { 1, -1, 3 };
        // Joined by commas with no spaces and no trailing comma; negatives keep their sign.
        Assert.Equal("1,-1,3", GD.GetListStr(list));
        Assert.Equal(list, GD.GetParas(GD.GetListStr(list)));
        Assert.Equal("", GD.GetListStr(new List<int>()));
        Assert.Empty(GD.GetParas(""));
        // Null reads as an empty list rather than failing.
        Assert.Empty(GD.GetParas(null));
    }

    [Fact]
    public void CompletedEventRecordsReadBackAsPlayerInfoSavesThem()
    {
        // PlayerInfo.SavePlayer writes key + "," + GetListStr(ids) + ";" per node; LoadSave splits
        // on ';' and reads each record with GetParas, the key first.
        string saved = "7," + GD.GetListStr(new List<int> { 1, 2 }) + ";" + "9," + GD.GetListStr(new List<int>()) + ";";
        // The trailing ';' leaves an empty third record after the two real ones.
        string[] records = saved.Split(';');
        Assert.Equal(new List<int> { 7, 1, 2 }, GD.GetParas(records[0]));
        // A node with no IDs is saved as "9," and reads back as its key alone.
        Assert.Equal(new List<int> { 9 }, GD.GetParas(records[1]));
        Assert.Equal("", records[2]);
    }

    [Fact]
    public void DictionaryTextRoundTripsAndEmptyTextIsEmptyDictionary()
    {
        Dictionary<int, int> items = new Dictionary<int, int> { { 1, 5 }, { 2, 3 }, { 4, 1 } };
        // Keys and values alternate: {1:5, 2:3, 4:1} becomes 1,5,2,3,4,1.
        Assert.Equal("1,5,2,3,4,1", GD.GetDicStr(items));
        Assert.Equal(items, GD.GetDicParas(GD.GetDicStr(items)));
        Assert.Equal("", GD.GetDicStr(new Dictionary<int, int>()));
        Assert.Empty(GD.GetDicParas(""));
    }

    [Fact]
    public void EventParametersAreStoredInTheFormGetParasReads()
    {
        Assert.Equal("1,2,3", GD.GetAsceParas("1,2,3"));
        // Spaces and the trailing comma are dropped.
        Assert.Equal("1,2,3", GD.GetAsceParas(" 1, 2,3,"));
        Assert.Equal("", GD.GetAsceParas(""));
        Assert.Equal(new List<int> { 1, 2, 3 }, GD.GetParas(GD.GetAsceParas("1,2,3")));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(3)]
    [InlineData((int)EaseCurve.InOutCubic)]
    public void RateRunsFromZeroToOneClampedAndZeroDurationIsOver(int type)
    {
        // Each listed curve gives 0 at the start and 1 at the end, clamps times outside
        // 0..duration, and treats zero duration as finished. Curve 2 is left out because it ends
        // at 0.
        Assert.Equal(0f, GD.GetInterRate(0f, 2f, type));
        Assert.Equal(1f, GD.GetInterRate(2f, 2f, type));
        Assert.Equal(0f, GD.GetInterRate(-1f, 2f, type));
        Assert.Equal(1f, GD.GetInterRate(5f, 2f, type));
        Assert.Equal(1f, GD.GetInterRate(0f, 0f, type));
        // The Vector2 overload with both parts 0 also counts as finished.
        Assert.Equal(1f, GD.GetInterRate(new UnityEngine.Vector2(0f, 0f), type));
    }

    [Fact]
    public void RateCurvesHaveTheirShapes()
    {
        // At r = 1/4 = 0.25, curve 0 gives 0.25, and curve 1 gives 0.15625, which matches 3r²-2r³
        // = 0.1875-0.03125.
        Assert.Equal(0.25f, GD.GetInterRate(1f, 4f, 0), 5);
        Assert.Equal(0.15625f, GD.GetInterRate(1f, 4f, 1), 5);
        // Curve 2 rises to 1 at half time and falls back to 0 at the end.
        Assert.Equal(0f, GD.GetInterRate(0f, 4f, 2), 5);
        Assert.Equal(1f, GD.GetInterRate(2f, 4f, 2), 5);
        Assert.Equal(0f, GD.GetInterRate(4f, 4f, 2), 5);
        // 0.4375 matches 1-(1-r)² = 1-0.5625, and 0.0625 matches InOutCubic's first half, 4r³ =
        // 4·0.015625.
        Assert.Equal(0.4375f, GD.GetInterRate(1f, 4f, 3), 5);
        Assert.Equal(0.0625f, GD.GetInterRate(1f, 4f, (int)EaseCurve.InOutCubic), 5);
    }

    [Fact]
    public void RandomFloatTakesBoundsInEitherOrder()
    {
        // The bounds are passed high first; all 200 draws must still land in -3.5..3.
        for (int i = 0; i < 200; i++)
        {
            float f = GD.RandomFloat(3, -3.5f);
            Assert.InRange(f, -3.5f, 3f);
        }
    }
}
