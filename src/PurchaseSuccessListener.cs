/// <summary>
/// Callback taking a product identifier, a receipt string and an integer quantity.
/// </summary>
public delegate void PurchaseSuccessHandler(string productIdentifier, string receipt, int quantity);
