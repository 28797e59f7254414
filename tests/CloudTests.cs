/*
 * Checks how genre training files sync between the Player's data folder and a bucket folder under
 * HostSettings.S3Folder. Tests seed the bucket with the bundled genre file plus extra lines and
 * record local training with Train, the way SaveGenPattern counts it. A sync is then set off by
 * buying the upgrade, opening the generation window or generating. Afterwards the tests compare
 * both files, the per-genre line count in PlayerPrefs and the sync status text, with waits
 * covering the sync's timing.
 */
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CloudTests
    {
        /// <summary>
        /// Known is both on the server and trained locally, Fresh is trained locally only, and
        /// ServerOnly is on the server only; each is one line of genre data.
        /// </summary>
        const string Known = "124#0.5#Hat,2:0.000:0.0:0.8:1.000:1:1.0:25:0:0:0.000";
        const string Fresh = "126#0.25#Kick,0:0.000:0.0:1.0:1.000:1:1.0:25:0:0:0.000_8:0.000:0.0:1.0:1.000:1:1.0:25:0:0:0.000";
        const string ServerOnly = "122#0#Snare,4:0.000:0.0:0.9:1.000:1:1.0:25:0:0:0.000";

        /// <summary>
        /// The bucket is a folder with a literal bucket name under HostSettings.S3Folder, which
        /// App.Start places beside the data folder.
        /// </summary>
        static string Bucket => Path.Combine(HostSettings.S3Folder, "YOUR_S3_BUCKET_NAME");
        static string Gen(string genre) => Path.Combine(App.Data, "GenData", genre + ".txt");

        /// <summary>Lines trained here since the last sync, as SaveGenPattern writes and counts them.</summary>
        static void Train(string genre, params string[] lines)
        {
            File.AppendAllLines(Gen(genre), lines);
            // The counter grows by the number of lines added, and every completed sync here is
            // expected to reset it to 0.
            PlayerPrefs.SetInt(genre + "-lineCount", PlayerPrefs.GetInt(genre + "-lineCount") + lines.Length);
        }

        static string[] OnServer(string genre, params string[] extra)
        {
            // The server copy starts as the bundled Resources genre file, followed by any extra
            // lines.
            string[] lines = File.ReadAllLines(Path.Combine("Resources", "Genres", genre + ".txt")).Concat(extra).ToArray();
            Directory.CreateDirectory(Bucket);
            File.WriteAllLines(Path.Combine(Bucket, genre + ".txt"), lines);
            return lines;
        }

        [Fact]
        public void BuyingTheUpgradeSyncsTrainedLinesBothWays()
        {
            App.Start();
            string[] server = OnServer("House-Techno", Known, ServerOnly);
            // Known is counted as trained but is already on the server. So after the sync, the
            // bucket and the local file both end with a single Fresh and no second Known.
            Train("House-Techno", Known, Fresh);
            BillingService.PayForTest();
            App.Run("set Store.productSli 11\ncall Store.PurchaseItem\nwait 0.6");
            // The status text shows "Syncing data..." 0.6 s after the purchase and is hidden 10.2
            // s later.
            Assert.Equal("Syncing data...", App.Print("Files.syncText.Text"));
            Assert.Equal("Sync Text", App.Print("Files.syncText"));

            App.Run("wait 10.2");
            Assert.Equal("Sync Text (inactive)", App.Print("Files.syncText"));
            Assert.Equal(server.Append(Fresh), File.ReadAllLines(Path.Combine(Bucket, "House-Techno.txt")));
            Assert.Equal(server.Append(Fresh), File.ReadAllLines(Gen("House-Techno")));
            Assert.Equal(0, PlayerPrefs.GetInt("House-Techno-lineCount"));
        }

        [Fact]
        public void WithoutTheUpgradeTrainedLinesGoUpThroughTheTempFile()
        {
            App.Start();
            string[] server = OnServer("House-Techno", ServerOnly);
            // Without the upgrade only the upload happens: the bucket gains Fresh, but the local
            // file keeps its own lines rather than taking the server's.
            string[] local = File.ReadAllLines(Gen("House-Techno")).Append(Fresh).ToArray();
            Train("House-Techno", Fresh);
            // Opened, the generation window starts the sync, once a session.
            const string Open = "call GenerateBodge.1.Button.onClick.Invoke";
            App.Run(Open + "\nwait 0.6");
            Assert.Equal("Sync Text (inactive)", App.Print("Files.syncText"));
            App.Run("wait 10.2");
            Assert.Equal(server.Append(Fresh), File.ReadAllLines(Path.Combine(Bucket, "House-Techno.txt")));
            Assert.Equal(local, File.ReadAllLines(Gen("House-Techno")));
            // The temporary file used for the upload is expected to be gone once the sync ends.
            Assert.False(File.Exists(Path.Combine(App.Data, "GenData", "temp.txt")));
            Assert.Equal(0, PlayerPrefs.GetInt("House-Techno-lineCount"));
            Train("House-Techno", Known);
            // Known, trained after the first sync, is still missing from the bucket after two more
            // openings and 10.8 s.
            App.Run(Open + "\n" + Open + "\nwait 10.8");
            Assert.Equal(server.Append(Fresh), File.ReadAllLines(Path.Combine(Bucket, "House-Techno.txt")));
        }

        [Fact]
        public void OfflineTheOwnerIsToldAndGenerateOnAShortFileAsksForASync()
        {
            App.Start();
            HostSettings.Online = false;
            // Before the upgrade is bought, an offline sync request shows no status text.
            App.Run("call Files.UpdateGenerationFiles true\nwait 0.6");
            Assert.Equal("Sync Text (inactive)", App.Print("Files.syncText"));

            BillingService.PayForTest();
            App.Run("call Message.GenUpgradeGetUpgrade\nwait 0.6");
            // Once paid, the offline sync reports "No wifi / data...", and the text is gone 4 s
            // later.
            Assert.Equal("No wifi / data...", App.Print("Files.syncText.Text"));
            App.Run("wait 4");
            // Trap's file is cut to three lines, so Generate finds it short and asks for a sync,
            // which fails offline with the same message.
            File.WriteAllLines(Gen("Trap"), File.ReadAllLines(Gen("Trap")).Take(3));
            App.Run("set BeatMachine.genreDrop Trap\ncall BeatMachine.GenerateButton\nwait 0.6");
            Assert.Equal("No wifi / data...", App.Print("Files.syncText.Text"));
            Assert.Equal("Sync Text", App.Print("Files.syncText"));
            App.Run("wait 4");
            Assert.Equal("Sync Text (inactive)", App.Print("Files.syncText"));
        }

        [Fact]
        public void AMissingBucketOrObjectOverwritesNothingAndListsArriveLater()
        {
            App.Start();
            Train("House-Techno", Fresh);
            string[] local = File.ReadAllLines(Gen("House-Techno"));
            BillingService.PayForTest();
            App.Run("call Message.GenUpgradeGetUpgrade\nwait 10.8");
            // With no bucket, the sync leaves the local file as it was and creates no bucket.
            Assert.Equal(local, File.ReadAllLines(Gen("House-Techno")));
            Assert.False(Directory.Exists(Bucket));

            string[] server = OnServer("IDM");
            var aws = Scene.Get<AWS_Manager>();
            // Download2List returns its list at once and fills it later. The list is empty right
            // away, holds the server lines after a 0.1 s wait, and stays empty for an object that
            // does not exist.
            var lines = aws.Download2List("IDM");
            var none = aws.Download2List("House-Techno");
            Assert.Empty(lines);
            App.Run("wait 0.1");
            Assert.Equal(server, lines);
            Assert.Empty(none);
        }
    }
}
