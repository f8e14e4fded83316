/// <summary>
/// IAP is the in-app purchase kind, bought through the store.
/// </summary>
public enum ShopType
{
    Effect,
    IAP
}
