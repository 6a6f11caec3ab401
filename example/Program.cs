// The game's part: loads the plug-in as BepInEx does and plays each job of the mod through the stand-in
// game in stubs/. Arguments: the minimum and maximum rockets and the launcher chance typed into the menu.
using Fisobs.Core;
using Menu.Remix.MixedUI;
using RPGLauncher;
using RWCustom;
using UnityEngine;
using Launcher = RPGLauncher.RPGLauncher;

// Enabling comes first because each hooked call below reads its On event only at the moment it
// runs, so a handler added after a call never takes part in that call.
var plugin = new RPGmain();
plugin.OnEnable();
foreach (var fisob in Content.Fisobs.Values)
    Console.WriteLine($"registered {fisob.Type}, cost {fisob.SandboxPerformanceCost}, unlocks: "
        + string.Join(", ", fisob.SandboxUnlocks.Select(u => $"{u.Type} under {u.Parent}")));

var rainWorld = new RainWorld();
rainWorld.OnModsInit();
// Looked up by the plug-in's GUID; if nothing is registered under it, the lookup gives null.
var menu = MachineConnector.GetRegisteredOI(RPGmain.GUID);
menu.Initialize();
// Arguments go to the first tab's text boxes in the order they were added. With "1 4 20", boxes 0,
// 1 and 2 get them. Extra arguments are dropped, boxes without one keep their defaults, and text
// that is not an integer makes the box's int.Parse throw.
var boxes = menu.Tabs[0].items.OfType<OpTextBox>().ToArray();
for (int i = 0; i < Math.Min(args.Length, boxes.Length); i++)
    boxes[i].value = args[i];
// This runs only after the boxes are written, so a handler reading those configurables here sees
// the typed numbers rather than the defaults.
rainWorld.PostModsInit();
var game = new RainWorldGame(new ProcessManager());
Console.WriteLine($"settings read: min {plugin.spawnAmountMin}, max {plugin.spawnAmountMax}, chance {plugin.launcherSpawnChance}");
foreach (var name in new[] { "RPGRocket", "RPGLauncher", "RPGLauncherLoad" })
    Console.WriteLine($"sprite {new FSprite(name).element} made");

// Treasury spawning and realizing.
var world = new World();
// 40 by 20 tiles of 20 units give an 800 by 400 area. As the world's first room it gets index 0,
// which is the index the coordinates from At point to.
var room = new Room(game, new AbstractRoom(world), 40, 20);
// At(x) is tile (x, 0) on the bottom row. For example, At(20) has its middle at (410, 10).
WorldCoordinate At(int x) => room.GetWorldCoordinate(new IntVector2(x, 0));
// The treasury sits at the middle of tile (5, 1), which is (110, 30), with radius 50. It keeps the
// tiles whose middles are closer than 50: (7, 1) at distance 40 is in, and (8, 1) at 60 is out.
var treasury = new ScavengerTreasury(room, new PlacedObject(room.MiddleOfTile(new IntVector2(5, 1)), 50f));
Console.WriteLine($"treasury: {treasury.property.OfType<AbstractRPG.Rocket>().Count()} rockets, "
    + $"{treasury.property.OfType<AbstractRPG>().Count()} launchers, on {treasury.tiles.Count} tiles");
foreach (var obj in treasury.property)
{
    obj.RealizeInRoom();
    Console.WriteLine($"  {obj.realizedObject.GetType().Name} realized at tile {obj.pos.Tile}, {obj.realizedObject.firstChunk.pos}");
}

// Saving, loading and sandbox spawns.
var saved = new AbstractRPG(world, At(3), game.GetNewID()) { loaded = true };
// Load splits the text on <oA> into spawner, number, type, room, x, y, node and custom data. It
// then hands them to the Parse of the fisob whose type name matches the third field.
Console.WriteLine($"launcher saved as \"{saved}\" loads back loaded: {((AbstractRPG)Content.Load(world, saved.ToString())).loaded}");
var bad = new AbstractRPG(world, At(3), game.GetNewID()).SaveToString("not a flag");
Console.WriteLine($"launcher saved with bad data loads back loaded: {((AbstractRPG)Content.Load(world, bad)).loaded}");
// Spawn gives the owning fisob empty custom data plus the unlock itself.
foreach (var unlock in Content.Fisobs.Values.SelectMany(f => f.SandboxUnlocks))
    Console.WriteLine($"sandbox {unlock.Type} spawns {Content.Spawn(world, unlock.Type, At(4), game.GetNewID()).GetType().Name}");
var plain = new AbstractPhysicalObject(world, RPGLauncherFisob.RPGLauncherType, null, At(6), game.GetNewID());
room.abstractRoom.AddEntity(plain);
plain.RealizeInRoom();
// If realizing added no entity, this is the plain object itself.
var replacement = room.abstractRoom.entities.Last();
Console.WriteLine($"plain {plain.type} {plain.ID} replaced by {replacement.GetType().Name} {replacement.ID} "
    + $"at tile {replacement.pos.Tile}, realized as {replacement.realizedObject.GetType().Name}");

