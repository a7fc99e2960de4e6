/*
 * Boots from InitialLoad, whose SceneLoader prefab drives a LoadingBar image, to a Titles scene
 * holding one named object. The test steps one frame at a time and samples the bar's fill until
 * Titles is active. It then checks the sampled fills, that the loader is gone and that the title
 * object exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class BootTests
    {
        [Fact]
        public void J01_Boot_LoadingBarFollowsProgressAndTitlesBecomesActive()
        {
            Host.Reset();
            Image bar = null;
            Host.RegisterScene("InitialLoad", () =>
            {
                var prefab = new GameObject("SceneLoader");
                var loadingBar = prefab.AddComponent<LoadingBar>();
                loadingBar.img_Bar = prefab.AddComponent<Image>();
                prefab.AddComponent<SceneLoader>().loadingBar = loadingBar;
                Host.Prefab(prefab);
                new GameObject("InitialLoad").AddComponent<InitialLoad>().sceneLoaderPrefab = prefab;
            });
            Host.RegisterScene("Titles", () => new GameObject("TitleScreen"));

            Host.LoadScene("InitialLoad");
            var fills = new List<float>();
            // The cap of twenty samples ends the loop even if Titles never becomes active, so the
            // assertions fail instead.
            while (Host.ActiveScene != "Titles" && fills.Count < 20)
            {
                Host.Step();
                // The bar is found on the first frame the loader exists, and the reference is kept
                // after that.
                bar ??= Object.FindObjectOfType<SceneLoader>()?.loadingBar.img_Bar;
                if (bar is not null) fills.Add(bar.fillAmount); // the last value is read after the load destroyed the bar
            }

            Assert.Equal("Titles", Host.ActiveScene);
            // Two zero samples come first, then thirds rising to a full bar.
            Assert.Equal(new[] { 0f, 0f, 1 / 3f, 2 / 3f, 1f }, fills.ToArray(), new Close());
            Assert.Null(Object.FindObjectOfType<InitialLoad>());
            Assert.NotNull(GameObject.Find("TitleScreen"));
        }

        class Close : IEqualityComparer<float>
        {
            public bool Equals(float a, float b) => Mathf.Abs(a - b) < 1e-4f;
            /// <summary>
            /// A constant hash keeps near-equal floats from being judged unequal by their hashes.
            /// </summary>
            public int GetHashCode(float f) => 0;
        }
    }
}
