/*
 * Checks that the wrong-plant popup, once shown with Init, is still up at 9.9 seconds and is gone
 * by 10.6.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class SharedMachineryTests
    {

        [Fact]
        public void WrongPlantPopup_ClosesItselfAfterTenSeconds()
        {
            Host.Reset();
            var popup = Host.Build(() =>
            {
                var p = new GameObject("WrongPlantUsed").AddComponent<WrongPlantUsed>();
                p.button_OK = new GameObject("OK").AddComponent<Button>();
                p.text_Entry = new GameObject("Text").AddComponent<Text>();
                p.entryAnim = p.gameObject.AddComponent<SimpleEntryAnimVert>();
                return p;
            });
            popup.Init("No.");
            Host.Run(9.9f);
            // Unity's == treats a destroyed object as null, so these checks see the popup's
            // destruction, which a plain reference check would miss.
            Assert.True(popup != null);
            Host.Run(0.7f);
            Assert.True(popup == null);
        }
    }
}
