/*
 * A manager backed by a list of modules. Initialize<MT2> starts the list with one module from the
 * cache, and AddModule appends more.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belravio{
    /// <summary>
    /// Module可能な処理を集約する（かもしれない）、Managerのベースサブクラス
    /// </summary>
    public class MultiModuleManagerBase<T,MT1> : ManagerBase<T> where T : MultiModuleManagerBase<T,MT1>, new() where MT1 : ManagerModule
    {
        public List<MT1> Modules = new List<MT1>();

        public static T Initialize<MT2>() where MT2 : MT1, new()
        {
            Instance = new T();
            Instance.init();
            MT2 module = ManagerModuleCache.GetModule<MT2>();
            Instance.Modules.Add(module);
            return Instance;
        }

        /// <summary>
        /// Instance must already exist. Adding the same type twice puts the same cached object in
        /// the list twice.
        /// </summary>
        public static void AddModule<MT2>() where MT2 : MT1, new()
        {
            MT2 module = ManagerModuleCache.GetModule<MT2>();
            Instance.Modules.Add(module);
        }
    }
}
