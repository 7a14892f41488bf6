/*
 * Tests how Utils.Load records recent levels per category and mode in Prefs. Each load appends its
 * level, and the list keeps only the newest ten. The second loop seeds levels 0..9 and expects
 * every pick to fall in 10..78, with at least one pick of 69 or more in 200 tries.
 */
using System.Collections.Generic;
using System.Linq;
using Bravivio;
using Xunit;

// Utils.Load: a random level that is not one of the last ten (while those sit below the top range).
public class LevelPickTests : GameTest
{
    [Fact]
    public void LoadAppendsTheLevelKeepsTenAndSkipsRecentOnes()
    {
        var stored = new List<int>();
        for (int i = 0; i < 12; i++)
        {
            Assert.NotNull(Utils.Load("ANIMALS", 0));
            var now = Prefs.GetLastTenLevels("ANIMALS", 0);
            // The expected list is the previous one plus the new level, less the oldest once ten
            // were stored: the 11th load gives loads 2..11.
            Assert.Equal(stored.Append(now.Last()).Skip(stored.Count == 10 ? 1 : 0), now);
            stored = now;
        }

        var recent = Enumerable.Range(0, 10).ToList();
        bool moved = false;
        for (int i = 0; i < 200; i++)
        {
            // The seed is written again before each pick, so every try starts from the same ten
            // recent levels.
            Prefs.SetLastTenLevels("FRUITS", 1, recent);
            Utils.Load("FRUITS", 1);
            var now = Prefs.GetLastTenLevels("FRUITS", 1);
            int level = now.Last();
            Assert.InRange(level, 10, 78);
            Assert.Equal(recent.Skip(1).Append(level), now);
            moved |= level >= 69;
        }
        Assert.True(moved, "a pick that hit a recent level never moved above the range");
    }
}
