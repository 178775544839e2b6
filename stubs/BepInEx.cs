// Stand-in for the BepInEx plug-in loader, which can't be had here: the attribute that names a
// plug-in and the behaviour that every plug-in derives from.
using System;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
        }
    }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
    }
}
