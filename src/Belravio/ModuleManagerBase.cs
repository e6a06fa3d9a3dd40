/*
 * A manager backed by a single module. The module comes from ManagerModuleCache, so a module type
 * is shared by every manager that uses it.
 */
using UnityEngine;

namespace Belravio{
    public class ModuleManagerBase<T,MT1> : ManagerBase<T> where T : ModuleManagerBase<T,MT1>, new() where MT1 : ManagerModule
    {
        public MT1 Module;

        public static T Initialize<MT2>() where MT2 : MT1, new()
        {
            Instance = new T();
            Instance.init();
            // Module is set after init, so the manager's OnInitialize cannot reach it yet.
            Instance.Module = ManagerModuleCache.GetModule<MT2>();
            return Instance;
        }
    }
}
