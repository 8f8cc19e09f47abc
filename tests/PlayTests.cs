/*
 * Drives whole scenes of the game through scripted input and frame waits, then checks the player,
 * enemies, boons, waves, drops and room layout against exact numbers. Each test loads a scene
 * (mostly "Reef1") or builds components by hand, then sends commands through Do, such as stick
 * values, key presses, waits, clicks and "show", which returns screen text to search. The static
 * helpers at the top read the live PlayerController and PlayerData, the BoonManager held by the
 * Zenject project container, and private fields by name. State carried between scenes goes through
 * that container and PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Zenject;

public class PlayTests : GameTest
{
    static PlayerController P => Find<PlayerController>();
    static PlayerData D => Find<PlayerData>();
    static Vector3 Pos => P.transform.position;
    static BoonManager Boons => ProjectContext.Instance.Container.Resolve<BoonManager>();
    /// <summary>
    /// Looks up a boon asset by its display name among all boons; gives null if no boon has that
    /// name.
    /// </summary>
    static Boon B(string name) => Scenes.AllBoons.Find(b => b.boonName == name);
    /// <summary>
    /// Reads the enemy's private "health" field; a fresh crab reads 30 in these tests.
    /// </summary>
    static int Hp(EnemyAI e) => Field<int>(e, "health");
    static EnemyAI[] Enemies => Object.FindObjectsByType<EnemyAI>(FindObjectsSortMode.None);
    /// <summary>
    /// Indexes both the wave and the prefab inside it by i, so 0 gives the first wave's first
    /// prefab (the crab) and 1 the second wave's second prefab (the eel).
    /// </summary>
    static GameObject Prefab(int i) => Find<WaveSpawner>().waves[i].enemyPrefabs[i];
    static EnemyAI Spawn(int i, float x, float z) => Object.Instantiate(Prefab(i), new Vector3(x, 1, z), Quaternion.identity).GetComponent<EnemyAI>();
    /// <summary>
    /// Joins the boon-affected stats into one string so a whole stat set can be compared before and
    /// after a level change.
    /// </summary>
    static string Stats(PlayerData d) => $"{d.MaxHealth} {d.Armor} {d.AdditionalCritChance} {d.Vamp} {d.AttackPrefab} {d.AoEPrefab}";

    /// <summary>
    /// Kills every live enemy, then waits 1.7 s, which is longer than the 1.3 s + 0.4 s gap the
    /// wave test measures, so the next wave has spawned when this returns.
    /// </summary>
    static void KillAll()
    {
        foreach (var e in Enemies) e.TakeDamage(999);
        Do("wait 1.7");
    }

    /// <summary>
    /// Builds a WaveSpawner on an inactive object so its spawn points and waves are in place before
    /// the component's startup runs on activation, then steps one frame to let it act.
    /// </summary>
    static WaveSpawner Spawner(int points, params GameObject[][] waves)
    {
        var go = new GameObject("W");
        go.SetActive(false);
        var s = go.AddComponent<WaveSpawner>();
        s.spawnPoints = Enumerable.Range(0, points).Select(_ => new GameObject("P").transform).ToList();
        s.waves = waves.Select(w => new WaveSpawner.Wave { enemyPrefabs = w }).ToArray();
        go.SetActive(true);
        Engine.Step();
        return s;
    }

    [Fact]
    public void PlayStickWalksSpaceDashesReleaseStopsAndTheWallBlocks()
    {
        Load("Reef1");
        // Full stick for 0.5 s should move about 3 units, i.e. a walking speed near 6 per second.
        Do("set <Gamepad>/leftStick 1,0");
        Do("wait 0.5");
        var walked = Pos.x;
        Assert.InRange(walked, 2.5f, 3.5f);
        Do("press <Keyboard>/space");
        Do("wait 0.25");
        // A dash adds more than 4 units in 0.25 s on top of the walked distance.
        Assert.True(Pos.x - walked > 4);
        Do("set <Gamepad>/leftStick 0,0");
        var stopped = Pos;
        Do("wait 0.5");
        Assert.Equal(stopped, Pos);
        Do("set <Gamepad>/leftStick 1,0");
        // Attacking while walking must not stop the player at the wall; after 3 s the player rests
        // at x = 19.
        Do("press <Keyboard>/j");
        Do("wait 3");
        Assert.Equal(19f, Pos.x, 3);
    }

    [Fact]
    public void PlayDashNeedsStickAndWaitsOutItsCooldown()
    {
        Load("Reef1");
        // With the stick at rest no dash starts, so a dash needs a direction.
        Do("press <Keyboard>/space");
        Assert.False(P.IsDashing());
        Do("set <Gamepad>/leftStick 0,1");
        Do("press <Keyboard>/space");
        Assert.True(P.IsDashing());
        Do("wait 0.5");
        // 0.5 s after the first dash is still inside the cooldown; 1.5 s after it is past it.
        Do("press <Keyboard>/space");
        Assert.False(P.IsDashing());
        Do("wait 1");
        Do("press <Keyboard>/space");
        Assert.True(P.IsDashing());
    }

    [Fact]
    public void PlayPlayerAboveGroundFallsAndLands()
    {
        Load("Reef1");
        P.transform.position = new Vector3(0, 5, 0);
        Do("wait 0.3");
        // After 0.3 s the player is falling but not yet down; by 1.3 s it sits at ground height 1.
        Assert.InRange(Pos.y, 1.5f, 4.5f);
        Do("wait 1");
        Assert.Equal(1f, Pos.y);
        Assert.Equal("FallingEnd", P.GetComponentInChildren<Animator>().state);
    }

    [Fact]
    public void PlayAttackSurgesForwardAboutOneUnitThenGivesControlBack()
    {
        Load("Reef1");
        Do("press <Keyboard>/j");
        Assert.False(P.CanMove);
        Do("wait 0.2");
        var surged = Pos;
        Do("wait 0.5");
        Assert.Equal(surged, Pos);
        // The surge goes about one unit along +z with no sideways drift, and the position then
        // stays put.
        Assert.InRange(surged.z, 0.7f, 1.3f);
        Assert.Equal(0f, surged.x);
        Assert.True(P.CanMove);
    }

    [Fact]
    public void PlayHitCostsArmouredDamageKnocksBackAndGuardsUntilSettled()
    {
        Load("Reef1");
        // Each 30-point hit is scaled by 0.75 to 22.5; the 77 shown means 23 was taken once, so
        // the second call during knockback costs nothing.
        D.Armor = 0.25f;
        P.ApplyDamage(Vector3.right, 300, 30);
        P.ApplyDamage(Vector3.right, 300, 30);
        Assert.Contains("Health: 77/100", Do("show"));
        Assert.False(P.CanMove);
        Do("wait 1");
        Assert.True(P.CanMove);
        Assert.InRange(Pos.x, 0.5f, 1.5f);
        P.ApplyDamage(Vector3.right, 300, 30);
        // After settling, another 23 is taken: 77 − 23 = 54.
        Assert.Equal(54, D.Health);
    }

    [Fact]
    public void PlayDeathWithLivesLockedShowsDeathScreenAndRemovesPlayer()
    {
        Load("Reef1");
        // 10 health is below one hit, so this blow is lethal.
        D.Health = 10;
        P.ApplyDamage(Vector3.right, 300, 30);
        var screen = Do("show");
        Assert.Contains("You died", screen);
        Assert.DoesNotContain("Player @", screen);
        Assert.DoesNotContain("Socket", screen);
    }

    [Fact]
    public void PlayUnlockedExtraLifeRecoversOnceThenDeathIsFinal()
    {
        // Setting this flag before loading makes the extra-life heart appear in the UI.
        PlayerPrefs.SetInt("fucked_shrimp", 1);
        Load("Reef1");
        Assert.Contains("[Life: Heart]", Do("show"));
        D.Health = 10;
        P.ApplyDamage(Vector3.right, 300, 30);
        var screen = Do("show");
        // The lethal hit is absorbed: health refills, the heart becomes an empty socket, and the
        // stored life count falls to 0.
        Assert.Contains("Health: 100/100", screen);
        Assert.Contains("[LifeSocket: Socket]", screen);
        Assert.DoesNotContain("[Life: Heart]", screen);
        Assert.Equal(0, PlayerPrefs.GetInt("livesCount"));
        // The wait lets the hit guard end so the next blow lands and, with no life left, kills.
        Do("wait 1");
        D.Health = 10;
        P.ApplyDamage(Vector3.right, 300, 30);
        screen = Do("show");
        Assert.Contains("You died", screen);
        Assert.DoesNotContain("Player @", screen);
    }

    [Fact]
    public void PlayThreeAttacksKillACrabThatDropsItsCoinAndVanishes()
    {
        Load("Reef1");
        // Forces the prefab's first drop entry to probability 1 so the coin always drops.
        Prefab(0).GetComponent<ItemDropper>().itemProbabilities[0].probability = 1;
        var crab = Spawn(0, 0, 1);
        for (int i = 0; i < 3; i++)
        {
            Do("press <Keyboard>/j");
            // Three 10-point hits bring the crab from 30 to 0.
            Do("wait 0.35");
        }
        Assert.True(crab.IsDead);
        var at = crab.transform.position;
        Do("wait 0.3");
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(crab == null);
        Assert.Equal(at, GameObject.Find("Coin(Clone)").transform.position);
    }

    [Fact]
    public void PlayCritDoublesDamageAndVampHealsUpToMaxHealth()
    {
        Load("Reef1");
        var crab = Spawn(0, 0, 1);
        D.AdditionalCritChance = 1;
        D.Vamp = 3;
        D.Health = 98;
        // A fixed seed makes the crit roll repeatable; crit chance 1 doubles the 10-point hit to
        // 20, leaving the crab at 10.
        Random.InitState(1);
        Do("press <Keyboard>/j");
        Assert.Equal(10, Hp(crab));
        // Vamp 3 on 98 health would reach 101, but it is capped at max health 100.
        Assert.Equal(100, D.Health);
        Assert.Contains("Health: 100/100", Do("show"));
    }

    [Fact]
    public void PlayNoAttackWhileDashingOrHit()
    {
        Load("Reef1");
        var crab = Spawn(0, 1.5f, 0);
        Do("set <Gamepad>/leftStick 1,0");
        Do("press <Keyboard>/space");
        Do("press <Keyboard>/j");
        Do("set <Gamepad>/leftStick 0,0");
        Do("wait 0.5");
        crab.transform.position = Pos + Vector3.forward;
        // A zero-force hit still puts the player in the hit state, so the next attack is refused
        // too.
        P.ApplyDamage(Vector3.up, 0, 1);
        Do("press <Keyboard>/j");
        // 30 is a fresh crab's health: neither the attack during the dash nor the one after the
        // hit landed.
        Assert.Equal(30, Hp(crab));
    }

    [Fact]
    public void PlayFireAttackEffectSpawnsItsPrefabWhereTheAttackStarts()
    {
        Load("Reef1");
        new FireAttack().ApplyEffect(D);
        Do("press <Keyboard>/j");
        // The effect prefab appears at the player's starting point (0,1,0), where the attack
        // began.
        Assert.Equal(new Vector3(0, 1, 0), GameObject.Find("FireAttack(Clone)").transform.position);
    }

    [Fact]
    public void PlayDashWithAoEEffectHitsEnemiesInRadiusOnce()
    {
        Load("Reef1");
        new FireAoE().ApplyEffect(D);
        var near = Spawn(0, 0, 2.5f);
        var far = Spawn(0, 0, -4);
        Do("set <Gamepad>/leftStick 1,0");
        Do("press <Keyboard>/space");
        Do("wait 0.3");
        Assert.NotNull(GameObject.Find("FireAoE(Clone)"));
        // The near crab at 2.5 units takes one 10-point hit (30 → 20); the far one at 4 units is
        // untouched.
        Assert.Equal(20, Hp(near));
        Assert.Equal(30, Hp(far));
    }

    [Fact]
    public void PlayClearedLevelOffersBoonsAndThePickedOneCarriesIntoTheNextLevel()
    {
        Load("Reef1");
        // Reef1 has two waves, one crab then two enemies, so two clears reach the boon offer.
        KillAll();
        KillAll();
        var offered = Object.FindObjectsByType<BoonCard>(FindObjectsSortMode.None).Select(c => Field<Boon>(c, "_assignedBoon")).ToList();
        // Time scale 0 means the game is paused while the cards are shown.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(3, offered.Distinct().Count());
        var data = D;
        var before = Stats(data);
        Do("click Pick 1");
        var after = Stats(data);
        Assert.NotEqual(before, after);
        Do("wait 1");
        // The old PlayerData is destroyed by the scene change, so the stats checked next come from
        // the new level's copy.
        Assert.True(data == null);
        // The BoonManager lives in the project container, so it keeps the picked boon across the
        // load.
        Assert.Equal(new[] { offered[0] }, Boons.currentBoons);
        Assert.Equal(after, Stats(D));
        Assert.Contains($"[BoonImage: {offered[0].icon.name}]", Do("show"));
        // Calling the refresh again must not add a second background; only one "[BoonBG" line may
        // remain.
        Find<BoonDisplayUI>().UpdateBoonDisplay();
        Assert.Single(Do("wait 0.1").Split('\n'), line => line.StartsWith("[BoonBG"));
    }

    [Fact]
    public void PlayBoonCardsOfferOnlyUnheldBoonsTintedByElement()
    {
        Load("Reef1");
        // Holds every boon except two, so only those two can be offered.
        Boons.currentBoons.AddRange(Scenes.AllBoons.Where(b => b.boonName != "Hard Shell" && b.boonName != "Ice Strike"));
        // Invokes the spawner's completion event directly to open the boon offer without fighting.
        Field<UnityEvent>(Find<WaveSpawner>(), "onAllWavesCompleted").Invoke();
        var cards = Object.FindObjectsByType<BoonCard>(FindObjectsSortMode.None).ToDictionary(c => Field<Boon>(c, "_assignedBoon").boonName);
        Assert.Equal(new[] { "Hard Shell", "Ice Strike" }, cards.Keys.OrderBy(n => n));
        Assert.Equal(B("Ice Strike").element.elementColor, cards["Ice Strike"].boonBG.color);
        // Ice Strike's background takes its element colour; Hard Shell stays white.
        Assert.Equal(Color.white, cards["Hard Shell"].boonBG.color);
    }

    [Fact]
    public void PlayExclusiveBoonReplacesTheHeldOneAndRemovesItsEffect()
    {
        Load("Reef1");
        Boons.AddBoon(B("Fire Strike"));
        // Ice Strike replaces Fire Strike, so the attack prefab switches to ice and Fire Strike is
        // not saved.
        Boons.AddBoon(B("Ice Strike"));
        Assert.Equal("IceAttack", D.AttackPrefab.name);
        // Exclusivity is set on the assets at runtime, so the later boon of each pair replaces the
        // earlier one.
        B("Hard Shell").mutuallyExclusiveWith = new[] { B("Big Heart") };
        B("Leech").mutuallyExclusiveWith = new[] { B("Sharp Claws") };
        foreach (var name in new[] { "Hard Shell", "Big Heart", "Sharp Claws", "Leech" }) Boons.AddBoon(B(name));
        Assert.Equal(0f, D.Armor);
        Assert.Equal(0f, D.AdditionalCritChance);
        // Held boons are saved as comma-separated names in the order they were added.
        Assert.Equal("Ice Strike,Big Heart,Leech", PlayerPrefs.GetString("BoonData"));
    }

    [Fact]
    public void PlayBigHeartAddsHealthOnceAndHealthCarriesToTheNextLevel()
    {
        Load("Reef1");
        Boons.AddBoon(B("Big Heart"));
        // Big Heart raises health to 200; the 30-point hit then leaves 170, which must carry into
        // Reef2.
        Assert.Equal(200, D.Health);
        P.ApplyDamage(Vector3.right, 0, 30);
        Load("Reef2");
        var screen = Do("show");
        Assert.Contains("Health: 170/200", screen);
        Assert.Contains("[BoonImage: Heart]", screen);
    }

    [Fact]
    public void PlayHeldBoonsAreSavedAndRestoredByContinueAfterRestart()
    {
        Load("Reef1");
        PlayerPrefs.SetInt("shark_meet_seen", 1);
        Boons.AddBoon(B("Hard Shell"));
        // Adds a boon name that matches no asset, so the restore on Continue must skip it and keep
        // only Hard Shell.
        PlayerPrefs.SetString("BoonData", PlayerPrefs.GetString("BoonData") + ",Gone");
        PlayerPrefs.Save();
        // Confirms nothing has logged an error before the boot, so the restart begins clean.
        Assert.Empty(Engine.Errors);
        Scenes.Boot();
        Do("click Continue");
        Do("wait 1");
        Assert.Equal(new[] { B("Hard Shell") }, Boons.currentBoons);
        Assert.Equal(0.25f, D.Armor);
        Assert.Contains("[BoonImage: Shell]", Do("show"));
    }

    [Fact]
    public void PlayNextWaveComesASecondAfterAClearAndTheLastOffersBoons()
    {
        Load("Reef1");
        Assert.Single(Enemies).TakeDamage(999);
        // No enemy is present 1.3 s after the clear; by 1.7 s the second wave of two has spawned.
        Do("wait 1.3");
        Assert.Empty(Enemies);
        Do("wait 0.4");
        Assert.Equal(2, Enemies.Length);
        Assert.DoesNotContain("[Pick 1]", Do("show"));
        KillAll();
        Assert.Contains("[Pick 1]", Do("show"));
    }

    [Fact]
    public void PlayWaveSkipsNullPrefabsAndDropsEnemiesBeyondSpawnPoints()
    {
        var e = new GameObject("E");
        e.AddComponent<EnemyAI>();
        // The null prefab is skipped and, with two spawn points, only two of the three enemies are
        // placed.
        var s = Spawner(2, new[] { null, e, e, e });
        Assert.Equal(2, Field<List<GameObject>>(s, "spawnedEnemies").Count);
    }

    [Fact]
    public void PlayWaveWithoutPrefabsOrSpawnPointsDisablesTheSpawner()
    {
        var e = new GameObject("E");
        // The first spawner has one good wave and one empty wave; finding no clone shows the check
        // disables the spawner before any wave spawns.
        Assert.False(Spawner(1, new[] { e }, new GameObject[0]).enabled);
        Assert.False(Spawner(0, new[] { e }).enabled);
        Assert.Null(GameObject.Find("E(Clone)"));
    }

    [Fact]
    public void PlayCrabPatrolsItsWaypointsThenChasesAndBitesThePlayer()
    {
        Load("Reef1");
        var crab = Enemies[0];
        var points = Field<List<GameObject>>(crab, "waypoints").Select(w => w.transform.position).ToArray();
        P.transform.position = new Vector3(100, 1, 100);
        // Runs for the time one leg between the first two waypoints takes at 3 units/s, plus 0.1 s
        // margin.
        Engine.Run(Vector3.Distance(points[0], points[1]) / 3 + 0.1f);
        Assert.True(Vector3.Distance(crab.transform.position, points[0]) < 0.5f);
        Assert.Equal(1, Field<int>(crab, "currentWaypoint"));
        // Putting the player 4 units away starts the chase.
        P.transform.position = crab.transform.position + new Vector3(4, 0, 0);
        Do("wait 1");
        Assert.True(Vector3.Distance(crab.transform.position, Pos) <= 1.5f);
        // The crab closes in within 1 s but has not bitten yet; the bite of 10 lands within the
        // next 1.2 s.
        Assert.Equal(100, D.Health);
        Do("wait 1.2");
        Assert.Equal(90, D.Health);
    }

    [Fact]
    public void PlayEelShootsAheadOfTheMovingPlayerAndItsBubbleSticksInTheWall()
    {
        Load("Reef1");
        P.transform.position = new Vector3(0, 1, 10);
        var eel = Spawn(1, 0, 4);
        Do("set <Gamepad>/leftStick 1,0");
        GameObject bubble = null;
        // Steps up to 60 frames until the eel's first bubble exists.
        for (int i = 0; i < 60 && bubble == null; i++)
        {
            Engine.Step();
            bubble = GameObject.Find("Bubble(Clone)");
        }
        // The aim point leads the player by velocity times the attack's shootTimeOffset; a dot
        // above 0.999 means the bubble flies straight at that point.
        var ahead = P.GetComponent<CharacterController>().velocity * Field<AttackDefinition>(eel, "attack").shootTimeOffset;
        Assert.True(Vector3.Dot(bubble.transform.forward, (Pos + ahead - eel.transform.position).normalized) > 0.999f);
        Assert.True(ahead.x > 1);
        Do("set <Gamepad>/leftStick 0,0");
        Do("wait 2.5");
        // The bubble stops in the wall at z = 19.5 with its collider off, and is gone a second
        // later.
        Assert.Equal(19.5, bubble.transform.position.z, 3);
        Assert.False(bubble.GetComponent<BoxCollider>().enabled);
        Do("wait 1");
        Assert.True(bubble == null);
    }

    [Fact]
    public void PlayItemDropperPicksTheSliceTheRollFallsInOrNothingAboveTheSum()
    {
        // A fixed seed makes every drop roll repeatable.
        Random.InitState(0);
        GameObject a = new GameObject("A"), b = new GameObject("B");
        string Drop(float pa, float pb, float pbAfterAwake)
        {
            var go = new GameObject("D");
            go.SetActive(false);
            var dropper = go.AddComponent<ItemDropper>();
            dropper.itemProbabilities = new List<ItemDropper.ItemProb> { new() { item = a, probability = pa }, new() { item = b, probability = pb } };
            go.transform.position = Vector3.one;
            go.SetActive(true);
            // The second probability is changed after activation; the (0, 0, 1) case dropping
            // nothing shows the total of 0 read at startup is the one used.
            dropper.itemProbabilities[1].probability = pbAfterAwake;
            dropper.Drop();
            var item = GameObject.Find("A(Clone)") ?? GameObject.Find("B(Clone)");
            if (item == null) return null;
            Assert.Equal(Vector3.one, item.transform.position);
            var name = item.name;
            // Renaming the drop keeps the next call's Find from returning it.
            item.name = "Taken";
            return name;
        }
        Assert.Equal("B(Clone)", Drop(0, 1, 1));
        // With slices 1 and 1 and seed 0, the roll falls in A's slice.
        Assert.Equal("A(Clone)", Drop(1, 1, 1));
        Assert.Null(Drop(0, 0, 1));
    }

    [Fact]
    public void PlayRoomFillsItsHexGridWithTilesThenBakesOnce()
    {
        Load("Reef1");
        var tiles = Object.FindObjectsByType<BoxCollider>(FindObjectsSortMode.None).Where(c => c.gameObject.name == "Tile(Clone)").Select(c => c.transform.position).ToList();
        // 25 tiles in 5 rows of 5, with 10 distinct x values because alternate rows are shifted,
        // as in a hex grid.
        Assert.Equal(25, tiles.Count);
        Assert.Equal(10, tiles.Select(t => t.x).Distinct().Count());
        Assert.Equal(5, tiles.Select(t => t.z).Distinct().Count());
        // The navigation surface is baked once, after all tiles are placed.
        Assert.Equal(1, Find<NavMeshSurface>().bakes);
    }
}
