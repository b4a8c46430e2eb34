/*
 * Pairs a store identifier with a purchase parameter string.
 */
namespace Entity {
    public class InAppPurchase
    {
            public string store_identifier;
            public string paramInAppPurchase;
    }
}
