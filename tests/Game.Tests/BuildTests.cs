/*
 * Checks that settings survive a restart, that jumping to a stage runs that stage's content, and
 * that an Eventer fires its own event and every Event_* component on the same object exactly once.
 * Each test builds or starts a scene through the GameTest and SceneBuilder helpers and advances
 * time with Engine. It then checks component fields, the shared Log text and NoErrors.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class BuildTests : GameTest
{
    [Fact]
    public void SettingsPersistToTheNextStart()
    {
        Settings settings = SceneBuilder.CreateSettings();
        settings.graphics = 3;
        settings.difficulty = 1;
        settings.SaveSettings();

        // Restart sits between the save and the second CreateSettings, so the values checked after
        // it can only come from what SaveSettings stored, not from the first Settings instance.
        Restart();
        Settings next = SceneBuilder.CreateSettings();

        Assert.Equal(3, next.graphics);
        Assert.Equal(1, next.difficulty);
    }

    [Fact]
    public void GoToStageRunsThatStagesContent()
    {
        StartLevel();
        objDoor door = Find<objDoor>("Objects/Door");

        Find<Management>("Management").GoToStage(2);

        Assert.Equal(2, Find<Management>("Management").Stage);
        // Going to stage 2 must also open Objects/Door, which reads as doorStatus 1, and must
        // write the stage name into the log.
        Assert.Equal(1, door.doorStatus);
        Assert.Contains("Stage 2", Log);
        NoErrors();
    }

    [Fact]
    public void EventerRunsEachEventComponentOnceThenHides()
    {
        StartLevel();
        GameObject objects = Find("Objects");
        GameObject eventer = SceneBuilder.Make("Story", objects);
        // The object stays inactive until every Event_* component has its fields set, so their
        // start-up code only runs once the setup is complete.
        eventer.SetActive(false);
        eventer.AddComponent<AudioSource>();
        Eventer script = eventer.AddComponent<Eventer>();
        int invoked = 0;
        script._Action.AddListener(() => invoked++);

        GameObject animated = SceneBuilder.Make("Animated", objects);
        Event_Animation animation = eventer.AddComponent<Event_Animation>();
        animation._AnimationObject = animated;
        animation._AnimationClip = new AnimationClip { name = "Swing" };
        eventer.AddComponent<Event_Audio>()._AudioClip = AudioClip.Create("Scream", 22050, 1, 44100, false);
        eventer.AddComponent<Event_Door>()._Door = Find<objDoor>("Objects/Door");
        GameObject hidden = SceneBuilder.Make("Hidden", objects, default(Vector3), false);
        eventer.AddComponent<Event_GameObject>()._GameObject = hidden;
        Event_MoveObject move = eventer.AddComponent<Event_MoveObject>();
        move._Object = SceneBuilder.Make("Crate", objects).AddComponent<FlyToPos>();
        move._TargetPosition = new Vector3(0f, 0f, 1f);
        objAmmo ammo = SceneBuilder.Make("Clip", objects, default(Vector3), false).AddComponent<objAmmo>();
        Event_SpawnAmmo spawn = eventer.AddComponent<Event_SpawnAmmo>();
        spawn._Ammo = ammo;
        spawn._AmmunitionAmount = 5;
        Transform target = SceneBuilder.Make("Target", objects, new Vector3(3f, 1f, -3f)).transform;
        eventer.AddComponent<Event_Teleport>()._Target = target;
        eventer.SetActive(true);
        Engine.Frame();

        // The second Action call checks the run-once rule: the listener count must still be 1
        // afterwards.
        script.Action();
        script.Action();

        Assert.Equal(1, invoked);
        Assert.True(animated.GetComponent<Animation>().IsPlaying("Swing"));
        Assert.True(eventer.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, Find<objDoor>("Objects/Door").doorStatus);
        Assert.True(hidden.activeSelf);
        Assert.True(ammo.gameObject.activeSelf);
        Assert.Equal(5, ammo._AmmunitionAmount);
        Assert.True(eventer.GetComponent<Event_Teleport>()._Active);
        // At 1.5 s the teleport and the move are done but the eventer is still active; at 2.5 s it
        // has hidden itself.
        Engine.Run(1.5f);
        Assert.True(eventer.activeSelf);
        Assert.Equal(new Vector3(3f, 1f, -3f), Find("Player").transform.position);
        Assert.Equal(new Vector3(0f, 0f, 1f), move._Object.transform.localPosition);
        Engine.Run(1f);
        Assert.False(eventer.activeSelf);
        NoErrors();
    }
}
