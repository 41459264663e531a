/*
 * The shop pages import the Purchasing namespace; the store classes they use (IAP, IIAP,
 * IAPProductManager) are also used without it, so they stay in the global namespace and the
 * namespace holds nothing.
 */
namespace Purchasing
{
}
