// The start: what Unity's player does at launch. It builds the boot scene's objects as the scene
// file holds them, loads it, and runs frames until the game has reached its title scene.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

static class Program
{
    static int Main()
    {
        Host.RegisterScene("InitialLoad", () =>
        {
            var loaderPrefab = new GameObject("SceneLoader");
            var bar = new GameObject("LoadingBar").AddComponent<LoadingBar>();
            bar.transform.SetParent(loaderPrefab.transform);
            bar.img_Bar = new GameObject("Bar", typeof(Image)).GetComponent<Image>();
            bar.img_Bar.transform.SetParent(bar.transform);
            loaderPrefab.AddComponent<SceneLoader>().loadingBar = bar;
            Host.Prefab(loaderPrefab);

            new GameObject("InitialLoad").AddComponent<InitialLoad>().sceneLoaderPrefab = loaderPrefab;
        });
        Host.RegisterScene("Titles", () => { });

        Host.LoadScene("InitialLoad");
        bool reached = Host.RunUntil(() => Host.ActiveScene == "Titles", 10f);
        Console.WriteLine("Active scene: " + Host.ActiveScene);
        return reached ? 0 : 1;
    }
}
