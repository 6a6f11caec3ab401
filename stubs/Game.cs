// Stand-in for the game (Rain World): start-up, worlds and rooms, objects with body chunks, creatures
// and their grasps, treasuries and drawing. The room's update moves objects a tick with its edges as the
// terrain; sounds, noise, screen shake and effects are only recorded in the room, never played or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using RWCustom;
using UnityEngine;

namespace RWCustom { public record struct IntVector2(int x, int y); }
// The mod imports these namespaces but uses nothing from them.
namespace MoreSlugcats { internal static class Marker { } }
namespace CoralBrain { internal static class Marker { } }
namespace HUD { internal static class Marker { } }

public class ExtEnum<T>(string value, bool register = false)
{
    public readonly string value = value;
    public override string ToString() => value;
}

public class SoundID(string value, bool register = false) : ExtEnum<SoundID>(value, register)
{
    public static readonly SoundID Gate_Clamp_Lock = new("Gate_Clamp_Lock", true), Flare_Bomb_Burn = new("Flare_Bomb_Burn", true),
        Firecracker_Burn = new("Firecracker_Burn", true), Bomb_Explode = new("Bomb_Explode", true);
}

public static class MultiplayerUnlocks
{
    public class SandboxUnlockID(string value, bool register = false) : ExtEnum<SandboxUnlockID>(value, register)
    {
        public static readonly SandboxUnlockID ScavengerBomb = new("ScavengerBomb", true);
    }
}

public class RainWorld
{
    public void OnModsInit() =>
        On.Hook.Wrap(On.RainWorld.OnModsInit, (On.RainWorld.orig_OnModsInit)(_ => { }), (h, o) => s => h(o, s))(this);
    public void PostModsInit() =>
        On.Hook.Wrap(On.RainWorld.PostModsInit, (On.RainWorld.orig_PostModsInit)(_ => { }), (h, o) => s => h(o, s))(this);
}

public class ProcessManager { }

public class RainWorldGame
{
    int nextID;

    public RainWorldGame(ProcessManager manager) =>
        On.Hook.Wrap(On.RainWorldGame.ctor, (On.RainWorldGame.orig_ctor)((_, _) => { }), (h, o) => (s, m) => h(o, s, m))(this, manager);

    public EntityID GetNewID() => new(-1, nextID++);
}

public class World
{
    public readonly List<AbstractRoom> abstractRooms = [];
}

public class AbstractRoom
{
    public readonly World world;
    public readonly int index;
    public Room realizedRoom;
    public readonly List<AbstractPhysicalObject> entities = [];

    public AbstractRoom(World world)
    {
        this.world = world;
        index = world.abstractRooms.Count;
        world.abstractRooms.Add(this);
    }

    public void AddEntity(AbstractPhysicalObject entity) => entities.Add(entity);
    public void RemoveEntity(AbstractPhysicalObject entity) => entities.Remove(entity);
}

public record struct WorldCoordinate(int room, int x, int y, int abstractNode)
{
    public readonly IntVector2 Tile => new(x, y);
}

public record struct EntityID(int spawner, int number);

public class AbstractPhysicalObject(World world, AbstractPhysicalObject.AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID)
{
    public class AbstractObjectType(string value, bool register = false) : ExtEnum<AbstractObjectType>(value, register)
    {
        public static readonly AbstractObjectType Creature = new("Creature", true);
    }

    public World world = world;
    public AbstractObjectType type = type;
    public PhysicalObject realizedObject = realizedObject;
    public WorldCoordinate pos = pos;
    public EntityID ID = ID;
    public AbstractRoom Room => world.abstractRooms[pos.room];

    /// <summary>The game's own body realizes none of the mod's types.</summary>
    public virtual void Realize() =>
        On.Hook.Wrap(On.AbstractPhysicalObject.Realize, (On.AbstractPhysicalObject.orig_Realize)(_ => { }), (h, o) => s => h(o, s))(this);

    public void RealizeInRoom()
    {
        Realize();
        realizedObject?.PlaceInRoom(Room.realizedRoom);
    }
}

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;
    public virtual void Update(bool eu) { }
    public virtual void Destroy() => slatedForDeletetion = true;
}

