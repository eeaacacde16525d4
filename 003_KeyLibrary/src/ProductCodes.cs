using System;
using System.Collections.Generic;
using System.Linq;

namespace KeyLibrary
{
    static class ProductCodes
    {
        private static Dictionary<Products, int> productToCode;
        private static Dictionary<int, Products> codeToProduct;

        static ProductCodes()
        {
            var molest = new Dictionary<Products, int[]>
            {
                { Products.SPV, new int[] { 0 } },
                { Products.SPA, new int[] { 1 } },
                { Products.SPP, new int[] { 2 } },
                { Products.STT, new int[] { 3 } },
                { Products.STP, new int[] { 4 } },
                { Products.SSC, new int[] { 5, 7 } },
                { Products.LEN, new int[] { 6 } },
                { Products.PAS, new int[] { 8 } },
                { Products.SPX, new int[] { 9 } },
                { Products.CCP, new int[] { 10 } },
                { Products.JAV, new int[] { 11 } },
                { Products.RPP, new int[] { 12 } },
                { Products.SX2, new int[] { 14 } },
                { Products.VUE, new int[] { 15 } },
                { Products.VMS, new int[] { 16 } },
                { Products.VP6, new int[] { 17 } },
                { Products.SDA, new int[] { 18 } },
                { Products.AP6, new int[] { 19 } }
            };

            //
            // Make certain the products and codes dictionatines are comprehensive
            //
            var productTypes = Enum.GetValues(typeof(Products));
            foreach ( var product in productTypes)
            {
                var prod = (Products)product;
                if ( !molest.ContainsKey(prod) || 
                     molest[prod] == null || 
                     molest[prod].Length == 0 )
                {
                    throw new Exception("ProductCodes is not comprehensive");
                }
            }

            productToCode = molest.ToDictionary((kvp) => { return kvp.Key; }, (kvp) => { return kvp.Value[0]; });
            codeToProduct = molest.SelectMany((kvp) => 
            {
                return kvp.Value.Select((code) => 
                {
                    return Tuple.Create(code, kvp.Key); 
                });
            }).ToDictionary(tup => tup.Item1, tup => tup.Item2);
        }

        /// <summary>
        /// Gets the product code for a Products type. This should 
        /// never throw an exception (unless the catalog is not correct).
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        public static int GetCode(Products product)
        {
            return productToCode[product];
        }

        /// <summary>
        /// Given the product code, returns the corresponding Product type, or null if
        /// there is no matching product in the catalog.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static Products? GetProduct(int code)
        {
            if ( codeToProduct.ContainsKey(code)) { return codeToProduct[code]; }
            return null;
        }
    }
}
