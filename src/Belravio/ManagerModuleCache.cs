/*
 * Creates at most one module per concrete type. Each module is initialized and registered for
 * lifecycle callbacks once, then shared by every caller.
 */
using System;
using System.Collections.Generic;

namespace Belravio{
    public class ManagerModuleCache
    { 
        private static Dictionary<Type , ManagerModule> moduleCache = new Dictionary<Type, ManagerModule>();


        public static T GetModule<T>() where T : ManagerModule , new()
        {
            Type type = typeof(T);
            // Later requests for the same type return the cached object without running
            // OnInitialize again.
            if( !moduleCache.ContainsKey( type ) ){
                moduleCache[type] = new T();
                moduleCache[type].OnInitialize();
                ManagersBehaviour.RegisterCallbackObject(moduleCache[type]);
            }
            return (T)moduleCache[type];
        }
    }
}
