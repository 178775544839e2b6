/*
 * Runs the plug-in's behaviours on top of the engine stubs and checks what the stubs record. Each
 * test builds units, hands and weapons from bare GameObjects and calls the behaviour's public
 * methods. Engine.Frame drives every time-dependent step: it runs pending Start methods, resumes
 * coroutines and advances Time.time. Time.time and the pending lists are static and carry over
 * from test to test, so a test measures time only by the frames it runs itself and never by an
 * absolute value.
 */
using HiddenUnits;
using Landfall.TABS;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Landfall.TABS.HoldingHandler;

// The stand-in engine keeps its frames, behaviours and coroutines in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// AddComponent puts a MonoBehaviour into Engine.starting, so a behaviour added here gets its
    /// Start call only at the next Engine.Frame.
    /// </summary>
    static T Child<T>(GameObject parent) where T : Component, new()
    {
        GameObject child = new GameObject();
        child.transform.SetParent(parent.transform);
        return child.AddComponent<T>();
    }

    /// <summary>
    /// The collider's attachedRigidbody resolves to this same object's Rigidbody, because
    /// GetComponentInParent checks the object itself before its parents.
    /// </summary>
    static Collider Body(Team team)
    {
        GameObject body = new GameObject();
        body.AddComponent<Unit>().Team = team;
        body.AddComponent<Rigidbody>();
        return body.AddComponent<Collider>();
    }

    // The hands stand at (0, 0, 0), the torso at (0, 1, 0).
    static Unit ArmedUnit()
    {
        Unit unit = new GameObject().AddComponent<Unit>();
        unit.gameObject.AddComponent<Rigidbody>();
        // The root's Rigidbody is added first, so it is the unit's mainRig. The right hand gets
        // its own Rigidbody and a child Collider, which lets the grab test read that collider
        // through hand.GetComponentInChildren.
        Rigidbody hand = Child<Rigidbody>(unit.gameObject);
        hand.gameObject.AddComponent<HandRight>();
        Child<Collider>(hand.gameObject);
        Child<HandLeft>(unit.gameObject);
        Child<Torso>(unit.gameObject).transform.position = new Vector3(0f, 1f, 0f);
        unit.gameObject.AddComponent<HoldingHandler>();
        unit.gameObject.AddComponent<WeaponHandler>();
        return unit;
    }

    /// <summary>
    /// A weapon object carrying a Weapon (as MeleeWeapon), a WeaponItem and a Holdable, which the
    /// tests later read back from the handlers.
    /// </summary>
    static GameObject Sword()
    {
        GameObject sword = new GameObject();
        sword.AddComponent<MeleeWeapon>();
        sword.AddComponent<WeaponItem>();
        sword.AddComponent<Holdable>();
        return sword;
    }

    [Fact]
    public void LoadingThePluginAddsTheBundledUnitsOnceTheGameHasItsDatabase()
    {
        // The bundle file goes next to the test assembly, where HUBinder looks for it, and the
        // stub AssetBundle turns each line into one blueprint of that name.
        File.WriteAllLines(Path.Combine(Path.GetDirectoryName(typeof(HUBinder).Assembly.Location), "hiddenunits"), new[] { "Lancer", "Warden" });
        new GameObject("BepInEx").AddComponent<ZalneRen.HULauncher>();
        Engine.Frame(1f);
        ContentDatabase.Create();
        // The list is still empty right after Create, so the units are added inside a later Frame,
        // when the waiting coroutine is resumed, and not at the moment the database appears.
        Assert.Empty(ContentDatabase.Instance().units);
        Engine.Frame(1f);
        Assert.Equal(new[] { "Lancer", "Warden" }, ContentDatabase.Instance().units.Select(u => u.name));
    }

    [Fact]
    public void SkewerGoesThroughTheFirstEnemyAndSticksIntoTheSecond()
    {
        Collider wielder = Body(Team.Red);
        GameObject spear = new GameObject();
        spear.transform.SetParent(wielder.transform);
        Pierce tip = Child<Pierce>(spear);
        Pierce back = Child<Pierce>(spear);
        tip.gameObject.AddComponent<Rigidbody>();
        back.gameObject.AddComponent<Rigidbody>();
        // Only the tip is the main end, and each end refers to the other one.
        tip.mainPierce = true;
        tip.otherPierce = back;
        back.otherPierce = tip;
        Collider first = Body(Team.Blue);
        Collider second = Body(Team.Blue);

        // The spear sits under the wielder, and touching the wielder's own body must leave hitList
        // empty.
        tip.OnTriggerEnter(wielder);
        back.OnTriggerEnter(wielder);
        Assert.Empty(tip.hitList);
        tip.OnTriggerEnter(first);
        back.OnTriggerEnter(first);
        tip.OnTriggerEnter(second);

        // The test expects the back end to be jointed to the first enemy and the tip to the
        // second, with a ProjectileStick of spring 0.4 on the spear. The stub's Stick then
        // reparents the spear under the second body.
        Assert.Same(first.attachedRigidbody, back.GetComponent<Joint>().connectedBody);
        Assert.Equal(0.4f, spear.GetComponent<ProjectileStick>().spring);
        Assert.Same(second.attachedRigidbody, tip.GetComponent<Joint>().connectedBody);
        Assert.Same(second.transform, spear.transform.parent);
    }

    [Fact]
    public void SurfaceBlocksAProjectileOncePerCooldown()
    {
        SurfaceBlockers surface = new GameObject().AddComponent<SurfaceBlockers>();
        surface.blockMove = surface.gameObject.AddComponent<BlockMove2>();
        // With a 2 s cooldown and frames of 1.5 s, the hits land at t, t + 1.5 and t + 3. The
        // first blocks, because lastBlock starts at negative infinity. The second is refused,
        // since 1.5 < 2, and the third blocks, since 3 ≥ 2. So blocked holds 1 and 3.
        surface.blockMove.cooldown = 2f;
        surface.onBlock = new SurfaceBlockers.OnHitEvent();
        List<float> blocked = new List<float>();
        surface.onBlock.AddListener(point => blocked.Add(point.x));
        // Each hit carries its own x in the hit point, so the onBlock listener records which of
        // the hits were blocked.
        bool Hit(float x) => surface.DoEffect(new HitData { point = new Vector3(x, 0f, 0f) }, new GameObject());

        Assert.True(Hit(1f));
        Engine.Frame(1.5f);
        // DoEffect returns true even when the cooldown refuses the block; only the onBlock calls
        // tell the blocked hits apart.
        Assert.True(Hit(2f));
        Engine.Frame(1.5f);
        Assert.True(Hit(3f));
        Assert.Equal(new[] { 1f, 3f }, blocked);
    }

    [Fact]
    public void DoGrabFeelsTheBladeThenGrabsOnceAndUngrabLetsGo()
    {
        Unit unit = ArmedUnit();
        SwordStyle style = unit.gameObject.AddComponent<SwordStyle>();
        GameObject sword = style.weaponToGrab = Sword();
        style.feelPoint1 = unit.GetComponentInChildren<Torso>().transform;
        style.feelPoint2 = new GameObject().transform;
        style.feelPoint2.position = new Vector3(4f, 0f, 0f);
        style.feelingBladeDelay = 1f;
        style.startGrabDelay = 1f;
        style.animMultiplier = 3f;
        style.dragMultiplier = 0.5f;
        int grabs = 0;
        int ungrabs = 0;
        style.grabEvent.AddListener(() => grabs++);
        style.ungrabEvent.AddListener(() => ungrabs++);
        Rigidbody hand = unit.GetComponentInChildren<HandRight>().GetComponent<Rigidbody>();
        hand.drag = 2f;
        // This frame runs Start on the behaviours added so far, before DoGrab is called.
        Engine.Frame(0.1f);

        // Drag 2 becomes 1 with dragMultiplier 0.5. The hand is at the origin and the torso is at
        // (0, 1, 0), so the stub's AddForceAtPosition, which adds straight to velocity, leaves (0,
        // 3, 0). That equals the unit direction (0, 1, 0) times animMultiplier 3.
        style.DoGrab();
        Assert.Equal(1f, hand.drag);
        Assert.Equal(new Vector3(0f, 3f, 0f), hand.velocity);
        Engine.Frame(1f);
        // After feelingBladeDelay, a second push points toward feelPoint2 at (4, 0, 0). Its unit
        // direction is (1, 0, 0), and times 3 it adds (3, 0, 0), for (3, 3, 0) in all. No grab has
        // happened yet.
        Assert.Equal(new Vector3(3f, 3f, 0f), hand.velocity);
        Assert.Equal(0, grabs);
        // After startGrabDelay the drag is back to 2 and the grab fires once. The hand's collider
        // is off, and the sword is the right hand's holdable and weapon.
        Engine.Frame(1f);
        Assert.Equal(2f, hand.drag);
        Assert.Equal(1, grabs);
        Assert.False(hand.GetComponentInChildren<Collider>().enabled);
        Assert.Same(sword.GetComponent<Holdable>(), unit.holdingHandler.rightObject);
        Assert.Same(sword.GetComponent<Weapon>(), unit.WeaponHandler.weapons[HandType.Right]);
        Assert.Equal(new Vector3(0f, 1f, 0.5f), sword.transform.position);

        // A second Grab after a finished grab fires no further grabEvent. Ungrab fires ungrabEvent
        // once and empties the right hand.
        style.Grab();
        Assert.Equal(1, grabs);
        style.Ungrab();
        Assert.Equal(1, ungrabs);
        Assert.Null(unit.holdingHandler.rightObject);
    }

    [Fact]
    public void GrabWithoutHoldingHandlerGivesTheWeaponToEveryMainHand()
    {
        // This unit has no HoldingHandler, only a HoldingHandlerMulti with two main hands. The
        // test expects Grab to store the same sword under each hand's GameObject.
        Unit unit = new GameObject().AddComponent<Unit>();
        HoldingHandlerMulti multi = unit.gameObject.AddComponent<HoldingHandlerMulti>();
        multi.mainHands.Add(Child<HandRight>(unit.gameObject));
        multi.mainHands.Add(Child<HandRight>(unit.gameObject));
        SwordStyle style = unit.gameObject.AddComponent<SwordStyle>();
        GameObject sword = style.weaponToGrab = new GameObject();
        Engine.Frame(0.1f);

        style.Grab();
        Assert.Same(sword, multi.weapons[multi.mainHands[0].gameObject]);
        Assert.Same(sword, multi.weapons[multi.mainHands[1].gameObject]);
    }

    [Fact]
    public void SetWeaponPlacesTheWeaponByHandHoldableAndHandler()
    {
        Unit unit = ArmedUnit();
        unit.gameObject.AddComponent<IceGiant>();
        unit.unitBlueprint.weaponSeparation = 0.1f;
        unit.unitBlueprint.removeCloseRangeMiss = true;
        SwordStyle style = unit.gameObject.AddComponent<SwordStyle>();
        // Every equip goes through SetWeapon with Team.Blue, a fresh PropItemData, a default
        // Quaternion and an empty list, so only the unit, weapon and hand vary.
        Weapon Equip(Unit to, GameObject weapon, HandType hand) => style.SetWeapon(to, Team.Blue, weapon, new PropItemData(), hand, new Quaternion(), new List<GameObject>());

        // After a right-hand equip, the left hand stays Free when both-hands holding is off, and
        // becomes Holding once it is on.
        style.SetHoldingWithBothHandsFalse();
        Equip(unit, Sword(), HandType.Right);
        Assert.Equal(HandActivity.Free, unit.holdingHandler.leftHandActivity);
        style.SetHoldingWithBothHandsTrue();
        Equip(unit, Sword(), HandType.Right);
        Assert.Equal(HandActivity.Holding, unit.holdingHandler.leftHandActivity);

        Holdable shield = Sword().GetComponent<Holdable>();
        shield.useAlternaticeForIceGiant = true;
        shield.iceGiantRelativePosition = new Vector3(0.3f, 0f, 0f);
        // The unit has IceGiant and the shield opts into its alternative position. The expected x
        // of -0.4 equals -(0.3 + 0.1), that is, the ice-giant offset plus weaponSeparation. It is
        // compared to 5 decimal places because the float sum is not exact.
        Equip(unit, shield.gameObject, HandType.Left);
        Assert.Equal(-0.4f, shield.holdableData.relativePosition.x, 5);

        GameObject bow = new GameObject();
        RangeWeapon range = bow.AddComponent<RangeWeapon>();
        range.extraCDInMelee = 1f;
        range.extraSpreadInMelee = 1f;
        bow.AddComponent<WeaponItem>();
        Transform leftHand = unit.GetComponentInChildren<HandLeft>().transform;
        // The bow is returned and parented to the left hand, with that hand's position and
        // rotation. Because removeCloseRangeMiss is set, both melee extras end at zero, and its
        // WeaponItem takes the team Blue.
        Assert.Same(range, Equip(unit, bow, HandType.Left));
        Assert.Same(leftHand, bow.transform.parent);
        Assert.Equal(leftHand.position, bow.transform.position);
        Assert.Equal(leftHand.rotation, bow.transform.rotation);
        Assert.Equal(0f, range.extraCDInMelee + range.extraSpreadInMelee);
        Assert.Equal(Team.Blue, bow.GetComponent<WeaponItem>().team);

        Unit twinBlade = new GameObject().AddComponent<Unit>();
        MultipleWeaponHandler multi = twinBlade.gameObject.AddComponent<MultipleWeaponHandler>();
        GameObject axe = Sword();
        // A unit with a MultipleWeaponHandler and no WeaponHandler gets no Weapon back, and the
        // axe is stored under the right hand instead.
        Assert.Null(Equip(twinBlade, axe, HandType.Right));
        Assert.Same(axe, multi.weapons[HandType.Right]);
    }

    [Fact]
    public void WerewolfFormKeepsTheVelocityAndTakesThePossessionOnlyFromThePossessedUnit()
    {
        Unit human = new GameObject().AddComponent<Unit>();
        human.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(1f, 2f, 3f);
        WerewolfSpawner spawner = human.gameObject.AddComponent<WerewolfSpawner>();
        human.gameObject.AddComponent<TransferForceWerewolf>();
        human.gameObject.AddComponent<TransferPossessionWerewolf>();
        CameraAbilityPossess possess = new GameObject().AddComponent<CameraAbilityPossess>();
        MainCam.instance = Child<MainCam>(possess.gameObject);
        // Spawn reaches only listeners already on spawnUnitAction, so the Frame that runs the
        // pending Start methods comes before any Spawn.
        Engine.Frame(0.1f);
        Unit wolf = new GameObject().AddComponent<Unit>();
        Rigidbody hips = wolf.gameObject.AddComponent<Rigidbody>();
        Rigidbody head = Child<Rigidbody>(wolf.gameObject);

        spawner.Spawn(wolf.gameObject);
        // The human's velocity (1, 2, 3) is copied to both rigs of the wolf, the root body and its
        // child, which the stub's allRigs finds through GetComponentsInChildren.
        Assert.Equal(new Vector3(1f, 2f, 3f), hips.velocity);
        Assert.Equal(new Vector3(1f, 2f, 3f), head.velocity);
        // While the camera possesses no unit, Spawn leaves it so. Once it possesses the human, the
        // next Spawn moves it to the wolf.
        Assert.Null(possess.currentUnit);
        possess.currentUnit = human;
        spawner.Spawn(wolf.gameObject);
        Assert.Same(wolf, possess.currentUnit);
    }
}
