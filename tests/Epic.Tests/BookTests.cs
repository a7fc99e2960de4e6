/*
 * Drives the plant book in a built shop: opening it, turning spreads in both directions, closing
 * past either end, jumping from a contents entry, and a newly collected page flying in. Tap pairs
 * a pointer press with the "Click" action, so a part reacting to either one sees the press, then
 * waits out the turn. Left and Right read the texture names of the two page sprites, which the
 * assertions compare against plant names.
 */
using System.Linq;
using UnityEngine;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class BookTests
    {
        /// <summary>
        /// Presses the part, then performs "Click" for one frame so its release lands on a later
        /// frame. It then runs 0.8 seconds so a page turn has played out before the caller asserts.
        /// </summary>
        static void Tap(GameObject part)
        {
            Host.PointerDown(part);
            Host.PerformAction("Click");
            Host.Step();
            Host.ReleaseAction("Click");
            Host.Run(0.8f);
        }

        static string Left(PlantBook book) => book.bookPageLeft.sprite.texture.name;
        static string Right(PlantBook book) => book.bookPageRight.sprite.texture.name;

        [Fact]
        public void J23_TheBookOpensTurnsThroughContentsAndPagesClosesAtEitherEndAndJumpsFromItsContents()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            // Only the first three pages are collected; Yew stays unowned for the collection at
            // the end.
            PlantData[] plants = { Shop.Plant<PlantData>(1, "Moss"), Shop.Plant<PlantData>(2, "Ivy"), Shop.Plant<PlantData>(3, "Fern"), Shop.Plant<PlantData>(4, "Yew") };
            // Every name field holds the same string, so any of them the book reads matches the
            // assertions.
            foreach (var p in plants) p.latinName = p.phrase_plantName = p.plantName;
            for (int i = 0; i < 3; i++) PlayerData.instance.OnBookPageCollected(plants[i].plantID, ScriptableObject.CreateInstance<AllPlantData>().With(plants));
            var shop = Host.Build(() => new Shop().WithShelves(plants).WithRewards().WithDesk(new ItemData[0]).WithBook());
            Host.Run(1.5f);
            var book = shop.book;
            Assert.True(book.closedBook.activeSelf);

            Tap(book.closedBook);
            Assert.True(book.openBook.activeSelf);
            Assert.Equal("book_intro_heading", Left(book));
            Assert.Equal(new[] { "Fern", "Ivy" }, book.contentsRight.GetComponentsInChildren<ContentsButton>().Select(b => b.text_PlantName.text));

            // The snapshot held before the turn is checked below to be freed.
            var openedOn = book.cachedContents2;
            Tap(book.turnRightButton);
            Assert.True(book.contentsLeft.gameObject.activeSelf);
            Assert.True(book.pageAnim.animator.GetBool("Forward"));
            // The new contents spread's snapshots replace the old ones, which are freed after the turn.
            Assert.True(openedOn == null && book.cachedContents2 != null);
            // Collected pages run alphabetically: Fern and Ivy share a spread, and Moss sits alone
            // opposite an empty page.
            Tap(book.turnRightButton);
            Assert.Equal(("Fern", "Ivy"), (Left(book), Right(book)));
            Tap(book.turnRightButton);
            Assert.Equal(("Moss", ""), (Left(book), Right(book)));
            Tap(book.turnRightButton);
            Assert.True(book.closedBook.activeSelf);
            Assert.Contains(Host.SoundsPlayed, s => s.clip == "bookClose");

            // Reopening returns to the spread the book closed on.
            Tap(book.closedBook);
            Assert.Equal(("Moss", ""), (Left(book), Right(book)));
            // Three left turns go Moss, then Fern/Ivy, then contents, then intro.
            for (int i = 0; i < 3; i++) Tap(book.turnLeftButton);
            Assert.Equal("book_intro_heading", Left(book));
            Tap(book.turnLeftButton);
            Assert.True(book.closedBook.activeSelf);

            Tap(book.closedBook);
            // Host.Click bypasses Tap, so the turn time is run by hand.
            Host.Click(book.contentsRight.GetComponentsInChildren<ContentsButton>()[1].gameObject);
            Host.Run(0.8f);
            Assert.Equal(("Fern", "Ivy"), (Left(book), Right(book)));

            shop.rewardCollector.CollectPage(plants[3]);
            var flying = Object.FindObjectOfType<NewPage>();
            Assert.Equal("Yew", flying.image_Page.sprite.texture.name);
            Assert.True(PlayerData.instance.BookPageIsOwned(plants[3]));
            Host.Run(1.5f);
            Assert.Equal(1f, flying.transform.localScale.x, 3);
        }
    }

    static class AllPlantDataExtensions
    {
        public static AllPlantData With(this AllPlantData all, PlantData[] plants) { all.plants = plants; return all; }
    }
}
