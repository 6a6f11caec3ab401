/*
 * Tests the launcher and rocket as items in creatures' hands and on screen: how a scavenger fires
 * or throws them, whether a player may throw or grab them, the scores a scavenger gives them, and
 * how their sprites are placed, flipped, shown and removed. Each test starts with a new room made
 * with the default settings.
 */
namespace RPGLauncher.Tests;

public class ItemTests
{
    readonly Room room = Game.NewRoom();

    /// <summary>
    /// A head direction with x of 1 fires right at 20, and with x of 0 it fires left at -20. Either
    /// way the launcher stays in grasp 0 and only the rocket leaves.
    /// </summary>
    [Theory]
    [InlineData(0f, -20f)]
    [InlineData(1f, 20f)]
    public void ScavengerFiresTheLauncherAlongItsHeadDirection(float look, float speed)
    {
        var scav = room.Creature<Scavenger>(20);
        var launcher = room.Launcher(20);
        scav.Grab(launcher, 0);
        scav.HeadLookDir = new Vector2(look, 0f);
        // One tick passes between setting the head direction and throwing.
        room.Update();
        scav.Throw(new Vector2(look, 0f));
        var rocket = room.updateList.OfType<RPGLauncher.Rocket>().Single();
        Assert.True(rocket.Shooting);
        Assert.Equal(speed, rocket.firstChunk.vel.x);
        Assert.Same(launcher, scav.grasps[0].grabbed);
    }

    [Fact]
    public void ScavengerThrowsAnythingElseAsTheGameDoes()
    {
        var scav = room.Creature<Scavenger>(20);
        var rocket = room.Rocket(20);
        scav.Grab(rocket, 0);
        scav.Throw(new Vector2(1f, 0f));
        Assert.Null(scav.grasps[0]);
        Assert.Equal(20f, rocket.firstChunk.vel.x);
        Assert.False(rocket.Shooting);
    }

    [Fact]
    public void LauncherIsNeverThrownScoresByItsLoadAndBlocksGrabbingAnother()
    {
        var player = room.Creature<Player>(20);
        var scav = room.Creature<Scavenger>(22);
        var launcher = room.Launcher(20);
        Assert.False(player.IsObjectThrowable(launcher));
        // An empty launcher scores 0. Loaded, the collect score and the weapon score for either
        // flag value are all 10.
        Assert.Equal(0, scav.CollectScore(launcher));
        launcher.Abstr.loaded = true;
        Assert.Equal((10, 10, 10), (scav.CollectScore(launcher), scav.WeaponScore(launcher, true), scav.WeaponScore(launcher, false)));
        Assert.Equal(Player.ObjectGrabability.OneHand, player.Grabability(launcher));
        player.Grab(launcher, 0);
        // Holding one launcher makes a second one, here at tile 21, ungrabbable.
        Assert.Equal(Player.ObjectGrabability.CantGrab, player.Grabability(room.Launcher(21)));
    }

    [Fact]
    public void RocketIsCollectedButNotAWeaponAndCantBeGrabbedWhileFlying()
    {
        var player = room.Creature<Player>(20);
        var scav = room.Creature<Scavenger>(22);
        var rocket = room.Rocket(20);
        Assert.False(player.IsObjectThrowable(rocket));
        // A rocket is worth 5 to collect but 0 as a weapon.
        Assert.Equal((5, 0, 0), (scav.CollectScore(rocket), scav.WeaponScore(rocket, true), scav.WeaponScore(rocket, false)));
        Assert.Equal(Player.ObjectGrabability.OneHand, player.Grabability(rocket));
        rocket.Shooting = true;
        Assert.Equal(Player.ObjectGrabability.CantGrab, player.Grabability(rocket));
    }

    [Fact]
    public void SpritesFollowTheObjectFlipWithFacingAndShowTheOverlayOnTopOnlyWhenLoaded()
    {
        var camera = new RoomCamera(room);
        var launcher = room.Launcher(20);
        // Making the leaser puts its sprites into the camera's Items container in the same order.
        var leaser = new RoomCamera.SpriteLeaser(launcher, camera);
        Assert.Equal(leaser.sprites, camera.ReturnFContainer("Items").children);
        (launcher.Abstr.loaded, launcher.facingDir) = (true, 1);
        // With the camera at x 100, each sprite sits at the chunk's x minus 100, and facing 1
        // gives a horizontal scale of 0.3. Facing -1 below gives -0.3. Sprite 1 is the overlay,
        // visible only while loaded.
        leaser.Update(1f, camera, new Vector2(100f, 0f));
        Assert.All(leaser.sprites, sprite => Assert.Equal((launcher.firstChunk.pos.x - 100f, 0.3f), (sprite.x, sprite.scaleX)));
        Assert.True(leaser.sprites[1].isVisible);
        (launcher.Abstr.loaded, launcher.facingDir) = (false, -1);
        leaser.Update(1f, camera, Vector2.zero);
        Assert.All(leaser.sprites, sprite => Assert.Equal(-0.3f, sprite.scaleX));
        Assert.False(leaser.sprites[1].isVisible);

        var rocket = room.Rocket(10);
        var rocketLeaser = new RoomCamera.SpriteLeaser(rocket, camera);
        rocketLeaser.Update(1f, camera, Vector2.zero);
        // An unfired rocket is drawn mirrored at -0.3.
        Assert.Equal(-0.3f, rocketLeaser.sprites[0].scaleX);
    }

    [Fact]
    public void SpritesAreDroppedWhenTheObjectIsDeletedOrNotInTheCameraRoom()
    {
        var launcher = room.Launcher(20);
        var elsewhere = new RoomCamera(Game.NewRoom());
        var leaser = new RoomCamera.SpriteLeaser(launcher, elsewhere);
        // A camera in another room drops the sprites from their container on the first update.
        leaser.Update(1f, elsewhere, Vector2.zero);
        Assert.All(leaser.sprites, sprite => Assert.Null(sprite.container));

        var camera = new RoomCamera(room);
        var rocket = room.Rocket(10);
        var rocketLeaser = new RoomCamera.SpriteLeaser(rocket, camera);
        Assert.NotNull(rocketLeaser.sprites[0].container);
        // After Destroy, the next update removes the rocket's sprite as well.
        rocket.Destroy();
        rocketLeaser.Update(1f, camera, Vector2.zero);
        Assert.Null(rocketLeaser.sprites[0].container);
    }
}
