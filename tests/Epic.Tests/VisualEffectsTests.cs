/*
 * Builds five effect components in one Host.Build call, then advances the hosted clock and checks
 * each in turn. Host.Reset clears earlier state first, Run advances by seconds and Step by frames.
 */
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
            // This material stays outside the scene, so the test can show the animator left it
            // untouched.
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
            // One second at a rotationSpeed of 90 gives 90 degrees on z, checked to one decimal
            // place.
            Assert.Equal(90f, rotator.transform.eulerAngles.z, 1);

            // A sideways move gives the liquid motion, so after five frames its z rotation is no
            // longer zero.
            liquid.transform.position += new Vector3(5f, 0f);
            Host.Step(5);
            Assert.NotEqual(0f, liquid.transform.eulerAngles.z);

            // The order is changed from outside; after one frame the component has set 5 and
            // "Front" again.
            sorting.GetComponent<Renderer>().sortingOrder = 0;
            Host.Step();
            Assert.Equal(5, sorting.GetComponent<Renderer>().sortingOrder);
            Assert.Equal("Front", sorting.GetComponent<Renderer>().sortingLayerName);

            bool shaderDone = false;
            shader.SetValue(0.5f, 1f, () => shaderDone = true);
            // The callback and a _Progress of 1 are expected within 0.55 seconds.
            Host.Run(0.55f);
            Assert.True(shaderDone);
            Assert.Equal(1f, shader.img.material.GetFloat("_Progress"));
            Assert.Equal(0f, sharedMaterial.GetFloat("_Progress"));

            int faded = 0;
            fade.onFaded += () => faded++;
            fade.FadeIn();
            Assert.StartsWith("<color=#5B3D1C00>B</color>", fade.GetComponent<TextMeshProUGUI>().text);
            // "Bloom" has five characters; after five times 0.02 seconds plus 0.35, onFaded has
            // fired once.
            Host.Run(5 * 0.02f + 0.35f);
            Assert.Equal(1, faded);
            // 26 is the length of the first letter's colour tag, so only that tag is compared.
            Assert.Equal("<color=#5B3D1CFF>B</color>", fade.GetComponent<TextMeshProUGUI>().text.Substring(0, 26));
        }
    }
}
