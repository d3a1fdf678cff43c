// Stand-in for the game Totally Accurate Battle Simulator (Landfall.TABS, DM, GameMode): its unit database,
// unit blueprints, placement UI and settings menu, as far as GUM reads them. The example builds their content.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.UI;

namespace Landfall.TABS
{
    public struct DatabaseID
    {
        private static int last;
        private int id;

        public static DatabaseID NewID() => new DatabaseID { id = ++last };

        public override string ToString() => id.ToString();
    }

    public struct DatabaseEntity
    {
        public DatabaseID GUID;
        public string Name;
    }

    public class UnitBlueprint : Object
    {
        public DatabaseEntity Entity;
        public UnitBlueprint[] UnitRiders;
        public GameObject LeftWeapon;
        public GameObject RightWeapon;
        public float attackSpeedMultiplier = 1;
    }

    public class RangeWeapon : MonoBehaviour
    {
        public int magSize;
        public int numberOfObjects;
        public float spread;
        public float shootRecoil;
    }

    public class PlacementUI
    {
        public static DatabaseID m_lastSelectedUnit;
        public static PlacementUI Instance = new PlacementUI();
        public GameMode.BaseGameMode m_currentGameMode = new GameMode.BaseGameMode();
    }

    public class SettingsHandler : MonoBehaviour
    {
        private Toggle[] m_topButtons;

        private void Awake()
        {
            m_topButtons = gameObject.GetComponentsInChildren<Toggle>(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenSettingsMenu(int tabID)
        {
            gameObject.SetActive(true);
        }
    }

    public class LocalizeText : MonoBehaviour
    {
    }
}

namespace DM
{
    public class ContentDatabase
    {
        private static readonly ContentDatabase instance = new ContentDatabase();
        public LandfallContentDatabase LandfallContentDatabase = new LandfallContentDatabase();
        public AssetLoader AssetLoader = new AssetLoader();

        public static ContentDatabase Instance() => instance;

        public UnitBlueprint GetUnitBlueprint(DatabaseID id) => LandfallContentDatabase.m_unitBlueprints.GetValueOrDefault(id);
    }

    public class LandfallContentDatabase
    {
        public Dictionary<DatabaseID, UnitBlueprint> m_unitBlueprints = new Dictionary<DatabaseID, UnitBlueprint>();
    }

    public class AssetLoader
    {
        public Dictionary<DatabaseID, Object> m_nonStreamableAssets = new Dictionary<DatabaseID, Object>();
    }
}

namespace GameMode
{
    public class BaseGameMode
    {
        public UnitBrush Brush = new UnitBrush();
    }

    public class UnitBrush
    {
        public DatabaseID Unit { get; private set; }

        public void SetBrushUnit(DatabaseID id)
        {
            Unit = id;
        }
    }
}
