/*
 * Plays the CubeTubeHalf scene through text commands and reads the half cube's state and ring from
 * screen dumps. The cube starts alive and a held touch speeds its fall. After release it dies, and
 * its ring stops counting while dead. The restart button sets the ring back to 0, and the exit
 * button returns to the main menu.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace CubeTube.Tests
{
    public class HalfTubeTests
    {
        /// <summary>
        /// Reads the ring from the first half-cube state line in the dump; a dump without one
        /// leaves the group empty, and int.Parse then throws.
        /// </summary>
        static int Ring(string screen) { return int.Parse(Regex.Match(screen, "half cube: .*, ring (\\d+)").Groups[1].Value); }

        [Fact]
        public void CubeRunsSteersDiesRestartsAndExitsToTheMainMenu()
        {
            using var run = new PlayerRun("CubeTubeHalf");
            string start = run.Do("wait 1", "screen");
            Assert.Contains("half cube: ALIVE, FALL_RIGHT,", start);
            Assert.True(Ring(start) >= 5);
            Assert.Contains("half cube: ALIVE, FALL_RIGHT_FAST,", run.Do("touch 360 640", "screen"));
            string end = run.Do("release", "wait 4", "screen");
            Assert.Contains("half cube: DEAD,", end);
            Assert.Equal(Ring(end), Ring(run.Do("wait 1", "screen")));
            Assert.Contains("half cube: ALIVE, JUMP_RIGHT, ring 0,", run.Do("tap RestartButton", "screen"));
            Assert.True(Ring(run.Do("wait 0.5", "screen")) > 0);
            Assert.Contains("[MainMenu]", run.Do("tap ExitButton", "wait 1", "screen"));
        }
    }
}
