/*
 * Tests the GUM mod by starting it once through Host and then replaying input lines such as
 * "select Archer", "F1", "menu", "tab" and "click". The mod's settings, the picked unit and the
 * menu are shared by every test. For that reason, tests that check weapon numbers first set the
 * values they expect, either through SetSettings or by typing them into the menu.
 */
using System;
using System.IO;
using System.Linq;
using DM;
using Example;
using GUM;
using Landfall.TABS;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// GUM is loaded once, as the example loads it: the stand-ins' state and Harmony's patch are shared by all tests.
public class GumTests
{
    private static readonly string ConfigPath = Path.Combine("BepInEx", "config", "org.bepinex.plugins.GUM.cfg");
    private static readonly string FirstConfig;

    /// <summary>
    /// Deleting any earlier file makes Start write a fresh one, so FirstConfig holds the defaults
    /// before any test changes them.
    /// </summary>
    static GumTests()
    {
        if (File.Exists(ConfigPath))
        {
            File.Delete(ConfigPath);
        }
        Host.Start();
        FirstConfig = File.ReadAllText(ConfigPath);
    }

    private static void Run(params string[] lines) => Array.ForEach(lines, Host.Run);

    /// <summary>
    /// F1 must also move the selection, because after F1 this returns the new blueprint rather than
    /// the one that was selected.
    /// </summary>
    private static UnitBlueprint Picked() => ContentDatabase.Instance().GetUnitBlueprint(PlacementUI.m_lastSelectedUnit);

    private static float[] Ranged(UnitBlueprint unit, GameObject weapon)
    {
        RangeWeapon range = weapon.GetComponentInChildren<RangeWeapon>();
        // The order matches the expected arrays. Settings 12, 4, 0.5 and 3 give {12, 12, 4, 0.5,
        // 3}, because magsize fills both magSize and numberOfObjects.
        return new[] { range.magSize, range.numberOfObjects, range.spread, range.shootRecoil, unit.attackSpeedMultiplier };
    }

    private static void SetSettings()
    {
        Main.MAGSIZE.Value = 12;
        Main.SPREAD.Value = 4;
        Main.RECOIL.Value = 0.5f;
        Main.atkspeed.Value = 3;
    }

    [Fact]
    public void StartLoadsGumAndWritesItsSettings()
    {
        Assert.Same(Main.instance, GameObject.Find("GUM").GetComponent<Main>());
        Assert.All(new[] { "[SETTINGS]", "magsize = 10", "Recoil = 1", "spread = 10", "atkspeed = 1" }, line => Assert.Contains(line, FirstConfig));

        // These values differ from the defaults, so the asserts below can only pass if LoadConfig
        // really reads the file.
        File.WriteAllText(ConfigPath, "[SETTINGS]\nmagsize = 7\nRecoil = 0.5\nspread = 2.5\natkspeed = 4\n");
        Main.instance.LoadConfig();
        Assert.Equal(new[] { 7, 0.5f, 2.5f, 4 }, new[] { Main.MAGSIZE.Value, Main.RECOIL.Value, Main.SPREAD.Value, Main.atkspeed.Value });
    }

    [Fact]
    public void F1TurnsThePickedRangedUnitIntoAGodUnit()
    {
        SetSettings();
        Run("select Archer");
        UnitBlueprint archer = Picked();
        Run("F1");
        UnitBlueprint god = Picked();

        Assert.NotEqual(archer.Entity.GUID, god.Entity.GUID);
        Assert.Equal(new[] { "Archer", "GOD UNIT GUM" }, new[] { archer.Entity.Name, god.Entity.Name });
        Assert.Same(god, ContentDatabase.Instance().AssetLoader.m_nonStreamableAssets[god.Entity.GUID]);
        Assert.Equal(god.Entity.GUID, PlacementUI.Instance.m_currentGameMode.Brush.Unit);
        Assert.Equal(new[] { 12, 12, 4, 0.5f, 3 }, Ranged(god, god.RightWeapon));
        // The Archer keeps 1, 1, 2, 5 and 1, which shows F1 builds a copy instead of changing the
        // original.
        Assert.Equal(new[] { 1, 1, 2, 5f, 1 }, Ranged(archer, archer.RightWeapon));
    }

