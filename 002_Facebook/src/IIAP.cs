/*
 * A store the game can buy products from by product id; the Qihoo store implements it.
 */
public interface IIAP
{
    void PurchaseProduct(string productIdentifier, int quantity = 1);
}
