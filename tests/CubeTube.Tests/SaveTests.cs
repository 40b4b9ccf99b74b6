/*
 * Checks that the best score is stored in prefs, kept across a restart on the same data folder,
 * and only ever raised.
 */
using CubeTube;
using Xunit;

namespace CubeTube.Tests
{
    public class SaveTests
    {
        [Fact]
        public void BestScoreIsKeptForTheNextStartAndOnlyRaised()
        {
            var run = new PlayerRun();
            Assert.True(GameSave.SetBestScore(12));
            // A lower score is refused, so 12 is what the next start reads.
            Assert.False(GameSave.SetBestScore(5));
            run = run.Restart();
            using (run)
            {
                Assert.Equal(12, GameSave.GetBestScore());
                Assert.Contains("BestScore = 12", run.Do("prefs"));
            }
        }
    }
}