/// <summary>
/// The index and mass are taken but not kept in this stub, unlike the game's BodyChunk, which
/// stores both.
/// </summary>
public class BodyChunk(PhysicalObject owner, int index, Vector2 pos, float rad, float mass)
{
    public PhysicalObject owner = owner;
    public Vector2 pos = pos, lastPos = pos, vel;
    public float rad = rad, loudness;
    public IntVector2 ContactPoint;

    public void HardSetPosition(Vector2 newPos)
    {
        pos = lastPos = newPos;
        vel = Vector2.zero;
    }

    /// <summary>A held chunk goes with its holder; a free one falls, slows and stops at the room's edges.</summary>
    public void Update()
    {
        lastPos = pos;
        if (owner.grabbedBy.Count > 0)
        {
            BodyChunk hand = owner.grabbedBy[0].grabber.mainBodyChunk;
            (pos, vel) = (hand.pos, hand.vel);
            return;
        }
        vel.y -= owner.gravity;
        vel *= owner.airFriction;
        pos += vel;
        Vector2 size = owner.room.Size;
        ContactPoint = new(pos.x < rad ? -1 : pos.x > size.x - rad ? 1 : 0, pos.y < rad ? -1 : pos.y > size.y - rad ? 1 : 0);
        if (ContactPoint.x != 0)
            (pos.x, vel.x) = (ContactPoint.x < 0 ? rad : size.x - rad, 0f);
        if (ContactPoint.y != 0)
            (pos.y, vel.y, vel.x) = (ContactPoint.y < 0 ? rad : size.y - rad, 0f, vel.x * (1f - owner.surfaceFriction));
    }
}

public class PhysicalObject(AbstractPhysicalObject abstractPhysicalObject) : UpdatableAndDeletable
{
    public class BodyChunkConnection { }

    public AbstractPhysicalObject abstractPhysicalObject = abstractPhysicalObject;
    public BodyChunk[] bodyChunks;
    public BodyChunkConnection[] bodyChunkConnections;
    public float airFriction, gravity, bounce, surfaceFriction, waterFriction, buoyancy;
    public int collisionLayer;
    public GraphicsModule graphicsModule;
    public readonly List<Creature.Grasp> grabbedBy = [];
    public BodyChunk firstChunk => bodyChunks[0];

    public override void Update(bool eu)
    {
        foreach (BodyChunk chunk in bodyChunks)
            chunk.Update();
    }

    public virtual void PlaceInRoom(Room placeRoom) => placeRoom.AddObject(this);
    public virtual void NewRoom(Room newRoom) => room = newRoom;
    public virtual void Collide(PhysicalObject otherObject, int myChunk, int otherChunk) { }

    /// <summary>Whoever holds a destroyed object lets go of it; the room drops it at its next update.</summary>
    public override void Destroy()
    {
        foreach (Creature.Grasp grasp in grabbedBy.ToArray())
            grasp.Release();
        base.Destroy();
    }
}

public class PlayerCarryableItem(AbstractPhysicalObject abstractPhysicalObject) : PhysicalObject(abstractPhysicalObject) { }

public class GraphicsModule { }
public class PlayerGraphics : GraphicsModule
{
    public int swallowing;
}

public class Creature : PhysicalObject
{
    public class Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed)
    {
        public Creature grabber = grabber;
        public PhysicalObject grabbed = grabbed;

        public void Release()
        {
            grabber.grasps[graspUsed] = null;
            grabbed.grabbedBy.Remove(this);
        }
    }

    public readonly Grasp[] grasps = new Grasp[2];
    public BodyChunk mainBodyChunk => bodyChunks[0];

    public Creature(AbstractPhysicalObject abstr) : base(abstr)
    {
        // Every creature here gets one chunk of radius 9 and fixed gravity and friction. In the
        // game, a player has two body chunks and each creature kind sets its own values.
        bodyChunks = [new BodyChunk(this, 0, Vector2.zero, 9f, 0.7f)];
        (gravity, airFriction, surfaceFriction) = (0.9f, 0.999f, 0.4f);
    }

    public override void PlaceInRoom(Room placeRoom)
    {
        base.PlaceInRoom(placeRoom);
        mainBodyChunk.HardSetPosition(placeRoom.MiddleOfTile(abstractPhysicalObject.pos));
    }

    public void Grab(PhysicalObject obj, int graspUsed)
    {
        grasps[graspUsed] = new Grasp(this, obj, graspUsed);
        obj.grabbedBy.Add(grasps[graspUsed]);
    }

    public void ReleaseGrasp(int grasp) => grasps[grasp]?.Release();
}

