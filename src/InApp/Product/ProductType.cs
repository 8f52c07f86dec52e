/*
 * Kinds of in-app product, numbered from 0 in declared order.
 */
namespace InApp.Product {
    public enum ProductType {
        Consumable,
        NonConsumable,
        Subscription
    }
}
