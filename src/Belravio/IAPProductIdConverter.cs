/*
 * Maps IAP products to store product id strings and back, using one static table.
 */
using System.Collections.Generic;

namespace Belravio
{
    public class IAPProductIdConverter
    {
        static Dictionary<IAPProduct, string> dict = new Dictionary<IAPProduct, string>{
            { IAPProduct.RemoveAd , "YOUR_REMOVE_AD_PRODUCT_ID" },
        }; 
        public static string ToProductIdString( IAPProduct p )
        {
            // Throws KeyNotFoundException for any product not in the table, including None.
            return dict[p];
        }
        public static IAPProduct ToIAPProduct( string productId )
        {
            // Scans the table in a linear search. An unknown or null id finds no match and returns
            // None.
            foreach( var pair in dict ){
                if( pair.Value == productId ){
                    return pair.Key;
                }
            }
            return IAPProduct.None;
        }
    }
}
