/*
 * Tests the launcher's load-and-fire cycle as a player drives it: holding pickup with a rocket in
 * the free hand loads it after a fixed count of ticks, throw fires a rocket from the muzzle, and a
 * shooting rocket thrusts, explodes once and detonates on hits. xUnit builds a new instance per
 * test, so each test gets its own room with a player and a launcher at tile 20, already in hand 0.
 * HoldRocket and Fire write the player's input for the ticks that follow.
 */
namespace RPGLauncher.Tests;

public class FiringTests
{
    readonly Room room = Game.NewRoom();
    readonly Player player;
    readonly RPGLauncher launcher;

    public FiringTests()
    {
        player = room.Creature<Player>(20);
        launcher = room.Launcher(20);
        player.Grab(launcher, 0);
    }

    RPGLauncher.Rocket HoldRocket()
    {
        var rocket = room.Rocket(20);
        player.Grab(rocket, 1);
        // The pickup input stays in input[0] until something overwrites it, so every later tick
        // counts as holding pickup with the rocket in hand 1.
        player.input[0] = new Player.InputPackage { pckp = true };
        return rocket;
    }

    RPGLauncher.Rocket Fire()
    {
        player.input[0] = new Player.InputPackage { thrw = true };
        room.Update();
        // Cleared so the throw lasts one tick only. The lookup returns null when nothing is
        // shooting, which is how a shot from an empty launcher is checked.
        player.input[0] = default;
        return room.updateList.OfType<RPGLauncher.Rocket>().SingleOrDefault(rocket => rocket.Shooting);
    }

    [Fact]
    public void HoldingPickupWithARocketLoadsAtExactly40Ticks()
    {
        var rocket = HoldRocket();
        // Loading completes on the 40th tick. After 39 it is still empty, and the next tick loads
        // it, consumes the rocket from hand 1 and sets the swallowing counter to 10.
        room.Ticks(39);
        Assert.False(launcher.Abstr.loaded);
        room.Update();
        Assert.True(launcher.Abstr.loaded);
        Assert.Equal(SoundID.Gate_Clamp_Lock, room.sounds.Last());
        Assert.Equal(10, ((PlayerGraphics)player.graphicsModule).swallowing);
        Assert.True(rocket.slatedForDeletetion);
        Assert.Null(player.grasps[1]);
    }

    [Fact]
    public void A_TickWithoutARocketInHandResetsTheCount()
    {
        HoldRocket();
        room.Ticks(39);
        // One tick passes with hand 1 empty while pickup is still held. The following 39 ticks
        // with a new rocket must leave the launcher empty, so the count starts again at zero
        // instead of resuming from 39.
        player.ReleaseGrasp(1);
        room.Update();
        HoldRocket();
        room.Ticks(39);
        Assert.False(launcher.Abstr.loaded);
        room.Update();
        Assert.True(launcher.Abstr.loaded);
    }

    [Fact]
    public void ThrowFiresFromTheMuzzleWithRecoilOnlyWhenLoadedAndZeroInputKeepsTheFacing()
    {
        Assert.Null(Fire());
        HoldRocket();
        room.Ticks(40);
        // One tick pressing left turns the launcher. Fire then sends x of 0, so the shot still
        // goes left at -20 while recoil pushes launcher and player the other way at 50.
        player.input[0] = new Player.InputPackage { x = -1 };
        room.Update();
        Vector2 muzzle = launcher.rocketPos;
        var rocket = Fire();
        Assert.Equal(muzzle, rocket.firstChunk.pos);
        Assert.Equal(new Vector2(-20f, 0f), rocket.firstChunk.vel);
        Assert.Equal(new Vector2(50f, 0f), launcher.firstChunk.vel);
        Assert.Equal(50f, player.mainBodyChunk.vel.x);
        Assert.Same(player, rocket.thrownBy);
        Assert.False(launcher.Abstr.loaded);
    }

    [Fact]
    public void A_SecondReloadAfterFiringTakes40Ticks()
    {
        HoldRocket();
        room.Ticks(40);
        Fire();
        HoldRocket();
        room.Ticks(40);
        Assert.True(launcher.Abstr.loaded);
    }

    [Fact]
    public void FiredRocketThrustsUntilTheEdgeThenExplodesOnceCreditingTheShooter()
    {
        HoldRocket();
        room.Ticks(40);
        var rocket = Fire();
        float speed = rocket.firstChunk.vel.x;
        room.Update();
        // One tick after firing, the rocket is more than 2 faster and has left sparks.
        Assert.True(rocket.firstChunk.vel.x > speed + 2f);
        Assert.NotEmpty(room.updateList.OfType<Spark>());
        // Runs until the rocket leaves the update list, which by the test's name happens at the
        // room's edge, 40 tiles wide here.
        while (room.updateList.Contains(rocket))
            room.Update();
        Assert.Same(player, Assert.Single(room.updateList.OfType<Explosion>()).killTagHolder);
        Assert.Equal(2, room.updateList.OfType<Explosion.ExplosionLight>().Count());
        Assert.Single(room.updateList.OfType<SootMark>());
        Assert.Single(room.updateList.OfType<ExplosionSpikes>());
        Assert.Single(room.updateList.OfType<ShockWave>());
        Assert.Equal(SoundID.Bomb_Explode, room.sounds.Last());
        Assert.Equal((1, 1), (room.noises.Count, room.screenShakes));

        // A second explode on the same rocket adds no second Explosion.
        rocket.Explode();
        Assert.Single(room.updateList.OfType<Explosion>());
    }

    [Theory]
    [InlineData("collide")]
    [InlineData("object")]
    [InlineData("chunk")]
    public void HitsDetonateAFlyingRocketAndLeaveALyingOneAlone(string hit)
    {
        var lying = room.Rocket(10);
        var flying = room.Rocket(12);
        // Forced into flight without firing, while the rocket at tile 10 stays unfired. Both
        // report a hit for HitThisObject and HitThisChunk, but only the flying one is slated for
        // deletion and explodes.
        flying.Shooting = true;
        foreach (var rocket in new[] { lying, flying })
        {
            if (hit == "collide")
                rocket.Collide(player, 0, 0);
            else
                Assert.True(hit == "object" ? rocket.HitThisObject(player) : rocket.HitThisChunk(player.mainBodyChunk));
        }
        Assert.False(lying.slatedForDeletetion);
        Assert.True(flying.slatedForDeletetion);
        Assert.Single(room.updateList.OfType<Explosion>());
    }
}
