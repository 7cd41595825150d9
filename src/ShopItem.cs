/*
 * Base of every shop entry: id, price, name and description, plus a category that each subclass
 * reports.
 */
using UnityEngine;

public abstract class ShopItem : MonoBehaviour {
	public int id;
	public int destPrefabId;
	public float price;
	public string itemName;
	public string description;
	
	public static string[] stuffCategoriesNames = new string[] { "CARS", "PARTS", "WEAPONS" };
	
	public abstract ShopStuffCategory getCategory();
	
}
