/*
 * Relays Unity's application pause, resume and quit events to every registered CallbackObject. The
 * hidden host GameObject is created on the first registration and survives scene loads. The set of
 * objects is static, so managers and modules register without holding a reference to the
 * component.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Belravio
{
    public class ManagersBehaviour : MonoBehaviour
    {
        public static ManagersBehaviour Instance;
        static HashSet<CallbackObject> callbackObjects = new HashSet<CallbackObject>();

        static void createBehaviorIfNeed()
        {
            // Creates the host GameObject only once.
            if( Instance != null ) return;
            GameObject gameObject = new GameObject();
            gameObject.name = "~ManagersBehavior";
            DontDestroyOnLoad( gameObject );
            Instance = gameObject.AddComponent<ManagersBehaviour>();
        }

        /// <summary>
        /// 登録する
        /// </summary>
        public static void RegisterCallbackObject( CallbackObject obj )
        {
            createBehaviorIfNeed();
            // HashSet ignores an object that is already registered, so it receives each callback
            // once.
            callbackObjects.Add(obj);
        }
        /// <summary>
        /// 解除する
        /// </summary>
        public static void UnRegisterCallbackObject( CallbackObject obj )
        {
            callbackObjects.Remove(obj);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Logs every registered object before dispatching.
            callbackObjects.ToList().ForEach( o => {
                Debug.Log( o );
            } );
            if( pauseStatus ){
                // Iterating over a ToList snapshot lets a callback register or unregister objects
                // without breaking the enumeration.
                callbackObjects.ToList().ForEach( o => {
                    o.OnPause();
                } );
            }else{
                callbackObjects.ToList().ForEach( o => {
                    o.OnResume();
                } ); 
            }
        }

        /// <summary>
        /// Unlike pause, quit has no branch; each registered object gets OnQuit.
        /// </summary>
        void OnApplicationQuit()
        {
            callbackObjects.ToList().ForEach( o => {
                o.OnQuit();
            } ); 
        }
    }
}
