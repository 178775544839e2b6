// The host's part: the loader adds the plug-in, then the game makes its content database.
using Landfall.TABS;
using System.Linq;
using UnityEngine;

new GameObject("BepInEx").AddComponent<ZalneRen.HULauncher>();
Engine.Frame(0.02f);
ContentDatabase.Create();
Engine.Frame(0.02f);
var units = ContentDatabase.Instance().units;
System.Console.WriteLine($"{units.Count} unit blueprints: {string.Join(", ", units.Select(u => u.name))}");