public class Player : Creature
{
    /// <summary>
    /// Only two values exist in this stub. The game's enum also has BigOneHand, TwoHands and Drag.
    /// </summary>
    public enum ObjectGrabability { CantGrab, OneHand }
    public struct InputPackage
    {
        public int x;
        public bool thrw, pckp;
    }

    public InputPackage[] input = new InputPackage[10];

    public Player(AbstractPhysicalObject abstr) : base(abstr) => graphicsModule = new PlayerGraphics();

    public ObjectGrabability Grabability(PhysicalObject obj)
    {
        // Any object starts as one-handed in this stub, whereas the game picks the grabability by
        // the object's type before item properties apply.
        ObjectGrabability grabability = ObjectGrabability.OneHand;
        Fisobs.Core.Content.Properties(obj)?.Grabability(this, ref grabability);
        return grabability;
    }

    public bool IsObjectThrowable(PhysicalObject obj)
    {
        bool throwable = true;
        Fisobs.Core.Content.Properties(obj)?.Throwable(this, ref throwable);
        return throwable;
    }
}

public class Scavenger(AbstractPhysicalObject abstr) : Creature(abstr)
{
    public Vector2 HeadLookDir;

    /// <summary>The game's own body lets go of what the first hand holds and sends it along throwDir.</summary>
    public void Throw(Vector2 throwDir) =>
        On.Hook.Wrap(On.Scavenger.Throw, (On.Scavenger.orig_Throw)ThrowBody, (h, o) => (s, d) => h(o, s, d))(this, throwDir);

    static void ThrowBody(Scavenger self, Vector2 throwDir)
    {
        PhysicalObject thrown = self.grasps[0]?.grabbed;
        if (thrown == null)
            return;
        self.ReleaseGrasp(0);
        thrown.firstChunk.vel = throwDir * 20f;
    }

    public int CollectScore(PhysicalObject obj)
    {
        // Any object starts at 0 in this stub, while the game scores many item kinds on its own.
        int score = 0;
        Fisobs.Core.Content.Properties(obj)?.ScavCollectScore(this, ref score);
        return score;
    }

    public int WeaponScore(PhysicalObject obj, bool pickupDropInsteadOfWeaponSelection)
    {
        int score = 0;
        if (pickupDropInsteadOfWeaponSelection)
            Fisobs.Core.Content.Properties(obj)?.ScavWeaponPickupScore(this, ref score);
        else
            Fisobs.Core.Content.Properties(obj)?.ScavWeaponUseScore(this, ref score);
        return score;
    }
}

public class PlacedObject(Vector2 pos, float rad)
{
    public Vector2 pos = pos;
    public float rad = rad;
}

public class ScavengerTreasury
{
    public readonly List<IntVector2> tiles = [];
    public readonly List<AbstractPhysicalObject> property = [];

    public ScavengerTreasury(Room room, PlacedObject placedObj) =>
        On.Hook.Wrap(On.ScavengerTreasury.ctor, (On.ScavengerTreasury.orig_ctor)FindTiles, (h, o) => (s, r, p) => h(o, s, r, p))(this, room, placedObj);

    /// <summary>The game's own body: the room's tiles within the placed object's radius.</summary>
    static void FindTiles(ScavengerTreasury self, Room room, PlacedObject placedObj)
    {
        for (int x = 0; x < room.width; x++)
            for (int y = 0; y < room.height; y++)
                if ((room.MiddleOfTile(new IntVector2(x, y)) - placedObj.pos).magnitude < placedObj.rad)
                    self.tiles.Add(new IntVector2(x, y));
    }
}

public class Room
{
    public readonly RainWorldGame game;
    public readonly World world;
    public readonly AbstractRoom abstractRoom;
    public readonly int width, height;
    public bool BeingViewed = true;
    public readonly List<UpdatableAndDeletable> updateList = [];
    public readonly List<SoundID> sounds = [];
    public readonly List<Noise.InGameNoise> noises = [];
    public int screenShakes;

    public Room(RainWorldGame game, AbstractRoom abstractRoom, int width, int height)
    {
        (this.game, this.abstractRoom, world, this.width, this.height) = (game, abstractRoom, abstractRoom.world, width, height);
        abstractRoom.realizedRoom = this;
    }

