/*
 * Sets up the Remix options for natural spawning: three integer settings bound to config keys,
 * with defaults of 1, 5 and 25. RPGmain copies them into its fields and uses them when it fills
 * scavenger treasuries. Initialize builds one tab with a heading, a section label and a text box
 * for each setting.
 */
using BepInEx.Configuration;
using HUD;
using Menu.Remix.MixedUI;
using UnityEngine;

namespace RPGLauncher;

public class RPGRemixMenu : OptionInterface
{
    public readonly Configurable<int> treasurySpawnAmountMin;
    public readonly Configurable<int> treasurySpawnAmountMax;
    public readonly Configurable<int> spawnLauncherChance;
    public RPGRemixMenu()
    {
        // No range is enforced here; a min above the max is clamped down by the treasury hook.
        this.treasurySpawnAmountMin = config.Bind<int>("RPGMinSpawnAmount", 1);
        this.treasurySpawnAmountMax = config.Bind<int>("RPGMaxSpawnAmount", 5);
        this.spawnLauncherChance = config.Bind<int>("RPGNaturalSpawnChance", 25);
    }
    public UIelement[] UIOptions;

    public override void Initialize()
    {
        OpTab enablesTab = new(this, "options");

        Tabs = new OpTab[]{
            enablesTab
        };

        UIOptions = new UIelement[]  {
            new OpLabel(10f, 550f, "Options", true),
            new OpLabel(new Vector2(10f, 480f), new Vector2(100f, 25f), "Natural spawning", FLabelAlignment.Left, false),
            new OpTextBox(treasurySpawnAmountMin, new Vector2(10f, 450f), 50) { description = "Minimum amount of grenades that will spawn in scavanger treasuries"},
            new OpTextBox(treasurySpawnAmountMax, new Vector2(10f, 420f), 50) { description = "Maximim amount of grenades that will spawn in scavanger treasuries"},
            new OpTextBox(spawnLauncherChance, new Vector2(10f, 390f), 50) { description = "percent chance a RPG launcher will spawn in a treasury"},
        };
        enablesTab.AddItems(this.UIOptions);
    }
}
