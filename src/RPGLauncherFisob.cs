/*
 * Registers the launcher and the rocket as Fisobs item kinds, each with a type id, a sandbox
 * unlock and a performance cost. Parse rebuilds the matching abstract object from save data, and
 * Properties attaches the matching RPGProperties to a realized object.
 */
using UnityEngine;
using Fisobs.Core;
using Fisobs.Items;
using Fisobs.Sandbox;
using Fisobs.Properties;
using MoreSlugcats;
using static MultiplayerUnlocks;

namespace RPGLauncher;

internal class RPGLauncherFisob : Fisob
{
    public static readonly AbstractPhysicalObject.AbstractObjectType RPGLauncherType = new("RPGLauncher", true);
    public static readonly AbstractPhysicalObject.AbstractObjectType RPGRocket = new("RPGRocket", true);
    public static readonly SandboxUnlockID RPGLauncherUnlock = new("RPGLauncherUnlock", true);
    public static readonly SandboxUnlockID RPGRocketUnlock = new("RPGRocketUnlock", true);

    public RPGLauncherFisob() : base(RPGLauncherType)
    {
        SandboxPerformanceCost = new SandboxPerformanceCost(0.35f, 0f);

        // The launcher's sandbox unlock is registered against SandboxUnlockID.ScavengerBomb.
        RegisterUnlock(RPGLauncherUnlock, SandboxUnlockID.ScavengerBomb, 0);
    }

    public override AbstractPhysicalObject Parse(World world, EntitySaveData entitySaveData, SandboxUnlock? unlock)
    {
        // CustomData holds what AbstractRPG.ToString wrote. A missing or unparsable value leaves
        // loaded false, so the launcher comes back empty.
        System.Boolean.TryParse(entitySaveData.CustomData, out bool loaded);

        return new AbstractRPG(world, entitySaveData.Pos, entitySaveData.ID)
        {
            loaded = loaded
        };
    }

    public override ItemProperties Properties(PhysicalObject forObject)
    {
            // The cast gives null when the object is not an RPGLauncher.
            return new RPGProperties(forObject as RPGLauncher);
    }

    public class Rocket : Fisob
    {
        public Rocket() : base(RPGLauncherFisob.RPGRocket)
        {
            SandboxPerformanceCost = new SandboxPerformanceCost(0.35f, 0f);

            RegisterUnlock(RPGLauncherFisob.RPGRocketUnlock, SandboxUnlockID.ScavengerBomb, 0);
        }

        public override AbstractPhysicalObject Parse(World world, EntitySaveData entitySaveData, SandboxUnlock? unlock)
        {

            // Rockets save no custom data, so only the position and ID are restored.
            return new AbstractRPG.Rocket(world, entitySaveData.Pos, entitySaveData.ID);
        }

        public override ItemProperties Properties(PhysicalObject forObject)
        {
            return new RPGProperties.Rocket(forObject as RPGLauncher.Rocket);
        }
    }
}
