/*
 * Checks the title screen's news picture in two setups. The first test runs the News server
 * program on a background thread and runs the example build twice against it with one data
 * directory. The first run downloads the picture, stores newspic.png and records picture version 1
 * in the save. The second run draws the same rectangle from that local file instead of the server
 * URL. With no news host, the second test waits for the bundled Push/latest texture and checks
 * that hiding Login removes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Star.Tests
{
    /// <summary>The news picture on the title screen.</summary>
    public class NewsTests
    {
        /// <summary>
        /// Runs the example with a data directory, the news server URL and a script: wait 3
        /// seconds, dump what is drawn on screen, quit. Returns the output that the asserts search.
        /// </summary>
        private static string Run(string dataDir)
        {
            return Game.RunExample(dataDir, "http://127.0.0.1:18080", "wait 3", "screen", "quit");
        }

        [Fact]
        public void ANewerPictureIsDownloadedCachedAndThenShownFromTheCache()
        {
            // A background thread, so the server does not keep the test process alive; its port
            // matches the URL in Run.
            new Thread(() => News.Program.Main(new[] { "18080" })) { IsBackground = true }.Start();
            // A new unique directory, so the first run finds no cached picture or version.
            string dir = Path.Combine(Game.DataDir ?? Path.GetTempPath(), "news-" + Guid.NewGuid().ToString("N"));

            string first = Run(dir);
            Assert.Contains("Texture 479.5,631,1,1 http://www.newsfeed.example/push/latest.png", first);
            Assert.True(File.Exists(Path.Combine(dir, "newspic.png")));
            Assert.Contains("<newsPictureVer>1</newsPictureVer>", File.ReadAllText(Path.Combine(dir, "savedata213.xml")));

            // Same directory: version 1 is already cached, so the second run must not fetch from
            // the server URL.
            string second = Run(dir);
            Assert.DoesNotContain("http://www.newsfeed.example/push/latest.png", second);
            Assert.Contains("Texture 479.5,631,1,1 file://" + dir + "/newspic.png", second);
        }

        [Fact]
        public void WithNoNewsHostTheBundledPictureShowsUntilLoginHides()
        {
            Game.Home();
            // WaitFor keeps polling until the bundled texture appears in the last GUI frame.
            Assert.True(Game.WaitFor(() => GUI.LastFrame.Any(d => d.Kind == "Texture" && d.Text == "Push/latest")));
            PhoneUIFunctions.Login.Hide();
            Game.Frames(2);
            Assert.DoesNotContain(GUI.LastFrame, d => d.Text == "Push/latest");
        }
    }
}