// A player reloads and fires.
T Spawn<T>(AbstractPhysicalObject abstr) where T : PhysicalObject
{
    room.abstractRoom.AddEntity(abstr);
    abstr.RealizeInRoom();
    return (T)abstr.realizedObject;
}
AbstractPhysicalObject NewCreature(int x) => new(world, AbstractPhysicalObject.AbstractObjectType.Creature, null, At(x), game.GetNewID());
var player = new Player(NewCreature(20));
// The player's chunk goes to the middle of its tile, (410, 10), the same tile the launcher is
// realized on.
player.PlaceInRoom(room);
var rpg = Spawn<Launcher>(new AbstractRPG(world, At(20), game.GetNewID()));
player.Grab(rpg, 0);
void ReloadAndFire(int dir)
{
    player.Grab(Spawn<Launcher.Rocket>(new AbstractRPG.Rocket(world, At(20), game.GetNewID())), 1);
    player.input[0] = new Player.InputPackage { x = dir, pckp = true };
    int ticks = 0;
    // The loop stops at the first loaded tick or after 200 ticks, so a printed 200 means the
    // launcher never loaded.
    for (; !rpg.Abstr.loaded && ticks < 200; ticks++)
        room.Update();
    Console.WriteLine($"loaded after {ticks} ticks: sound {room.sounds.Last()}, swallowing {((PlayerGraphics)player.graphicsModule).swallowing}, "
        + $"rocket in hand: {player.grasps[1] != null}");
    // Throw is held for exactly one tick and then cleared.
    player.input[0] = new Player.InputPackage { thrw = true };
    room.Update();
    var rocket = room.updateList.OfType<Launcher.Rocket>().Last();
    Console.WriteLine($"fired facing {rpg.facingDir}: rocket at {rocket.firstChunk.pos} with speed {rocket.firstChunk.vel}, "
        + $"recoil {rpg.firstChunk.vel} on the launcher and {player.mainBodyChunk.vel} on the player, loaded {rpg.Abstr.loaded}");
    player.input[0] = default;
    while (!rocket.slatedForDeletetion)
        room.Update();
    var explosion = room.updateList.OfType<Explosion>().Last();
    Console.WriteLine($"exploded at {explosion.pos}, credited to {explosion.killTagHolder.GetType().Name}; effects: "
        + string.Join(", ", room.updateList.OfType<CosmeticSprite>().GroupBy(e => e.GetType().Name).Select(g => $"{g.Count()} {g.Key}"))
        + $"; sounds {string.Join(", ", room.sounds.TakeLast(3))}; noises {room.noises.Count}; shakes {room.screenShakes}");
    // This resets the position and zeroes the recoil so the left-facing run starts from the same
    // spot.
    player.mainBodyChunk.HardSetPosition(room.MiddleOfTile(At(20)));
}
ReloadAndFire(1);
ReloadAndFire(-1);

// Scavengers.
var scav = new Scavenger(NewCreature(30));
scav.PlaceInRoom(room);
// The player must let go first. A held chunk follows grabbedBy[0], so while the player's grasp is
// still listed, the launcher would stay at the player's hand.
player.ReleaseGrasp(0);
scav.Grab(rpg, 0);
rpg.Abstr.loaded = true;
scav.HeadLookDir = new Vector2(-1f, 0f);
room.Update();
// The plain throw body releases hand 0 and gives the item 20 times the direction. If the launcher
// is still held afterwards, a handler did not call through.
scav.Throw(new Vector2(-1f, 0f));
var shot = room.updateList.OfType<Launcher.Rocket>().Last();
Console.WriteLine($"scavenger looking left fired: rocket speed {shot.firstChunk.vel}, still holds the launcher: {scav.grasps[0]?.grabbed == rpg}");
var thrower = new Scavenger(NewCreature(10));
thrower.PlaceInRoom(room);
var lying = Spawn<Launcher.Rocket>(new AbstractRPG.Rocket(world, At(10), game.GetNewID()));
thrower.Grab(lying, 0);
thrower.Throw(new Vector2(1f, 0f));
Console.WriteLine($"scavenger threw a rocket: speed {lying.firstChunk.vel}, let go: {thrower.grasps[0] == null}");

// Item rules.
rpg.Abstr.loaded = true;
// Without item properties, an object is one-handed, throwable and scores 0 everywhere.
string Rules(PhysicalObject obj) => $"grab {player.Grabability(obj)}, throwable {player.IsObjectThrowable(obj)}, "
    + $"collect {scav.CollectScore(obj)}, pickup {scav.WeaponScore(obj, true)}, use {scav.WeaponScore(obj, false)}";
Console.WriteLine($"launcher loaded: {Rules(rpg)}");
rpg.Abstr.loaded = false;
Console.WriteLine($"launcher empty: {Rules(rpg)}");
Console.WriteLine($"rocket lying: {Rules(lying)}; rocket flying: {Rules(shot)}");

// Drawing.
var camera = new RoomCamera(room);
// Building the leaser calls InitiateSprites, and Update calls DrawSprites with a camera position
// of zero, so the printed positions are in room units.
void Draw(IDrawable obj)
{
    var leaser = new RoomCamera.SpriteLeaser(obj, camera);
    leaser.Update(1f, camera, Vector2.zero);
    foreach (var sprite in leaser.sprites)
        Console.WriteLine($"  {sprite.element} at ({sprite.x}, {sprite.y}), scaleX {sprite.scaleX}, visible {sprite.isVisible}");
}
(rpg.Abstr.loaded, rpg.facingDir) = (true, 1);
Console.WriteLine("launcher loaded, facing right:");
Draw(rpg);
(rpg.Abstr.loaded, rpg.facingDir) = (false, -1);
Console.WriteLine("launcher empty, facing left:");
Draw(rpg);
Console.WriteLine("rocket:");
Draw(lying);
