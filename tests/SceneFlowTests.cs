/*
 * Checks scene changes through SceneLoader. With the loading screen, the door halves close, the
 * lock turns, the level loads and the doors reopen, and the test observes the PlaySound and
 * FadeDownMusic broadcasts through listeners. Without the screen, the level changes immediately. A
 * MessengerHelper is also checked to outlive a level load and to drop listeners once disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneFlowTests : Host
{
    readonly AudioClip close = new AudioClip(), open = new AudioClip(), turn = new AudioClip();

    /// <summary>
    /// Registers the LoadScreen4 prefab with door halves at y 7 and -7, a lock, a Loadtk2dCamera
    /// child and the three clips whose order is checked.
    /// </summary>
    void BuildLoadScreen()
    {
        Prefab("Prefabs/GUI/LoadScreen4", go =>
        {
            LoadingScreenBehaviour screen = go.AddComponent<LoadingScreenBehaviour>();
            screen.upperHalf = Make("Upper", go, 0, 7);
            screen.lowerHalf = Make("Lower", go, 0, -7);
            screen.lockSprite = Make("Lock", go);
            Make("Loadtk2dCamera", go);
            screen.closeSound = close;
            screen.openSound = open;
            screen.lockSound = turn;
        });
    }

    /// <summary>
    /// Each call starts a new list, so sounds played before the call never appear in it.
    /// </summary>
    List<AudioClip> Sounds()
    {
        List<AudioClip> sounds = new List<AudioClip>();
        MessageSystem.AddListener<AudioClip, float, float>("PlaySound", (clip, volume, pitch) => sounds.Add(clip));
        return sounds;
    }

    [Fact]
    public void LoadSceneClosesTheDoorsLoadsTheLevelAndOpensThem()
    {
        BuildLoadScreen();
        GameObject levelObject = Make("LevelObject");
        List<float> fades = Heard<float>("FadeDownMusic");
        List<AudioClip> sounds = Sounds();

        // The second LoadScene still fades the music but must not replace the pending Level7.
        SceneLoader.LoadScene("Level7");
        SceneLoader.LoadScene("Other");
        LoadingScreenBehaviour screen = SceneLoader.LoadingScreen.GetComponent<LoadingScreenBehaviour>();
        Assert.Equal(new[] { 1f, 1f }, fades);
        Engine.Run(0.3f);
        // Midway the halves are between open and closed and mirror each other.
        float upper = screen.upperHalf.transform.localPosition.y, lower = screen.lowerHalf.transform.localPosition.y;
        Assert.InRange(upper, 0.1f, 6.9f);
        Assert.Equal(-upper, lower, 3);
        Engine.Run(0.3f);
        Assert.Equal(0, screen.upperHalf.transform.localPosition.y);
        Assert.Equal(0, screen.lowerHalf.transform.localPosition.y);
        Assert.Equal(new[] { close, turn }, sounds);
        Assert.Equal("", Application.loadedLevelName);

        // The loop steps 60 fps frames until the level loads, which is expected between 0.8 and
        // 0.9 s.
        while (Application.loadedLevelName == "")
        {
            Engine.Frame(1f / 60f);
        }
        Assert.InRange(Time.time, 0.8f, 0.9f);
        Assert.Equal("Level7", Application.loadedLevelName);
        // The old level's object is destroyed, while the loading screen survives the load.
        Assert.True(levelObject == null);
        Assert.True(screen != null);
        sounds = Sounds();
        Assert.True(screen.transform.FindChild("Loadtk2dCamera").gameObject.activeSelf);

        // Opening plays open then turn, returns the halves to 7 and -7, turns the lock to 270 and
        // switches the loading camera off.
        Engine.Run(1.3f);
        Assert.Equal(7, screen.upperHalf.transform.localPosition.y);
        Assert.Equal(-7, screen.lowerHalf.transform.localPosition.y);
        Assert.Equal(270, screen.lockSprite.transform.eulerAngles.z, 2);
        Assert.False(screen.transform.FindChild("Loadtk2dCamera").gameObject.activeSelf);
        Assert.Equal(new[] { open, turn }, sounds);
        Assert.Equal("Level7", Application.loadedLevelName);
    }

    [Fact]
    public void LoadSceneWithoutTheLoadingScreenChangesAtOnce()
    {
        GameObject levelObject = Make("LevelObject");
        // Passing false skips the screen, so the level changes without any frame.
        SceneLoader.LoadScene("Level2", false);
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.True(levelObject == null);
    }

    [Fact]
    public void MessengerHelperSurvivesALevelLoadAndClearsListenersWhenDisabled()
    {
        // The helper survives Application.LoadLevel, and disabling it clears listeners, so the
        // second Ping goes unheard.
        MessengerHelper helper = Make("Helper").AddComponent<MessengerHelper>();
        Application.LoadLevel("Level3");
        Assert.True(helper != null);

        List<string> heard = Heard("Ping");
        MessageSystem.Broadcast("Ping");
        helper.gameObject.SetActive(false);
        MessageSystem.Broadcast("Ping");
        Assert.Single(heard);
    }
}
