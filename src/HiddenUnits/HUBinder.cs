using Landfall.TABS;
using System.Collections;
using System.IO;
using UnityEngine;

namespace HiddenUnits
{
    /// <summary>
    /// Waits for the game's content database, then adds every unit of the plug-in's bundle to it.
    /// </summary>
    public class HUBinder : MonoBehaviour
    {
        public static void UnitGlad()
        {
            GameObject binder = new GameObject("HUBinder");
            DontDestroyOnLoad(binder);
            binder.AddComponent<HUBinder>().StartCoroutine(Bind());
        }

        static IEnumerator Bind()
        {
            yield return new WaitUntil(() => ContentDatabase.Instance() != null);
            AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Path.GetDirectoryName(typeof(HUBinder).Assembly.Location), "hiddenunits"));
            foreach (UnitBlueprint unit in bundle.LoadAllAssets<UnitBlueprint>())
            {
                ContentDatabase.Instance().AddUnit(unit);
            }
        }
    }
}
