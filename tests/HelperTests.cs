/*
 * Checks the random helpers (shuffles, subsets, element picks, enum values, chances and ranges),
 * the log's priority filter and colours, and the stats that are saved and shown on the menu. The
 * random checks look at properties of the results, such as the result being a permutation of the
 * input or which values turn up over many draws, rather than at exact sequences. The log test
 * captures console output through Printed, and the stats test reads the prefs file that Play sets
 * up for the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static Play;

/// <summary>In the scene's collection: RandomE draws from the engine's one random source.</summary>
[Collection("scene")]
public class HelperTests
{
    enum Suit { Clubs, Diamonds, Hearts, Spades }

    [Fact]
    public void RandomEShuffles()
    {
        var list = Enumerable.Range(0, 20).ToList();
        list.Shuffle();
        Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(x => x));
        // A shuffle that happens to leave all twenty in place would fail here; that is one order
        // in 20!.
        Assert.NotEqual(Enumerable.Range(0, 20), list);

        var part = Enumerable.Range(0, 20).ToList();
        // Shuffle(5) mixes only the first five: they stay the set 0 to 4 and the other fifteen
        // keep their order.
        part.Shuffle(5);
        Assert.Equal(Enumerable.Range(0, 5), part.Take(5).OrderBy(x => x));
        Assert.Equal(Enumerable.Range(5, 15), part.Skip(5));

        var array = Enumerable.Range(0, 20).ToArray();
        // The array overload shuffles in place and returns the same array.
        Assert.Same(array, RandomE.Shuffle(array));
        Assert.Equal(Enumerable.Range(0, 20), array.OrderBy(x => x));
    }

    [Fact]
    public void RandomEGivesShuffledSubsets()
    {
        var list = Enumerable.Range(0, 10).ToList();
        // Count(list.Contains) over the distinct picks counts different items that come from the
        // source, so 4 means four different source items; the source itself must stay unchanged.
        var subset = list.GetShuffledSubset(4);
        Assert.Equal(4, subset.Distinct().Count(list.Contains));
        Assert.Equal(Enumerable.Range(0, 10), list);
        // Out-of-range counts don't throw: a negative count gives an empty subset, and 15 from 10
        // items gives every item once.
        Assert.Empty(list.GetShuffledSubset(-1));
        Assert.Equal(Enumerable.Range(0, 10), list.GetShuffledSubset(15).OrderBy(x => x));

        var array = Enumerable.Range(0, 10).ToArray();
        var sub = RandomE.GetShuffledSubset(array, 3);
        Assert.Equal(3, sub.Distinct().Count(array.Contains));
        Assert.Equal(Enumerable.Range(0, 10), array);
        Assert.Empty(RandomE.GetShuffledSubset(array, -2));
        Assert.Equal(Enumerable.Range(0, 10), RandomE.GetShuffledSubset(array, 11).OrderBy(x => x));
    }

    [Fact]
    public void RandomEPicksElements()
    {
        var list = new List<int> { 1, 2, 3 };
        // With 200 draws from three items, each is expected at least once; the chance of missing
        // one is under 3·(2/3)^200, below 1e-34.
        var picks = Enumerable.Range(0, 200).Select(_ => RandomE.RandomElement(list)).ToList();
        Assert.Equal(new[] { 1, 2, 3 }, picks.Distinct().OrderBy(x => x));
        Assert.Contains(RandomE.RandomElement(new[] { 4, 5 }), new[] { 4, 5 });
        // Every cell of the two-dimensional array is 7, so whichever cell is picked must give 7.
        Assert.Equal(7, new[,] { { 7, 7 }, { 7, 7 } }.RandomElement());
        // With the second argument 2, only 1 or 2 may come back, never 3, the third item; with 9,
        // past the end of three items, the pick still comes from the list.
        Assert.All(Enumerable.Range(0, 50), _ => Assert.True(RandomE.RandomElement(list, 2) < 3));
        Assert.Contains(RandomE.RandomElement(list, 9), list);

        // The ref overload takes the index picked last time and writes back the new one, and each
        // pick must avoid the previous item: from index 1 (value 2), the pick is 1 or 3 and last
        // moves off 1.
        int last = 1;
        for (int i = 0; i < 50; i++)
        {
            int before = last;
            Assert.NotEqual(list[before], list.RandomElement(ref last));
            Assert.NotEqual(before, last);
        }
        int single = 5;
        // With one item there is no other to choose, so that item comes back and the index becomes
        // 0; an empty list gives 0 rather than throwing.
        Assert.Equal(9, new List<int> { 9 }.RandomElement(ref single));
        Assert.Equal(0, single);
        Assert.Equal(0, new List<int>().RandomElement(ref single));
        int arrayLast = 0;
        // arrayLast starts at 0, so value 4 at index 0 is excluded; the single-item array then
        // returns 8 whatever arrayLast holds.
        Assert.NotEqual(4, RandomE.RandomElement(new[] { 4, 5, 6 }, ref arrayLast));
        Assert.Equal(8, RandomE.RandomElement(new[] { 8 }, ref arrayLast));
    }

    [Fact]
    public void RandomEDrawsEnumsChancesAndRanges()
    {
        Assert.Contains(RandomE.GetRandomEnumValue<Suit>(), Enum.GetValues<Suit>());
        Assert.All(Enumerable.Range(0, 30), _ => Assert.Equal(Suit.Spades, RandomE.GetRandomEnumValue<Suit>(2)));
        // A type argument that is not an enum, such as int, throws ArgumentException, with or
        // without the argument.
        Assert.Throws<ArgumentException>(() => RandomE.GetRandomEnumValue<int>());
        Assert.Throws<ArgumentException>(() => RandomE.GetRandomEnumValue<int>(0));

        var splits = Enumerable.Range(0, 100).Select(_ => RandomE.SplitChance()).ToList();
        Assert.Contains(true, splits);
        Assert.Contains(false, splits);
        // Both ends are exact over thirty draws each: 0 of 10 never succeeds and 10 of 10 always
        // does.
        Assert.All(Enumerable.Range(0, 30), _ => Assert.False(RandomE.Chance(0, 10)));
        Assert.All(Enumerable.Range(0, 30), _ => Assert.True(RandomE.Chance(10, 10)));
        // Range(1, 3) includes its upper end: 200 draws must give exactly 1, 2 and 3, unlike
        // Unity's integer Random.Range, which leaves it out.
        Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 200).Select(_ => RandomE.Range(1, 3)).Distinct().OrderBy(x => x));
    }

    [Fact]
    public void PostMasterPrintsWhatPassesItsFilterInItsColour()
    {
        // With the filter the process starts with, a debug message is dropped while default,
        // important and critical ones print; lowering the filter to debug lets detail through, and
        // raising it to critical drops an important warning.
        var printed = Printed(() =>
        {
            PostMaster.Log("hidden", PostMaster.Priority.debug);
            PostMaster.Log("plain");
            PostMaster.LogWarning("note", PostMaster.Priority.important);
            PostMaster.LogError("alarm", PostMaster.Priority.critical);
            PostMaster.SetPriorityFilter(PostMaster.Priority.debug);
            PostMaster.Log("detail", PostMaster.Priority.debug);
            PostMaster.SetPriorityFilter(PostMaster.Priority.critical);
            PostMaster.LogWarning("dropped", PostMaster.Priority.important);
            // The filter is static, so it is put back to normal for the tests that run after this
            // one in the same process.
            PostMaster.SetPriorityFilter(PostMaster.Priority.normal);
        });
        // Each priority has its colour (default white, important yellow, critical orange, debug
        // cyan), and warnings and errors get a prefix; carriage returns are trimmed so the check
        // holds with either line ending.
        Assert.Equal(new[] { "<color=white>plain</color>", "Warning: <color=yellow>note</color>", "Error: <color=orange>alarm</color>", "<color=cyan>detail</color>" },
            printed.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')));
    }

    [Fact]
    public void ResetStatsZeroesAndSavesThem_UpdateStatsShowsThem()
    {
        // ToMain ends any round an earlier test left running; such a round would change these
        // stats when it ends.
        ToMain();
        UserData.LifeSmashes = 12;
        UserData.BestGame = 5;
        UserData.PumkinsLost = 3;
        UserData.BestCombo = 4;
        UserData.SaveData();
        UiController.UpdateStats();
        // PumkinsLost (3) is not among the three figures: Lifetime shows LifeSmashes, Best shows
        // BestGame and Combo shows BestCombo.
        Assert.Equal("Lifetime\n12\n\nBest\n5\n\nCombo\n4", Text("Stats"));
        UserData.ResetStats();
        // The prefs file holds a key, a tab and a value on each line, so each reset stat reads
        // back as its key, a tab and 0.
        foreach (var key in new[] { "_LifeSmashes", "_BestGame", "_PumkinsLost", "_BestCombo" })
            Assert.Contains(key + "\t0", File.ReadAllLines(Prefs));
        UiController.UpdateStats();
        Assert.Equal("Lifetime\n0\n\nBest\n0\n\nCombo\n0", Text("Stats"));
        Assert.Equal(0, UserData.PumkinsLost);
    }
}
