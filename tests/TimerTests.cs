/*
 * Drives the timer, delayed-enable, proxy, singleton-guard, flip, platform and distance components
 * through simulated frames from the Host base, and checks what fires or changes state. EventTimer
 * is stepped by hand through Tick, which advances the engine a quarter second per frame. The
 * MonoBehaviour-style components are advanced with Engine.Run or Engine.Frame.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TimerTests : Host
{
    /// <summary>
    /// Each call attaches a fresh handler bound to its own counter, so the result counts only
    /// firings during this call. Handlers from earlier calls stay attached and keep counting into
    /// their own discarded counters.
    /// </summary>
    static int Tick(EventTimer timer, int frames)
    {
        int fired = 0;
        timer.eventHandlers += () => fired++;
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(0.25f);
            timer.Update();
        }
        return fired;
    }

    [Fact]
    public void EventTimerRepeatsOrFiresOnce()
    {
        EventTimer repeating = new EventTimer(0.5f, () => { });
        repeating.Start();
        // Two frames reach exactly 0.5 s without firing, and the third frame at 0.75 s fires once.
        Assert.Equal(0, Tick(repeating, 2));
        Assert.Equal(1, Tick(repeating, 1));
        Assert.Equal(2, Tick(repeating, 4));

        EventTimer oneShot = new EventTimer(0.5f, true, () => { });
        oneShot.Start();
        Assert.Equal(1, Tick(oneShot, 6));
        oneShot.Start();
        // A spent one-shot stays silent after Start alone; ResetOneShot is what lets it fire
        // again.
        Assert.Equal(0, Tick(oneShot, 6));
        oneShot.ResetOneShot();
        oneShot.Start();
        Assert.Equal(1, Tick(oneShot, 3));
    }

    [Fact]
    public void EventTimerPauseKeepsTheTimeAndStopClearsIt()
    {
        EventTimer timer = new EventTimer(0.5f, () => { });
        timer.Start();
        Tick(timer, 2);
        timer.Pause();
        // Two quarter-second frames give 0.5, and Pause keeps that value rather than clearing it.
        Assert.Equal(0.5f, timer.CurrentTime);
        timer.Start();
        Assert.Equal(1, Tick(timer, 1));
        Tick(timer, 1);
        timer.Stop();
        Assert.Equal(0, timer.CurrentTime);
        Assert.False(timer.IsRunning);
    }

    [Fact]
    public void ETimerFiresUnderTheTimersObjectUntilStopped()
    {
        int fired = 0;
        ETimer timer = ETimer.GetETimer(0.5f, false, () => fired++);
        Assert.Equal("Timers", timer.transform.parent.gameObject.name);
        Assert.Equal("Timer", timer.gameObject.name);
        // Running before StartTimer must fire nothing, so the timer starts idle.
        Engine.Run(1f);
        Assert.Equal(0, fired);
        timer.StartTimer();
        // 1.2 s at a 0.5 s interval allows two firings.
        Engine.Run(1.2f);
        Assert.Equal(2, fired);
        timer.StopTimer();
        Engine.Run(1f);
        Assert.Equal(2, fired);

        ETimer oneShot = ETimer.GetETimer(0.5f, true, () => fired++);
        Assert.Same(timer.transform.parent, oneShot.transform.parent);
        oneShot.StartTimer();
        // The one-shot adds exactly one firing over 2 s, taking the shared counter from 2 to 3.
        Engine.Run(2f);
        Assert.Equal(3, fired);
    }

    [Fact]
    public void DelayedEnablerActivatesAfterTheDelayUnlessDisabledFirst()
    {
        GameObject target = Make("Target");
        target.SetActive(false);
        GameObject go = Make("Enabler");
        // The enabler object is kept inactive until its fields are set, so the delay starts only
        // on the later activation.
        go.SetActive(false);
        DelayedEnabler enabler = go.AddComponent<DelayedEnabler>();
        enabler.enableTarget = target;
        enabler.enableDelay = 1;
        go.SetActive(true);
        Engine.Run(0.9f);
        Assert.False(target.activeSelf);
        Engine.Run(0.2f);
        // The target turns active between 0.9 s and 1.1 s.
        Assert.True(target.activeSelf);

        target.SetActive(false);
        go.SetActive(false);
        go.SetActive(true);
        Engine.Run(0.5f);
        // Deactivating the enabler halfway through the delay must cancel the pending activation.
        go.SetActive(false);
        Engine.Run(1f);
        Assert.False(target.activeSelf);
        enabler.InstantEnable();
        Assert.True(target.activeSelf);
    }

    [Fact]
    public void DelayedColliderEnablerTurnsTheColliderOnAfterAboutAThirdOfASecond()
    {
        GameObject go = Make("Box");
        Collider collider = go.AddComponent<Collider>();
        collider.enabled = false;
        go.AddComponent<DelayedColliderEnabler>();
        // The collider is still off at 0.25 s and on by 0.35 s.
        Engine.Run(0.25f);
        Assert.False(collider.enabled);
        Engine.Run(0.1f);
        Assert.True(collider.enabled);
        go.SetActive(false);
        // Deactivating the object also disables its collider.
        Assert.False(collider.enabled);
    }

    [Fact]
    public void ProxyEnablerActivatesTheTargetAtTheIndex()
    {
        GameObject a = Make("A"), b = Make("B");
        a.SetActive(false);
        b.SetActive(false);
        ProxyEnabler proxy = Make("Proxy").AddComponent<ProxyEnabler>();
        proxy.enableTargets = new[] { a, null, b };
        // Index 2 activates b and index 1 hits the null slot, so the index is zero-based. Index 3
        // is past the end and must not throw.
        proxy.ProxyEnable(2);
        proxy.ProxyEnable(1);
        proxy.ProxyEnable(3);
        Assert.False(a.activeSelf);
        Assert.True(b.activeSelf);
    }

    [Fact]
    public void FirstOfItsKindDestroysLaterCopies()
    {
        GameObject first = Make("First"), second = Make("Second");
        first.AddComponent<FirstOfItsKind>();
        second.AddComponent<FirstOfItsKind>();
        // One frame lets the later copy remove itself. The null checks below rely on Unity's
        // overloaded equality for destroyed objects.
        Engine.Frame(0.1f);
        Assert.True(first != null);
        Assert.True(second == null);
    }

    [Fact]
    public void FlipperKeepsTheSizeAndPlatformScriptsFollowTheNonIOSBuild()
    {
        GameObject go = Make("Flipped");
        go.SetActive(false);
        go.transform.localScale = new Vector3(2, 3, 1);
        go.AddComponent<Flipper>().flipOnAwake = true;
        go.SetActive(true);
        // Only the magnitude of x is checked, because the flip may change its sign. y must stay 3.
        Assert.Equal(2, Mathf.Abs(go.transform.localScale.x));
        Assert.Equal(3, go.transform.localScale.y);

        GameObject destroyed = Make("IOSOnly");
        destroyed.AddComponent<PlatformDependedDestroyerIOS>();
        // The iOS-only destroyer removes its object at once, before any frame runs.
        Assert.True(destroyed == null);
        GameObject kept = Make("Kept");
        kept.AddComponent<PlatformDependedDestroyerIOSNot>();
        kept.AddComponent<PlatformDependedEnablerAndroid>();
        kept.AddComponent<PlatformDependedEnablerIOS>();
        Engine.Frame(0.1f);
        Assert.True(kept != null && kept.activeSelf);
    }

    [Fact]
    public void DistanceActivatorFollowsTheBandAndTheDebuggerColour()
    {
        Transform center = Make("Center").transform, target = Make("Target", null, 10).transform;
        GameObject activated = Make("Activated");
        GameObject go = Make("Activator");
        go.SetActive(false);
        DistanceActivator activator = go.AddComponent<DistanceActivator>();
        DistanceActivatorDebugger debugger = go.AddComponent<DistanceActivatorDebugger>();
        activator.target = target;
        activator.center = center;
        activator.activatedObject = activated;
        activator.CheckDistance = 10;
        activator.CheckTreshold = 2;
        List<string> calls = new List<string>();
        activator.onTargetEnteredRange += () => calls.Add("in");
        activator.onTargetExitedRange += () => calls.Add("out");
        // The debugger's colour is private, so it is read through reflection.
        FieldInfo colour = typeof(DistanceActivatorDebugger).GetField("color", BindingFlags.NonPublic | BindingFlags.Instance);
        go.SetActive(true);
        Engine.Frame(0.1f);
        Assert.True(activated.activeSelf);
        Assert.Equal(Color.red, colour.GetValue(debugger));

        // These positions step the target across both edges of the 10 ± 2 band, one frame each.
        foreach (float x in new[] { 11.9f, 12.1f, 7.6f, 7.4f })
        {
            target.position = new Vector3(x, 0, 0);
            Engine.Frame(0.1f);
        }
        Assert.False(activated.activeSelf);
        Assert.Equal(Color.blue, colour.GetValue(debugger));
        // Assigning CheckDistance again without moving the target must produce one more exit
        // event, the final "out".
        activator.CheckDistance = 10;
        Engine.Frame(0.1f);
        Assert.Equal(new[] { "in", "out", "in", "out", "out" }, calls);
    }
}
