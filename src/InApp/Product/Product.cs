// https://docs.unity3d.com/ScriptReference/Purchasing.ProductMetadata.html
using UnityEngine;

namespace InApp.Product {
    [System.Serializable]
    public class Product {
        public string productId;
        /// <summary>
        /// The ByName buy methods match this text exactly to find the productId.
        /// </summary>
        public string productName;
        public string productPrice;
        public ProductType productType;
        /// <summary>
        /// InAppManager.GetGainedDiamonds returns this count for a purchase with this productId.
        /// </summary>
        public int diamonds;
    }
}
