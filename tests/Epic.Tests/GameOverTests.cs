/*
 * Drives the game-over scene through the UnityHost test host, from the dread meter filling up to
 * the return to the shop. GameOverScene builds the objects by hand and wires them into a GameOver
 * component: the continue button, the tip text, a key puzzle and one disc puzzle. The first test
 * registers that builder as the "GameOver" scene and earns dread tokens in a shop until the scene
 * switches. It then turns the discs upright and checks the save before clicking back to "Main".
 * The second test builds the scene directly with two failures recorded, which brings up the key
 * puzzle, and plays it through. Both start from Make.FreshPlayer and PlayerData.NewGame, so no
 * earlier test's saves or statics carry over.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class GameOverTests
    {
        /// <summary>The GameOver scene: the key puzzle (two locks, twenty key ends), one disc puzzle of
        /// three discs, the tip, the continue button and the fade.</summary>
        static GameOver GameOverScene()
        {
            // Make.Canvas also creates the EventSystem and a GraphicRaycaster, which is what lets
            // Host.Click and Host.PointerDown reach the buttons and keys below.
            var canvas = Make.Canvas().transform;
            // One PlayerInput is shared by GameOver and KeyPuzzle, so the "Click" action the key
            // test performs is seen by the puzzle too.
            var input = Make.PlayerInput();
            var gameOver = Make.Ui("GameOver", canvas).AddComponent<GameOver>();
            gameOver.playerInput = input;
            gameOver.fadeAnim = Make.Ui("Fade", canvas, typeof(Image)).AddComponent<SimpleEntryAnimFade>();
            var next = Shop.Button("Continue", gameOver.transform, new Vector2(0, -400));
            // The second test never clicks this button, but the first clicks it at the end and
            // expects the "Main" scene to load.
            next.onClick.AddListener(gameOver.OnClickContinue);
            gameOver.btnContinue = next.gameObject;
            gameOver.endText = Make.Ui("EndText", gameOver.transform);
            gameOver.tipTextObj = Make.Ui("Tip", gameOver.transform);
            gameOver.tipText = Shop.Text("Text", gameOver.tipTextObj.transform);

            var keys = Shop.Ui("KeyPuzzle", gameOver.transform, Vector2.zero, new Vector2(800, 800)).AddComponent<KeyPuzzle>();
            keys.playerInput = input;
            keys.image_Lock = Shop.Ui("Lock", keys.transform, Vector2.zero, new Vector2(100, 100), typeof(Image)).GetComponent<Image>();
            // Two lock sprites match the key sprites. The key test finds the shown lock's index in
            // locks and picks the key whose keyEndIndex equals it.
            keys.keys = new[] { new Sprite(), new Sprite() };
            keys.keyEnds = Enumerable.Range(0, 20).Select(_ => new Sprite()).ToList();
            keys.locks = new[] { new Sprite(), new Sprite() };
            // The key is built without a parent and turned into a prefab, so KeyPuzzle can clone
            // one for each place on the ring. Its end image sits 50 units above the key's centre.
            var key = Shop.Ui("PuzzleKey", null, Vector2.zero, new Vector2(40, 120), typeof(Image));
            var puzzleKey = key.AddComponent<PuzzleKey>();
            puzzleKey.image_KeyMain = key.GetComponent<Image>();
            puzzleKey.image_KeyEnd = Shop.Ui("End", key.transform, new Vector2(0, 50), new Vector2(40, 20), typeof(Image)).GetComponent<Image>();
            keys.prefab_PuzzleKey = Host.Prefab(key);
            keys.skeletonGraphic_Cogs = Shop.Ui("Cogs", keys.transform, Vector2.zero, new Vector2(600, 600), typeof(Spine.Unity.SkeletonGraphic)).GetComponent<Spine.Unity.SkeletonGraphic>();
            keys.chain1_unlock = "chain1";
            keys.chain2_unlock = "chain2";
            keys.chain3_unlock = "chain3";
            keys.cogAnim = "cogs";
            gameOver.keyPuzzle = keys;

            var discs = Make.Ui("DiscPuzzle", gameOver.transform).AddComponent<DiscPuzzle>();
            // Three disc buttons in a row; for i = 0, 1, 2 the x position -300 + 300 * i gives
            // -300, 0 and 300.
            discs.discs = Enumerable.Range(0, 3).Select(i => Shop.Button("Disc" + i, discs.transform, new Vector2(-300 + 300 * i, 0))).ToArray();
            gameOver.discPuzzles = new[] { discs };
            return gameOver;
        }

        [Fact]
        public void J38_AFullDreadMeterIsAGameOver_SolvingTheDiscPuzzleLetsThePlayerBackToTheShop()
        {
            var dataPath = Make.FreshPlayer();
            PlayerData.NewGame();
            GameOver gameOver = null;
            // The factory stores the component in gameOver, so the test can reach the scene's
            // objects after the host loads it.
            Host.RegisterScene("GameOver", () => gameOver = GameOverScene());
            // An empty object is enough here, since the test only waits for ActiveScene to read
            // "Main".
            Host.RegisterScene("Main", () => new GameObject("Shop"));
            // The TokenTracker watches the shop's dread and explore timers. The loading screen and
            // SteamManager are present because the test expects a scene change and a Steam
            // achievement.
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithStory();
                var tracker = new GameObject("TokenTracker").AddComponent<TokenTracker>();
                tracker.dread = s.dreadTimer;
                tracker.explore = s.exploreTimer;
                new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
                new GameObject("SteamManager").AddComponent<SteamManager>();
                return s;
            });
            Host.Run(0.5f);
            // Ten dread tokens are earned at once. The game then has up to ten seconds to switch
            // scenes, after which gameOvered must be set and timesFailed must be 1.
            shop.dreadTimer.EarnTokens(10, Vector3.zero);
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameOver", 10f));
            Assert.True(PlayerData.instance.gameOvered);
            Assert.Equal(1, PlayerData.instance.timesFailed);
            Host.Run(0.5f);
            // With one failure recorded, the disc puzzle is shown and the key puzzle is hidden;
            // the second test sets two failures and sees the reverse. The continue button stays
            // hidden until a puzzle is solved.
            Assert.False(gameOver.keyPuzzle.gameObject.activeSelf);
            var discs = gameOver.discPuzzles[0];
            Assert.True(discs.gameObject.activeSelf);
            Assert.False(gameOver.btnContinue.activeSelf);

            // Each disc is turned upright in turn; turning one also turns the next.
            foreach (var disc in discs.discs)
            {
                // A disc is clicked until its z angle, rounded, is a multiple of 360, with at most
                // eight clicks. Each click is followed by 0.4 s so the turn can finish. A disc
                // already upright, for example after a neighbour's turn moved it, gets no click.
                for (int clicks = 0; Mathf.RoundToInt(disc.transform.localEulerAngles.z) % 360 != 0 && clicks < 8; clicks++)
                {
                    Host.Click(disc.gameObject);
                    Host.Run(0.4f);
                }
            }
            // Solving the puzzle shows the button and the first tip, moves the tip index to 1 and
            // reports the "BackFromTheBrink" achievement.
            Assert.True(gameOver.btnContinue.activeSelf);
            Assert.Equal("tip1", gameOver.tipText.text);
            Assert.Equal(1, PlayerData.instance.currentTipIndex);
            Assert.True(Host.SteamAchieved("BackFromTheBrink"));
            // Reloading the latest autosave shows that a recovered state was saved: not game over,
            // no dread and the current scene set to "Main".
            PlayerData.LoadLatestAutosave();
            Assert.False(PlayerData.instance.gameOvered);
            Assert.Equal(0f, PlayerData.instance.currentDreadTokens);
            Assert.Equal("Main", PlayerData.instance.currentScene);

            Host.Click(gameOver.btnContinue);
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "Main", 5f));
        }

        [Fact]
        public void KeyPuzzle_OnAnEvenFailureCount_NeighboursBounceFirst_AndThreeLocksOpenWithTheMatchingKeys()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            // An even failure count selects the key puzzle over the disc puzzle.
            PlayerData.instance.timesFailed = 2;
            var gameOver = Host.Build(() =>
            {
                // The key puzzle plays sounds, so this scene gets a SoundManager with an
                // AudioSource and the shop's effects.
                var sound = new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
                sound.efxSource = sound.GetComponent<AudioSource>();
                sound.sfx = Shop.Sfx();
                return GameOverScene();
            });
            // Five seconds lets the puzzle open and lay out its first ring of keys before anything
            // is counted.
            Host.Run(5f);
            var keyPuzzle = gameOver.keyPuzzle;
            Assert.True(keyPuzzle.gameObject.activeSelf);
            Assert.False(gameOver.discPuzzles[0].gameObject.activeSelf);

            // Sorting by positionIndex puts the ring in order, so ring[1] and ring[3] are the
            // neighbours of ring[0] and ring[2] is opposite it.
            PuzzleKey[] Keys() => keyPuzzle.GetComponentsInChildren<PuzzleKey>().OrderBy(k => k.positionIndex).ToArray();
            var ring = Keys();
            Assert.Equal(4, ring.Length);
            Host.PerformAction("Click");
            Host.PointerDown(ring[0].gameObject);
            Host.Run(0.05f);
            // The keys beside the one taken (1 and 3, round the ring) bounce before the one opposite.
            float Out(PuzzleKey k) => ((Vector2)k.transform.localPosition).magnitude;
            // 0.05 s after the first key is taken, each neighbour must be more than 5 units
            // further out than the opposite key.
            Assert.True(Out(ring[1]) > Out(ring[2]) + 5 && Out(ring[3]) > Out(ring[2]) + 5);
            Host.ReleaseAction("Click");
            Host.Run(2f);

            // The rounds hold 4, 10 and 20 keys; the last uses all twenty key ends.
            foreach (int round in new[] { 4, 10, 20 })
            {
                Assert.Equal(round, Keys().Length);
                int lockIndex = System.Array.IndexOf(keyPuzzle.locks, keyPuzzle.image_Lock.sprite);
                var key = Keys().Single(k => k.keyEndIndex == lockIndex);
                Host.PerformAction("Click");
                Host.PointerDown(key.gameObject);
                Host.Step();
                // The key is dragged onto the lock's screen position and released after 0.2 s.
                Host.MovePointer(Host.ScreenPositionOf(keyPuzzle.image_Lock.gameObject));
                Host.Run(0.2f);
                Host.ReleaseAction("Click");
                // The keys of the round fly off and are gone before the next round is counted.
                Host.Run(15f);
            }
            // After the third lock opens, the continue button is shown and the tip index has moved
            // to 1.
            Assert.True(gameOver.btnContinue.activeSelf);
            Assert.Equal(1, PlayerData.instance.currentTipIndex);
        }
    }
}
