namespace KeyLibrary.New
{
    /// <summary>
    /// Simple immutable class to communicate a product name and the .dll's 
    /// enum value for that product.
    /// </summary>
    public class ProductInfo
    {
        public Products Product { get; }

        public string ProductDisplayName { get; }

        public ProductInfo(Products product, string productDisplayName)
        {
            Product = product;
            ProductDisplayName = productDisplayName;
        }
    }
}
