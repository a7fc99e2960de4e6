// The start: what Unity's player does at launch. It loads the boot scene, runs frames until the
// game reaches its title menu, and prints what the menu shows.
using System;
using UnityEngine;
using UnityHost;

static class Program
{
    static int Main()
    {
        var assets = GameAssets.Empty();
        Scenes.Register(assets);
        TitleScene titles = null;
        Host.RegisterScene("Titles", () => titles = Scenes.Titles(assets));

        Host.LoadScene("InitialLoad");
        bool reached = Host.RunUntil(() => Host.ActiveScene == "Titles", 10f);
        Host.Run(6f);
        Console.WriteLine("Active scene: " + Host.ActiveScene);
        if (titles == null) return 1;
        var menu = titles.introScreen;
        Console.WriteLine("Menu shown: " + menu.bottomContainer.activeInHierarchy);
        Console.WriteLine("Continue offered: " + menu.btnContinue.gameObject.activeSelf);
        Console.WriteLine("Version: " + titles.version.text);
        return reached ? 0 : 1;
    }
}
