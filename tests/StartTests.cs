/*
 * Checks what enabling the plugin leaves behind: two fisobs with their sandbox cost and unlock
 * parent, six game hooks bound to the plugin, the menu's widgets and how their values reach the
 * plugin, and the sprite images. Reading Game.Plugin runs Game's static constructor, which does
 * the enabling once for the whole run.
 */
using Fisobs.Core;
using Menu.Remix.MixedUI;

namespace RPGLauncher.Tests;

public class StartTests
{
    [Fact]
    public void EnableRegistersBothFisobsAndPutsSixHooksOnTheGame()
    {
        _ = Game.Plugin;
        foreach (var type in new[] { RPGLauncherFisob.RPGLauncherType, RPGLauncherFisob.RPGRocket })
        {
            var fisob = Content.Fisobs[type];
            Assert.Equal(0.35f, fisob.SandboxPerformanceCost.Linear);
            Assert.Equal(MultiplayerUnlocks.SandboxUnlockID.ScavengerBomb, Assert.Single(fisob.SandboxUnlocks).Parent);
        }
        Delegate[] hooks = [On.ScavengerTreasury.ctor, On.RainWorld.OnModsInit, On.RainWorld.PostModsInit,
            On.RainWorldGame.ctor, On.AbstractPhysicalObject.Realize, On.Scavenger.Throw];
        // Each hook's Target is the plugin object, so every handler is an instance method of that
        // one plugin.
        Assert.All(hooks, hook => Assert.Same(Game.Plugin, hook.Target));
    }

    [Fact]
    public void MenuBindsItsBoxesAndThePluginReadsThemAtPostModsInitAndEachNewGame()
    {
        var fresh = new RPGRemixMenu();
        // A menu that was never initialized still holds the defaults 1, 5 and 25.
        Assert.Equal((1, 5, 25), (fresh.treasurySpawnAmountMin.Value, fresh.treasurySpawnAmountMax.Value, fresh.spawnLauncherChance.Value));
        var items = Assert.Single(Game.Menu.Tabs).items;
        Assert.Equal(2, items.OfType<OpLabel>().Count());
        var boxes = items.OfType<OpTextBox>().ToArray();
        Assert.Equal(3, boxes.Length);

        boxes[0].value = "2";
        boxes[1].value = "4";
        boxes[2].value = "50";
        // Typing changes the menu's value at once, but the plugin copies the values only at
        // PostModsInit and again when a game starts, which NewRoom does after typing 3, 7 and 90.
        // The changed boxes need no reset, since every NewRoom types its own values first.
        Assert.Equal(50, Game.Menu.spawnLauncherChance.Value);
        Game.RainWorld.PostModsInit();
        Assert.Equal((2, 4, 50), (Game.Plugin.spawnAmountMin, Game.Plugin.spawnAmountMax, Game.Plugin.launcherSpawnChance));
        Game.NewRoom(3, 7, 90);
        Assert.Equal((3, 7, 90), (Game.Plugin.spawnAmountMin, Game.Plugin.spawnAmountMax, Game.Plugin.launcherSpawnChance));
    }

    [Fact]
    public void SpritesCanBeMadeOnlyFromLoadedImages()
    {
        _ = Game.Plugin;
        foreach (var name in new[] { "RPGRocket", "RPGLauncher", "RPGLauncherLoad" })
            Assert.Equal(name, new FSprite(name).element);
        // A name never loaded into the atlas throws.
        Assert.Throws<InvalidOperationException>(() => new FSprite("RPGNeverLoaded"));
    }
}
