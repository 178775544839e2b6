/*
 * A BepInEx plugin whose constructor calls HiddenUnits.HUBinder.UnitGlad as soon as BepInEx
 * creates the plugin instance.
 */
using BepInEx;

namespace ZalneRen
{
    [BepInPlugin("renvara.hiddenunits", "Hidden Units", "0.3.2")]
    public class HULauncher : BaseUnityPlugin
    {
        public HULauncher()
        {
            HiddenUnits.HUBinder.UnitGlad();
        }
    }
}
