// Stand-in for the OUYA SDK (OuyaSDK): the controller's key names, the gamer id and the in-app billing
// service. Billing answers every purchase unpaid unless a test's own call sets testPurchasesPay.
using System.Collections.Generic;

public class OuyaSDK
{
	public enum KeyEnum { BUTTON_O, BUTTON_U, BUTTON_Y, BUTTON_A, BUTTON_L1, BUTTON_R1, BUTTON_L3, BUTTON_RB, AXIS_L1_X, AXIS_L2_Y, AXIS_LS_X, AXIS_LS_Y }
	public enum OuyaPlayer { none, player1, player2, player3, player4 }

	public class Purchasable
	{
		public string productId;
		public Purchasable(string id) { productId = id; }
	}

	/// <summary>A product named after the amount its id starts with, priced at a cent per 10 of it.</summary>
	public class Product
	{
		string identifier, name;
		int priceInCents;
		public Product(string id)
		{
			identifier = id;
			int n = 0;
			while (n < id.Length && char.IsDigit(id[n])) n++;
			int amount = n > 0 ? int.Parse(id.Substring(0, n)) : 0;
			name = n > 0 ? amount + " MONEY" : id;
			priceInCents = amount / 10;
		}
		public string getIdentifier() { return identifier; }
		public string getName() { return name; }
		public int getPriceInCents() { return priceInCents; }
	}

	public class Receipt { }

	public interface IFetchGamerUUIDListener
	{
		void OuyaFetchGamerUUIDOnSuccess(string gamerUUID);
		void OuyaFetchGamerUUIDOnFailure(int errorCode, string errorMessage);
		void OuyaFetchGamerUUIDOnCancel();
	}
	public interface IGetProductsListener
	{
		void OuyaGetProductsOnSuccess(List<Product> products);
		void OuyaGetProductsOnFailure(int errorCode, string errorMessage);
		void OuyaGetProductsOnCancel();
	}
	public interface IPurchaseListener
	{
		void OuyaPurchaseOnSuccess(Product product);
		void OuyaPurchaseOnFailure(int errorCode, string errorMessage);
		void OuyaPurchaseOnCancel();
	}
	public interface IGetReceiptsListener
	{
		void OuyaGetReceiptsOnSuccess(List<Receipt> receipts);
		void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage);
		void OuyaGetReceiptsOnCancel();
	}

	/// <summary>Set only by a test: purchases are paid while true.</summary>
	public static bool testPurchasesPay;

	static List<IFetchGamerUUIDListener> uuidListeners = new List<IFetchGamerUUIDListener>();
	static List<IGetProductsListener> productsListeners = new List<IGetProductsListener>();
	static List<IPurchaseListener> purchaseListeners = new List<IPurchaseListener>();
	static List<IGetReceiptsListener> receiptsListeners = new List<IGetReceiptsListener>();

	public static void registerFetchGamerUUIDListener(IFetchGamerUUIDListener l) { uuidListeners.Add(l); }
	public static void unregisterFetchGamerUUIDListener(IFetchGamerUUIDListener l) { uuidListeners.Remove(l); }
	public static void registerGetProductsListener(IGetProductsListener l) { productsListeners.Add(l); }
	public static void unregisterGetProductsListener(IGetProductsListener l) { productsListeners.Remove(l); }
	public static void registerPurchaseListener(IPurchaseListener l) { purchaseListeners.Add(l); }
	public static void unregisterPurchaseListener(IPurchaseListener l) { purchaseListeners.Remove(l); }
	public static void registerGetReceiptsListener(IGetReceiptsListener l) { receiptsListeners.Add(l); }
	public static void unregisterGetReceiptsListener(IGetReceiptsListener l) { receiptsListeners.Remove(l); }

	public static bool isIAPInitComplete() { return true; }

	// The gamer id and the product list answer at once, within the call: the game's callers cope with that.
	public static void fetchGamerUUID()
	{
		foreach (IFetchGamerUUIDListener l in uuidListeners.ToArray()) l.OuyaFetchGamerUUIDOnSuccess("stand-in-gamer");
	}

	public static void requestProductList(List<Purchasable> purchasables)
	{
		List<Product> products = new List<Product>();
		foreach (Purchasable p in purchasables) products.Add(new Product(p.productId));
		foreach (IGetProductsListener l in productsListeners.ToArray()) l.OuyaGetProductsOnSuccess(products);
	}

	// A purchase is answered a second later on the game's frame loop (the listener is the game's
	// MonoBehaviour), as the service's answer comes, so the game's PLEASE WAIT shows meanwhile.
	public static void requestPurchase(string productId)
	{
		foreach (IPurchaseListener l in purchaseListeners.ToArray()) ((UnityEngine.MonoBehaviour)l).StartCoroutine(answer(l, productId));
	}

	static System.Collections.IEnumerator answer(IPurchaseListener l, string productId)
	{
		yield return new UnityEngine.WaitForSeconds(1);
		if (testPurchasesPay) l.OuyaPurchaseOnSuccess(new Product(productId));
		else l.OuyaPurchaseOnFailure(1, "unpaid");
	}
}
