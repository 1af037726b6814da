/*
 * Tests pickups, chargers, barrels, item boxes, key spawners and the eight ball against a shared
 * player built in the constructor. The player's collider is tagged Player and carries an
 * AstronautBehaviour whose item event appends to taken, so each test can read what the player
 * received. Stranger colliders can carry the same tag without the astronaut, which separates a
 * real player from a merely tagged object. Objects whose components need each other at start are
 * built inactive and activated afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ItemTests : Host
{
    readonly GameObject player;
    readonly Collider playerCollider;
    readonly List<ResourceTypes> taken = new List<ResourceTypes>();

    /// <summary>
    /// xUnit builds a new instance for each test. Every test therefore gets its own player and an
    /// empty taken list, after the Host constructor has reset the scene.
    /// </summary>
    public ItemTests()
    {
        player = Make("Player", null, 3, 4);
        player.tag = "Player";
        playerCollider = player.AddComponent<Collider>();
        player.AddComponent<AstronautBehaviour>().onAstronautGotItem += taken.Add;
    }

    /// <summary>
    /// Defaults to the Player tag on an object without AstronautBehaviour, so only the tag matches
    /// the real player.
    /// </summary>
    static Collider Stranger(string tag = "Player")
    {
        GameObject stranger = Make("Rock");
        stranger.tag = tag;
        return stranger.AddComponent<Collider>();
    }

    [Fact]
    public void CollectableIsTakenByThePlayerGrowsFadesAndGoes()
    {
        GameObject item = Make("Item");
        CollectableBehaviour collectable = item.AddComponent<CollectableBehaviour>();
        collectable.requireCallBack = true;
        Transform root = Make("SpriteRoot", item).AddComponent<ItemFloater>().transform;
        tk2dSprite sprite = Make("ItemSprite", root.gameObject).AddComponent<tk2dSprite>();
        // One frame lets the components start before any trigger is sent.
        Engine.Frame(0.01f);

        // A Player-tagged stranger is ignored while requireCallBack is set, so the item is still
        // active half a second later.
        item.SendMessage("OnTriggerEnter", Stranger());
        Engine.Run(0.5f);
        Assert.True(item.activeSelf);
        // The real player starts the pickup. Within 0.25 s the sprite root has grown to at least 4
        // and the sprite is fading. After another 0.4 s the item is inactive and PLOTNIUM has been
        // handed over once.
        item.SendMessage("OnTriggerEnter", playerCollider);
        Engine.Run(0.25f);
        Assert.True(root.localScale.x >= 4);
        Assert.True(sprite.color.a < 1);
        Engine.Run(0.4f);
        Assert.False(item.activeSelf);
        Assert.Equal(new[] { ResourceTypes.PLOTNIUM }, taken);

        // Reactivating alone does not allow a second pickup; ReSet does.
        item.SetActive(true);
        item.SendMessage("OnTriggerEnter", playerCollider);
        Assert.Single(taken);
        collectable.ReSet();
        collectable.requireCallBack = false;
        // Without requireCallBack, the tagged stranger is enough to start the pickup, which
        // switches the floater off.
        item.SendMessage("OnTriggerEnter", Stranger());
        Assert.True(root.GetComponent<ItemFloater>().enabled == false);
    }

    [Fact]
    public void PlotniumIsTakenOnceUntilResetAndFollowsTheGameState()
    {
        GameObject plotnium = Make("Plotnium");
        Renderer renderer = plotnium.AddComponent<Renderer>();
        PlotniumBehaviour behaviour = plotnium.AddComponent<PlotniumBehaviour>();
        List<string> heard = Heard("TakePlotnium");
        // The first touch broadcasts TakePlotnium and hides the object. A second touch after
        // reactivation is ignored until ReSet.
        plotnium.SendMessage("OnTriggerEnter", playerCollider);
        Assert.False(plotnium.activeSelf);
        plotnium.SetActive(true);
        plotnium.SendMessage("OnTriggerEnter", playerCollider);
        Assert.Single(heard);
        behaviour.ReSet();
        plotnium.SendMessage("OnTriggerEnter", playerCollider);
        Assert.Equal(2, heard.Count);

        // The renderer follows the game state: hidden when the briefing starts, shown again when
        // the player is released.
        MessageSystem.Broadcast("GameStateBriefingEnter");
        Assert.False(renderer.enabled);
        MessageSystem.Broadcast("PlayerReleased");
        Assert.True(renderer.enabled);
    }

    /// <summary>
    /// Builds a charger with 3 charges and a 0.5 s tick, adding every component while it is
    /// inactive so all of them exist when it starts. It then walks the player into the activate
    /// trigger and checks that the charger switched on.
    /// </summary>
    ChargerBehaviour Charger(bool requireReply)
    {
        GameObject go = Make("Charger");
        go.SetActive(false);
        ChargerBehaviour charger = go.AddComponent<ChargerBehaviour>();
        charger.chargeAmount = 3;
        charger.chargeTick = 0.5f;
        charger.requireReply = requireReply;
        go.AddComponent<ThrowableBehaviour>();
        go.AddComponent<Collider>();
        go.AddComponent<AudioSource>();
        go.AddComponent<tk2dSpriteAnimator>();
        go.AddComponent<HealthChargerBehaviour>();
        Make("ChargeTrigger", go).AddComponent<TargetSensor>().gameObject.AddComponent<Collider>();
        GameObject activate = Make("ActivateTrigger", go);
        activate.AddComponent<TriggerSensorEnter>();
        activate.AddComponent<TriggerSensorExit>();
        activate.AddComponent<Collider>();
        // Five bar children show the remaining charge, and Bars counts the active ones.
        for (int i = 1; i <= 5; i++)
        {
            Make("Bar" + i, go);
        }
        go.SetActive(true);
        // The two frames run start-up before the player enters the activate trigger.
        Engine.Frame(0.01f);
        Engine.Frame(0.01f);
        Child(charger, "ActivateTrigger").SendMessage("OnTriggerEnter", playerCollider);
        Engine.Frame(0.01f);
        Assert.True(Child(charger, "ChargeTrigger").activeSelf);
        Assert.Equal("Active", go.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
        return charger;
    }

    static GameObject Child(Component c, string name)
    {
        return c.transform.FindChild(name).gameObject;
    }

    static int Bars(ChargerBehaviour charger)
    {
        int bars = 0;
        for (int i = 1; i <= 5; i++)
        {
            bars += Child(charger, "Bar" + i).activeSelf ? 1 : 0;
        }
        return bars;
    }

    [Fact]
    public void ChargerChargesThePlayerEveryTickUntilEmpty()
    {
        ChargerBehaviour charger = Charger(false);
        // The first charge comes within 0.15 s, dropping chargeAmount from 3 to 2 with two bars
        // left. Each further 0.5 s tick takes one more. By the end three PLOTNIUM were given, no
        // bars remain, both triggers are off and the Deactive clip plays.
        Child(charger, "ChargeTrigger").SendMessage("OnTriggerEnter", playerCollider);
        Engine.Run(0.15f);
        Assert.Equal(2, charger.chargeAmount);
        Assert.Equal(2, Bars(charger));
        Engine.Run(0.5f);
        Assert.Equal(1, charger.chargeAmount);
        Engine.Run(0.5f);
        Assert.Equal(new[] { ResourceTypes.PLOTNIUM, ResourceTypes.PLOTNIUM, ResourceTypes.PLOTNIUM }, taken);
        Assert.Equal(0, Bars(charger));
        Assert.False(Child(charger, "ActivateTrigger").activeSelf || Child(charger, "ChargeTrigger").activeSelf);
        Assert.Equal("Deactive", charger.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
    }

    [Fact]
    public void ChargerCountsOnlyOnReplyAndSwitchesOffWhenCarried()
    {
        // With requireReply set, a tagged stranger gets no charge in 0.7 s. Only the real player
        // counts, and the player takes one charge within 0.2 s.
        ChargerBehaviour charger = Charger(true);
        Child(charger, "ChargeTrigger").SendMessage("OnTriggerEnter", Stranger());
        Engine.Run(0.7f);
        Assert.Equal(3, charger.chargeAmount);
        Child(charger, "ChargeTrigger").SendMessage("OnTriggerEnter", playerCollider);
        Engine.Run(0.2f);
        Assert.Equal(2, charger.chargeAmount);
        // Being carried stops charging, and both triggers are off after the following second.
        charger.GetComponent<ThrowableBehaviour>().state = ThrowableStates.CARRIED;
        Engine.Run(1f);
        Assert.Equal(2, charger.chargeAmount);
        Assert.False(Child(charger, "ActivateTrigger").activeSelf || Child(charger, "ChargeTrigger").activeSelf);
    }

    [Fact]
    public void ArmedBarrelExplodesOnCollisionOrStrike()
    {
        // Registered so the pooled explosion can be loaded.
        Prefab("Prefabs/Effects/BarrelExplosion");
        List<GameObject> exits = Heard<GameObject>("ExitGravityKeep");
        List<string> explosions = Heard("BarrelExplosion");
        // The barrel sits at (5, 6) so the explosion's position can be checked.
        GameObject[] barrels = { Make("Barrel", null, 5, 6), Make("Barrel2") };
        foreach (GameObject barrel in barrels)
        {
            barrel.AddComponent<ThrowableBehaviour>();
            barrel.AddComponent<ExplodingBarrelBehaviour>();
        }
        Engine.Frame(0.01f);
        // While a barrel is not thrown, neither a collision nor a damaging strike explodes it.
        barrels[0].SendMessage("OnCollisionEnter");
        barrels[1].SendMessage("StrikeOccurred", new DamageResult { didDamage = true });
        Engine.Frame(0.01f);
        Assert.Empty(explosions);

        // Once both are thrown, a collision explodes the first barrel. It broadcasts
        // ExitGravityKeep with itself and BarrelExplosion once. A strike that did no damage leaves
        // the second barrel intact.
        barrels[0].GetComponent<ThrowableBehaviour>().state = ThrowableStates.THROWN;
        barrels[1].GetComponent<ThrowableBehaviour>().state = ThrowableStates.THROWN;
        Engine.Frame(0.01f);
        barrels[0].SendMessage("OnCollisionEnter");
        barrels[1].SendMessage("StrikeOccurred", new DamageResult { didDamage = false });
        Assert.Equal(new[] { barrels[0] }, exits);
        Assert.Single(explosions);
        // The explosion is taken from BarrelExplosionPool and placed at the barrel. The exploded
        // barrel is gone after the next frame, and a damaging strike then explodes the second one.
        GameObject explosion = GameObject.Find("BarrelExplosion");
        Assert.Equal(new Vector3(5, 6, 0), explosion.transform.position);
        Assert.Equal("BarrelExplosionPool", explosion.transform.parent.gameObject.name);
        Engine.Frame(0.01f);
        Assert.True(barrels[0] == null && barrels[1] != null);
        barrels[1].SendMessage("StrikeOccurred", new DamageResult { didDamage = true });
        Assert.Equal(2, explosions.Count);
    }

    [Fact]
    public void ItemBoxOpensOnlyForThePlayer()
    {
        // Registered so the box can spawn its contents and the break effects. The corner and
        // piston prefabs are kinematic.
        Prefab("Prefabs/Items/Key");
        Prefab("Prefabs/Effects/CrateExplosion");
        Prefab("Prefabs/Effects/ItemBoxCorner", go => go.AddComponent<Rigidbody>().isKinematic = true);
        Prefab("Prefabs/Effects/Piston", go => go.AddComponent<Rigidbody>().isKinematic = true);
        GameObject box = Make("Box", null, 2, 3);
        tk2dSprite sprite = box.AddComponent<tk2dSprite>();
        box.AddComponent<ItemBoxBehaviour>().contentsName = "Key";
        HurtBox hurtBox = Make("HurtBox", box).AddComponent<HurtBox>();
        List<string> opened = Heard<string>("BoxOpened");
        // Nothing spawns until the box is opened.
        Engine.Frame(0.01f);
        GameObject key = GameObject.Find("Key(Clone)");
        Assert.Null(key);

        DamageData hit = new DamageData(null, Alliance.EVIL, 1, 0, DamageType.GENERAL);
        // A hit whose collider is not the player leaves the box closed.
        hit.col = Stranger("Untagged");
        hurtBox.ProcessDamage(hit);
        Assert.Empty(opened);
        hit.col = playerCollider;
        // The player's hit broadcasts BoxOpened with the contents name and spawns the key and the
        // crate explosion at the box's (2, 3). It also swaps the sprite to the broken crate, turns
        // the hurt box off and throws the corner and piston pieces with fixed velocities.
        hurtBox.ProcessDamage(hit);
        Assert.Equal(new[] { "Key" }, opened);
        key = GameObject.Find("Key(Clone)");
        Assert.Equal(new Vector3(2, 3, 0), key.transform.position);
        Assert.Equal("item crate broken", sprite.CurrentSprite.name);
        Assert.False(hurtBox.gameObject.activeSelf);
        Assert.Equal(new Vector3(2, 3, 0), GameObject.Find("CrateExplosion").transform.position);
        Assert.Equal(new Vector3(-3, 3, 0), GameObject.Find("ItemBoxCorner").GetComponent<Rigidbody>().velocity);
        Assert.Equal(new Vector3(-2, 2, 0), GameObject.Find("Piston").GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void KeySpawnerPutsAKeyAtTheSpawnPointAndReplacesACarriedOne()
    {
        // The lock and the key prefab share the Door tag. Throwables is the container the spawned
        // keys are expected under.
        Make("Lock").AddComponent<LockBehaviour>().gameObject.tag = "Door";
        GameObject throwables = Make("Throwables");
        GameObject keyPrefab = Prefab("Prefabs/Throwables/Key", go =>
        {
            go.tag = "Door";
            go.AddComponent<ThrowableBehaviour>();
            go.AddComponent<Rigidbody>();
            go.AddComponent<HurtBox>();
        });
        // Built inactive so every child and component is present when the spawner starts. The
        // spawn point at local (0, 2) puts keys at world (1, 2).
        GameObject spawner = Make("Spawner", null, 1, 0);
        spawner.SetActive(false);
        spawner.AddComponent<tk2dSpriteAnimator>();
        spawner.AddComponent<AudioSource>();
        spawner.AddComponent<KeySpawner>().spawnObject = keyPrefab;
        Make("ColorSprite", spawner).AddComponent<tk2dSpriteAnimator>();
        Make("KeySpawnPoint", spawner, 0, 2);
        GameObject effect = Make("KeySpawneffectRoot", spawner);
        StateScaler3D scaler = effect.AddComponent<StateScaler3D>();
        // The ON state scales the effect root towards 2 at speed 10, which it reaches within the
        // first 0.9 s.
        scaler.scalingStates = new[] { new ScalingState3D { name = "ON", targetScale = 2, axis = Vector3.one, scalingSpeed = 10 } };
        ParticleSystem particles = Make("KeySpawnPE", effect).AddComponent<ParticleSystem>();
        spawner.SetActive(true);

        // By 0.9 s the effect is running but no key exists yet. By 1.1 s one kinematic key sits at
        // the spawn point and the colour sprite is idle.
        Engine.Run(0.9f);
        Assert.True(particles.isPlaying);
        Assert.Equal(Vector3.one * 2, effect.transform.localScale);
        Assert.Equal(0, throwables.transform.childCount);
        Engine.Run(0.2f);
        Transform first = throwables.transform.GetChild(0);
        Assert.Equal(new Vector3(1, 2, 0), first.position);
        Assert.True(first.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal("ColorIdle", spawner.transform.FindChild("ColorSprite").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);

        int hurt = 0;
        first.GetComponent<HurtBox>().hurtEvent += d => hurt++;
        // Carrying the first key brings a second one within 1.2 s. Carrying that second key hits
        // the first key's HurtBox exactly once.
        first.GetComponent<ThrowableBehaviour>().state = ThrowableStates.CARRIED;
        Engine.Run(1.2f);
        Assert.Equal(2, throwables.transform.childCount);
        throwables.transform.GetChild(1).GetComponent<ThrowableBehaviour>().state = ThrowableStates.CARRIED;
        Engine.Frame(0.01f);
        Assert.Equal(1, hurt);
    }

    [Fact]
    public void EightBallAnswersWhenCarried()
    {
        List<string> lines = new List<string>();
        // DisplayLine carries the line, dialog and speaker, joined here with | so a single string
        // can be asserted.
        MessageSystem.AddListener<string, string, string>("DisplayLine", (line, dialog, speaker) => lines.Add(line + "|" + dialog + "|" + speaker));
        EightBallMessageBehaviour ball = Make("EightBall").AddComponent<EightBallMessageBehaviour>();
        ball.throwable = ball.gameObject.AddComponent<ThrowableBehaviour>();
        Engine.Frame(0.01f);
        ball.throwable.state = ThrowableStates.CARRIED;
        // Setting CARRIED a second time does not answer again, so exactly one line is heard.
        ball.throwable.state = ThrowableStates.CARRIED;
        // The answer is one of the twenty listed replies, spoken in eightballDialog by eightball.
        string[] line = Assert.Single(lines).Split('|');
        Assert.Contains(line[0], new[] { "It is certain", "Reply hazy try again", "Very doubtful", "Yes", "Outlook good", "Most likely",
            "It is decidedly so", "Without a doubt", "Yes definitely", "You may rely on it", "As I see it, yes", "Signs point to yes",
            "Ask again later", "Better not tell you now", "Cannot predict now", "Concentrate and ask again", "Don't count on it",
            "My reply is no", "My sources say no", "Outlook not so good" });
        Assert.Equal(new[] { "eightballDialog", "eightball" }, line[1..]);
    }
}
