/*
 * Checks story events and small effect components. Eventers are exercised on a level by moving and
 * turning the player, with the Management stage deciding whether they fire. The effect components
 * are built on bare objects with SceneBuilder and checked by stepping time: flashlight bursts,
 * subtitle and image fades, moves and flights, and pulsing circles.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests : GameTest
{
    static Transform Player
    {
        // Looked up on every read, so moving it after a restart or a new level still reaches the
        // live player.
        get { return Find("Player").transform; }
    }

    // An Eventer on the given stage with a raycast target two units ahead and, if asked, a trigger
    // around the player's start.
    static Eventer Watched(int atStage, bool withCollision)
    {
        GameObject go = SceneBuilder.Make("Apparition", Find("Objects"));
        Eventer eventer = go.AddComponent<Eventer>();
        eventer.atStage = atStage;
        GameObject target = SceneBuilder.Make("Figure", go, new Vector3(0f, 1.6f, 2f));
        // The EventRaycast tag, a box and an EventerRaycast make the figure something a gaze ray
        // can hit.
        target.tag = "EventRaycast";
        SceneBuilder.Box(target, new Vector3(0.4f, 0.4f, 0.4f));
        target.AddComponent<EventerRaycast>();
        if (withCollision)
        {
            SceneBuilder.EventerTrigger(go, new Vector3(0f, 1f, -3f), new Vector3(2f, 2f, 2f));
        }
        // One frame lets the new components start before the test moves or turns the player.
        Engine.Frame();
        return eventer;
    }

    [Fact]
    public void WalkingIntoTheEventsTriggerMovesTheStoryOnAndHidesItAfterItsSound()
    {
        StartLevel();
        GameObject eventer = Find("Objects/Eventer");
        // This point lies inside the level's Eventer trigger: the stage moves to 2, the door's
        // status becomes 1, and the sound starts.
        Player.position = new Vector3(6f, 1f, 2f);
        Engine.Frame();

        Assert.Contains("Event called Eventer Activated", Log);
        Assert.Equal(2, Find<Management>("Management").Stage);
        Assert.Equal(1, Find<objDoor>("Objects/Door").doorStatus);
        Assert.True(eventer.GetComponent<AudioSource>().isPlaying);
        // The object stays active through 0.9 s and hides by 1.1 s, once its sound has played.
        Engine.Run(0.9f);
        Assert.True(eventer.activeSelf);
        Engine.Run(0.2f);
        Assert.False(eventer.activeSelf);
        NoErrors();
    }

    [Fact]
    public void AnEventerOnAnotherStageDoesNothing()
    {
        StartLevel();
        // With the stage moved to 3, the same trigger must not fire this Eventer.
        Find<Management>("Management").GoToStage(3);
        Player.position = new Vector3(6f, 1f, 2f);
        Engine.Run(0.1f);

        Assert.DoesNotContain("Event called", Log);
        Assert.False(Find<Eventer>("Objects/Eventer").activated);
    }

    [Fact]
    public void LookingAtARaycastEventRunsIt()
    {
        StartLevel(false);
        // Facing 90 degrees away, the gaze misses the figure; facing 0 degrees, it hits the figure
        // two units ahead and the event runs.
        Look(0f, 90f);
        Eventer eventer = Watched(0, false);
        Engine.Frame();
        Assert.False(eventer.activated);

        Look(0f, 0f);
        Engine.Frame();
        Assert.True(eventer.activated);
        Assert.Equal(1, Find<Management>("Management").Stage);
    }

    [Fact]
    public void AnEventerWithBothTriggersNeedsBoth()
    {
        StartLevel(false);
        Eventer eventer = Watched(1, true);
        // goToNextStage is set so that activation can be checked by the stage reaching 2.
        eventer.goToNextStage = true;
        Look(0f, 0f);
        Engine.Frame();
        Assert.False(eventer.activated);

        // Standing in the trigger while facing away is not enough; the gaze must also hit while
        // the player is inside.
        Look(0f, 180f);
        Player.position = new Vector3(0f, 1f, -3f);
        Engine.Frame();
        Assert.False(eventer.activated);

        Look(0f, 0f);
        Engine.Run(0.1f);
        Assert.True(eventer.activated);
        Assert.Equal(2, Find<Management>("Management").Stage);
    }

    [Fact]
    public void TheFlashlightFlickersInBurstsAndSwitchesOffAndOn()
    {
        Light light = SceneBuilder.Make("Flashlight").AddComponent<Light>();
        // The flashlight's base intensity is 1.5, and every later check compares against it.
        light.intensity = 1.5f;
        Flashlight flashlight = light.gameObject.AddComponent<Flashlight>();
        Engine.Frame();

        bool flickered = false;
        // Waits at most 6250 frames for any change from the base intensity, which marks the start
        // of a burst.
        for (int i = 0; i < 6250 && !flickered; i++)
        {
            Engine.Frame();
            flickered = light.intensity != 1.5f;
        }
        Assert.True(flickered);
        Assert.True(flashlight.BlinkOn);
        // Five seconds later the burst is over and the intensity is back at the base value.
        Engine.Run(5f);
        Assert.False(flashlight.BlinkOn);
        Assert.Equal(1.5f, light.intensity);

        flashlight.Switch();
        Assert.Equal(0f, light.intensity);
        // Switched off, the light stays at 0 even after 130 s, so bursts cannot turn it back on.
        Engine.Run(130f);
        Assert.Equal(0f, light.intensity);
        flashlight.Switch();
        Assert.Equal(1.5f, light.intensity);
        light.intensity = 0.2f;
        // resetIntensity puts back the 1.5 set at start, whatever value the light holds now.
        flashlight.resetIntensity();
        Assert.Equal(1.5f, light.intensity);
    }

    [Fact]
    public void SubtitlesFadeInHoldAndFadeOutAndANewLineReplacesTheOld()
    {
        Text text = SceneBuilder.Make("Subtitle").AddComponent<Text>();
        Subtitle subtitle = text.gameObject.AddComponent<Subtitle>();
        Engine.Frame();

        subtitle.NewSubtitle("Who is there?");
        Assert.Equal("Who is there?", text.text);
        Engine.Run(0.7f);
        // After 0.7 s the fade-in has ended at an alpha between 0.8 and 0.86, not 1; the line
        // holds there through 3.5 s and is gone by 4.3 s.
        Assert.InRange(text.color.a, 0.8f, 0.86f);
        Engine.Run(2.8f);
        Assert.InRange(text.color.a, 0.8f, 0.86f);
        Engine.Run(0.8f);
        Assert.InRange(text.color.a, 0f, 0.01f);

        subtitle.NewSubtitle("Run.");
        Engine.Run(1f);
        // A new line during a fade replaces the text at once, restarts from alpha 0, and fades in
        // again within 3 s.
        subtitle.NewSubtitle("Hide!");
        Assert.Equal("Hide!", text.text);
        Assert.Equal(0f, text.color.a);
        Engine.Run(3f);
        Assert.InRange(text.color.a, 0.8f, 0.86f);
    }

    [Fact]
    public void ImagesAndEyesFadeAndSnapTheirAlpha()
    {
        GameObject go = SceneBuilder.Make("Overlay");
        // The object stays inactive until fadeInOnStart is set, so the flag is in place before the
        // component is enabled.
        go.SetActive(false);
        Image image = go.AddComponent<Image>();
        image.color = new Color(1f, 0f, 0f, 0f);
        go.AddComponent<ImageFade>().fadeInOnStart = true;
        go.SetActive(true);
        Image eyeImage = SceneBuilder.Make("Eyes").AddComponent<Image>();
        eyeImage.color = new Color(0f, 0f, 0f, 0f);
        Eyes eyes = eyeImage.gameObject.AddComponent<Eyes>();
        Engine.Frame();

        eyes.CloseEyes();
        Engine.Run(0.5f);
        // The eyes take about a second to close: roughly half alpha at 0.5 s and full at 1.1 s,
        // while the image fades in over the same time.
        Assert.InRange(eyeImage.color.a, 0.4f, 0.6f);
        Assert.True(image.color.a > 0.5f);
        Engine.Run(0.6f);
        Assert.Equal(1f, eyeImage.color.a);
        Assert.True(image.color.a > 0.99f);

        eyes.OpenEyes();
        go.GetComponent<ImageFade>().FadeOut();
        Engine.Run(1.1f);
        Assert.Equal(0f, eyeImage.color.a);
        Assert.True(image.color.a < 0.01f);
        // SetAlpha applies at once, with no frame in between.
        eyes.SetAlpha(0.3f);
        go.GetComponent<ImageFade>().SetAlpha(0.7f);
        Assert.Equal(0.3f, eyeImage.color.a);
        Assert.Equal(0.7f, image.color.a);
    }

    [Fact]
    public void MovesAndFlightsReachTheirTargetsAndStop()
    {
        GameObject crate = SceneBuilder.Make("Crate", null, new Vector3(1f, 0f, 0f));
        MoveTo move = crate.AddComponent<MoveTo>();
        move._TargetPosition = new Vector3(1f, 2f, 0f);
        // The raven is a child of a perch at y 5, so its local and world positions differ by five
        // units on y.
        GameObject raven = SceneBuilder.Make("Raven", SceneBuilder.Make("Perch", null, new Vector3(0f, 5f, 0f)));
        FlyToPos fly = raven.AddComponent<FlyToPos>();
        fly._TargetPosition = new Vector3(0f, 0f, 3.4f);
        fly._TargetRotation = new Vector3(0f, 90f, 0f);
        Engine.Frame();

        move.MoveToTargetPosition();
        fly.Action(true);
        Engine.Run(1.1f);
        AssertNear(new Vector3(1f, 2f, 0f), crate.transform.localPosition);
        // At 1.1 s the flight is part way along, with local z between 1.7 and 2 of the target 3.4.
        Assert.InRange(raven.transform.localPosition.z, 1.7f, 2f);
        Engine.Run(1f);
        AssertNear(new Vector3(0f, 0f, 3.4f), raven.transform.localPosition);
        Assert.Equal(90f, raven.transform.localEulerAngles.y, 1);
        // By 2.1 s the flight has arrived, turned to 90 degrees and cleared _isLerping.
        Assert.False(fly._isLerping);

        move.MoveToOriginalPosition();
        fly.Action(false);
        Engine.Run(0.5f);
        // Stop freezes the raven where it is, while the crate still returns to (1, 0, 0).
        fly.Stop();
        Vector3 stopped = raven.transform.localPosition;
        Engine.Run(1.1f);
        AssertNear(new Vector3(1f, 0f, 0f), crate.transform.localPosition);
        Assert.Equal(stopped, raven.transform.localPosition);

        fly._TargetPosition = new Vector3(2f, 6f, 0f);
        fly.Action(false);
        Engine.Run(3f);
        // Action(false) is expected to reach the target as a world position: local (2, 6, 0) would
        // sit at world (2, 11, 0) under the perch.
        AssertNear(new Vector3(2f, 6f, 0f), raven.transform.position);
    }

    [Fact]
    public void CirclesGrowAndFadeOnTheirRepeat()
    {
        SpriteRenderer sprite = SceneBuilder.Make("Circle").AddComponent<SpriteRenderer>();
        Circles circles = sprite.gameObject.AddComponent<Circles>();
        // The circle is expected to start invisible, show by 0.6 s, grow past scale 2 while fading
        // by 2 s, and be small and visible again at 2.6 s.
        circles.Timer = 2f;
        circles.Latency = 0.5f;
        Engine.Frame();
        Assert.Equal(0f, sprite.color.a);

        Engine.Run(0.6f);
        Assert.True(sprite.color.a > 0.8f);
        Engine.Run(1.4f);
        Assert.True(sprite.transform.localScale.x > 2f);
        Assert.True(sprite.color.a < 0.6f);
        Engine.Run(0.6f);
        Assert.True(sprite.transform.localScale.x < 1.5f);
        Assert.True(sprite.color.a > 0.8f);
    }
}
