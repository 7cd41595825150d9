using UnityEngine;

/// <summary>
/// Map marker for one level. On start it shows the cup saved for levelId and decides whether the
/// location is locked. A location with a won cup stays open unless it is a single-race one. Without
/// a cup, the location is locked until the game manager reports the required cup counts met.
/// </summary>
public class EigMapLocation : MonoBehaviour
{
	public int levelId;
	public Material activeMaterial;
	public string levelTitle;
	public string levelDescription;
	public int requiredGold;
	public int requiredSilver;
	public int requiredBronze;
	bool lockedFlag;
	public string okButtonLabel = "START THIS RACE!";
	public string cancelButtonLabel = "RETURN TO MAP";
	public bool singleRaceLocation;
	Vector3 lockedPosition = new Vector3(0.1f, 0f, 0f);
	EigMapPrizeCup mapPrizeCup;
	GameManagerScript gameManager;
	public bool hasPrize;
	
	public EigMapLocation()
	{
	
	}
	
	void Start () {
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManagerScript>();
		Transform prizeCup = transform.FindChild("prize_cup");
		// hasPrize starts true, so a location with no prize_cup child, or a saved prize outside 0
		// to 3, counts as won.
		hasPrize = true;
		if (prizeCup != null) {
			mapPrizeCup = prizeCup.GetComponent<EigMapPrizeCup>();
			mapPrizeCup.hidePrizeCup();
			int prizeLevel = gameManager.loadRacePrize(levelId);
			switch(prizeLevel) {
				case 0: //no prize
					hasPrize = false;
					break;
				case 1:
					mapPrizeCup.showGoldPrize();
					break;
				case 2:
					mapPrizeCup.showSilverPrize();
					break;
				case 3:
					mapPrizeCup.showBronzePrize();
					break;
			}
			
		}
		
		// A won cup locks single race locations.
		setLocked(hasPrize);
	}
	
	public bool isLocked() {
		return lockedFlag;
	}
	
	void setLocked(bool hasWonPrize) {
		if ((singleRaceLocation == true && hasWonPrize == true)
			|| (hasWonPrize == false && gameManager.isLocationUnlocked(levelId, requiredGold, requiredSilver, requiredBronze) == false)) {
			
			//ale czy nie jest to pojedynczy wyscig na ktory juz mam blokade? wtedy nie ma potrzeby :)
			if (singleRaceLocation == false || hasWonPrize == false) {
				// A single-race location locked by its own cup gets no lock prefab, yet still
				// reports locked.
				GameObject locked = (GameObject)Instantiate(gameManager.getLockedPrefab(), transform.position, transform.rotation);
				locked.transform.parent = transform;
				locked.transform.localScale = new Vector3(1f, 1f, 1f);
				locked.transform.localPosition = lockedPosition;
			}
			lockedFlag = true;
		} else {
			lockedFlag = false;
		}		
	}
}
