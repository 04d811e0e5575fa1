/*
 * Runs the example built with the developers' tcp scene and checks its output. The script waits,
 * taps at (60, 325), waits, dumps the screen, taps again and quits. The output must show the
 * connection, a client message, and a Stop button at 10,300,100,50, whose rectangle (x 10 to 110,
 * y 300 to 350) holds the tap point.
 */
using System.IO;
using Xunit;

namespace Star.Tests
{
    /// <summary>The developers' test scenes, which the example builds instead of the boot scene.</summary>
    public class ScenesTests
    {
        [Fact]
        public void TheTcpPairConnectsAndTheLogLineArrives()
        {
            // " --scene tcp" is appended to the data directory argument; no news URL is passed.
            string output = Game.RunExample(Path.Combine(Game.DataDir ?? Path.GetTempPath(), "tcp") + " --scene tcp", null,
                "wait 1", "tap 60 325", "wait 2", "screen", "tap 60 325", "wait 0.5", "quit");
            Assert.NotNull(output);
            Assert.Contains("Connect ok", output);
            Assert.Contains("Network:message from client", output);
            Assert.Contains("Button 10,300,100,50 Stop", output);
        }
    }
}
