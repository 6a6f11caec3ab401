/*
 * Tests the launcher and rocket in the world outside hands: what a scavenger treasury spawns from
 * the menu settings, where realized objects appear, how plain objects of the mod's types are
 * swapped for the mod's classes, and how both save, load and spawn from sandbox unlocks. The
 * Treasury helper places a treasury at the middle of tile (5, 1) in the given room.
 */
using Fisobs.Core;

namespace RPGLauncher.Tests;

public class WorldTests
{
    static ScavengerTreasury Treasury(Room room) => new(room, new PlacedObject(room.MiddleOfTile(room.At(5, 1)), 50f));

    [Fact]
    public void TreasuryHoldsRocketsAndALauncherOnItsTiles()
    {
        // With min 2, max 4 and chance 100, the treasury holds 2 to 4 rockets and exactly one
        // launcher, all on its tiles. The room holds the same objects in the same order.
        var room = Game.NewRoom(2, 4, 100);
        var treasury = Treasury(room);
        Assert.InRange(treasury.property.OfType<AbstractRPG.Rocket>().Count(), 2, 4);
        Assert.Single(treasury.property.OfType<AbstractRPG>());
        Assert.All(treasury.property, obj => Assert.Contains(obj.pos.Tile, treasury.tiles));
        Assert.Equal(treasury.property, room.abstractRoom.entities);
    }

    [Fact]
    public void MinAboveMaxGivesExactlyMaxAndChanceZeroNoLauncher()
    {
        // Min 6 above max 3 yields exactly 3 objects, and a chance of 0 makes every one a rocket.
        var treasury = Treasury(Game.NewRoom(6, 3, 0));
        Assert.Equal(3, treasury.property.Count);
        Assert.All(treasury.property, obj => Assert.IsType<AbstractRPG.Rocket>(obj));
    }

    [Fact]
    public void RealizedLauncherAppearsInTheRoomAtItsTile()
    {
        var room = Game.NewRoom();
        var launcher = room.Launcher(7);
        Assert.Contains(launcher, room.updateList);
        Assert.Equal(room.MiddleOfTile(room.At(7)), launcher.firstChunk.pos);
    }

    [Theory]
    [InlineData("RPGLauncher", typeof(AbstractRPG), typeof(RPGLauncher))]
    [InlineData("RPGRocket", typeof(AbstractRPG.Rocket), typeof(RPGLauncher.Rocket))]
    public void PlainObjectIsReplacedAtTheSamePlaceAndID(string type, Type abstractType, Type realizedType)
    {
        var room = Game.NewRoom();
        // A plain object carrying the fisob's type is replaced on realizing. The last entity in
        // the room becomes the mod's abstract class with a realized object of its own, at the same
        // position and with the same ID.
        var plain = new AbstractPhysicalObject(room.world, Content.Fisobs.Keys.Single(t => t.value == type), null, room.At(9), room.game.GetNewID());
        room.abstractRoom.AddEntity(plain);
        plain.RealizeInRoom();
        var proper = room.abstractRoom.entities.Last();
        Assert.IsType(abstractType, proper);
        Assert.IsType(realizedType, proper.realizedObject);
        Assert.Equal((plain.pos, plain.ID), (proper.pos, proper.ID));
    }

    [Theory]
    [InlineData("")]
    [InlineData("not a flag")]
    public void LauncherWithEmptyOrBadDataLoadsUnloaded(string customData)
    {
        var room = Game.NewRoom();
        // Custom data that is empty or not a flag loads as unloaded.
        var saved = new AbstractRPG(room.world, room.At(3), room.game.GetNewID()).SaveToString(customData);
        Assert.False(((AbstractRPG)Content.Load(room.world, saved)).loaded);
    }

    [Fact]
    public void SavedLauncherAndRocketLoadBackAndSpawnFromTheirUnlocks()
    {
        var room = Game.NewRoom();
        var launcher = new AbstractRPG(room.world, room.At(3), room.game.GetNewID()) { loaded = true };
        Assert.True(((AbstractRPG)Content.Load(room.world, launcher.ToString())).loaded);
        var rocket = new AbstractRPG.Rocket(room.world, room.At(4), room.game.GetNewID());
        // The rocket's saved string must end with the marker shown, and loading it gives a rocket
        // with the same ID.
        Assert.EndsWith("<oA>", rocket.ToString());
        Assert.Equal(rocket.ID, Assert.IsType<AbstractRPG.Rocket>(Content.Load(room.world, rocket.ToString())).ID);
        // Each sandbox unlock spawns the matching abstract type.
        Assert.IsType<AbstractRPG>(Content.Spawn(room.world, RPGLauncherFisob.RPGLauncherUnlock, room.At(5), room.game.GetNewID()));
        Assert.IsType<AbstractRPG.Rocket>(Content.Spawn(room.world, RPGLauncherFisob.RPGRocketUnlock, room.At(5), room.game.GetNewID()));
    }
}
