// The game's part for the tests: the plug-in is enabled once per test run, as the game does it, and
// each test plays in a new room of the stand-in game.
using Menu.Remix.MixedUI;
using RWCustom;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RPGLauncher.Tests;

static class Game
{
    public static readonly RPGmain Plugin = new();
    public static readonly RainWorld RainWorld = new();
    public static readonly RPGRemixMenu Menu;

    static Game()
    {
        Plugin.OnEnable();
        RainWorld.OnModsInit();
        Menu = (RPGRemixMenu)MachineConnector.GetRegisteredOI(RPGmain.GUID);
        Menu.Initialize();
        RainWorld.PostModsInit();
    }

    /// <summary>Types the settings into the menu's boxes, then starts a game and makes a room in it.</summary>
    public static Room NewRoom(int min = 1, int max = 5, int chance = 25)
    {
        string[] typed = [$"{min}", $"{max}", $"{chance}"];
        var boxes = Menu.Tabs[0].items.OfType<OpTextBox>().ToArray();
        for (int i = 0; i < boxes.Length; i++)
            boxes[i].value = typed[i];
        return new Room(new RainWorldGame(new ProcessManager()), new AbstractRoom(new World()), 40, 20);
    }

    public static WorldCoordinate At(this Room room, int x, int y = 0) => room.GetWorldCoordinate(new IntVector2(x, y));

    public static T Spawn<T>(this Room room, AbstractPhysicalObject abstr) where T : PhysicalObject
    {
        room.abstractRoom.AddEntity(abstr);
        abstr.RealizeInRoom();
        return (T)abstr.realizedObject;
    }

    public static RPGLauncher Launcher(this Room room, int x) => room.Spawn<RPGLauncher>(new AbstractRPG(room.world, room.At(x), room.game.GetNewID()));
    public static RPGLauncher.Rocket Rocket(this Room room, int x) => room.Spawn<RPGLauncher.Rocket>(new AbstractRPG.Rocket(room.world, room.At(x), room.game.GetNewID()));

    public static T Creature<T>(this Room room, int x) where T : Creature
    {
        var abstr = new AbstractPhysicalObject(room.world, AbstractPhysicalObject.AbstractObjectType.Creature, null, room.At(x), room.game.GetNewID());
        var creature = (T)Activator.CreateInstance(typeof(T), abstr);
        creature.PlaceInRoom(room);
        return creature;
    }

    public static void Ticks(this Room room, int ticks)
    {
        for (int i = 0; i < ticks; i++)
            room.Update();
    }
}
