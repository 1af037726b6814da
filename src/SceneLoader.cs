/*
 * Switches scenes, optionally behind a loading screen. LoadScene fades the music, stores the scene
 * name and starts the screen's animation. The animation's callback, StartAnimationEnd, clears
 * message and pool state, loads the level and ends the loading screen. isChanging makes further
 * requests be ignored while a screen is running.
 */
using UnityEngine;

public static class SceneLoader
{
    static bool isChanging;
    static string currentName = string.Empty;
    static GameObject loadingScreen;

    public static GameObject LoadingScreen
    {
        get
        {
            if (loadingScreen == null)
            {
                // The screen is instantiated from Resources on first use and kept. It is rebuilt
                // if that instance has been destroyed, since Unity's null check treats destroyed
                // objects as null.
                loadingScreen = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/GUI/LoadScreen4"));
            }

            return loadingScreen;
        }
    }

    public static void LoadScene(string name)
    {
        // The music fades even when a change is already underway and this request is ignored.
        MessageSystem.Broadcast("FadeDownMusic", 1f);

        if (!isChanging)
        {
            currentName = name;
            isChanging = true;

            LoadingScreen.GetComponent<LoadingScreenBehaviour>().StartLoadScreen(StartAnimationEnd);
        }
    }

    public static void LoadScene(string name, bool useLoadingScreen)
    {
        MessageSystem.Broadcast("FadeDownMusic", 1f);

        if (!isChanging)
        {
            currentName = name;

            if (useLoadingScreen)
            {
                LoadingScreen.GetComponent<LoadingScreenBehaviour>().StartLoadScreen(StartAnimationEnd);
                isChanging = true;
            }
            else
            {
                ChangeScene();
            }
        }
    }

    static void StartAnimationEnd()
    {
        ChangeScene();
        //finish loading screen
        loadingScreen.GetComponent<LoadingScreenBehaviour>().isLoading = false;
        isChanging = false;
    }

    static void ChangeScene()
    {
        //Clean up
        MessageSystem.CleanUp();

        GameObjectPool.CleanUp();

        Application.LoadLevel(currentName);

        currentName = string.Empty;
    }
}