    [Fact]
    public void F1LeavesMeleeWeaponsArmsRidersAndNeedsAPick()
    {
        SetSettings();
        Run("select Knight");
        UnitBlueprint knight = Picked();
        Run("F1");
        Assert.NotSame(knight, Picked());
        // Melee weapons are reused as the same objects, and attack speed stays 1 even though the
        // setting is 3.
        Assert.Same(knight.LeftWeapon, Picked().LeftWeapon);
        Assert.Same(knight.RightWeapon, Picked().RightWeapon);
        Assert.Equal(1, Picked().attackSpeedMultiplier);

        Run("select Horse Archer", "F1");
        // On Horse Archer, the rider's left weapon is the one that gets the settings.
        UnitBlueprint rider = Picked().UnitRiders[0];
        Assert.Equal(new[] { 12, 12, 4, 0.5f, 3 }, Ranged(rider, rider.LeftWeapon));

        // No unit picked: Update throws, and the frame logs it and goes on.
        PlacementUI.m_lastSelectedUnit = default;
        var units = ContentDatabase.Instance().LandfallContentDatabase.m_unitBlueprints;
        int count = units.Count;
        Run("F1");
        // An unchanged count shows that the failed F1 added no blueprint.
        Assert.Equal(count, units.Count);
    }

    [Fact]
    public void MenuGetsOneGumTabThatShowsTheSettingsRows()
    {
        // Opening the menu twice must still yield only one GUM tab.
        Run("menu", "menu");
        Transform tabs = Host.Menu.transform.Find("Tabs");
        Assert.Single(Enumerable.Range(0, tabs.childCount), i => tabs.GetChild(i).name == "God Units Mod");
        Assert.All(tabs.Find("God Units Mod").gameObject.GetComponentsInChildren<TextMeshProUGUI>(true), label => Assert.Equal("GUM", label.text));

        Run("tab");
        GameObject content = GameObject.Find("Content");
        // The stock Resolution row must be gone, leaving only GUM's rows under Content.
        Assert.Null(GameObject.Find("Resolution"));
        foreach ((string row, string label) in new[] { ("Ammo setting", "Ammo"), ("Spread setting", "Spread"), ("Recoil setting", "Recoil"), ("atkspeed setting", "Attack Speed") })
        {
            GameObject found = GameObject.Find(row);
            Assert.Same(content.transform, found.transform.parent);
            Assert.Equal(label, found.GetComponentInChildren<TextMeshProUGUI>().text);
            // LocalizeText is disabled so it cannot overwrite the label text.
            Assert.False(found.GetComponentInChildren<LocalizeText>().enabled);
            Assert.NotNull(found.GetComponentInChildren<TMP_InputField>());
        }
        Assert.Equal("Set Values", content.GetComponentInChildren<Button>().gameObject.GetComponentInChildren<TextMeshProUGUI>().text);
    }

    [Fact]
    public void SetValuesAndF2StoreTheTypedSettings()
    {
        Run("menu", "tab", "Ammo setting=25", "Spread setting=3.5", "Recoil setting=0.25", "atkspeed setting=2", "click", "select Archer", "F1");
        Assert.All(new[] { "magsize = 25", "spread = 3.5", "Recoil = 0.25", "atkspeed = 2" }, line => Assert.Contains(line, File.ReadAllText(ConfigPath)));
        Assert.Equal(new[] { 25, 25, 3.5f, 0.25f, 2 }, Ranged(Picked(), Picked().RightWeapon));

        // "wide" and the empty text do not parse, so spread and recoil keep 3.5 and 0.25. F2 still
        // stores the ammo value of 40.
        Run("Ammo setting=40", "Spread setting=wide", "Recoil setting=", "F2");
        Assert.Equal(new[] { 40, 3.5f, 0.25f }, new[] { Main.MAGSIZE.Value, Main.SPREAD.Value, Main.RECOIL.Value });
        Assert.Contains("magsize = 40", File.ReadAllText(ConfigPath));
    }
}
