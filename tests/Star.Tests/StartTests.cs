/*
 * Checks the title screen after Game.Home, and the quit question that Escape opens, both when it
 * is cancelled and when it quits the program.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Star.Tests
{
    /// <summary>The start: the title screen, and its quit question.</summary>
    public class StartTests
    {
        public StartTests()
        {
            Game.Home();
        }

        [Fact]
        public void LaunchShowsTheTitleScreenAndMarksTheSaveSetUp()
        {
            Assert.True(Game.Shows("Login"));
            string[] drawn = GUI.LastFrame.Select(d => d.Text).ToArray();
            Assert.Contains("New Game", drawn);
            Assert.Contains("Continue", drawn);
            Assert.Contains("Ver: 2.0.516", drawn);
            // Launching also writes setupState setup into savedata213.xml under Game.DataDir.
            Assert.Contains("<setupState>setup</setupState>", File.ReadAllText(Path.Combine(Game.DataDir, "savedata213.xml")));
        }

        [Fact]
        public void EscapeThenCancelStaysOnTheTitleScreen()
        {
            Game.Key(KeyCode.Escape);
            Assert.True(Game.Shows("ConfirmWindow"));
            Assert.Equal("Quit the game?", Game.Find("ConfirmWindow/Widgets/Text").Text);

            Game.Tap("ConfirmWindow/Widgets/Cancel");
            Assert.False(Game.Shows("ConfirmWindow"));
            Assert.True(Game.Shows("Login"));
            Assert.False(PlayerLoop.IsQuitting);
        }

        /// <summary>Runs the example as a player starts it, since quitting ends the program.</summary>
        [Fact]
        public void EscapeThenConfirmQuitsTheProgram()
        {
            Game.Key(KeyCode.Escape);
            // The Confirm button's centre is read while the window is open, then Cancel closes the
            // window so this test process keeps running. A separate run of the example replays
            // Escape and a tap at those coordinates, and its output must show Communication::Stop.
            Vector2 confirm = Game.Centre("ConfirmWindow/Widgets/Confirm");
            Game.Tap("ConfirmWindow/Widgets/Cancel");
            string output = Game.RunExample(Path.Combine(Game.DataDir, "quit"), null, "key Escape", "tap " + confirm.x + " " + confirm.y);
            Assert.NotNull(output);
            Assert.Contains("Communication::Stop", output);
        }
    }
}
