/*
 * Checks the powerup behaviours on a player built in the constructor. The player is a kinematic
 * astronaut at (3, 4) with two StrikeBox children that start at damage 1 and strike force 2.
 * Alongside it is a GameManager whose HUD boost texts start as "boost". Prefab registers builders
 * for the effect, bullet and recharge resources, so that instantiating them yields objects with
 * the needed components. Each test adds a powerup and drives it with broadcasts, SendMessage or
 * frames. Most tests end by checking that player death removes the component and restores the
 * strike boxes or HUD.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerupTests : Host
{
    readonly GameObject player;
    readonly GameManager gameManager;
    readonly StrikeBox left, right;

    public PowerupTests()
    {
        player = Make("Player", null, 3, 4);
        player.AddComponent<AstronautBehaviour>();
        player.AddComponent<Rigidbody>().isKinematic = true;
        player.AddComponent<CharacterMotor4>();
        player.AddComponent<CharacterStrike>();
        player.AddComponent<AudioSource>();
        left = Make("LeftStrikeBox", player).AddComponent<StrikeBox>();
        right = Make("RightStrikeBox", player).AddComponent<StrikeBox>();
        left.damage = right.damage = 1;
        left.strikeForce = right.strikeForce = 2;
        gameManager = Make("GameManager").AddComponent<GameManager>();
        gameManager.hudBehaviour = Make("HUD").AddComponent<HUDBehaviour>();
        gameManager.hudBehaviour.oxygenBoostText = Make("Oxygen").AddComponent<tk2dTextMesh>();
        gameManager.hudBehaviour.plotniumBoostText = Make("Plotnium").AddComponent<tk2dTextMesh>();
        gameManager.hudBehaviour.oxygenBoostText.text = gameManager.hudBehaviour.plotniumBoostText.text = "boost";
        Prefab("Prefabs/Effects/PowerupAnimation", go =>
        {
            go.AddComponent<tk2dSprite>();
            go.AddComponent<PowerupEffectScaler>();
        });
        Prefab("Prefabs/Bullets/PunchBullet", go =>
        {
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<BulletBehaviour>();
            go.AddComponent<tk2dSprite>();
        });
        Prefab("Prefabs/Effects/FistRecharge", go => Make("Particles", go).AddComponent<ParticleSystem>());
    }

    /// <summary>
    /// Broadcasts PlayerDeath and then runs one short frame. Unity defers Destroy to the end of a
    /// frame, so components removed on death are gone before the asserts run.
    /// </summary>
    static void Death()
    {
        MessageSystem.Broadcast("PlayerDeath", new DamageData());
        Engine.Frame(0.01f);
    }

    [Fact]
    public void ExtraTimePausesTheTimerOnReleaseAndEndsOnDeath()
    {
        // Each PlayerReleased is expected to become one PauseTimerFor carrying 15. Death sends one
        // StopPauseTimerFor and removes the component, so a later release and death produce
        // nothing more.
        player.AddComponent<ExtraTimeBehaviour>().AddPowerUp(15);
        List<float> pauses = Heard<float>("PauseTimerFor");
        List<string> stops = Heard("StopPauseTimerFor");
        MessageSystem.Broadcast("PlayerReleased");
        Assert.Equal(new[] { 15f }, pauses);
        Death();
        Assert.Single(stops);
        Assert.Null(player.GetComponent<ExtraTimeBehaviour>());
        MessageSystem.Broadcast("PlayerReleased");
        Death();
        Assert.Single(pauses);
        Assert.Single(stops);
    }

    [Fact]
    public void AirBoosterRaisesMaxOxygenUntilDeath()
    {
        AstronautBehaviour astronaut = player.GetComponent<AstronautBehaviour>();
        astronaut.oxygenConsumption = 2;
        // The booster raises the static MAX_OXYGEN from 100 to 150. On death MAX_OXYGEN returns to
        // 100 and oxygenConsumption to 2, its value when the powerup was added rather than the 5
        // set afterwards. The HUD oxygen text is also cleared.
        player.AddComponent<AirBoosterBehaviour>().AddPowerUp(150, gameManager);
        Assert.Equal(150, AstronautBehaviour.MAX_OXYGEN);
        astronaut.oxygenConsumption = 5;
        Death();
        Assert.Equal(100, AstronautBehaviour.MAX_OXYGEN);
        Assert.Equal(2, astronaut.oxygenConsumption);
        Assert.Equal("", gameManager.hudBehaviour.oxygenBoostText.text);
        Assert.Null(player.GetComponent<AirBoosterBehaviour>());
    }

    [Fact]
    public void PlotniumMultiplierAddsExtraPlotniumByChance()
    {
        Prefab("Prefabs/Items/ExtraPlotnium");
        PlotniumMultiplier multiplier = player.AddComponent<PlotniumMultiplier>();
        List<string> added = Heard("AddPlotnium");
        // At level 1, a single TakeItem is expected to give exactly one AddPlotnium broadcast and
        // an ExtraPlotnium object at the player's (3, 4, 0).
        ResourceData plotnium = new ResourceData(null, ResourceTypes.PLOTNIUM, 1, false);
        multiplier.AddPowerUp(1, gameManager);
        player.SendMessage("TakeItem", plotnium);
        Assert.Single(added);
        GameObject extra = GameObject.Find("ExtraPlotnium");
        Assert.Equal(new Vector3(3, 4, 0), extra.transform.position);

        // At level 2 the result becomes random. The total after 200 takes is expected in a wide
        // band around 100.
        multiplier.AddPowerUp(2, gameManager);
        for (int i = 0; i < 200; i++)
        {
            player.SendMessage("TakeItem", plotnium);
        }
        Assert.InRange(added.Count, 61, 141);
        // After death the HUD text is cleared, the component is removed and further TakeItem
        // messages add nothing.
        multiplier.AddPowerUp(1, gameManager);
        Death();
        Assert.Equal("", gameManager.hudBehaviour.plotniumBoostText.text);
        Assert.Null(player.GetComponent<PlotniumMultiplier>());
        int before = added.Count;
        player.SendMessage("TakeItem", plotnium);
        Assert.Equal(before, added.Count);
    }

    [Fact]
    public void PowerupStacksOnTheStrikeBoxesAndWearsOff()
    {
        PowerupBehaviour powerup = player.AddComponent<PowerupBehaviour>();
        powerup.delay = 1;
        // With delay 1, two stacked pickups of 3 and 2 add to the base values: damage 1 + 3 + 2 =
        // 6 and strike force 2 + 3 + 2 = 7 on both boxes.
        powerup.AddPowerup(new ResourceData(null, ResourceTypes.PLOTNIUM, 3, false));
        Engine.Run(0.5f);
        powerup.AddPowerup(new ResourceData(null, ResourceTypes.PLOTNIUM, 2, false));
        Assert.Equal(new[] { 6, 6 }, new[] { left.damage, right.damage });
        Assert.Equal(new[] { 7f, 7f }, new[] { left.strikeForce, right.strikeForce });
        // The animation is a child of the player. Boarding hides it and ejecting shows it again.
        GameObject animation = player.transform.FindChild("PowerupAnimation(Clone)").gameObject;
        MessageSystem.Broadcast("CharacterBoard", player);
        Assert.False(animation.activeSelf);
        MessageSystem.Broadcast("CharacterEject", player);
        Assert.True(animation.activeSelf);
        // The boost still holds 0.9 s after the second pickup (1.4 s in) and is gone at 1.6 s. The
        // second pickup therefore restarted the one-second delay.
        Engine.Run(0.9f);
        Assert.Equal(6, left.damage);
        Engine.Run(0.2f);
        Assert.Equal(new[] { 1, 1 }, new[] { left.damage, right.damage });
        Assert.Equal(new[] { 2f, 2f }, new[] { left.strikeForce, right.strikeForce });
        Assert.Null(player.GetComponent<PowerupBehaviour>());
        // Unity's overloaded == is true for a destroyed object.
        Assert.True(animation == null);

        player.AddComponent<PowerupBehaviour>().AddPowerup(new ResourceData(null, ResourceTypes.PLOTNIUM, 3, false));
        Death();
        Assert.Equal(1, left.damage);
        Assert.Null(player.GetComponent<PowerupBehaviour>());
    }

    [Fact]
    public void ProjectilePowerupFiresStrongPunchesUntilTheLastShot()
    {
        // Two pickups set both boxes to damage 1000 and strike force 10. Bullets come from a
        // PunchBulletPool. With the player moving at x 2, the shots are expected at x velocities 8
        // and -6, and only the left-facing one is flipped.
        PowerupProjectileBehaviour powerup = player.AddComponent<PowerupProjectileBehaviour>();
        powerup.AddPowerup(new ResourceData());
        powerup.AddPowerup(new ResourceData());
        Assert.Equal(new[] { 1000, 1000 }, new[] { left.damage, right.damage });
        Assert.Equal(10, right.strikeForce);
        player.GetComponent<Rigidbody>().velocity = new Vector3(2, 0, 0);
        powerup.Fire(1);
        powerup.Fire(-1);
        GameObject[] bullets = { GameObject.Find("PunchBulletPool").transform.GetChild(0).gameObject, GameObject.Find("PunchBulletPool").transform.GetChild(1).gameObject };
        Assert.Equal(new Vector3(8, 0, 0), bullets[0].GetComponent<Rigidbody>().velocity);
        Assert.Equal(new Vector3(-6, 0, 0), bullets[1].GetComponent<Rigidbody>().velocity);
        Assert.Equal(new Vector3(3, 4, 0), bullets[1].transform.position);
        Assert.Equal(new[] { false, true }, new[] { bullets[0].GetComponent<tk2dSprite>().FlipY, bullets[1].GetComponent<tk2dSprite>().FlipY });
        // The third Fire is the last shot. After one frame the boxes are back to 1 and 2, and the
        // component and its animation are gone.
        powerup.Fire(1);
        Engine.Frame(0.01f);
        Assert.Equal(new[] { 1, 1 }, new[] { left.damage, right.damage });
        Assert.Equal(2, left.strikeForce);
        Assert.Null(player.GetComponent<PowerupProjectileBehaviour>());
        Assert.Null(player.transform.FindChild("PowerupAnimation(Clone)"));
    }

    [Fact]
    public void PunchRegenPowerupRefillsItsShotsAfterTheDelay()
    {
        PunchRegenPowerup powerup = player.AddComponent<PunchRegenPowerup>();
        // With regenDelay 1, four Fire calls release only three bullets, leave Shots at 0 and
        // start the recharge particles. While recharging the boxes drop to damage 1; after one
        // second Shots is 3, damage is 1000 again and the particles stop.
        powerup.regenDelay = 1;
        powerup.AddPowerup(new ResourceData());
        ParticleSystem recharge = player.GetComponentsInChildren<ParticleSystem>()[0];
        Assert.False(recharge.isPlaying);
        for (int i = 0; i < 4; i++)
        {
            powerup.Fire(1);
        }
        int fired = 0;
        foreach (Transform bullet in GameObject.Find("PunchBulletPool").transform)
        {
            fired += bullet.gameObject.activeSelf ? 1 : 0;
        }
        Assert.Equal(3, fired);
        Assert.Equal(0, powerup.Shots);
        Assert.True(recharge.isPlaying);
        Engine.Frame(0.01f);
        Assert.Equal(1, left.damage);
        Engine.Run(1f);
        Assert.Equal(3, powerup.Shots);
        Assert.Equal(new[] { 1000, 1000 }, new[] { left.damage, right.damage });
        Assert.False(recharge.isPlaying);
        powerup.AddPowerup(new ResourceData());
        Death();
        Assert.Equal(1, left.damage);
    }
}
