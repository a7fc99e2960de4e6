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

        [Fact]
        public void J08_MadeDontDestroyOnLoadSurvivesTheNextScene()
        {
            Host.Reset();
            Host.RegisterScene("Titles", () =>
            {
                new GameObject("Music").AddComponent<MakeDontDestroyOnLoad>();
                new GameObject("TitleMenu");
            });
            Host.RegisterScene("Main", () => new GameObject("Shop"));
            Host.LoadScene("Titles");
            Host.Step();
            Host.LoadScene("Main");
            Assert.NotNull(GameObject.Find("Music"));
            Assert.Null(GameObject.Find("TitleMenu"));
            Assert.NotNull(GameObject.Find("Shop"));
        }

        [Fact]
        public void J41_AnchorPlacesObjectAtTheScaledCornerPlusOffset()
        {
            Host.Reset();
            var anchor = Host.Build(() =>
            {
                var rect = Make.Ui("Panel");
                var rt = (RectTransform)rect.transform;
                rt.sizeDelta = new Vector2(200, 100);
                rt.localScale = new Vector3(0.5f, 0.5f, 1);
                rt.position = new Vector3(10, 20);
                var a = new GameObject("Tooltip").AddComponent<MyAnchor>();
                a.anchor = rt;
                a.anchorPos = MyAnchorPos.TopRight;
                a.offset = new Vector3(4, -2);
                return a;
            });
            Host.Step();
            Assert.Equal(new Vector3(10 + 50 + 2, 20 + 25 - 1), anchor.transform.position);

            anchor.anchorPos = MyAnchorPos.BottomLeft;
            Host.Step();
            Assert.Equal(new Vector3(10 - 50 + 2, 20 - 25 - 1), anchor.transform.position);
        }
    }
}
