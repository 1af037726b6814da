/*
 * Drives a loading-screen run from the command line: builds the screen prefab under its resource
 * path, starts loading the named level, then steps up to 600 frames of 1/60 s (10 s) while it
 * watches the upper half's y, the loaded level name and the load camera. Each stage is checked
 * only after the one before it, and at most one stage advances per frame. The exit code is 0 only
 * when all four stages were seen.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host's part of the start: builds the loading screen prefab and a MessengerHelper object as
/// a scene and its prefab would hold them, loads a level through SceneLoader, runs frames until
/// the doors are open again and prints each stage it reads off the objects.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        // Without an argument, Level1 is loaded.
        string level = args.Length > 0 ? args[0] : "Level1";

        GameObject prefab = new GameObject("LoadScreen4");
        prefab.SetActive(false);
        LoadingScreenBehaviour screen = prefab.AddComponent<LoadingScreenBehaviour>();
        screen.upperHalf = Child(prefab, "UpperHalf", 7);
        screen.lowerHalf = Child(prefab, "LowerHalf", -7);
        screen.lockSprite = Child(prefab, "Lock", 0);
        Child(prefab, "Loadtk2dCamera", 0);
        Resources.Add("Prefabs/GUI/LoadScreen4", prefab);
        prefab.SetActive(true);

        new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
        // A plain root object. Its absence after the load shows that the level change destroyed
        // the old scene.
        new GameObject("LevelObject");

        Console.WriteLine("loading " + level);
        SceneLoader.LoadScene(level);
        // The halves and the camera are read from the screen that SceneLoader exposes, not from
        // the prefab built above.
        LoadingScreenBehaviour loading = SceneLoader.LoadingScreen.GetComponent<LoadingScreenBehaviour>();
        Transform upper = loading.upperHalf.transform;
        GameObject loadCamera = loading.transform.FindChild("Loadtk2dCamera").gameObject;

        int stage = 0;
        for (int frame = 0; frame < 600 && stage < 4; frame++)
        {
            Engine.Frame(1f / 60f);
            float y = upper.localPosition.y;
            // Stage 0 ends on the first frame the upper half sits below 7, the y it was built at.
            if (stage == 0 && y < 7)
            {
                Print("doors closing", "upper half at y " + y.ToString("0.00", CultureInfo.InvariantCulture));
                stage = 1;
            }
            else if (stage == 1 && y == 0)
            {
                Print("doors closed", "upper half at y 0");
                stage = 2;
            }
            else if (stage == 2 && Application.loadedLevelName == level)
            {
                Print("level loaded", Application.loadedLevelName + ", level object gone: " + (GameObject.Find("LevelObject") == null));
                stage = 3;
            }
            else if (stage == 3 && !loadCamera.activeSelf)
            {
                Print("doors open", "upper half at y " + y.ToString("0.00", CultureInfo.InvariantCulture));
                stage = 4;
            }
        }
        return stage == 4 ? 0 : 1;
    }

    static GameObject Child(GameObject parent, string name, float y)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(0, y, 0);
        return child;
    }

    static void Print(string stage, string detail)
    {
        // The invariant culture keeps a decimal point, as in 1.50 s, whatever the machine's
        // locale.
        Console.WriteLine(Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s: " + stage + " (" + detail + ")");
    }
}
