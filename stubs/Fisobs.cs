// Stand-in for the Fisobs library: keeps the registered fisobs by type with their sandbox unlocks and
// cost, writes and reads back save strings through a fisob's Parse, spawns sandbox unlocks, and gives
// the game an object's item properties.
using System.Collections.Generic;
using System.Linq;
using Fisobs.Core;
using Fisobs.Items;
using Fisobs.Properties;
using Fisobs.Sandbox;
using static MultiplayerUnlocks;

namespace Fisobs.Core
{
    public record EntitySaveData(AbstractPhysicalObject.AbstractObjectType Type, EntityID ID, WorldCoordinate Pos, string CustomData);

    public static class Content
    {
        public static readonly Dictionary<AbstractPhysicalObject.AbstractObjectType, Fisob> Fisobs = [];

        public static void Register(params Fisob[] content)
        {
            foreach (Fisob fisob in content)
                Fisobs[fisob.Type] = fisob;
        }

        /// <summary>Reads a string written by SaveToString back through the fisob of its type.</summary>
        public static AbstractPhysicalObject Load(World world, string save)
        {
            string[] p = save.Split("<oA>");
            Fisob fisob = Fisobs.Values.First(f => f.Type.value == p[2]);
            var data = new EntitySaveData(fisob.Type, new EntityID(int.Parse(p[0]), int.Parse(p[1])),
                new WorldCoordinate(int.Parse(p[3]), int.Parse(p[4]), int.Parse(p[5]), int.Parse(p[6])), p[7]);
            return fisob.Parse(world, data, null);
        }

        public static AbstractPhysicalObject Spawn(World world, SandboxUnlockID unlockID, WorldCoordinate pos, EntityID id)
        {
            Fisob fisob = Fisobs.Values.First(f => f.SandboxUnlocks.Any(u => u.Type == unlockID));
            return fisob.Parse(world, new EntitySaveData(fisob.Type, id, pos, ""), fisob.SandboxUnlocks.First(u => u.Type == unlockID));
        }

        public static ItemProperties Properties(PhysicalObject obj) =>
            Fisobs.GetValueOrDefault(obj.abstractPhysicalObject.type)?.Properties(obj);
    }

    public static class SaveExtensions
    {
        public static string SaveToString(this AbstractPhysicalObject self, string customData) =>
            string.Join("<oA>", self.ID.spawner, self.ID.number, self.type, self.pos.room, self.pos.x, self.pos.y, self.pos.abstractNode, customData);
    }
}

namespace Fisobs.Sandbox
{
    public record SandboxUnlock(SandboxUnlockID Type, SandboxUnlockID Parent, int Data);
    public record struct SandboxPerformanceCost(float Linear, float Exponential);
}

namespace Fisobs.Items
{
    public abstract class Fisob(AbstractPhysicalObject.AbstractObjectType type)
    {
        public readonly AbstractPhysicalObject.AbstractObjectType Type = type;
        public readonly List<SandboxUnlock> SandboxUnlocks = [];
        public SandboxPerformanceCost SandboxPerformanceCost { get; set; }

        public void RegisterUnlock(SandboxUnlockID type, SandboxUnlockID parent = null, int data = 0) =>
            SandboxUnlocks.Add(new SandboxUnlock(type, parent, data));

        public abstract AbstractPhysicalObject Parse(World world, EntitySaveData entitySaveData, SandboxUnlock? unlock);
        public virtual ItemProperties Properties(PhysicalObject forObject) => null;
    }
}

namespace Fisobs.Properties
{
    public abstract class ItemProperties
    {
        public virtual void Throwable(Player player, ref bool throwable) { }
        public virtual void ScavCollectScore(Scavenger scavenger, ref int score) { }
        public virtual void ScavWeaponPickupScore(Scavenger scav, ref int score) { }
        public virtual void ScavWeaponUseScore(Scavenger scav, ref int score) { }
        public virtual void Grabability(Player player, ref Player.ObjectGrabability grabability) { }
    }
}
