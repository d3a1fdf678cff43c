// The example: plays the game's and BepInEx's part. It builds the bits of the game that GUM reads,
// loads GUM as BepInEx's chainloader does, then runs one frame for each line read from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using DM;
using Landfall.TABS;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Host
    {
        public static SettingsHandler Menu;

        public static void Main()
        {
            Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Run(line);
            }
        }

        public static void Start()
        {
            UnitBlueprint mount = Unit("Horse Archer", null, null);
            mount.UnitRiders = new[] { Unit("Rider", Ranged("Short Bow"), null) };
            foreach (UnitBlueprint unit in new[] { Unit("Archer", null, Ranged("Bow")), Unit("Knight", new GameObject("Shield"), new GameObject("Sword")), mount })
            {
                Units.Add(unit.Entity.GUID, unit);
            }

            var menu = new GameObject("Settings");
            GameObject tabs = Child(menu, "Tabs");
            Child(tabs, "Dot");
            Label(Child(tabs, "Twitch"), "Twitch").AddComponent<Toggle>();
            for (int i = 1; i < 6; i++)
            {
                Child(menu, "Panel " + i);
            }
            GameObject content = Child(Child(Child(menu, "Scroll View"), "Viewport"), "Content");
            Label(Child(content, "Resolution"), "Resolution");
            Label(Child(content, "Volume"), "Volume");
            menu.SetActive(false);
            Menu = menu.AddComponent<SettingsHandler>();

            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            Child(Label(Child(prefabs, "TwitchConnectPrefab"), "Twitch"), "Input").AddComponent<TMP_InputField>();
            Label(Child(prefabs, "OpenAuthButton"), "Connect").AddComponent<Button>();

            new GameObject("BepInEx_Manager").AddComponent(typeof(GUM.Main).Assembly.GetType("GUM.Loader"));
        }

        public static void Run(string line)
        {
            KeyCode key;
            bool pressed = Enum.TryParse(line, out key);
            string[] field = line.Split('=', 2);
            if (line.StartsWith("select "))
            {
                PlacementUI.m_lastSelectedUnit = Units.Values.First(u => u.Entity.Name == line.Substring(7)).Entity.GUID;
            }
            else if (line == "menu")
            {
                Menu.OpenSettingsMenu(0);
            }
            else if (line == "tab")
            {
                GameObject.Find("God Units Mod").GetComponent<Toggle>().onValueChanged.Invoke(true);
            }
            else if (line == "click")
            {
                GameObject.Find("Content").GetComponentInChildren<Button>().onClick.Invoke();
            }
            else if (line == "show")
            {
                Show(Menu.transform, "");
            }
            else if (line == "units")
            {
                foreach (UnitBlueprint unit in Units.Values)
                {
                    ShowUnit(unit, "");
                }
                Console.WriteLine("brush: " + PlacementUI.Instance.m_currentGameMode.Brush.Unit);
            }
            else if (field.Length == 2)
            {
                GameObject.Find(field[0]).GetComponentInChildren<TMP_InputField>().text = field[1];
            }
            PlayerLoop.Frame(pressed ? new[] { key } : new KeyCode[0]);
        }

        private static Dictionary<DatabaseID, UnitBlueprint> Units => ContentDatabase.Instance().LandfallContentDatabase.m_unitBlueprints;

        private static UnitBlueprint Unit(string name, GameObject left, GameObject right) => new UnitBlueprint { Entity = new DatabaseEntity { GUID = DatabaseID.NewID(), Name = name }, LeftWeapon = left, RightWeapon = right };

        // A ranged weapon, its RangeWeapon on a child.
        private static GameObject Ranged(string name)
        {
            var weapon = new GameObject(name);
            RangeWeapon range = Child(weapon, "Projectile").AddComponent<RangeWeapon>();
            range.magSize = range.numberOfObjects = 1;
            range.spread = 2;
            range.shootRecoil = 5;
            return weapon;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        // Gives the object a child "Label" that shows the text, and returns the object.
        private static GameObject Label(GameObject target, string text)
        {
            GameObject label = Child(target, "Label");
            label.AddComponent<LocalizeText>();
            label.AddComponent<TextMeshProUGUI>().text = text;
            return target;
        }

        private static void Show(Transform target, string indent)
        {
            if (target.gameObject.activeInHierarchy)
            {
                string text = target.GetComponent<TextMeshProUGUI>()?.text ?? target.GetComponent<TMP_InputField>()?.text;
                Console.WriteLine(indent + target.name + (text != null ? " \"" + text + "\"" : ""));
                for (int i = 0; i < target.childCount; i++)
                {
                    Show(target.GetChild(i), indent + "  ");
                }
            }
        }

        private static void ShowUnit(UnitBlueprint unit, string indent)
        {
            Console.WriteLine(indent + unit.Entity.Name + " (" + unit.Entity.GUID + "): attackSpeedMultiplier " + unit.attackSpeedMultiplier);
            foreach (GameObject weapon in new[] { unit.LeftWeapon, unit.RightWeapon })
            {
                RangeWeapon range = weapon?.GetComponentInChildren<RangeWeapon>();
                if (range != null)
                {
                    Console.WriteLine(indent + "  " + weapon.name + ": magSize " + range.magSize + ", numberOfObjects " + range.numberOfObjects + ", spread " + range.spread + ", shootRecoil " + range.shootRecoil);
                }
            }
            foreach (UnitBlueprint rider in unit.UnitRiders ?? new UnitBlueprint[0])
            {
                ShowUnit(rider, indent + "  ");
            }
        }
    }
}
