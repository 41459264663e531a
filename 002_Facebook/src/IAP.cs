/*
 * Gives the shop and the push packs the store of this build, through which they buy a product.
 * The Android build sells through the Qihoo store.
 */
public class IAP
{
    public IIAP iap;

    public IAP()
    {
        iap = MonoSingleton<IAPManagerQihoo>.inst;
    }
}
