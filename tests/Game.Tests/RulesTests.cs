/*
 * Checks three helpers that need no scene: SaveRecords' per-level records, FontIncreaser's size
 * curve, and MyList's size event.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    [Fact]
    public void SaveRecordsKeepsTheBestScoreStarsConquestAndInstruction()
    {
        Host.Reset();
        SaveRecords.SetScore(500, 3);
        // A lower score, 200 after 500, does not replace the best one, and a level never set reads
        // 0.
        SaveRecords.SetScore(200, 3);
        Assert.Equal(500, SaveRecords.GetScore(3));
        SaveRecords.SetScore(900, 3);
        Assert.Equal(900, SaveRecords.GetScore(3));
        Assert.Equal(0, SaveRecords.GetScore(4));

        SaveRecords.SetStars(2, 3);
        Assert.Equal(2, SaveRecords.GetStars(3));
        Assert.Equal(0, SaveRecords.GetCastelOwner(3));
        // The castle owner reads 0 until it is conquered and 1 after.
        SaveRecords.CastelConcured(3);
        Assert.Equal(1, SaveRecords.GetCastelOwner(3));

        Assert.False(SaveRecords.SeenInstruct(1));
        SaveRecords.OffInstruct(1);
        Assert.True(SaveRecords.SeenInstruct(1));
        Assert.False(SaveRecords.SeenInstruct(2));
    }

    [Fact]
    public void FontGrowsWhileTheScoreChangeIsFreshAndShrinksBack()
    {
        FontIncreaser font = new FontIncreaser(100);
        // With base 100, a call with 5 keeps 100 and a call with 0.1 gives 114. Ten calls with 0.5
        // reach 135; calls with 2.5 drop it to 127 and then, after ten calls, back to 100.
        Assert.Equal(100, font.GetFontSize(5f, 0.1f));
        Assert.Equal(114, font.GetFontSize(0.1f, 0.1f));
        int size = 0;
        for (int i = 0; i < 10; i++) size = font.GetFontSize(0.5f, 0.1f);
        Assert.Equal(135, size);
        Assert.Equal(127, font.GetFontSize(2.5f, 0.1f));
        for (int i = 0; i < 10; i++) size = font.GetFontSize(2.5f, 0.1f);
        Assert.Equal(100, size);
    }

    [Fact]
    public void MyListReportsItsSizeOnAddAndRemoveRange()
    {
        MyList<int> list = new MyList<int>();
        int reported = -1;
        // The handler receives the list itself; removing two of three items reports a Count of 1.
        list.OnSizeChanged += l => reported = l.Count;
        list.Add(1);
        Assert.Equal(1, reported);
        list.Add(2);
        list.Add(3);
        list.RemoveRange(0, 2);
        Assert.Equal(1, reported);
    }
}
