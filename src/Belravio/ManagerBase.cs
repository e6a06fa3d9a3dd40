/*
 * Gives each manager type a static Instance. Initialize creates the instance, runs its
 * OnInitialize and registers it with ManagersBehaviour for pause, resume and quit callbacks.
 */
using UnityEngine;

namespace Belravio
{
    /// <summary>
    /// マネージャーが継承するベースクラス
    /// </summary>
    public abstract class ManagerBase<T> : CallbackObject where T : ManagerBase<T>, new()
    {
        /// <summary>
        /// マネージャーのインスタンス
        /// </summary>
        public static T Instance;

        /// <summary>
        /// マネージャーの初期化を行います
        /// </summary>
        public static T Initialize()
        {
            // Each call replaces Instance. A manager created by an earlier call stays registered
            // and keeps receiving callbacks.
            Instance = new T();
            Instance.init();
            return Instance;
        }

        protected virtual void init()
        {
            // OnInitialize runs before registration, so pause callbacks cannot reach a manager
            // that is only half set up.
            OnInitialize();
            ManagersBehaviour.RegisterCallbackObject(this);
        }

        public virtual void OnInitialize(){}
        public virtual void OnPause(){}
        public virtual void OnResume(){}
        public virtual void OnQuit(){}
    }
}
