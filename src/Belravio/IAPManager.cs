/*
 * Forwards purchases, metadata lookups, the debug consume and listener access to the Module that
 * ModuleManagerBase.Initialize<MT2> assigns. After the plain Initialize, Module stays null.
 */
using System;

namespace Belravio
{
    public class IAPManager : ModuleManagerBase<IAPManager,IAPModule>
    {
        public void Purchase( IAPProduct product, Action<IAPProduct,IAPResult> callback = null )
        {
            Module.Purchase( product, callback );
        }

        public IAPMetadata GetMetadata( IAPProduct product )
        {
            return Module.GetMetadata( product );
        }

        public void Debug_ConsumeAllProducts()
        {
            Module.Debug_ConsumeAllProducts();
        }

        /// <summary>
        /// Reads the listener from the module on every access, so a module that builds a new
        /// listener on each call gives a different object each time.
        /// </summary>
        public IAPListener Listener
        {
            get{
                return Module.GetListener();
            }
        }
    }
}
