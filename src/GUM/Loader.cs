/*
 * BepInEx plugin entry point: on Awake it creates a GameObject that persists across scene loads
 * and attaches Main to it.
 */
using BepInEx;
using UnityEngine;

namespace GUM
{
    [BepInPlugin("org.bepinex.plugins.GUM", "GUM", "1.2.2")]
    class Loader : BaseUnityPlugin
    {
        private void Awake()
        {
            var go = new GameObject("GUM");
            DontDestroyOnLoad(go);
            go.AddComponent<Main>();
        }
    }
}
