/*
 * Tests for plant labelling, plant examination and shoulder-button sliding of the shelves, all
 * built through the Shop scene helper. A label dropped on a plant opens a popup whose name and
 * colour are saved to PlayerData and shown on the plant. Examination opens from a right press or a
 * toggle button and closes on Cancel. The slide handler pans its area while a shoulder is held and
 * eases to a stop after release.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class LabelTests
    {
        /// <summary>
        /// Marks the plants as owned, then builds shelves holding them with an empty desk and the
        /// labels item. It runs for 1.5 seconds so the scene can settle before the tests interact
        /// with it.
        /// </summary>
        static Shop LabelShop(params PlantData[] plants)
        {
            Shop.OwnPlants(plants);
            var shop = Host.Build(() => new Shop().WithShelves(plants).WithDesk(new ItemData[0]).WithLabels());
            Host.Run(1.5f);
            return shop;
        }

        /// <summary>Drags the labels item onto a plant on the shelf.</summary>
        static void DropLabelsOn(Shop shop, Plant plant)
        {
            // The press targets the labels item, and the Click action starts the drag. The pointer
            // is then moved to the pot and several frames pass before the release, so the move is
            // seen before the drop.
            Host.PointerDown(shop.labels.gameObject);
            Host.PerformAction("Click");
            Host.Step();
            Host.MovePointer(Host.ScreenPositionOf(Shop.Pot(plant)));
            Host.Step(3);
            Host.ReleaseAction("Click");
            Host.Run(1f);
        }

        [Fact]
        public void J24_LabellingAPlant_TypedNameAndColourShowOnItAndAreSaved_AnEmptyNameClearsIt()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var shop = LabelShop(fern);
            var plant = shop.PlantOf(fern);
            Host.AddDevice<Keyboard>();

            DropLabelsOn(shop, plant);
            // The drop puts the plant into the labels slot and opens the popup with its input
            // already focused.
            Assert.Same(plant, shop.labels.plantSlot.currentPlant);
            Assert.True(shop.labelPopup.gameObject.activeSelf);
            Assert.True(shop.labelPopup.text_Input.isFocused);
            Host.Type("Mint\n");
            Host.Click(shop.labelPopup.colourButtons[2].gameObject);
            Host.Click(shop.labelPopup.button_Done.gameObject);
            Host.Run(1f);
            var saved = PlayerData.instance.GetSavedPlant(1);
            // The typed name and the index of the chosen colour button are saved on the plant's
            // record.
            Assert.Equal(("Mint", 2), (saved.label, saved.labelColour));
            Assert.True(PlayerData.instance.hasLabelled);
            // After Done, the slot empties and the plant returns to the first shelf.
            Assert.Null(shop.labels.plantSlot.currentPlant);
            Assert.Contains(plant, shop.PlantsOn(shop.shelving.shelves[0]));
            Assert.True(plant.label.activeSelf);
            Assert.Equal("Mint", plant.text_Label.text);
            // The colour index picks the sprite at the same index in the plant's colouredLabels.
            Assert.Same(plant.colouredLabels[2], plant.image_Label.sprite);
            Assert.Contains(Host.SoundsPlayed, s => s.clip == "finishLabel");

            DropLabelsOn(shop, plant);
            Host.Step();
            // Relabelling pre-fills the input with the saved name, so four backspaces clear the
            // four letters of "Mint".
            Assert.Equal("Mint", shop.labelPopup.text_Input.text);
            Host.Type("\b\b\b\b");
            // The Enter action confirms just as Done does. An empty name saves "" and hides the
            // plant's label.
            Host.PerformAction("Enter");
            Host.Run(1f);
            Assert.Equal("", PlayerData.instance.GetSavedPlant(1).label);
            Assert.False(plant.label.activeSelf);
        }

        [Fact]
        public void J25_ExaminingAPlantShowsItsDetailsUntilCancel()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            fern.phrase_examinationDetails = "examine_fern";
            var shop = LabelShop(fern);
            var popup = shop.CloserInspection();
            var button = Host.Build(() =>
            {
                var b = Shop.Ui("Examine", shop.canvas.transform, new Vector2(-700, 300), new Vector2(60, 60), typeof(Image), typeof(Button)).AddComponent<ExaminePlantButton>();
                b.button = b.GetComponent<Button>();
                b.plantPopup = popup;
                return b;
            });
            var plant = shop.PlantOf(fern);

            // A right-button press on the pot opens the examine popup with the plant in its slot
            // and the plant's examination phrase in the text.
            Host.PointerDown(Shop.Pot(plant), PointerEventData.InputButton.Right);
            Host.Run(0.6f);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Same(plant, popup.plantSlot.currentPlant);
            Assert.Equal("examine_fern", popup.text_Info.text);
            Assert.Contains(Host.SoundsPlayed, s => s.clip == "inspectPlant");

            // Cancel closes the popup and puts the plant back on the shelf.
            Host.PerformAction("Cancel");
            Host.ReleaseAction("Cancel");
            Host.Run(1f);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Contains(plant, shop.PlantsOn(shop.shelving.shelves[0]));

            // The button toggles the popup. Opened without a plant, it shows tooltip_inspect, and
            // a second click closes it.
            Host.Click(button.gameObject);
            Host.Run(0.6f);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("tooltip_inspect", popup.text_Info.text);
            Host.Click(button.gameObject);
            Host.Run(1f);
            Assert.False(popup.gameObject.activeSelf);
        }

        [Fact]
        public void J22_HoldingAShoulderSlidesTheShelvesUntilTheirEdge()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var shop = Host.Build(() => new Shop());
            var slide = Host.Build(() =>
            {
                var h = Shop.Ui("SlideHandler", shop.canvas.transform, Vector2.zero, Vector2.zero).AddComponent<PlantAreaSlideHandler>();
                h.slideArea = (RectTransform)Shop.Ui("SlideArea", shop.canvas.transform, Vector2.zero, new Vector2(1000, 600)).transform;
                h.returnToShelfContainer = (RectTransform)Shop.Ui("Returning", shop.canvas.transform, Vector2.zero, new Vector2(1000, 600)).transform;
                h.areaMarker = (RectTransform)Shop.Ui("Marker", shop.canvas.transform, Vector2.zero, new Vector2(1000, 600)).transform;
                // Builds an arrow and returns its fade and horizontal-move components through out
                // parameters, which write straight into the handler's fields.
                GameObject Arrow(string n, out SimpleEntryAnimFade fade, out SimpleEntryAnimHoriz move)
                {
                    var a = Shop.Ui(n, shop.canvas.transform, Vector2.zero, new Vector2(40, 40));
                    fade = a.AddComponent<SimpleEntryAnimFade>();
                    move = a.AddComponent<SimpleEntryAnimHoriz>();
                    return a;
                }
                h.arrow_Left = Arrow("Left", out h.fade_Left, out h.move_Left);
                h.arrow_Right = Arrow("Right", out h.fade_Right, out h.move_Right);
                return h;
            });
            Host.Step();
            // At the start the area sits at its right-hand limit, so the right arrow is hidden.
            Assert.False(slide.arrow_Right.activeSelf);

            var pad = Host.AddDevice<Gamepad>();
            Host.Press(pad.rightShoulder);
            Host.Run(0.5f);
            // Holding the right shoulder slides the area left and shows the right arrow. The
            // returning container tracks the area's position.
            Assert.True(slide.slideArea.localPosition.x < -20);
            Assert.True(slide.arrow_Right.activeSelf);
            Assert.Equal(slide.slideArea.localPosition, slide.returnToShelfContainer.localPosition);
            Host.Run(5f);
            // After five seconds the slide has stopped at x −1056, the edge of its range.
            Assert.Equal(-1056f, slide.slideArea.localPosition.x);

            Host.Release(pad.rightShoulder);
            Host.Press(pad.leftShoulder);
            Host.Run(0.3f);
            float moving = slide.slideArea.localPosition.x;
            Host.Release(pad.leftShoulder);
            Host.Run(1f);
            float stopped = slide.slideArea.localPosition.x;
            Host.Run(1f);
            // Comparing the positions 0.3 seconds into a left-shoulder hold, one second after
            // release, and one second later shows that motion continues after release and then
            // comes to rest.
            Assert.True(stopped > moving);
            Assert.Equal(stopped, slide.slideArea.localPosition.x);
        }
    }
}
