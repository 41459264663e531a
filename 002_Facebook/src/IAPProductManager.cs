/*
 * The products sold for money, read from the IAPProductData table: the shop's diamond packs and
 * the push packs offered from time to time, each keyed by its store product id in table order.
 */
using System.Collections.Generic;
using LantaTo.MiniJSON;

public class IAPProductManager
{
    public class IAPProduct
    {
        public string productId;
        public string packName;
        /// <summary>
        /// The price text, e.g. "0.99", shown with the currency sign.
        /// </summary>
        public string price;
        public int gold;
        public int silver;
        public int iron;
        public string scale;
    }

    public Dictionary<string, IAPProduct> productOfIAP = new Dictionary<string, IAPProduct>();
    public Dictionary<string, IAPProduct> productsOfPush = new Dictionary<string, IAPProduct>();

    /// <summary>
    /// {"iap":[product,...],"push":[product,...]}, a product being
    /// {"productId","packName","price","gold","silver","iron","scale"}.
    /// </summary>
    public IAPProductManager()
    {
        string text = Util.GetRecourceText("IAPProductData");
        Dictionary<string, object> table = text == null ? null : Json.Deserialize(text) as Dictionary<string, object>;
        if (table != null)
        {
            Load(table, "iap", productOfIAP);
            Load(table, "push", productsOfPush);
        }
    }

    private static void Load(Dictionary<string, object> _table, string _key, Dictionary<string, IAPProduct> _products)
    {
        object list;
        if (!_table.TryGetValue(_key, out list) || !(list is List<object>))
        {
            return;
        }
        foreach (object item in (List<object>)list)
        {
            Dictionary<string, object> dic = (Dictionary<string, object>)item;
            IAPProduct product = new IAPProduct();
            product.productId = dic["productId"].ToString();
            product.packName = dic["packName"].ToString();
            product.price = dic["price"].ToString();
            product.gold = int.Parse(dic["gold"].ToString());
            product.silver = int.Parse(dic["silver"].ToString());
            product.iron = int.Parse(dic["iron"].ToString());
            product.scale = dic["scale"].ToString();
            _products[product.productId] = product;
        }
    }
}
