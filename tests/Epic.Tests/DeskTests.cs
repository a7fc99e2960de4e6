using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class DeskTests
    {
        static Vector2 Screen(Shop shop, Vector3 world) => shop.camera.WorldToScreenPoint(world);

        /// <summary>Presses on the item, holds the click and moves it there, then lets go.</summary>
        static void Drag(Shop shop, DeskItem item, Vector3 toWorld)
        {
            Host.PointerDown(item.gameObject);
            Host.PerformAction("Click");
            Host.Step();
            Host.MovePointer(Screen(shop, toWorld));
            Host.Step(3);
            Host.ReleaseAction("Click");
            Host.Run(1.2f);
        }

        static Shop DeskShop(ItemData[] items, params StartOfDayItem[] startOfDay)
        {
            var shop = Host.Build(() => new Shop().WithDesk(items, startOfDay));
            Host.Run(1.5f);
            return shop;
        }

        [Fact]
        public void J27_DeskRestoresSavedItemsAndDeliversTheDaysNewOnes()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var saved = Shop.Item<ItemData>(1, DeskItemType.Misc);
            var delivered = Shop.Item<LetterData>(2, DeskItemType.Letter);
            var notYet = Shop.Item<ItemData>(3, DeskItemType.Misc);
            PlayerData.instance.OnItemCollected(1);
            PlayerData.instance.UpdateItemInfo(1, new Vector2(100, 50), 0);
            PlayerData.instance.SetNamedTrigger(NamedTrigger.BurbidgeKilled);

            var shop = DeskShop(new ItemData[] { saved, delivered, notYet },
                new StartOfDayItem { itemData = delivered },
                new StartOfDayItem { itemData = notYet, unrequiredTriggers = new[] { new Trigger { triggerType = TriggerType.NamedTrigger, namedTrigger = NamedTrigger.BurbidgeKilled } } });

            var onDesk = shop.ItemsIn(shop.desk.hidingCanvas).ToList();
            Assert.Equal(new[] { 1, 2 }, onDesk.Select(i => i.GetItemID()).OrderBy(i => i));
            Assert.Equal(new Vector3(100, 50), onDesk.First(i => i.GetItemID() == 1).transform.localPosition);
            Assert.Equal(0f, onDesk.First(i => i.GetItemID() == 2).transform.localPosition.y, 2);
            Assert.True(PlayerData.instance.ItemIsOwned(2));
            Assert.False(PlayerData.instance.ItemIsOwned(3));
            Assert.Equal(0, PlayerData.instance.GetSavedItem(2).parentID);
        }

        [Fact]
        public void J28_ItemsDraggedIntoTheOpenDrawerGoInItsTrayAndTheAreaIsSaved()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var first = Shop.Item<ClueData>(1, DeskItemType.Clue);
            var second = Shop.Item<ClueData>(2, DeskItemType.Clue);
            var shop = DeskShop(new ItemData[] { first, second }, new StartOfDayItem { itemData = first }, new StartOfDayItem { itemData = second });
            var items = shop.ItemsIn(shop.desk.hidingCanvas).OrderBy(i => i.GetItemID()).ToArray();

            Drag(shop, items[0], shop.drawerStorage.transform.position);
            Assert.NotSame(shop.drawerStorage.transform, items[0].transform.parent);
            Assert.NotEqual(1, PlayerData.instance.GetSavedItem(1).parentID);

            shop.desk.drawer.SetOpen(true);
            Host.Run(1.6f);
            Drag(shop, items[0], shop.drawerStorage.transform.position);
            Drag(shop, items[1], shop.drawerStorage.transform.position + new Vector3(1, 0));
            Assert.Same(shop.drawerStorage.transform, items[0].transform.parent);
            Assert.Equal(0.2f, items[1].transform.localScale.x, 3);
            Assert.Equal(1, PlayerData.instance.GetSavedItem(1).parentID);
            Assert.Equal(1, PlayerData.instance.GetSavedItem(2).parentID);
            var notes = shop.drawerStorage.tray_Notes.transform.position;
            Assert.True(items[0].transform.position.x < items[1].transform.position.x);
            Assert.Equal(notes.x, (items[0].transform.position.x + items[1].transform.position.x) / 2, 2);

            var trayPos = items[1].transform.localPosition;
            PlayerData.Autosave();
            Host.Reset();
            PlayerData.NewGame();
            PlayerData.LoadLatestAutosave();
            shop = DeskShop(new ItemData[] { first, second });
            var reloaded = shop.ItemsIn(shop.drawerStorage.transform).First(i => i.GetItemID() == 2);
            Assert.Equal(trayPos, reloaded.transform.localPosition);
        }

        [Fact]
        public void J30_InspectedItemReturnsToItsPlace_AndAnItemWhoseLeadIsDoneIsTicked()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var clue = Shop.Item<ClueData>(1, DeskItemType.Clue, "C7");
            var shop = DeskShop(new ItemData[] { clue }, new StartOfDayItem { itemData = clue });
            var item = shop.ItemsIn(shop.desk.hidingCanvas).Single();
            var before = item.transform.position;

            Host.PointerDown(item.gameObject, PointerEventData.InputButton.Right);
            Host.Run(0.4f);
            Assert.Same(shop.desk.itemInspect.inspectContainer, item.transform.parent);
            Assert.Equal(2f, item.transform.localScale.x, 3);
            Assert.True(shop.desk.itemInspect.backdrop.gameObject.activeSelf);

            Host.Click(shop.desk.itemInspect.backdrop.gameObject);
            Assert.Same(shop.desk.hidingCanvas, item.transform.parent);
            Assert.Equal(1f, item.transform.localScale.x, 3);
            Assert.False(shop.desk.itemInspect.backdrop.gameObject.activeSelf);

            Assert.False(item.tickImage.gameObject.activeSelf);
            PlayerData.instance.TickOffArea("C7");
            shop.desk.OnVisitedGridRef("C7", true);
            Assert.True(item.tickImage.gameObject.activeSelf);
        }
    }
}
