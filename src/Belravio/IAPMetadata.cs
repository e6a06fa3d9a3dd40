/*
 * Holds plain store metadata for a product. IAPListener lets a module raise initialization,
 * failure and purchase events to the code that subscribed.
 */
namespace Belravio
{
    public class IAPMetadata
    {
        public decimal LocalizedPrice;
        public string LocalizedPriceString;

        public string LocalizedTitle;
        public string LocalizedDescription;

        public string CurrencyCode;
    }

    public class IAPListener
    {
        public event System.Action OnInitialized;
        public event System.Action<string> OnFailedToInitialize;
        public event System.Action<IAPProduct, IAPResult> OnPurchased;

        /// <summary>
        /// Events can only be raised from inside their class, so modules call these methods to fire
        /// them. With no subscribers, the ?. makes each call do nothing.
        /// </summary>
        public void InvokeInitialized()
        {
            OnInitialized?.Invoke();
        }
        public void InvokeFailedToInitialize( string error )
        {
            OnFailedToInitialize?.Invoke( error );
        }
        public void InvokePurchased( IAPProduct product , IAPResult result )
        {
            OnPurchased?.Invoke( product , result );
        }
    }
}
