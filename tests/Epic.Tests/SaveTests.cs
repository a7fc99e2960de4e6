using System.IO;
using System.Linq;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class SaveTests
    {
        static string File(string dataPath, string name) => Path.Combine(dataPath, name);

        [Fact]
        public void J05_DayDayEndAndAutosaveFilesAreWrittenAndReadBack()
        {
            var dataPath = Make.FreshPlayer();
            PlayerData.NewGame();
            var game = PlayerData.instance;
            game.OnPlantCollected(7);
            game.SetNamedTrigger(NamedTrigger.BurbidgeKilled);
            game.currentExploreTokens = 4;

            PlayerData.SaveUserData();
            PlayerData.SaveUserDataDayEnd();
            PlayerData.Autosave();

            Assert.True(System.IO.File.Exists(File(dataPath, "Day1_" + game.gameID + ".gd")));
            Assert.True(System.IO.File.Exists(File(dataPath, "Day1_End_" + game.gameID + ".gd")));
            Assert.True(System.IO.File.Exists(File(dataPath, "Autosave_" + game.gameID + ".gd")));

            var saves = PlayerData.GetAllUserSaves();
            Assert.Equal(3, saves.Count);
            Assert.All(saves, s =>
            {
                Assert.Equal(game.gameID, s.gameID);
                Assert.True(s.PlantIsOwned(7));
                Assert.True(s.TriggerIsSet(NamedTrigger.BurbidgeKilled));
                Assert.Equal(4, s.currentExploreTokens);
            });

            PlayerData.NewGame();
            Assert.False(PlayerData.instance.PlantIsOwned(7));
            PlayerData.LoadLatestAutosave();
            Assert.Equal(game.gameID, PlayerData.instance.gameID);
            Assert.True(PlayerData.instance.PlantIsOwned(7));

            // A game-overed autosave falls back to its day file, or with none to a new game's data.
            PlayerData.instance.gameOvered = true;
            PlayerData.Autosave();
            PlayerData.LoadLatestAutosave();
            Assert.False(PlayerData.instance.gameOvered);
            Assert.True(PlayerData.instance.PlantIsOwned(7));
            System.IO.File.Delete(File(dataPath, "Day1_" + game.gameID + ".gd"));
            PlayerData.LoadLatestAutosave();
            Assert.Equal(GlobalReferences.version, PlayerData.instance.version);
            Assert.False(PlayerData.instance.PlantIsOwned(7));
        }

        [Fact]
        public void LatestAutosave_IsTheNewest_FallsBackToItsDayFileWhenGameOvered_AndSkipsCorruptFiles()
        {
            var dataPath = Make.FreshPlayer();
            PlayerData.NewGame();
            long older = PlayerData.instance.gameID;
            PlayerData.Autosave();

            System.Threading.Thread.Sleep(5);
            PlayerData.NewGame();
            long newer = PlayerData.instance.gameID;
            PlayerData.instance.OnPlantCollected(1);
            PlayerData.SaveUserData();
            PlayerData.instance.OnPlantCollected(2);
            PlayerData.Autosave();
            System.IO.File.WriteAllText(File(dataPath, "Autosave_123.gd"), "not a save");

            PlayerData.NewGame();
            PlayerData.LoadLatestAutosave();
            Assert.Equal(newer, PlayerData.instance.gameID);
            Assert.True(PlayerData.instance.PlantIsOwned(2));
            Assert.Equal(2, PlayerData.GetAllUserSaves().Count(s => s.gameID == newer));

            PlayerData.instance.gameOvered = true;
            PlayerData.Autosave();
            PlayerData.NewGame();
            PlayerData.LoadLatestAutosave();
            Assert.Equal(newer, PlayerData.instance.gameID);
            Assert.True(PlayerData.instance.PlantIsOwned(1));
            Assert.False(PlayerData.instance.PlantIsOwned(2));
            Assert.False(PlayerData.instance.gameOvered);
            Assert.DoesNotContain(PlayerData.GetAllUserSaves(), s => s.gameOvered);
            Assert.Contains(PlayerData.GetAllUserSaves(), s => s.gameID == older);
        }
    }
}
