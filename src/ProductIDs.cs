/// <summary>
/// Identifiers of purchasable products, including a test item and sale items.
/// </summary>
public enum ProductIDs
{
    test_purchase_1,
    product_1,
    product_2,
    product_3,
    product_4,
    product_5,
    product_sale_1,
    product_sale_2,
    product_sale_3,
    product_sale_4
}
