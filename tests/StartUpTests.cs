/*
 * Checks a first start-up: with start-up held back, a user pack "Mine" holding a kick and a nested
 * folder with a second kick is placed in the data folder. Start-up then runs, and the test checks
 * the created folders, the pack list, the loaded kicks, the copied genre files, the running beat
 * machine, the data-folder buttons and the loading screen's place.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class StartUpTests
    {
        [Fact]
        public void FirstStartMakesTheFoldersLoadsThePacksAndPlays()
        {
            // Start-up is held back so the pack files below exist before it loads the data folder.
            App.Start(startUp: false);
            Directory.CreateDirectory(Path.Combine(App.Data, "Sample Packs", "Mine"));
            File.Copy(Path.Combine("Resources", "DefaultPack", "Kick 1_k.wav"), Path.Combine(App.Data, "Sample Packs", "Mine", "my kick_k.wav"));
            Directory.CreateDirectory(Path.Combine(App.Data, "Sample Packs", "Mine", "Deep"));
            File.Copy(Path.Combine("Resources", "DefaultPack", "Kick 1_k.wav"), Path.Combine(App.Data, "Sample Packs", "Mine", "Deep", "deep kick_k.wav"));
            // The loading screen covers the other panels until start-up is done, then goes behind them.
            Assert.NotEqual("0", App.Print("Files.loadingScreen.transform.GetSiblingIndex"));
            // The 4 s wait lets start-up finish; every assert below reads its result.
            App.Run("wait 4");

            foreach (string dir in new[] { "Sample Packs/User Pack", "Recordings", "Projects/AutoSaved", "GenData" })
                Assert.True(Directory.Exists(Path.Combine(App.Data, dir)), dir);
            // The nested "Deep" folder is not listed as a pack of its own, yet its kick is loaded
            // below.
            Assert.Equal("Default Pack, Mine, User Pack", App.Print("Files.packs"));
            Assert.Contains("my kick", App.Print("Files.kicks"));
            Assert.Contains("deep kick", App.Print("Files.kicks"));
            Assert.Contains("Kick 1", App.Print("Files.kicks"));
            // Every file in Resources/Genres has a counterpart in GenData, so the counts must
            // match.
            Assert.Equal(Directory.GetFiles(Path.Combine("Resources", "Genres")).Length, Directory.GetFiles(Path.Combine(App.Data, "GenData")).Length);
            Assert.Equal("True", App.Print("BeatMachine.running"));
            Assert.Equal("Open Data Folder", App.Print("SpecialFolderManager.PcButtons.0"));
            Assert.Equal("Share Data Folder (inactive)", App.Print("SpecialFolderManager.MobileButtons.0"));
            Assert.Equal("0", App.Print("Files.loadingScreen.transform.GetSiblingIndex"));
        }
    }
}
