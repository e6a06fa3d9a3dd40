/*
 * Implements the IAP module contract without a store. Purchase and Restore never invoke their
 * callbacks, and GetMetadata returns empty metadata: null strings and a price of zero.
 */
using System;
using UnityEngine;

namespace Belravio
{
    public class DummyIAPModule : IAPModule
    {
        public void Purchase(IAPProduct product, Action<IAPProduct,IAPResult> callback = null){}
        public void Restore(Action<bool> callback = null){}
        public void Debug_ConsumeAllProducts(){}
        public IAPMetadata GetMetadata( IAPProduct product )
        {
            return new IAPMetadata();
        }
        public IAPListener GetListener()
        {
            // Each call returns a new listener, so handlers subscribed to one result are never
            // raised.
            return new IAPListener();
        }

        public void OnInitialize(){}
        public void OnPause(){}
        public void OnResume(){}
        public void OnQuit(){}
    }
}
