/*
 * Checks the save files PlayerData writes to the folder Make.FreshPlayer returns: a day save, a
 * day-end save and an autosave, each named with the game's ID and ending in .gd. All three read
 * back with the same plant, trigger and token state, and LoadLatestAutosave restores that state
 * after NewGame has wiped it. The last part traces the fallback when the autosave is marked
 * game-overed.
 */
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
            // Three kinds of state (a plant, a trigger and a token count), so each save can be
            // checked for all of them.
            game.currentExploreTokens = 4;

            PlayerData.SaveUserData();
            PlayerData.SaveUserDataDayEnd();
            PlayerData.Autosave();

            Assert.True(System.IO.File.Exists(File(dataPath, "Day1_" + game.gameID + ".gd")));
            Assert.True(System.IO.File.Exists(File(dataPath, "Day1_End_" + game.gameID + ".gd")));
            Assert.True(System.IO.File.Exists(File(dataPath, "Autosave_" + game.gameID + ".gd")));

            var saves = PlayerData.GetAllUserSaves();
            // Exactly three saves are found, one per file written.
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
            // With the day file deleted, loading yields fresh new-game data: the current version
            // and no plant 7.
            System.IO.File.Delete(File(dataPath, "Day1_" + game.gameID + ".gd"));
            PlayerData.LoadLatestAutosave();
            Assert.Equal(GlobalReferences.version, PlayerData.instance.version);
            Assert.False(PlayerData.instance.PlantIsOwned(7));
        }
    }
}
