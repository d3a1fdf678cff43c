using BepInEx;
using BepInEx.Configuration;
using DM;
using HarmonyLib;
using Landfall.TABS;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GUM
{
    [BepInPlugin("org.bepinex.plugins.GUM", "GUM", "1.2.2")]
    public class Main : BaseUnityPlugin
    {
        public static ConfigEntry<int> MAGSIZE;
        public static ConfigEntry<float> RECOIL;
        public static ConfigEntry<float> SPREAD;
        public static ConfigEntry<float> atkspeed;


        public static Main instance;

        public ContentDatabase DB => ContentDatabase.Instance();

        public void Awake()
        {
            Debug.Log("Loaded GUM Successfully");
            LoadConfig();
            Harmony harmony = new Harmony("ARARGDGUM");
            harmony.PatchAll();
            instance = this;
        }

        public void LoadConfig()
        {
            MAGSIZE = Config.Bind<int>("SETTINGS", "magsize", 10, "Amount of Projectiles to throw");
            RECOIL = Config.Bind<float>("SETTINGS", "Recoil", 1, "Amount of recoil behind each projectile, recommended low number");
            SPREAD = Config.Bind<float>("SETTINGS", "spread", 10f, "Spread of the projectiles");
            atkspeed = Config.Bind<float>("SETTINGS", "atkspeed", 1f, "Attack Speed of the unit");

        }

        public void Update()
        {
            {
                if (Input.GetKeyDown(KeyCode.F1))
                {
                    DatabaseID selectedUnit = PlacementUI.m_lastSelectedUnit;
                    UnitBlueprint unitBlueprint = Instantiate(DB.GetUnitBlueprint(selectedUnit));
                    unitBlueprint.Entity.GUID = DatabaseID.NewID();
                    unitBlueprint.Entity.Name = "GOD UNIT " + base.name;

                    if (unitBlueprint.UnitRiders != null)
                    {
                        foreach (UnitBlueprint rider in unitBlueprint.UnitRiders)
                        {
                            if (rider.LeftWeapon != null)
                            {
                                if (rider.LeftWeapon.GetComponentInChildren<RangeWeapon>() != null)
                                {
                                    rider.LeftWeapon = Instantiate(rider.LeftWeapon);
                                    DontDestroyOnLoad(rider.LeftWeapon);
                                    rider.LeftWeapon.transform.position = new Vector3(-10000, -10000, -10000);
                                    var rangeweapon = rider.LeftWeapon.GetComponentInChildren<RangeWeapon>();
                                    rangeweapon.magSize = MAGSIZE.Value;
                                    rangeweapon.spread = SPREAD.Value;
                                    rangeweapon.shootRecoil = RECOIL.Value;
                                    rangeweapon.numberOfObjects = MAGSIZE.Value;
                                    rider.attackSpeedMultiplier = atkspeed.Value;

                                }
                            }
                            if (rider.RightWeapon != null)
                            {
                                if (rider.RightWeapon.GetComponentInChildren<RangeWeapon>() != null)
                                {
                                    rider.RightWeapon = Instantiate(rider.RightWeapon);
                                    DontDestroyOnLoad(rider.RightWeapon);
                                    rider.RightWeapon.transform.position = new Vector3(-10000, -10000, -10000);
                                    var rangeweapon = rider.RightWeapon.GetComponentInChildren<RangeWeapon>();
                                    rangeweapon.magSize = MAGSIZE.Value;
                                    rangeweapon.spread = SPREAD.Value;
                                    rangeweapon.shootRecoil = RECOIL.Value;
                                    rangeweapon.numberOfObjects = MAGSIZE.Value;
                                    rider.attackSpeedMultiplier = atkspeed.Value;


                                }
                            }
                        }
                    }
                    if (unitBlueprint.LeftWeapon != null)
                    {
                        if (unitBlueprint.LeftWeapon.GetComponentInChildren<RangeWeapon>() != null)
                        {
                            unitBlueprint.LeftWeapon = Instantiate(unitBlueprint.LeftWeapon);
                            DontDestroyOnLoad(unitBlueprint.LeftWeapon);
                            unitBlueprint.LeftWeapon.transform.position = new Vector3(-10000, -10000, -10000);
                            var rangeweapon = unitBlueprint.LeftWeapon.GetComponentInChildren<RangeWeapon>();
                            rangeweapon.magSize = MAGSIZE.Value;
                            rangeweapon.spread = SPREAD.Value;
                            rangeweapon.shootRecoil = RECOIL.Value;
                            rangeweapon.numberOfObjects = MAGSIZE.Value;
                            unitBlueprint.attackSpeedMultiplier = atkspeed.Value;


                        }
                    }
                    if (unitBlueprint.RightWeapon != null)
                    {
                        if (unitBlueprint.RightWeapon.GetComponentInChildren<RangeWeapon>() != null)
                        {
                            unitBlueprint.RightWeapon = Instantiate(unitBlueprint.RightWeapon);
                            DontDestroyOnLoad(unitBlueprint.RightWeapon);
                            unitBlueprint.RightWeapon.transform.position = new Vector3(-10000, -10000, -10000);
                            var rangeweapon = unitBlueprint.RightWeapon.GetComponentInChildren<RangeWeapon>();
                            rangeweapon.magSize = MAGSIZE.Value;
                            rangeweapon.spread = SPREAD.Value;
                            rangeweapon.shootRecoil = RECOIL.Value;
                            rangeweapon.numberOfObjects = MAGSIZE.Value;
                            unitBlueprint.attackSpeedMultiplier = atkspeed.Value;


                        }
                    }

                    ContentDatabase.Instance().LandfallContentDatabase.m_unitBlueprints.Add(unitBlueprint.Entity.GUID, unitBlueprint);
                    ContentDatabase.Instance().AssetLoader.m_nonStreamableAssets.Add(unitBlueprint.Entity.GUID, unitBlueprint);
                    PlacementUI.m_lastSelectedUnit = unitBlueprint.Entity.GUID;
                    GameMode.BaseGameMode currentGameMode = PlacementUI.Instance.m_currentGameMode;
                    currentGameMode.Brush.SetBrushUnit(unitBlueprint.Entity.GUID);

                }

                if (Input.GetKeyDown(KeyCode.F2))
                {
                    LoadValues();
                }
            }
        }


        [HarmonyPatch(typeof(SettingsHandler), "OpenSettingsMenu")]
        [HarmonyPatch(new System.Type[] { typeof(int) })]
        class SetupSettings
        {
            [HarmonyPostfix]
            static public void Postfix(SettingsHandler __instance, ref int tabID)
            {
                if (GameObject.Find("God Units Mod") == null)
                {
                    Toggle[] toggles = (Toggle[])typeof(SettingsHandler).GetField("m_topButtons", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(__instance);
                    List<Toggle> list = toggles.ToList();

                    GameObject tabs = __instance.transform.Find("Tabs").gameObject;
                    GameObject dot = Instantiate(tabs.transform.Find("Dot").gameObject);
                    dot.transform.SetParent(tabs.transform);

                    GameObject twitch = Instantiate(tabs.transform.Find("Twitch").gameObject);
                    twitch.transform.SetParent(tabs.transform);
                    twitch.gameObject.name = "God Units Mod";

                    foreach (TextMeshProUGUI text in twitch.GetComponentsInChildren<TextMeshProUGUI>(true))
                        text.text = "GUM";

                    Toggle t = twitch.GetComponent<Toggle>();

                    UnityEvent<bool> toggled = t.onValueChanged;
                    toggled.AddListener((bool isOn) =>
                    {
                        if (isOn)
                        {
                            SelectedTab();
                        }
                    });

                    toggles = list.ToArray();
                }
            }
        }

        public static void SelectedTab()
        {
            var settingsMenu = FindObjectOfType<SettingsHandler>().gameObject;
            GameObject[] allObjects = Resources.FindObjectsOfTypeAll<GameObject>();

            GameObject twitchPrefab = null;
            GameObject openAuthButton = null;
            foreach (GameObject obj in allObjects)
            {
                if (obj.name == "TwitchConnectPrefab")
                {
                    twitchPrefab = obj;
                }
                if (obj.name == "OpenAuthButton")
                {
                    openAuthButton = obj;
                }
            }

            var content = settingsMenu.transform.Find("Scroll View").Find("Viewport").Find("Content").gameObject;
            Transform[] allChildren = content.GetComponentsInChildren<Transform>();
            foreach (Transform child in allChildren)
            {
                if (child.gameObject.name != "Content")
                {
                    child.gameObject.SetActive(false);
                }

            }

            GameObject ammoRow = Instantiate(twitchPrefab);
            DontDestroyOnLoad(ammoRow);

            GameObject spreadRow = Instantiate(twitchPrefab);
            DontDestroyOnLoad(spreadRow);

            GameObject recoilRow = Instantiate(twitchPrefab);
            DontDestroyOnLoad(recoilRow);

            GameObject Button = Instantiate(openAuthButton);
            DontDestroyOnLoad(Button);
            GameObject atkspeedRow = Instantiate(twitchPrefab);
            DontDestroyOnLoad(atkspeedRow);

            ammoRow.name = "Ammo setting";
            ammoRow.transform.GetChild(0).GetComponent<LocalizeText>().enabled = false;
            ammoRow.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Ammo";
            ammoRow.transform.SetParent(settingsMenu.transform.GetChild(6).GetChild(0).GetChild(0));


            spreadRow.name = "Spread setting";
            spreadRow.transform.GetChild(0).GetComponent<LocalizeText>().enabled = false;
            spreadRow.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Spread";
            spreadRow.transform.SetParent(settingsMenu.transform.GetChild(6).GetChild(0).GetChild(0));

            recoilRow.name = "Recoil setting";
            recoilRow.transform.GetChild(0).GetComponent<LocalizeText>().enabled = false;
            recoilRow.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Recoil";
            recoilRow.transform.SetParent(settingsMenu.transform.GetChild(6).GetChild(0).GetChild(0));

            atkspeedRow.name = "atkspeed setting";
            atkspeedRow.transform.GetChild(0).GetComponent<LocalizeText>().enabled = false;
            atkspeedRow.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Attack Speed";
            atkspeedRow.transform.SetParent(settingsMenu.transform.GetChild(6).GetChild(0).GetChild(0));

            Button.GetComponent<Button>().onClick = new Button.ButtonClickedEvent();
            Button.GetComponent<Button>().onClick.AddListener(instance.LoadValues);

            Button.transform.SetParent(settingsMenu.transform.GetChild(6).GetChild(0).GetChild(0));
            Button.GetComponentInChildren<LocalizeText>().enabled = false;
            Button.GetComponentInChildren<TextMeshProUGUI>().text = "Set Values";
        }

        public void LoadValues()
        {
            var ammoinput = GameObject.Find("Ammo setting").GetComponentInChildren<TMP_InputField>().text;
            var spreadinput = GameObject.Find("Spread setting").GetComponentInChildren<TMP_InputField>().text;
            var recoilinput = GameObject.Find("Recoil setting").GetComponentInChildren<TMP_InputField>().text;
            var atkspeedinput = GameObject.Find("atkspeed setting").GetComponentInChildren<TMP_InputField>().text;

            int ammo;
            if (int.TryParse(ammoinput, out ammo))
            {
                MAGSIZE.Value = ammo;
            }

            float spread;
            if (float.TryParse(spreadinput, out spread))
            {
                SPREAD.Value = spread;
            }

            float recoil;
            if (float.TryParse(recoilinput, out recoil))
            {
                RECOIL.Value = recoil;
            }

            float atkspeeds;
            if (float.TryParse(atkspeedinput, out atkspeeds))
            {
                atkspeed.Value = atkspeeds;
            }
            Config.Reload();

        }

    }
}
