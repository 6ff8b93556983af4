/*
 * Registers the mod as a client-side BepInEx plugin that depends on Reactor. On load, it applies
 * every Harmony patch class in this assembly under the plugin's id.
 */
using BepInEx;
using BepInEx.IL2CPP;
using HarmonyLib;
using Reactor;

namespace BelvoLia
{
     [BepInPlugin(Id)]
     [BepInProcess("Among Us.exe")]
     [BepInDependency(ReactorPlugin.Id)]
     [ReactorPluginSide(PluginSide.ClientOnly)]
     public class TemplatePlugin : BasePlugin
     {
          public const string Id = "tk.dranedor.machinegunmod";

          public  Harmony Harmony { get; } = new Harmony(Id);

          public override void Load()
          {            
               Harmony.PatchAll();
          }
     }
}
