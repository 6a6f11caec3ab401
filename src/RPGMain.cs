/*
 * The plugin entry point. On enable it registers both fisobs and installs its hooks. The Remix
 * menu is created in the mods-init hook, and ReadSettings copies its values into fields after
 * post-init and at each game start. The treasury hook uses those fields to seed rockets, and
 * sometimes a launcher, into scavenger treasuries. The other hooks let a scavenger fire a held
 * launcher instead of throwing it, swap plain abstract objects of these types for the proper
 * classes, and load the three sprites through DinoLib.
 */
using System.Security.Permissions;
using UnityEngine;
using BepInEx;
using Fisobs.Core;
using RWCustom;
using System;
using Random = UnityEngine.Random;
using static ScavengerTreasury;

namespace RPGLauncher;

[BepInDependency("fisobs", BepInDependency.DependencyFlags.SoftDependency)]
[BepInDependency("Dino.DinoLib", BepInDependency.DependencyFlags.SoftDependency)]
[BepInPlugin(GUID, Name, Version)]
public class RPGmain : BaseUnityPlugin
{
    public const string GUID = "Dino.RPG";
    public const string Name = "RPG Mod";
    public const string Version = "0.1.0";
    /// <summary>
    /// Created in ModsInitHook; ReadSettings reads it, so that hook has to run first.
    /// </summary>
    public RPGRemixMenu Options;

    public int spawnAmountMin;
    public int spawnAmountMax;
    public int launcherSpawnChance;

    public void OnEnable()
    {
        Fisobs.Core.Content.Register(new RPGLauncherFisob());
        Fisobs.Core.Content.Register(new RPGLauncherFisob.Rocket());
        On.ScavengerTreasury.ctor += ScavengerTreasuryHook;
        On.RainWorld.OnModsInit += ModsInitHook;
        On.RainWorld.PostModsInit += PostModsInitHook;
        On.RainWorldGame.ctor += RainWorldGameHook;
        On.AbstractPhysicalObject.Realize += RealizeHook;
        On.Scavenger.Throw += ScavThrowHook;
     }

    public void ScavThrowHook(On.Scavenger.orig_Throw orig, Scavenger self, Vector2 throwDir)
    {
        // A scavenger holding the launcher in its first grasp shoots it, and the normal throw is
        // skipped.
        if (self.grasps[0] != null && self.grasps[0].grabbed is RPGLauncher rpg)
        {
            rpg.Shoot(self);
        }
        else
            orig(self, throwDir);
    }

    public void RealizeHook(On.AbstractPhysicalObject.orig_Realize orig, AbstractPhysicalObject self)
    {
        orig(self);
        // Objects of our types that were not created as AbstractRPG (so do not realize) are
        // replaced by a proper one at the same spot and ID; the plain one leaves the room.
        if (self.realizedObject == null && self.type == RPGLauncherFisob.RPGLauncherType && self is not AbstractRPG)
        {
            var rpg = new AbstractRPG(self.world, self.pos, self.ID);
            self.Room.RemoveEntity(self);
            self.Room.AddEntity(rpg);
            rpg.RealizeInRoom();
        }
        if (self.realizedObject == null && self.type == RPGLauncherFisob.RPGRocket && self is not AbstractRPG.Rocket)
        {
            var rpg = new AbstractRPG.Rocket(self.world, self.pos, self.ID);
            self.Room.RemoveEntity(self);
            self.Room.AddEntity(rpg);
            rpg.RealizeInRoom();
        }
    }

    private void RainWorldGameHook(On.RainWorldGame.orig_ctor orig, RainWorldGame self, ProcessManager manager)
    {
        // Settings are read again before each game is built, so values changed in the Remix menu
        // apply to the next game.
        ReadSettings();
        orig(self, manager);

    }

    private void PostModsInitHook(On.RainWorld.orig_PostModsInit orig, RainWorld self)
    {
        ReadSettings();
        orig(self);
        string name = "RPGLauncher";
        // These names must match the FSprite element names used in the InitiateSprites methods of
        // RPGLauncher and its rocket.
        DinoLib.DCustom.LoadCustomAsset("RPGRocket", name, assetFolder: false);
        DinoLib.DCustom.LoadCustomAsset("RPGLauncher", name, assetFolder: false);
        DinoLib.DCustom.LoadCustomAsset("RPGLauncherLoad", name, assetFolder: false);
    }

    private void ReadSettings()
    {
        spawnAmountMin = Options.treasurySpawnAmountMin.Value;
        spawnAmountMax = Options.treasurySpawnAmountMax.Value;
        launcherSpawnChance = Options.spawnLauncherChance.Value;
    }

    private void ModsInitHook(On.RainWorld.orig_OnModsInit orig, RainWorld self)
    {
        if (Options == null)
            Options = new RPGRemixMenu();
        
        MachineConnector.SetRegisteredOI(GUID, Options);
        orig(self);

    }

    
    private void ScavengerTreasuryHook(On.ScavengerTreasury.orig_ctor orig, ScavengerTreasury self, Room room, PlacedObject placedObj)
    {

        orig(self, room, placedObj);
        
        // Clamps min down to max: min 6 and max 3 gives 3. This changes the field until
        // ReadSettings runs again.
        if(spawnAmountMin > spawnAmountMax){
            spawnAmountMin = spawnAmountMax;
        }
        
        // The integer form of Random.Range excludes the upper bound, hence the +1: min 1 and max 5
        // gives 1 to 5 rockets.
        int spawnAmount = UnityEngine.Random.Range(spawnAmountMin, spawnAmountMax + 1);

        for (int i = 0; i < spawnAmount; i++)
        {
            // Each item goes on a random treasury tile, and the same tile can be picked more than
            // once.
            int pos = UnityEngine.Random.Range(0, self.tiles.Count);
            AbstractRPG.Rocket specialObject = new (room.world, room.GetWorldCoordinate(self.tiles[pos]), room.game.GetNewID());
            self.property.Add(specialObject);
            room.abstractRoom.entities.Add(specialObject);
        }

        // The chance is a percent, so 25 becomes 0.25 and about one treasury in four gets a
        // launcher; at 0, none do.
        if (UnityEngine.Random.value < launcherSpawnChance / 100f)
        {
            int pos = UnityEngine.Random.Range(0, self.tiles.Count);
            AbstractRPG specialObject = new (room.world, room.GetWorldCoordinate(self.tiles[pos]), room.game.GetNewID());
            self.property.Add(specialObject);
            room.abstractRoom.entities.Add(specialObject);
        }
    }
}
