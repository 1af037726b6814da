/*
 * Exercises the motion and transition components through the Host helpers. Each test builds
 * objects with Make, sets public fields, advances simulated time with Engine.Run or Engine.Frame,
 * and then checks transforms, sprite sizes, raised events or sound messages. Some components must
 * be configured before their start-up code runs; these are created on an inactive object through
 * Inactive and switched on only after their fields are set. The third argument of the float
 * Assert.Equal calls is a count of decimal places. Most checks therefore allow frame-step error,
 * while exact comparisons mark places where a component is expected to snap to its target.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MotionTests : Host
{
    /// <summary>
    /// Returns the component added to a freshly made, deactivated object, so its fields can be set
    /// before the caller's SetActive(true) lets Unity run its Awake and OnEnable.
    /// </summary>
    static T Inactive<T>(string name) where T : Component
    {
        GameObject go = Make(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void ItemFloaterBobsAroundItsStartAndReturnsWhenDisabled()
    {
        // The object starts at local (3, 4). The floater must move only y, keep x at 3, and put
        // the exact start position back when disabled.
        ItemFloater floater = Make("SpriteRoot", null, 3, 4).AddComponent<ItemFloater>();
        floater.floatAmountY = 1;
        // After 0.5 s the expected y is 4.5, half a unit above the start.
        Engine.Run(0.5f);
        Assert.Equal(4.5f, floater.transform.localPosition.y, 2);
        Engine.Run(1f);
        // A further second must keep y within one unit, floatAmountY, of the start.
        Assert.InRange(floater.transform.localPosition.y, 3f, 5f);
        Assert.Equal(3, floater.transform.localPosition.x);
        floater.enabled = false;
        // Disabling restores (3, 4, 0) immediately, without another frame.
        Assert.Equal(new Vector3(3, 4, 0), floater.transform.localPosition);
    }

    [Fact]
    public void KeepUprightPointsUpAwayFromTheLevel()
    {
        // The level is at (1, 1) and the walker at (6, 1), directly to its right, so pointing up
        // away from the level means pointing along +x. That is an Angle of -90 and a z euler angle
        // of 270.
        Make("Level", null, 1, 1);
        KeepUpright upright = Make("Walker", null, 6, 1).AddComponent<KeepUpright>();
        Engine.Frame(0.1f);
        Assert.Equal(-90, upright.Angle, 3);
        Assert.Equal(270, upright.transform.eulerAngles.z, 3);
        // A kinematic Rigidbody is added before the move. Once the walker is at (1, 6), straight
        // above the level, one frame must turn it to z = 0 so that transform.up is (0, 1, 0).
        upright.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        upright.transform.position = new Vector3(1, 6, 0);
        Engine.Frame(0.1f);
        Assert.Equal(0, upright.transform.eulerAngles.z, 3);
        Assert.Equal(new Vector3(0, 1, 0), upright.transform.up);
    }

    [Fact]
    public void RotatorsTurnAtTheirSpeeds()
    {
        // Plain turns about z at 90 °/s. Body turns at -45 °/s through a kinematic Rigidbody and
        // is configured while inactive. Specific spins y at 90 °/s and moves z toward zEnd 30.
        Rotator plain = Make("Plain").AddComponent<Rotator>();
        plain.rotationSpeed = new Vector3(0, 0, 90);
        Rotator body = Inactive<Rotator>("Body");
        body.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        body.rotationSpeed = new Vector3(0, 0, -45);
        body.gameObject.SetActive(true);
        RotatorSpecific specific = Make("Specific").AddComponent<RotatorSpecific>();
        specific.yRotationSpeed = 90;
        specific.zLerpSpeed = 1;
        specific.zEnd = 30;

        Engine.Run(0.5f);
        // Half a second at 90 °/s gives 45. The body's -22.5 is reported in euler form as 360 -
        // 22.5 = 337.5.
        Assert.Equal(45, plain.transform.eulerAngles.z, 1);
        Assert.Equal(337.5f, body.transform.eulerAngles.z, 1);
        Assert.Equal(45, specific.transform.eulerAngles.y, 1);
        // At zLerpSpeed 1, half a second is expected to give 15, half of zEnd.
        Assert.Equal(15, specific.transform.eulerAngles.z, 1);
        Engine.Run(0.5f);
        // By 1 s z has reached 30 to whole-degree precision. At 1.5 s y keeps going to 135, while
        // z is expected to have left 30 and be between 10 and 20.
        Assert.Equal(30, specific.transform.eulerAngles.z, 0);
        Engine.Run(0.5f);
        Assert.Equal(135, specific.transform.eulerAngles.y, 1);
        Assert.InRange(specific.transform.eulerAngles.z, 10, 20);
    }

    [Fact]
    public void MoveTransitionSlidesBetweenItsPositions()
    {
        // The panel starts at local (1, 2) and hides to (1, 12), a 10-unit slide. At 0.25 s it is
        // expected at y 7 and not yet hidden; by 0.55 s it sits exactly at 12 and reports
        // IsHidden.
        MoveTransition move = Make("Panel", null, 1, 2).AddComponent<MoveTransition>();
        move.hidePosition = new Vector2(1, 12);
        List<string> events = new List<string>();
        move.OnHidden += () => events.Add("hidden");
        move.OnUnHidden += () => events.Add("unhidden");
        move.Hide();
        Engine.Run(0.25f);
        Assert.Equal(7, move.transform.localPosition.y, 1);
        Assert.False(move.IsHidden);
        Engine.Run(0.3f);
        Assert.True(move.IsHidden);
        Assert.Equal(12, move.transform.localPosition.y);

        // After Unhide has run for 0.25 s, Hide is expected to put the panel straight back at the
        // shown y of 2 before the slide to 12 begins.
        move.Unhide();
        Engine.Run(0.25f);
        move.Hide();
        Assert.Equal(2, move.transform.localPosition.y);
        Engine.Run(0.6f);
        Assert.True(move.IsHidden);
        // InstantUnhide raises no event, and the interrupted Unhide raised none either. The list
        // therefore holds only the two hidden entries from the completed slides.
        move.InstantUnhide();
        Assert.Equal(new Vector3(1, 2, 0), move.transform.localPosition);
        Assert.Equal(new[] { "hidden", "hidden" }, events);
        // Unhide with an argument of 0.2 is expected to finish and raise OnUnHidden within 0.25 s.
        move.Unhide(0.2f);
        Engine.Run(0.25f);
        Assert.Equal("unhidden", events[2]);
        // An instant call cancels a running slide. After Hide then InstantUnhide the panel stays
        // at y 2; after InstantHide, Unhide, InstantHide it stays at 12.
        move.Hide();
        move.InstantUnhide();
        Engine.Run(0.6f);
        Assert.Equal(2, move.transform.localPosition.y);
        move.InstantHide();
        move.Unhide();
        move.InstantHide();
        Engine.Run(0.6f);
        Assert.Equal(12, move.transform.localPosition.y);

        // startHidden is set while inactive, so activation alone puts the panel at its hide
        // position (5, 5, 0) and marks it hidden, without any frame.
        MoveTransition hidden = Inactive<MoveTransition>("Hidden");
        hidden.startHidden = true;
        hidden.hidePosition = new Vector2(5, 5);
        hidden.gameObject.SetActive(true);
        Assert.True(hidden.IsHidden);
        Assert.Equal(new Vector3(5, 5, 0), hidden.transform.localPosition);
    }

    [Fact]
    public void ScaleTransitionShrinksAwayAndGrowsBack()
    {
        // localScale and originalScale are both (2, 2, 1), and scaleAxis (1, 1, 0) limits the
        // shrink to x and y, so z stays 1. At 0.25 s into Hide, x is expected to be 1, half of 2.
        ScaleTransition scale = Make("Button").AddComponent<ScaleTransition>();
        scale.transform.localScale = new Vector3(2, 2, 1);
        scale.originalScale = new Vector3(2, 2, 1);
        scale.scaleAxis = new Vector3(1, 1, 0);
        scale.Hide();
        Engine.Run(0.25f);
        Assert.Equal(1, scale.transform.localScale.x, 1);
        Engine.Run(0.3f);
        // A completed hide leaves scale (0, 0, 1) and deactivates the object. Unhide must
        // reactivate it at once, before any frame, so that its growth can run.
        Assert.True(scale.IsHidden);
        Assert.False(scale.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0, 1), scale.transform.localScale);

        scale.Unhide();
        Assert.True(scale.gameObject.activeSelf);
        Engine.Run(0.6f);
        Assert.False(scale.IsHidden);
        Assert.Equal(new Vector3(2, 2, 1), scale.transform.localScale);
        // The instant variants toggle activeSelf immediately, and InstantUnhide restores
        // originalScale.
        scale.InstantHide();
        Assert.False(scale.gameObject.activeSelf);
        scale.InstantUnhide();
        Assert.True(scale.gameObject.activeSelf);
        Assert.Equal(new Vector3(2, 2, 1), scale.transform.localScale);
    }

    [Fact]
    public void StateMoverMovesThroughChainedStates()
    {
        // Up waits 0.5 s, moves to y 5, then chains by name to Down, which waits 0.5 s and returns
        // to 0. With shakeSound set, the two states are expected to broadcast two PlaySound
        // messages.
        StateMover mover = Make("Door").AddComponent<StateMover>();
        mover.shakeSound = new AudioClip();
        mover.movementStates = new[]
        {
            new MovementState { name = "Up", targetPosition = new Vector2(0, 5), movementSpeed = 2, startDelay = 0.5f, useNextMovement = true, nextMovementName = "Down" },
            new MovementState { name = "Down", targetPosition = new Vector2(0, 0), movementSpeed = 2, startDelay = 0.5f },
        };
        List<string> ended = new List<string>();
        mover.OnStateEnd += ended.Add;
        int sounds = 0;
        MessageSystem.AddListener<AudioClip, float, float>("PlaySound", (clip, volume, pitch) => sounds++);
        mover.ChangeMovementState("Up");
        // At 0.45 s the mover is still inside Up's start delay, so y has not moved.
        Engine.Run(0.45f);
        Assert.Equal(0, mover.transform.localPosition.y);
        Engine.Run(0.7f);
        Assert.Equal(new Vector3(0, 5, 0), mover.transform.localPosition);
        // Another second covers Down's delay and move. OnStateEnd is expected to fire once per
        // state, in chain order.
        Engine.Run(1f);
        Assert.Equal(new Vector3(0, 0, 0), mover.transform.localPosition);
        Assert.Equal(new[] { "Up", "Down" }, ended);
        Assert.Equal(2, sounds);
        // The instant change reaches y 5 with no delay and no frame.
        mover.InstantChangeMovementState("Up");
        Assert.Equal(5, mover.transform.localPosition.y);
    }

    [Fact]
    public void StateRotatorsTurnToTheirStates()
    {
        // The starting state is set while inactive, so activating the lid alone starts the turn to
        // Open's 90°.
        StateRotator rotator = Inactive<StateRotator>("Lid");
        rotator.startingStateName = "Open";
        rotator.rotationStates = new[]
        {
            new RotationState { name = "Open", targetAngle = 90, rotationSpeed = 2 },
            new RotationState { name = "Closed", targetAngle = 0, rotationSpeed = 2 },
        };
        rotator.gameObject.SetActive(true);
        Engine.Run(0.6f);
        Assert.Equal(90, rotator.transform.eulerAngles.z, 3);
        rotator.InstantChangeRotationState("Closed");
        Assert.Equal(0, rotator.transform.eulerAngles.z, 3);
        List<string> ended = new List<string>();
        // Assignment replaces any earlier handlers. An Open turn that is overridden by an instant
        // change after 0.1 s is expected to raise no OnStateEnd, then or later.
        rotator.OnStateEnd = ended.Add;
        rotator.ChangeRotationState("Open");
        Engine.Run(0.1f);
        rotator.InstantChangeRotationState("Closed");
        Engine.Run(0.6f);
        Assert.Empty(ended);

        // Turn rotates 90° about y and chains to Tilt, which rotates 45° about z after a 0.2 s
        // delay. The shared ended list now collects only the 3D rotator's events.
        StateRotator3D rotator3D = Make("Wheel").AddComponent<StateRotator3D>();
        rotator3D.rotationStates = new[]
        {
            new RotationState3D { name = "Turn", targetAngle = 90, axis = new Vector3(0, 1, 0), rotationSpeed = 2, useNextRotation = true, nextRotationName = "Tilt" },
            new RotationState3D { name = "Tilt", targetAngle = 45, axis = new Vector3(0, 0, 1), rotationSpeed = 2, startDelay = 0.2f },
        };
        rotator3D.OnStateEnd += ended.Add;
        rotator3D.ChangeRotationState("Turn");
        Engine.Run(0.6f);
        Assert.Equal(90, rotator3D.transform.eulerAngles.y, 2);
        Engine.Run(0.8f);
        Vector3 angles = rotator3D.transform.eulerAngles;
        Assert.Equal(90, angles.y, 2);
        Assert.Equal(45, angles.z, 2);
        // Restarting Turn and cutting it off with an instant Tilt is expected to add no events, so
        // the list keeps just the two from the chained run.
        rotator3D.ChangeRotationState("Turn");
        Engine.Run(0.1f);
        rotator3D.InstantChangeRotationState("Tilt");
        Engine.Run(0.8f);
        Assert.Equal(new[] { "Turn", "Tilt" }, ended);
    }

    [Fact]
    public void StateScaler3DStartsOnAwakeAndAnswersTheMessage()
    {
        // startOnAwake and startingState are set while inactive, so activation starts scaling to
        // ON. Along axis (1, 1, 0), x and y reach 2 while z stays 1.
        StateScaler3D scaler = Inactive<StateScaler3D>("Effect");
        scaler.startOnAwake = true;
        scaler.startingState = "ON";
        scaler.scalingStates = new[]
        {
            new ScalingState3D { name = "ON", targetScale = 2, axis = new Vector3(1, 1, 0), scalingSpeed = 2 },
            new ScalingState3D { name = "OFF", targetScale = 0, axis = new Vector3(1, 1, 0), scalingSpeed = 2 },
        };
        scaler.gameObject.SetActive(true);
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(2, 2, 1), scaler.transform.localScale);
        // SendMessage reaches the ChangeScalingState method by name with "OFF" as its argument,
        // and x and y shrink to 0.
        scaler.gameObject.SendMessage("ChangeScalingState", "OFF");
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(0, 0, 1), scaler.transform.localScale);
    }

    [Fact]
    public void TransformerManagerPlaysAndChainsItsTransformers()
    {
        // The object starts with a y rotation of 30. It stays inactive while transformers are
        // added, so Move's playOnAwake takes effect on activation.
        GameObject go = Make("Button");
        go.transform.eulerAngles = new Vector3(0, 30, 0);
        go.SetActive(false);
        TransformerManager manager = go.AddComponent<TransformerManager>();
        tk2dSprite sprite = go.AddComponent<tk2dSprite>();
        tk2dTextMesh text = go.AddComponent<tk2dTextMesh>();
        int done = 0;
        // The chain runs Move to (2, 0, 0), then Spin to z 90, then both transformers named Tint
        // together, turning the sprite red and the text blue. OnDone counts Move's completions.
        manager.transformers.Add(new MoveTransformer { stateName = "Move", targetPosition = new Vector3(2, 0, 0), speed = 2, nextState = "Spin", playOnAwake = true, OnDone = () => done++ });
        manager.transformers.Add(new RotationTransformer { stateName = "Spin", targetAngle = new Vector3(0, 0, 90), speed = new Vector3(0, 0, 2), nextState = "Tint" });
        manager.transformers.Add(new SpriteColorTransformer { stateName = "Tint", targetSprite = sprite, targetColor = Color.red, speed = 2 });
        manager.transformers.Add(new TextColorTransformer { stateName = "Tint", targetText = text, targetColor = Color.blue, speed = 2 });
        go.SetActive(true);
        Engine.Run(0.55f);
        Assert.Equal(new Vector3(2, 0, 0), go.transform.localPosition);
        Assert.Equal(1, done);
        Engine.Run(0.55f);
        // Spin changes only z and keeps the original y of 30.
        Assert.Equal(new Vector3(0, 30, 90), go.transform.eulerAngles);
        Engine.Run(0.55f);
        Assert.Equal(Color.red, sprite.color);
        Assert.Equal(Color.blue, text.color);

        // Both added transformers share the name Nudge and play together. One moves 1 unit up from
        // (2, 0, 0); the other, with RELATIVE angle type, adds 45 to the current z of 90, giving
        // 135.
        manager.transformers.AddTransformer(new RelativeMoveTransformer { stateName = "Nudge", moveAmount = new Vector3(0, 1, 0), speed = 2 }, manager);
        manager.transformers.AddTransformer(new RotationTransformer { stateName = "Nudge", targetAngle = new Vector3(0, 0, 45), speed = new Vector3(0, 0, 2), angleType = RotationTransformer.AngleType.RELATIVE }, manager);
        manager.PlayTransform("Nudge");
        Engine.Run(0.55f);
        Assert.Equal(new Vector3(2, 1, 0), go.transform.localPosition);
        Assert.Equal(135, go.transform.eulerAngles.z, 2);

        // After 0.25 s of replaying Move, x is expected between 0.5 and 1.5. Stop must freeze x
        // there, and done must stay at 1.
        manager.PlayTransform("Move");
        Engine.Run(0.25f);
        manager.transformers[0].Stop();
        float x = go.transform.localPosition.x;
        Engine.Run(1f);
        Assert.InRange(x, 0.5f, 1.5f);
        Assert.Equal(x, go.transform.localPosition.x);
        Assert.Equal(1, done);
    }

    [Fact]
    public void SlicedSpriteAnimatorGrowsTheSpriteAndKeepsTheTabAtHalfHeight()
    {
        // The sliced sprite grows in y to endSizeY 100. The tab is kept at half the current height
        // plus tabOffset.y, so at the end it sits at 100 / 2 + 1 = 51.
        SlicedSpriteAnimator animator = Make("Bubble").AddComponent<SlicedSpriteAnimator>();
        animator.slicedSprite = animator.gameObject.AddComponent<tk2dSlicedSprite>();
        animator.tabSprite = Make("Tab");
        animator.tabOffset = new Vector2(0, 1);
        animator.endSizeY = 100;
        int done = 0;
        animator.OnAnimationDone += () => done++;
        animator.StartAnimation();
        Engine.Run(0.5f);
        float height = animator.slicedSprite.dimensions.y;
        // At 0.5 s the height is expected near 68.75 to whole units, and the tab already follows
        // it.
        Assert.Equal(68.75f, height, 0);
        Assert.Equal(height / 2 + 1, animator.tabSprite.transform.localPosition.y, 3);
        Engine.Run(0.55f);
        Assert.Equal(100, animator.slicedSprite.dimensions.y);
        Assert.Equal(51, animator.tabSprite.transform.localPosition.y);
        Assert.Equal(1, done);

        // After raising startSizeY and calling ResetSprite, FinishAnimation is expected to set the
        // height to endSizeY, 100, at once.
        animator.startSizeY = 20;
        animator.ResetSprite();
        animator.FinishAnimation();
        Assert.Equal(100, animator.slicedSprite.dimensions.y);
    }

    [Fact]
    public void SortingLayerScriptsSetAndFollowTheLayer()
    {
        // In the first frame SortingLayerChange applies its name and order to the target renderer,
        // and SortingLayerMatcher copies the target's layer onto the follower. After
        // SetSortingLayer, the follower must pick up Back / 1 within one frame.
        Renderer target = Make("Target").AddComponent<Renderer>();
        SortingLayerChange change = target.gameObject.AddComponent<SortingLayerChange>();
        change.sortingLayerName = "Front";
        change.sortingOrder = 3;
        Renderer follower = Make("Follower").AddComponent<Renderer>();
        follower.gameObject.AddComponent<SortingLayerMatcher>().targetMatch = target;
        Engine.Frame(0.1f);
        Assert.Equal("Front", target.sortingLayerName);
        Assert.Equal(3, target.sortingOrder);
        change.SetSortingLayer("Back", 1);
        Engine.Frame(0.1f);
        Assert.Equal("Back", follower.sortingLayerName);
        Assert.Equal(1, follower.sortingOrder);
    }

    [Fact]
    public void ProxyShakerShakesTheTargetAndPutsItBack()
    {
        // The shaker sits at (1, 2), and a frame runs before ProxyShake. With speedUp, constant
        // and slowDown each 0.2, the offset from (1, 2) is expected to have length maxIntensity
        // 0.5 at 0.3 s. By 0.7 s it is gone, and DeltaPosition is zero.
        Shaker shaker = Make("Camera", null, 1, 2).AddComponent<Shaker>();
        ProxyShaker proxy = Make("Proxy").AddComponent<ProxyShaker>();
        proxy.shakeTarget = shaker;
        proxy.maxIntensity = 0.5f;
        proxy.speedUp = proxy.constant = proxy.slowDown = 0.2f;
        Engine.Frame(0.1f);
        proxy.ProxyShake();
        Engine.Run(0.3f);
        Vector3 offset = shaker.transform.localPosition - new Vector3(1, 2, 0);
        Assert.Equal(0.5f, offset.magnitude, 3);
        Engine.Run(0.4f);
        Assert.Equal(new Vector3(1, 2, 0), shaker.transform.localPosition);
        Assert.Equal(Vector3.zero, shaker.DeltaPosition);
    }
}
