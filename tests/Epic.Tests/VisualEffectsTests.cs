using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class VisualEffectsTests
    {
        [Fact]
        public void J47_EffectsRotateSwingFadeAnimateShadersAndKeepSortingOrder()
        {
            Host.Reset();
            var sharedMaterial = new Material((Shader)null) { name = "Shared" };
            var (rotator, liquid, sorting, shader, fade) = Host.Build(() =>
            {
                var r = new GameObject("Cog").AddComponent<Rotator>();
                r.rotationSpeed = 90f;
                var l = new GameObject("Liquid").AddComponent<Liquid>();
                var mesh = new GameObject("Mesh", typeof(MeshRenderer));
                var m = mesh.AddComponent<MeshSortingOrder>();
                m.layerName = "Front";
                m.order = 5;
                var img = Make.Ui("Image", null, typeof(Image)).GetComponent<Image>();
                img.material = sharedMaterial;
                var s = img.gameObject.AddComponent<ShaderPropertyAnimator>();
                s.img = img;
                var text = Make.Ui("Text", null, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
                text.text = "Bloom";
                return (r, l, m, s, text.gameObject.AddComponent<TextFadeIn>());
            });

            Host.Run(1f);
            Assert.Equal(90f, rotator.transform.eulerAngles.z, 1);

            liquid.transform.position += new Vector3(5f, 0f);
            Host.Step(5);
            Assert.NotEqual(0f, liquid.transform.eulerAngles.z);

            sorting.GetComponent<Renderer>().sortingOrder = 0;
            Host.Step();
            Assert.Equal(5, sorting.GetComponent<Renderer>().sortingOrder);
            Assert.Equal("Front", sorting.GetComponent<Renderer>().sortingLayerName);

            bool shaderDone = false;
            shader.SetValue(0.5f, 1f, () => shaderDone = true);
            Host.Run(0.55f);
            Assert.True(shaderDone);
            Assert.Equal(1f, shader.img.material.GetFloat("_Progress"));
            Assert.Equal(0f, sharedMaterial.GetFloat("_Progress"));

            int faded = 0;
            fade.onFaded += () => faded++;
            fade.FadeIn();
            Assert.StartsWith("<color=#5B3D1C00>B</color>", fade.GetComponent<TextMeshProUGUI>().text);
            Host.Run(5 * 0.02f + 0.35f);
            Assert.Equal(1, faded);
            Assert.Equal("<color=#5B3D1CFF>B</color>", fade.GetComponent<TextMeshProUGUI>().text.Substring(0, 26));
        }

        [Fact]
        public void TextFadeIn_SecondFadeRunsItsFullLengthAgain()
        {
            Host.Reset();
            var fade = Host.Build(() =>
            {
                var text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
                text.text = "ab";
                return text.gameObject.AddComponent<TextFadeIn>();
            });
            int faded = 0;
            fade.onFaded += () => faded++;
            fade.FadeIn();
            Host.Run(0.5f);
            Assert.Equal(1, faded);

            fade.GetComponent<TextMeshProUGUI>().text = "cd";
            fade.FadeIn();
            Host.Step();
            Assert.Equal(1, faded);
            Host.Run(0.4f);
            Assert.Equal(2, faded);
        }

        [Fact]
        public void CardAnimEffect_HidesItsObjectsOnlyUnder15Fps()
        {
            Host.Reset();
            var (effect, hidden) = Host.Build(() =>
            {
                var cam = new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" };
                var e = cam.AddComponent<CardAnimEffect>();
                e.material = new Material((Shader)null) { name = "Full" };
                e.simplifiedMaterial = new Material((Shader)null) { name = "Simple" };
                e.disableIfStruggling = true;
                e.toDisable = new[] { new GameObject("Sparkles") };
                return (e, e.toDisable[0]);
            });
            Host.FrameTime = 1f / 60f;
            Host.Step();
            Assert.True(hidden.activeSelf);

            Host.FrameTime = 1f / 20f;
            Host.Step();
            Host.FrameTime = 1f / 60f;
            Host.Step();
            Assert.True(hidden.activeSelf);

            Host.FrameTime = 1f / 10f;
            Host.Step();
            Assert.False(hidden.activeSelf);
        }
    }
}
