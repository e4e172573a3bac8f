/*
 * Covers the gun, the enemy AI and player damage on a started level, driven by Engine time steps
 * and simulated key input. The properties look up the player, the gun and the scene's enemy by
 * path on every access, so after Restart they see the new scene. AimAtTheEnemy arms the hand,
 * loads the rounds and moves to stage 2, which opens the door. It then waits and faces straight
 * ahead at the enemy. Tests then assert ammo counters, HP, animator states, played clips and
 * NavMesh state.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// This is the path from the scene root to the right hand; the gun lookup and the
    /// shot-animation checks both build on it.
    /// </summary>
    const string Hand = "Player/Body/UpperBody/RightArm/RightHand";

    static Transform Player
    {
        get { return Find("Player").transform; }
    }

    static Gun Gun
    {
        get { return Find<Gun>(Hand + "/Gun"); }
    }

    static Enemy Zombie
    {
        get { return Find<Enemy>("Objects/Enemy"); }
    }

    /// <summary>
    /// The component must carry an Animator; only base layer 0 is compared against the state name.
    /// </summary>
    static bool Playing(Component component, string state)
    {
        return component.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    /// <summary>
    /// Fires the way a player would, by playing the F key through Program.Play.
    /// </summary>
    static void Fire()
    {
        Program.Play("key F");
    }

    // Armed with the given rounds and looking at the enemy through the open door.
    static void AimAtTheEnemy(int rounds)
    {
        Find<RightHand>(Hand).Armed();
        Gun.SetAmmo(rounds);
        Find<Management>("Management").GoToStage(2);
        // The one-second wait gives stage 2 time to open the door before the look.
        Engine.Run(1f);
        Look(0f, 0f);
        Engine.Frame();
    }

    [Fact]
    public void AmmunitionGoesToTheReserveWithTheReloadSoundAndHand()
    {
        StartLevel(false);
        // At yaw -135 the player faces Objects/Ammo, so firing picks it up, and one frame later
        // the pickup is gone.
        Look(0f, -135f);
        Engine.Frame();
        Fire();

        // Both the total (GetAmmo) and the magazine (_Ammo) read 8, because the empty magazine is
        // filled from the picked-up rounds.
        Assert.Equal(8, Gun.GetAmmo());
        Assert.Equal(8, Gun._Ammo);
        Assert.Contains(Gun._Reload, Gun.GetComponent<AudioSource>().playedClips);
        Assert.True(Playing(Find(Hand).transform, "Hand_Reload"));
        Engine.Frame();
        Assert.Null(Find("Objects/Ammo"));
    }

    [Fact]
    public void TheMagazineLoadsUpToEightOnlyWhenEmpty()
    {
        // Starting with 20 rounds fills the magazine to 8, while GetAmmo still reports all 20, so
        // GetAmmo counts the total.
        StartLevel(true, s => s._Ammunition = 20);
        Engine.Frame();
        Assert.Equal(8, Gun._Ammo);
        Assert.Equal(20, Gun.GetAmmo());

        Gun.SetAmmo(5);
        Assert.Equal(5, Gun._Ammo);
        // With 5 already loaded, AddAmmo(10) leaves the magazine at 5 and raises the total from 5
        // to 15; the magazine only refills from empty.
        Gun.AddAmmo(10);
        Assert.Equal(5, Gun._Ammo);
        Assert.Equal(15, Gun.GetAmmo());

        // After Restart, a level with default settings must start at 0 rounds, so the earlier 20
        // do not carry over.
        Restart();
        StartLevel();
        Engine.Frame();
        Assert.Equal(0, Gun.GetAmmo());
    }

    [Fact]
    public void ShootingSpendsARoundHitsFlashesAndAlarmsEnemiesNearby()
    {
        // The extra enemies exist before the level starts: Near is about 12.8 units from the
        // origin (the square root of 8² + 10²) and Far is 30 units away.
        StartLevel(false, null, () =>
        {
            SceneBuilder.Enemy(Find("Objects"), "Near", new Vector3(8f, 0f, 10f));
            SceneBuilder.Enemy(Find("Objects"), "Far", new Vector3(30f, 0f, 0f));
        });
        AimAtTheEnemy(3);
        AudioSource gunAudio = Gun.GetComponent<AudioSource>();

        Fire();

        // One shot takes the magazine from 3 to 2 and the zombie's HP from 3 to 2.
        Assert.Equal(2, Gun._Ammo);
        Assert.Equal(2, Zombie.HP);
        Assert.True(Gun._MuzzleFlash.isPlaying);
        Assert.True(Playing(Find(Hand).transform, "Hand_Shoot1") || Playing(Find(Hand).transform, "Hand_Shoot2") || Playing(Find(Hand).transform, "Hand_Shoot3"));
        // The alarm reaches Near, which stops waiting and gets followDistance 30, but leaves Far
        // waiting.
        Assert.False(Find<Enemy>("Objects/Near").wait);
        Assert.Equal(30, Find<Enemy>("Objects/Near").followDistance);
        Assert.True(Find<Enemy>("Objects/Far").wait);
        Engine.Run(0.2f);
        Assert.False(Gun._MuzzleFlash.isPlaying);
        Engine.Run(0.6f);
        // After the 0.8 s wait, looking away and back makes the enemy the target again before the
        // second shot.
        Look(0f, 30f);
        Engine.Frame();
        Look(0f, 0f);
        Engine.Frame();
        Fire();
        Assert.Equal(1, Gun._Ammo);
        // The two shots must play different clips.
        Assert.NotSame(gunAudio.playedClips[0], gunAudio.playedClips[1]);
        NoErrors();
    }

    [Fact]
    public void TheCooldownTheEmptyClickAndTheUnarmedHandRefuseShots()
    {
        StartLevel(false);
        AimAtTheEnemy(1);
        RightHand hand = Find<RightHand>(Hand);
        Enemy enemy = Zombie;

        // The only round fires; 0.1 s later the cooldown refuses a shot; at 0.3 s the magazine is
        // empty, and the refusal plays _Empty as the second clip.
        Assert.True(hand.Shoot(enemy));
        Engine.Run(0.1f);
        Assert.False(hand.Shoot(enemy));
        Engine.Run(0.2f);
        Assert.False(hand.Shoot(enemy));
        Assert.Same(Gun._Empty, Gun.GetComponent<AudioSource>().playedClips[1]);

        Gun.SetAmmo(5);
        // While unarmed, Shoot returns false and the 5 rounds stay untouched.
        hand.NotArmed();
        Assert.False(hand.Shoot(enemy));
        Assert.Equal(5, Gun.GetAmmo());
    }

    [Fact]
    public void ADormantEnemyWakesOnSightFollowsAttacksAndCalmsDown()
    {
        StartLevel(false);
        Find<Management>("Management").GoToStage(2);
        Engine.Run(1f);
        Enemy enemy = Zombie;
        // At stage 2 the enemy stays dormant (wait is true) until it sees the player.
        Assert.True(enemy.wait);

        // At z 4.5 the player is in sight. A single 0.1 s step must log the sighting, start the
        // walk, raise followDistance to 30 and give a complete NavMesh path.
        Player.position = new Vector3(0f, 1f, 4.5f);
        Engine.Run(0.1f);
        Assert.Contains("Player in Enemy Sight", Log);
        Assert.True(Playing(enemy, "walk"));
        Assert.Equal(30, enemy.followDistance);
        Assert.Equal(NavMeshPathStatus.PathComplete, enemy.GetComponent<NavMeshAgent>().path.status);

        // At z 10.5 the enemy switches to attacking. One second later the player has lost one of 4
        // HP and the attack animation has already ended.
        Player.position = new Vector3(0f, 1f, 10.5f);
        Engine.Run(0.1f);
        Assert.Equal(3f, enemy.attackDistance);
        Engine.Run(0.9f);
        Assert.Equal(3, Find<Player>("Player").HP);
        Assert.False(Playing(enemy, "attack1"));

        // With the player at z -25, the enemy keeps followDistance 30 for 14 s. By 15.5 s it drops
        // back to 9 and idles.
        Player.position = new Vector3(0f, 1f, -25f);
        Engine.Run(14f);
        Assert.Equal(30, enemy.followDistance);
        Engine.Run(1.5f);
        Assert.Equal(9, enemy.followDistance);
        Assert.True(Playing(enemy, "idle"));
    }

    [Fact]
    public void TheEnemySwitchesStateAtTheFollowAndAttackBands()
    {
        StartLevel(false);
        Enemy enemy = Zombie;
        Engine.Frame();
        // Clearing wait directly makes the enemy react to distance in each frame, without needing
        // a sighting first.
        enemy.wait = false;
        AudioSource walk = Find<AudioSource>("Objects/Enemy/WalkAudio");

        // The player steps through z 2.6, 3.5, 10.5, 9.5 and 8.5 with one frame each. Walking
        // starts and stops at each band. attackDistance reads 3 while attacking and 2 once the
        // enemy walks again.
        Player.position = new Vector3(0f, 1f, 2.6f);
        Engine.Frame();
        Assert.False(walk.isPlaying);
        Player.position = new Vector3(0f, 1f, 3.5f);
        Engine.Frame();
        Assert.True(walk.isPlaying);
        Player.position = new Vector3(0f, 1f, 10.5f);
        Engine.Frame();
        Assert.False(walk.isPlaying);
        Assert.Equal(3f, enemy.attackDistance);
        Player.position = new Vector3(0f, 1f, 9.5f);
        Engine.Frame();
        Assert.False(walk.isPlaying);
        Player.position = new Vector3(0f, 1f, 8.5f);
        Engine.Frame();
        Assert.True(walk.isPlaying);
        Assert.Equal(2f, enemy.attackDistance);
    }

    [Fact]
    public void AFollowingEnemyOpensTheDoorInFrontAndClosesItBehind()
    {
        StartLevel(false);
        Enemy enemy = Zombie;
        objDoor door = Find<objDoor>("Objects/Door");
        // At z 5.2, chasing the player, the enemy must open the door in front of it within one
        // frame. Moved past it to z 1.5, it closes the door and CloseDoor is logged.
        enemy.transform.position = new Vector3(0f, 0f, 5.2f);
        enemy.AttackPlayer();
        Engine.Frame();
        Assert.Equal(1, door.doorStatus);

        enemy.transform.position = new Vector3(0f, 0f, 1.5f);
        Engine.Frame();
        Assert.Equal(0, door.doorStatus);
        Assert.Contains("CloseDoor", Log);
    }

    [Fact]
    public void HitsPlayAReactionAndDeathRemovesTheBody()
    {
        StartLevel(false, null, () => SceneBuilder.Enemy(Find("Objects"), "Woken", new Vector3(8f, 0f, 10f)));
        Enemy enemy = Zombie;
        // destroyAfterDeath makes this body sink and be deactivated, unlike the kept body in the
        // next test.
        enemy.destroyAfterDeath = true;
        Enemy woken = Find<Enemy>("Objects/Woken");
        woken.AttackPlayer();
        Engine.Frame();
        // A hit on a following enemy stops its walk animation and walk audio within 0.2 s.
        woken.GetHit(1);
        Engine.Run(0.2f);
        Assert.False(Playing(woken, "walk"));
        Assert.False(Find<AudioSource>("Objects/Woken/WalkAudio").isPlaying);

        // The first hit wakes the dormant enemy and plays one of three hit animations with the FX
        // sound. The hit of 2 then takes its HP from 2 to 0.
        enemy.GetHit(1);
        Assert.False(enemy.wait);
        Assert.True(Playing(enemy, "hit1") || Playing(enemy, "hit2") || Playing(enemy, "hit3"));
        Assert.True(Find<AudioSource>("Objects/Enemy/FXAudio").isPlaying);
        enemy.GetHit(2);
        Engine.Frame();
        Assert.False(enemy.alive);
        // Within one frame of death, the NavMeshAgent and the Collider are removed.
        Assert.Null(enemy.GetComponent<NavMeshAgent>());
        Assert.Null(enemy.GetComponent<Collider>());
        Assert.Contains(enemy.deathSnd, Find<AudioSource>("Objects/Enemy/FXAudio").playedClips);
        // By 3.1 s the body is sinking below y 0, and by 8.1 s it is deactivated.
        Engine.Run(3.1f);
        Assert.True(enemy.transform.position.y < 0f);
        Engine.Run(5f);
        Assert.False(enemy.gameObject.activeSelf);
    }

    [Fact]
    public void AKeptBodyLosesItsAnimatorAndLoadDeadIsDeadAtOnce()
    {
        StartLevel(false, null, () => SceneBuilder.Enemy(Find("Objects"), "Corpse", new Vector3(5f, 0f, 5f)));
        Enemy enemy = Zombie;
        Engine.Frame();
        // Without destroyAfterDeath the body stays at y 0 and loses its Animator within 2.1 s.
        enemy.GetHit(3);
        Engine.Run(2.1f);
        Assert.Null(enemy.GetComponent<Animator>());
        Assert.Equal(0f, enemy.transform.position.y, 3);

        Enemy corpse = Find<Enemy>("Objects/Corpse");
        // LoadDead puts an enemy straight into the dead state: dead animation, no agent and silent
        // idle audio.
        corpse.LoadDead();
        Engine.Frame();
        Assert.False(corpse.alive);
        Assert.True(Playing(corpse, "dead"));
        Assert.Null(corpse.GetComponent<NavMeshAgent>());
        Assert.False(Find<AudioSource>("Objects/Corpse/IdleAudio").isPlaying);
    }

    [Fact]
    public void HeadsWalkersAndWatchersTurnTowardsThePlayer()
    {
        StartLevel(false);
        // Three look-at behaviours are built: a head under a Zombie_LookAtPlayer, a statue with
        // LookAtPlayer, and an EnemyWalker heading for End.
        GameObject zombie = SceneBuilder.Make("Sitting", Find("Objects"), new Vector3(3f, 1f, 0f));
        SceneBuilder.Box(zombie, new Vector3(8f, 2f, 8f), true);
        zombie.AddComponent<Zombie_LookAtPlayer>();
        Transform head = SceneBuilder.Make("Head", zombie, new Vector3(0f, 0.6f, 0f)).transform;
        head.gameObject.AddComponent<ZombieAnimated_Head>();
        Transform watcher = SceneBuilder.Make("Statue", Find("Objects"), new Vector3(-4f, 3f, 4f)).transform;
        watcher.gameObject.AddComponent<LookAtPlayer>();
        GameObject group = SceneBuilder.Make("Procession", Find("Objects"));
        EnemyWalker walker = SceneBuilder.Make("Walker", group, new Vector3(0f, 0f, -10f)).AddComponent<EnemyWalker>();
        walker.gameObject.AddComponent<Animator>();
        walker.targetTrans = SceneBuilder.Make("End", Find("Objects"), new Vector3(4f, 2f, -10f)).transform;
        Engine.Run(1f);
        Assert.True(Playing(walker, "walk"));
        // After one second the walker, going from x 0 towards End at x 4, is halfway at x 2. By
        // three seconds it has arrived and its Procession group is gone.
        Assert.Equal(2f, walker.transform.position.x, 1);
        Engine.Run(2f);

        Assert.True(Vector3.Dot(head.forward, (Player.position - head.position).normalized) > 0.95f);
        // The statue sits at (-4,3,4) above the player yet stays level (forward.y is 0). It faces
        // along (4,0,-4), the flat direction towards the player at the origin.
        Assert.Equal(0f, watcher.forward.y, 3);
        Assert.True(Vector3.Dot(watcher.forward, new Vector3(4f, 0f, -4f).normalized) > 0.999f);
        Assert.Null(Find("Objects/Procession"));

        Player.position = new Vector3(-6f, 1f, 0f);
        Engine.Run(8f);
        // With the player moved to (-6,1,0), after 8 s the head points mostly downward, with
        // forward.y below -0.5.
        Assert.True(head.forward.y < -0.5f);
    }

    /// <summary>
    /// Rows are difficulty, hit strength and expected HP cost from a start of 4 HP. For example,
    /// difficulty 3 with strength 1 costs 2, leaving 4 - 2 = 2.
    /// </summary>
    [Theory]
    [InlineData(1, 1, 1)]
    [InlineData(1, 2, 1)]
    [InlineData(2, 2, 2)]
    [InlineData(3, 1, 2)]
    public void HitsCostTheirStrengthAdjustedByDifficulty(int difficulty, int strength, int cost)
    {
        StartLevel(true, s => s.difficulty = difficulty);
        Player player = Find<Player>("Player");

        player.GetHit(strength);

        Assert.Equal(4 - cost, player.HP);
    }

    [Fact]
    public void DamageFadesInTheOverlaysAndRegenerationTakesThemBackInReverse()
    {
        StartLevel(false);
        Player player = Find<Player>("Player");
        UnityEngine.UI.Image[] overlays = new UnityEngine.UI.Image[3];
        for (int i = 0; i < 3; i++)
        {
            overlays[i] = Find<UnityEngine.UI.Image>("Player/Body/UpperBody/Head/Camera/FXCanvas/Damage" + (i + 1));
        }
        AudioSource heartbeat = Find<AudioSource>("Player/Heartbeat");

        // Each lost level fades in one more overlay: one hit makes Damage1 nearly opaque while
        // Damage2 stays clear. At HP 1, Damage3 is opaque and the heartbeat volume is 1.4.
        player.GetHit(1);
        Engine.Run(1.1f);
        Assert.True(heartbeat.isPlaying);
        Assert.True(overlays[0].color.a > 0.9f && overlays[1].color.a < 0.1f);
        player.GetHit(1);
        player.GetHit(1);
        Engine.Run(1.1f);
        Assert.Equal(1, player.HP);
        Assert.True(overlays[2].color.a > 0.9f);
        Assert.Equal(1.4f, heartbeat.volume, 3);

        // Regeneration gains one HP within 8 s and clears the overlays in reverse order, Damage3
        // first. After 20 more seconds HP is back at 4, the heartbeat stops and Damage1 is clear.
        Engine.Run(8f);
        Assert.Equal(2, player.HP);
        Engine.Run(1.1f);
        Assert.True(overlays[2].color.a < 0.1f && overlays[1].color.a > 0.9f);
        Engine.Run(20f);
        Assert.Equal(4, player.HP);
        Assert.False(heartbeat.isPlaying);
        Assert.True(overlays[0].color.a < 0.1f);

        // On hard a hit costs two levels, and both levels' effects run.
        Restart();
        StartLevel(true, s => s.difficulty = 3);
        Find<Player>("Player").GetHit(1);
        Engine.Run(1.1f);
        Assert.Equal(2, Find<Player>("Player").HP);
        Assert.True(Find<AudioSource>("Player/Heartbeat").isPlaying);
        Assert.True(Find<UnityEngine.UI.Image>("Player/Body/UpperBody/Head/Camera/FXCanvas/Damage1").color.a > 0.9f);
    }

    [Fact]
    public void DeathStopsTheControlsClosesTheEyesOpensTheDeathMenuAndIgnoresLaterHits()
    {
        StartLevel(true, s => s.useController = false);
        Engine.Frame();
        Player player = Find<Player>("Player");

        // A hit of 5 takes 4 HP to -1. The next hit is ignored, so HP stays at -1.
        player.GetHit(5);
        player.GetHit(1);
        Assert.Equal(-1, player.HP);
        Assert.False(Find<RBCharacterController>("Player").active);
        Assert.Contains(player.DeathSound, player._Voice.playedClips);
        Assert.Equal(1f, Find<UnityEngine.UI.Image>("Player/Body/UpperBody/Head/Camera/FXCanvas/Damage3").color.a);
        Assert.False(Find<OVRScreenFade>("Player/Body/UpperBody/Head/Camera").isOpen);
        Assert.True(Playing(Find("Player/Body").transform, "CamDeath"));
        // The death menu is shown by 2.1 s and timeScale is set to 0.00001. HP is still -1 after
        // 12 more seconds, so a dead player does not regenerate.
        Engine.Run(2.1f);
        Assert.True(Find("Player/Interface/TouchMenu/Canvas/DeathMenu").activeSelf);
        Assert.Equal(0.00001f, Time.timeScale);
        Engine.Run(12f);
        Assert.Equal(-1, player.HP);
    }
}
