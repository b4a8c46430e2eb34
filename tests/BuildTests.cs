/*
 * Checks that TimelineHelper.MergeScores joins the notes of several instrument levels into one
 * list sorted by start time.
 */
using System.Collections.Generic;
using Entity;
using Xunit;

public class BuildTests
{
    static ScoreItem Note(string id, double start) => new ScoreItem { Id = id, StartTime = start };

    [Fact]
    public void MergeScoresKeepsStartTimeOrderWithTiesInInputOrder()
    {
        var a = new InstrumentLevel { Score = new List<ScoreItem> { Note("a0", 0), Note("a2", 2) } };
        var b = new InstrumentLevel { Score = new List<ScoreItem> { Note("b1", 1), Note("b2", 2), Note("b3", 3) } };

        var merged = TimelineHelper.MergeScores(new List<InstrumentLevel> { a, b });

        // At start time 2 the tie keeps a2 ahead of b2, since level a comes first in the input
        // list.
        Assert.Equal(new[] { "a0", "b1", "a2", "b2", "b3" }, merged.ConvertAll(n => n.Id));
    }
}
