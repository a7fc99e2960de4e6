/*
 * Builds a version label, an FPS limiter and a camera carrying post-processing and a
 * MacOSDisabler, then checks after one frame that the label shows the host's version, vsync has
 * gone from 0 to 1, and all three camera effects stay enabled in the test host's build.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class ScreenAndBuildTests
    {
        [Fact]
        public void J46_VersionTextVSyncAndPostProcessingKeptOffMac()
        {
            Host.Reset();
            Host.Version = "1.2";
            // Set to 0 first, so the check below shows FPSLimiter changing it to 1.
            QualitySettings.vSyncCount = 0;
            var (version, disabler) = Host.Build(() =>
            {
                var text = new GameObject("Version", typeof(TextMeshProUGUI)).AddComponent<VersionNumber>();
                new GameObject("FPS").AddComponent<FPSLimiter>();
                var cam = new GameObject("Camera", typeof(Camera), typeof(PostProcessLayer), typeof(PostProcessVolume), typeof(CardAnimEffect));
                var d = cam.AddComponent<MacOSDisabler>();
                d.postProcessLayer = cam.GetComponent<PostProcessLayer>();
                d.postProcessVolume = cam.GetComponent<PostProcessVolume>();
                d.animEffect = cam.GetComponent<CardAnimEffect>();
                return (text, d);
            });
            Host.Step();
            Assert.Equal("v 1.2st", version.GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(1, QualitySettings.vSyncCount);
            Assert.True(disabler.postProcessLayer.enabled && disabler.postProcessVolume.enabled && disabler.animEffect.enabled);
        }
    }
}