    public Vector2 Size => new(width * 20f, height * 20f);
    public Vector2 MiddleOfTile(IntVector2 tile) => new(tile.x * 20f + 10f, tile.y * 20f + 10f);
    public Vector2 MiddleOfTile(WorldCoordinate pos) => MiddleOfTile(pos.Tile);
    public WorldCoordinate GetWorldCoordinate(IntVector2 tile) => new(abstractRoom.index, tile.x, tile.y, -1);
    public WorldCoordinate GetWorldCoordinate(Vector2 pos) => GetWorldCoordinate(new IntVector2((int)MathF.Floor(pos.x / 20f), (int)MathF.Floor(pos.y / 20f)));

    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        updateList.Add(obj);
    }

    public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop, float vol, float pitch) => sounds.Add(soundId);
    public void PlaySound(SoundID soundId, Vector2 pos) => sounds.Add(soundId);
    public void InGameNoise(Noise.InGameNoise noise) => noises.Add(noise);
    public void ScreenMovement(Vector2? pos, Vector2 bump, float shake) => screenShakes++;

    /// <summary>One tick: each object updates, then the destroyed ones leave the room.</summary>
    public void Update()
    {
        foreach (UpdatableAndDeletable obj in updateList.ToArray())
            if (!obj.slatedForDeletetion)
                obj.Update(false);
        foreach (UpdatableAndDeletable gone in updateList.Where(obj => obj.slatedForDeletetion).ToArray())
        {
            updateList.Remove(gone);
            if (gone is PhysicalObject physical)
                abstractRoom.entities.Remove(physical.abstractPhysicalObject);
        }
    }
}

public static class Noise
{
    public record struct InGameNoise(Vector2 pos, float strength, PhysicalObject sourceObject, float interesting);
}

public static class SharedPhysics
{
    public interface IProjectileTracer
    {
        bool HitThisObject(PhysicalObject obj);
        bool HitThisChunk(BodyChunk chunk);
    }
}

// Effects: recorded where the mod put them.
public class CosmeticSprite(Vector2 pos) : UpdatableAndDeletable
{
    public Vector2 pos = pos;
}
public class Spark(Vector2 pos, Vector2 vel, Color color, GraphicsModule lizard, int standardLifeTime, int exceptionalLifeTime) : CosmeticSprite(pos);
public class SootMark(Room room, Vector2 pos, float size, bool bigSprite) : CosmeticSprite(pos);
public class ExplosionSpikes(Room room, Vector2 pos, int spikes, float innerRad, float lifeTime, float width, float length, Color color) : CosmeticSprite(pos);
public class ShockWave(Vector2 pos, float size, float intensity, int lifeTime, bool highLayer) : CosmeticSprite(pos);
public class Explosion(Room room, PhysicalObject sourceObject, Vector2 pos, int lifeTime, float rad, float force, float damage, float stun,
    float deafen, Creature killTagHolder, float killTagHolderDmgFactor, float minStun, float backgroundNoise) : CosmeticSprite(pos)
{
    public Creature killTagHolder = killTagHolder;
    public class ExplosionLight(Vector2 pos, float rad, float alpha, int lifeTime, Color lightColor) : CosmeticSprite(pos);
}

public struct RoomPalette { }

public interface IDrawable
{
    void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
    void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
    void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
    void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
}

public class RoomCamera(Room room)
{
    public Room room = room;
    readonly Dictionary<string, FContainer> containers = [];

    public FContainer ReturnFContainer(string layerName)
    {
        if (!containers.TryGetValue(layerName, out FContainer container))
            containers[layerName] = container = new FContainer();
        return container;
    }

    public class SpriteLeaser
    {
        public IDrawable drawableObject;
        public FSprite[] sprites;

        public SpriteLeaser(IDrawable obj, RoomCamera rCam)
        {
            drawableObject = obj;
            obj.InitiateSprites(this, rCam);
        }

        public void Update(float timeStacker, RoomCamera rCam, Vector2 camPos) => drawableObject.DrawSprites(this, rCam, timeStacker, camPos);

        public void CleanSpritesAndRemove()
        {
            foreach (FSprite sprite in sprites)
                sprite.RemoveFromContainer();
        }
    }
}
