using UnityEngine;
using Xunit;

namespace CubeTube.Tests
{
    public class PoolTests
    {
        [Fact]
        public void TheTubeReusesItsReleasedTilesRunAfterRun()
        {
            using var run = new PlayerRun();
            run.Do("wait 8", "tap AdImageButton", "wait 1", "tap StartGameButton", "wait 13", "tap ContinueButton", "wait 2");
            int first = Resources.FindObjectsOfTypeAll(typeof(GameTerrainElement)).Length;
            run.Do("tap StartGameButton", "wait 13", "tap ContinueButton", "wait 2");
            int second = Resources.FindObjectsOfTypeAll(typeof(GameTerrainElement)).Length;
            Assert.Equal(first, second);
        }
    }
}
