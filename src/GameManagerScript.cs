/*
 * Keeps a racing game's player state in one object that lasts across scene loads: money, owned car
 * and part prefabs, mounted parts, mines, race prizes, steering sensitivities and sound settings.
 * All of it is saved to and restored from PlayerPrefs. Awake resets the shared prefabs, reads the
 * saved state, and then derives the prize counts and fame from it. After that, every change needs
 * the matching persist call, or persistState, to survive a restart. Fame picks a title and drives
 * the achievement and leaderboard calls made through the OpenFeint facade. Purchases go through
 * OuyaSDK callbacks, and the whole save can be packed into one string, posted to a server under a
 * generated key, and imported from it later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;


/// <summary>
/// The OuyaSDK listener interfaces let this object receive the gamer id, product list, purchase and
/// receipt callbacks once registerOUYAListeners has registered it in Awake.
/// </summary>
public class GameManagerScript : MonoBehaviour, OuyaSDK.IFetchGamerUUIDListener, OuyaSDK.IGetProductsListener, OuyaSDK.IPurchaseListener, OuyaSDK.IGetReceiptsListener {
    /// <summary>
    /// This prefix is joined directly with the track number to key a track's best time, for example
    /// TRACK_BESTTIME4 for track 4.
    /// </summary>
    private const string TRACK_BESTTIME_PREFIX = "TRACK_BESTTIME";
    /// <summary>
    /// This prefix keys a track's best prize, which is stored as 0 for none; in storeRacePrize a
    /// lower nonzero value counts as better.
    /// </summary>
    private const string TRACK_PRIZE_PREFIX = "TRACK_PRIZE";
    private OpenFeintFacade openFeint;
    private string openFeintAppName = "Cars And Guns 3D";
    private string openFeintKey = "YOUR_OPENFEINT_KEY";
    private string openFeintSecret = "YOUR_OPENFEINT_SECRET";
    private string openFeintAppId = "YOUR_OPENFEINT_APP_ID";
    /// <summary>
    /// Passed as the leaderboard id to SubmitScore by postFameValue.
    /// </summary>
    private string fameTableId = "885147";
    /// <summary>
    /// needToShowNews compares this with the stored SHOWINTROMESS value, and initNewGame writes it
    /// back.
    /// </summary>
    public int currentVersionIntr;
    /// <summary>
    /// Counts of gold, silver and bronze prizes, indexed by PrizeType and rebuilt from PlayerPrefs
    /// by updatePrizesCounter. isLocationUnlocked, getFameValue and getPrizesNumber read it, so it
    /// must be filled before they are used.
    /// </summary>
    private int[] prizesCounter;
    /// <summary>
    /// The sound and music flags are stored as 2 for on and 1 for off, so a key that was never
    /// written reads as 0 and counts as on.
    /// </summary>
    private string SOUND_KEY = "SOUND";
    private string MUSIC_KEY = "MUSIC";
    /// <summary>
    /// Holds the cars string built by getCarsPersistString.
    /// </summary>
    private string OWNED_CARS_KEY = "OWNED_CARS";
    private string OWNED_PARTS_KEY = "OWNED_PARTS";
    private string MONEY_KEY = "MONEY";
    private string CURRENT_CAR_ID_KEY = "CURRENT_CAR_ID";
    private string SAVED_KEY = "SAVED_STATE";
    private string CURRENT_CONTROL_ID_KEY = "CURRENT_CONTROL_ID";
    /// <summary>
    /// Holds the mine counts as numbers joined by ';'.
    /// </summary>
    private string MINES_KEY = "C_AND_G_MINES";
    /// <summary>
    /// Money given to a new game, and the amount held before any save is loaded.
    /// </summary>
    public float startMoney = 700;
    /// <summary>
    /// Used as an index into sensitivities and saved as an int under CURRENT_CONTROL_ID_KEY.
    /// </summary>
    private SteeringMethod steeringMethod;
    public int mainMenuLevelId = 1;
    public int mapMenuLevelId = 2;
    /// <summary>
    /// Track scenes follow this build index, so getTrackLevelId adds the track number to it.
    /// </summary>
    public int firstTrackLevelId = 3;
    /// <summary>
    /// Number of tracks whose prizes are read, counted, exported and cleared; track ids run from 0
    /// to one below this.
    /// </summary>
    private int playableMissions = 26;
    /// <summary>
    /// getRandomClipForLevel picks from this array, so it needs at least one entry before
    /// playLevelMusic is called.
    /// </summary>
    public LevelMusic[] levelMusics;
    public AudioClip menuMusic;

    public AudioClip start3SFX;
    public AudioClip start2SFX;
    public AudioClip start1SFX;
    public AudioClip startGoSFX;
    public AudioClip checkpointSFX;
    public AudioClip raceEndApplauseSFX;
    public AudioClip collectableCollectSFX;
    /// <summary>
    /// The clip last started on this object's audio source; it is compared with the next clip so
    /// the same music is not restarted.
    /// </summary>
    private AudioClip currentlyPlayedClip;


    /// <summary>
    /// Id of the selected car, or -1 when no car is selected.
    /// </summary>
    private int currentCarId = -1;
    public bool showGameNews = true;

    protected bool shouldRate = true;

    /// <summary>
    /// Only when this is true does getPlayerCarById fall back to indexing carsPrefabs directly.
    /// </summary>
    private bool mockCars= false;

    /// <summary>
    /// Can hold fractions because product values and prizes are floats; decreaseMoney keeps it at
    /// zero or above.
    /// </summary>
    private float currentMoney;
    /// <summary>
    /// Holds the prefab objects from carsPrefabs themselves, not instances. Parts mounted on them
    /// therefore live on those shared objects, which clearPrefabsData resets.
    /// </summary>
    private ArrayList playerCars;
    /// <summary>
    /// Holds part prefabs from partsPrefabs, each at most once; mines are counted in minesNumbers
    /// instead.
    /// </summary>
    private ArrayList playerParts;
    public GameObject[] carsPrefabs;
    public GameObject[] partsPrefabs;
    public GameObject prizePrefab;
    public Material defaultWheelMaterial;

    public GameObject lockedLocationPrefab;

    public GameObject smokeEmitter;
    public GameObject explosionEmitter;

    public AudioClip audioRicochetClip;
    public AudioClip explosionClip;

    public MultiResSkin raceGUIMultiResSkin;
    public MultiResSkin raceCounterMultiResSkin;
    public MultiResSkin loadingMultiRes;
    public MultiResSkin infoBoxMultiResSkin;
    public MultiResSkin optionsMultiResSkin;
    private GUISkin loadingSkin;

    /// <summary>
    /// getPotentialPrize starts from this share of the car price and spreads the result around it
    /// by valueModif times the price.
    /// </summary>
    private float valueBasePriceFactor = 0.75f;
    private float valueModif = 0.2f;
    /// <summary>
    /// One sensitivity per steering method, indexed by the SteeringMethod value; Awake sizes it for
    /// five methods.
    /// </summary>
    private float[] sensitivities;

    /// <summary>
    /// Set by purchaseProduct and called by the purchase callbacks, so only the latest request's
    /// handlers are called.
    /// </summary>
    private ActionClickHandler purchaseSuccessHandler;
    private ActionClickHandler purchaseFailureHandler;

    public bool hasInAppPurchases = false;

    /// <summary>
    /// Game title levels
    /// </summary>
    private string[] levelTitles = new string[] {
        "GRIMMY ROOKIE", 
        "TUNED BEGINNER",
        "CITY WARLORD", 
        "HIGWAY ARISTOCRAT",
        "MASTER OF ASPHALT",
        "PAPER BOY",
        "CARDBOARD GOD",
        "MASTER OF MASTERS"};

    /// <summary>
    /// Fame needed for the title at the same index in levelTitles. The values ascend, which the
    /// early break in getTitleForFame relies on.
    /// </summary>
    private float[] levelFameValue = new float[] { 
        0,
        2500,
        5000,
        10000,
        15000,
        25000,
        50000,
        100000};

    /// <summary>
    /// Fame at the last title change, or after loading; checkTitleChanged compares against it.
    /// </summary>
    private float currentFameValue;


    private bool purchasesInited = false;
    public GameObject purchaseListener;
    public GameObject purchaseListenerPrefab;
    private string[] cachedProducts;
    private string[] cachedProductsIdentifiers;

     /// <summary>
     /// Products
     /// </summary>
    private string productIdentifiersFree = "1000free,5000free,10000free";
    /// <summary>
    /// Identifiers requested from the store; getValueForProduct also uses them to map a bought
    /// product to its money value.
    /// </summary>
    private string[] productIdentifiersTabFree = new string[] { "1000free", "5000free", "10000free" };

    private string productIdentifiers = "1000,5000,10000";
    private string[] productIdentifiersTab = new string[] { "1000", "5000","10000"};
    /// <summary>
    /// Money granted per product, matched by position to the identifier arrays.
    /// </summary>
    private float[] productsValues = new float[]{ 1000, 5000, 10000 };

     
     public bool hasIntersistialAdvert = false;
     public Texture cameraImage;
     public Texture controlsImage;

     private bool tapjoyAndOpenFeintInited = false;


     /// <summary>
     /// Mine counts indexed by mine id; only index 0 is spent by decreaseMines and exported.
     /// </summary>
     protected int[] minesNumbers;
     public GameObject minePrefab;

     /// <summary>
     /// Handler for both export and import results; a new request replaces the previous one.
     /// </summary>
     protected DataExportHandler onDataExportSend;

     public GameObject gameControllerCrosshairPrefab;

     public bool touchSupportEnabled = false;

     /// <summary>
     /// Set to 0 once the all-gold achievement has been sent, so hasAllGolden sends it at most once
     /// per session.
     /// </summary>
     public int cups16AchievementId = 1223082;

     public bool hasAdvert = true;
     /// <summary>
     /// Given as a fraction of screen height and turned into pixels in Awake.
     /// </summary>
     public float advertTopMargin = 0.1f;
     private string chartboostId = "YOUR_CHARTBOOST_APP_ID";
     private string chartboostSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";

     public string serverUrl = "http://game-server.example/server/server_req.php";

     /// <summary>
     /// Filled by OuyaGetProductsOnSuccess; its order is the index order used by getProductsNames
     /// and purchaseProduct.
     /// </summary>
     private List<OuyaSDK.Product> downloadedProducts = new List<OuyaSDK.Product> ();

     /// <summary>
     /// Set by OuyaFetchGamerUUIDOnSuccess after registerOUYAListeners has asked for it.
     /// </summary>
     protected string playerUUID;
     /************************************************************/
     /*                             OUYA INAPP PURCHASES         */
     /************************************************************/
     public string getPurchasesStatusMessage() {
        return "||";
    }

     /// <summary>
     /// Looks the product up among the free identifiers and returns the value at the same position;
     /// any unknown identifier is worth 1000.
     /// </summary>
     private float getValueForProduct(string productId) {
        float res = 1000;
        string[] myProductsTab = productIdentifiersTabFree;
        for (int i = 0; i < myProductsTab.Length; i++) {
            if (productId.Equals(myProductsTab[i])) {
                return productsValues[i];
            }
        }

        return res;
    }

     /// <summary>
     /// Returns the new title when the current fame falls under a different title than
     /// currentFameValue did, and null otherwise. Only on a change is currentFameValue moved and
     /// the achievements for the new title submitted.
     /// </summary>
     public string checkTitleChanged() {
         string beforeFameString = getTitleForFame(currentFameValue);

         float afterFame = getFameValue();
         string afterFameString = getTitleForFame(afterFame);
         if (beforeFameString.CompareTo(afterFameString) != 0) {
             //changedd title
             currentFameValue = afterFame;
             checkAchievementsForFame(afterFameString);
             return afterFameString;
         }

         return null;
     }


     /// <summary>
     /// Walks the ascending thresholds, keeping the last one not above fame and stopping at the
     /// first higher one. With fame 8200, the thresholds 0, 2500 and 5000 pass and 10000 stops the
     /// loop, giving CITY WARLORD; a fame below 0 keeps index 0.
     /// </summary>
     public string getTitleForFame(float fame) {
         //this could be in binary

         int titleIndex = 0;
         for (int i = 0; i < levelTitles.Length; i++) {
             if (levelFameValue[i] <= fame) {
                 titleIndex = i;
             }
             else break;
         }

         return levelTitles[titleIndex];
     }

     /// <summary>
     /// Finds the index of the title and submits achievements up to it; a title not in levelTitles
     /// submits nothing.
     /// </summary>
     public void checkAchievementsForFame(string fameTitle) {
         Debug.Log("[GameManagerScript] sprawdzam achievementy ... ");
         for (int i = 0; i < levelTitles.Length; i++) {
             if (fameTitle == levelTitles[i]) {
                 submitAchievementsForFame(i);
             }
         }
     }

     /// <summary>
     /// Sends every achievement from index 1 up to the given index, so reaching a title also sends
     /// those of all lower titles. Index 0 is never sent, so the lowest title submits nothing.
     /// </summary>
     public void submitAchievementsForFame(int achievementIndex) {
         int[] achievementIds = {0, 1222262, 1222302, 1222322, 1222332, 1222342, 1222352, 1222362 };
         for (int i = 1; i <= achievementIndex; i++) {
             // Each achievement has its own try, so a failing call is ignored and the loop goes on
             // with the next one.
             try {
                 if (connectToOpenFeint()) {
                     openFeint.UnlockAchievement(achievementIds[i]);
                     openFeint.SubmitAchievement(achievementIds[i]);
                 }

             } catch {

             }
         }

     }

    #region Public methods
     public void setCurrentCarId(int id) {
         currentCarId = id;
    }

    public float getCurrentMoney() {
        return currentMoney;
    }

    /// <summary>
    /// Clamps at zero, so spending more than is owned leaves 0 rather than a debt.
    /// </summary>
    public void decreaseMoney(float amount) {
        currentMoney -= amount;
        if (currentMoney < 0) {
            currentMoney = 0;
        }
    }

    public void increaseMoney(float amount) {
        currentMoney += amount;
    }

    /// <summary>
    /// Fame is money, plus the price of every owned car, plus 2000 per gold, 1000 per silver and
    /// 500 per bronze prize. With 700 money, one car priced 3000, two golds and one bronze, it is
    /// 700 + 3000 + 4000 + 500 = 8200. It reads prizesCounter, so updatePrizesCounter must have
    /// run.
    /// </summary>
    public float getFameValue() {
        float fame = currentMoney;
        for (int i = 0; i < playerCars.Count; i++) {
            CarItem carItem = ((GameObject)playerCars[i]).GetComponent<CarItem>();
            fame += carItem.price;
        }

        //add value of gold cups
        fame += getPrizesNumber(PrizeType.GOLD) * 2000;
        fame += getPrizesNumber(PrizeType.SILVER) * 1000;
        fame += getPrizesNumber(PrizeType.BRONZE) * 500;

        return fame;
    }

    public void renderLoadingLabel() {
        GUI.skin = loadingSkin;
        renderLabelWithShadow(0, 0, Screen.width, Screen.height, "LOADING...");
    }

    public void renderWaitingLabel() {
        GUI.skin = loadingSkin;
        renderLabelWithShadow(0, 0, Screen.width, Screen.height, "PLEASE WAIT...");
    }

    /// <summary>
    /// Draws the text twice: first in near-black at 90% alpha, shifted by the offsets, then in
    /// white at the given place, so the dark copy shows as a shadow. GUI.contentColor is left white
    /// afterwards.
    /// </summary>
    public void renderLabelWithShadow(float x, float y, float width, float height, string textToRender, float shadowOffsetX = 3, float shadowOffsetY = 3) {
        GUI.contentColor = new Color(0, 0, 0, 0.9f);
        GUI.Label(new Rect(x + shadowOffsetX, y + shadowOffsetY, width, height), textToRender);
        GUI.contentColor = new Color(1, 1, 1, 1);
        GUI.Label(new Rect(x, y, width, height), textToRender);
    }

    /// <summary>
    /// Indexes sensitivities by the current steering method, which must lie inside the array.
    /// </summary>
    public float getCurrentControlSensitivity() {
        return sensitivities[(int)steeringMethod];
    }

    public float getSensitivity(SteeringMethod method) {
        return sensitivities[(int)method];
    }

    /// <summary>
    /// Shows the advert if needed - Chartboost, AdColony etc.
    /// </summary>
    public void showAdvertIfNeeded() {
        if (hasIntersistialAdvert) {
        }
    }

    /// <summary>
    /// Caches the intersitial if needed.
    /// </summary>
    public void cacheInterstitialIfNeeded() {
        if (hasIntersistialAdvert) {
        }
    }

    public GameObject getLockedPrefab() {
        return lockedLocationPrefab;
    }

    /// <summary>
    /// Determines whether this instance location is unlocked with the specified prizes number
    /// </summary>
    public bool isLocationUnlocked(int levelId, int requiredGold, int requiredSilver, int requiredBronze) {
        // Works on a copy so the checks below leave prizesCounter unchanged. Gold is taken first,
        // spare gold then covers silver, and what is left of gold and silver is added to bronze.
        // With 5 gold and nothing else, needing 2 gold, 1 silver and 1 bronze: 3 gold remain and
        // the silver need becomes 1 - 3 = -2. One gold pays for the silver, the other 2 move to
        // silver and then to bronze, and 2 >= 1 returns true.
        int[] remainingPrizes = new int[3];
        for (int i = 0; i < 3; i++) {
            remainingPrizes[i] = prizesCounter[i];
        }

        // gold
        remainingPrizes[(int)PrizeType.GOLD] -= requiredGold;
        if (remainingPrizes[(int)PrizeType.GOLD] < 0) {
            return false;
        }

        // spare gold can cover the silver requirement
        int requiredSilverTotal = requiredSilver;

        // A positive result means the spare gold was not enough and the rest must come from
        // silver.
        requiredSilver -= remainingPrizes[(int)PrizeType.GOLD];

        if (requiredSilver > 0) {
            remainingPrizes[(int)PrizeType.SILVER] -= requiredSilver;
            if (remainingPrizes[(int)PrizeType.SILVER] < 0) {
                return false;
            }
        }
        else {
            remainingPrizes[(int)PrizeType.GOLD] -= requiredSilverTotal;
            //move unused to silver
            remainingPrizes[(int)PrizeType.SILVER] += remainingPrizes[(int)PrizeType.GOLD];
        }

        //move unsed to bronze
        remainingPrizes[(int)PrizeType.BRONZE] += remainingPrizes[(int)PrizeType.SILVER];
        if (remainingPrizes[(int)PrizeType.BRONZE] < requiredBronze) {
            return false;
        }

        return true;
    }

    public void updatePrizesCounter() {
        prizesCounter = calculateCurrentPrizes();
    }

    public int getPrizesNumber(PrizeType type) {
        return prizesCounter[(int)type];
    }

    /// <summary>
    /// Refreshes the counts from PlayerPrefs and returns true only with exactly 16 golds. The
    /// achievement id is zeroed even when no user is logged in, so the send is tried once; only an
    /// exception leaves it set for a later try.
    /// </summary>
    public bool hasAllGolden() {
        updatePrizesCounter();
        if (getPrizesNumber(PrizeType.GOLD) == 16) {
            if (cups16AchievementId != 0) {
                try {
                    if (connectToOpenFeint()) {
                        openFeint.UnlockAchievement(cups16AchievementId);
                        openFeint.SubmitAchievement(cups16AchievementId);
                    }

                    cups16AchievementId = 0;
                } catch {

                }
            }


            return true;
        }

        return false;
    }


    /// <summary>
    /// Changes only the value in memory; persistCurrentControlSensitivity saves it.
    /// </summary>
    public void setCurrentControlSensitivity(float sensitivity) {
        sensitivities[(int)steeringMethod] = sensitivity;
    }


    /// <summary>
    /// Unknown ids are ignored; a found car is added as its prefab and becomes the current car.
    /// </summary>
    public void addCarById(int idCar) {
        GameObject carPrefab = getCarPrefabById(idCar);
        if(carPrefab != null) {
            carPrefab.GetComponent<EigCar>().setPropertiesFromShopItems(this, true);
            playerCars.Add(carPrefab);
            //while adding new car, make it current
            setCurrentCarId(idCar);
        }
    }

    public bool removePlayerCarById(int idCar) {
        //the first remaining car becomes current; none (-1) once the last car is gone
        GameObject carObject = getPlayerCarById(idCar);
        if(carObject != null) {
            playerCars.Remove(carObject);
            //its parts are free for the other cars, and the car comes without them when bought again
            EigCar removed = carObject.GetComponent<EigCar>();
            foreach(PartItem part in new PartItem[] { removed.getEngineItem(), removed.getWheelItem(), removed.getWeaponItem() }) {
                if(part != null) {
                    part.setMountedToCar(-1);
                }
            }
            removed.clearItems();
        }

        if(playerCars.Count > 0) {
            carObject = (GameObject)playerCars[0];
            if(carObject != null) {
                CarItem carItem = carObject.GetComponent<CarItem>();
                if(carItem != null) {
                    setCurrentCarId(carItem.destPrefabId);
                    return true;
                }
            }
        }

        setCurrentCarId(-1);
        return false;
    }

    /// <summary>
    /// Gets the potential prize for car - facade
    /// </summary>
    public float getPotentialPrize(CarItem item) {
        // The base is 75% of the price, plus a random offset of up to 10% of the price either way,
        // then cut down to a multiple of 5. For price 1000 and random 0.73: base 750, offset 0.23
        // * 0.2 * 1000 = 46, sum 796, and (int)(796 / 5) * 5 = 795.
        float baseValue = valueBasePriceFactor * item.price;
        float randomizedValue = (UnityEngine.Random.value - 0.5f) * valueModif * item.price + baseValue;
        return (int)(randomizedValue / 5) * 5;
    }

    public GameObject getRandomPlayerCarPrefab() {
        // Random.Range with int arguments excludes the upper bound, so any index of the list can
        // come out; the list must not be empty.
        int index = UnityEngine.Random.Range(0, playerCars.Count);
        return (GameObject)playerCars[index];
    }

    public GameObject getPlayerPartById(int id) {
        for(int i = 0; i < playerParts.Count; i++) {
            PartItem partItem = ((GameObject)playerParts[i]).GetComponent<PartItem>();
            if(partItem != null && id == partItem.id) {
                return (GameObject)playerParts[i];
            }
        }
        return null;
    }

    public ArrayList getPlayerCars() {
        return playerCars;
    }

    /// <summary>
    /// Linear search by CarItem id; returns null when the car is not owned.
    /// </summary>
    public GameObject getPlayerCarById(int id) {
        for(int i = 0; i < playerCars.Count; i++) {
            CarItem carItem = ((GameObject)playerCars[i]).GetComponent<CarItem>();
            if(carItem != null && id == carItem.id) {
                return (GameObject)playerCars[i];
            }
        }

        //MOCK!
        if (mockCars) {
            return carsPrefabs[id];
        }
        else return null;
    }

    public GameObject getCurrentPlayerCar() {
        // Returns null when currentCarId is -1 or names a car that is no longer owned.
        return getPlayerCarById(currentCarId);
    }

    public int getPlayerCarsNumber() {
        return playerCars.Count;
    }

    public int getCurrentCarId() {
        return currentCarId;
    }

    /// <summary>
    /// Mines only raise their counter by mineId and never enter the list. Other parts are added
    /// once, so adding a part already listed leaves a single entry.
    /// </summary>
    public void addPartById(int id) {
        GameObject partPrefab = getPartPrefabById(id);
        if(partPrefab != null) {
            Debug.Log("Adding part to the player list");
            PartItem partItem = partPrefab.GetComponent<PartItem>();

            if (partItem is MineItem) {//cast to mine item and add mine
                MineItem mineItem = (MineItem)partItem;
                increaseMineById(mineItem.mineId);
            } else if (!playerParts.Contains(partPrefab)) {
                playerParts.Add(partPrefab);
            }
        }
    }

    /// <summary>
    /// Only clears the part's car id; the car keeps whatever setPartItem gave it.
    /// </summary>
    public void unmountPartById(int itemid) {
        GameObject partObject = getPlayerPartById(itemid);
        if(partObject != null) {
            PartItem partItem = partObject.GetComponent<PartItem>();
            if(partItem != null) {
                partItem.setMountedToCar(-1);
            }
        }
    }

    /// <summary>
    /// Both the part and the car must be owned. The part records the car id and, when the car has
    /// an EigCar, is set into it.
    /// </summary>
    public void mountPartToCarById(int itemid, int carId) {
        GameObject partObject = getPlayerPartById(itemid);
        if(partObject != null) {
            GameObject carObject = getPlayerCarById(carId);
            if(carObject != null) {
                PartItem partItem = partObject.GetComponent<PartItem>();
                if(partItem != null) {
                    partItem.setMountedToCar(carId);

                            if(carObject.GetComponent<EigCar>() != null) {
                                Debug.Log("Mounting part in the car!");
                                EigCar eigCar = carObject.GetComponent<EigCar>();
                                eigCar.setPartItem(partItem);
                            }
                }
            }
        }
    }

    /// <summary>
    /// Takes the car object itself because loadPlayerCars mounts parts before the car is in
    /// playerCars, where mountPartToCarById could not find it. The car must carry a CarItem.
    /// </summary>
    private void mountPartToCar(int itemid, GameObject car) {
        GameObject partObject = getPlayerPartById(itemid);
        if(partObject != null && car != null) {
            PartItem partItem = partObject.GetComponent<PartItem>();
            if(partItem != null) {
                CarItem carItem = car.GetComponent<CarItem>();
                partItem.setMountedToCar(carItem.id);
                if(car.GetComponent<EigCar>() != null) {
                    Debug.Log("Mounting part in the car!");
                    EigCar eigCar = car.GetComponent<EigCar>();
                    eigCar.setPartItem(partItem);
                }
            }
        }
    }

    public bool shouldShowRate() {
        return shouldRate;
    }

    public void setRated() {
        shouldRate = false;
        // Saved at once; Awake reads the same key back, so the prompt stays off after a restart.
        PlayerPrefs.SetInt("CAG_SHOW_RATED", 1);
    }

    /// <summary>
    /// Starts this instance.
    /// </summary>
     private void Start() {
         // Keeps the screen from dimming while the game is open.
         Screen.sleepTimeout = SleepTimeout.NeverSleep;
     }

    /// <summary>
    /// Connects the tapjoy and open feint.
    /// </summary>
    public void connectTapjoyAndOpenFeint() {
    }

    /// <summary>
    /// Shows the tapjoy offers.
    /// </summary>
    public void showTapjoyOffers() {
    }

    /// <summary>
    /// Inits the in app purchases.
    /// </summary>
    public void initInAppPurchases() {
        // Asks only once the SDK's purchase setup is done and no products are cached. If called
        // earlier it does nothing and must be called again. Results come back through
        // OuyaGetProductsOnSuccess.
        if (downloadedProducts.Count == 0 && OuyaSDK.isIAPInitComplete()) {
            Debug.Log("Downloading products list!");
            List<OuyaSDK.Purchasable> purchasableList = new List<OuyaSDK.Purchasable>();
            foreach (string s in productIdentifiersTabFree) {
                purchasableList.Add(new OuyaSDK.Purchasable(s));
            }


            OuyaSDK.requestProductList(purchasableList);
        }
    }

    /// <summary>
    /// Determines whether this instance are purchases ready.
    /// </summary>
    /// <returns><c>true</c> if this instance are purchases ready; otherwise, <c>false</c>.</returns>
    public bool arePurchasesReady() {
        // True only once products have arrived, so purchaseProduct has something to index.
        return OuyaSDK.isIAPInitComplete() && downloadedProducts.Count > 0;
    }

    /// <summary>
    /// Gets the products names.
    /// </summary>
    /// <returns>The products names.</returns>
    public string[] getProductsNames() {
         // Builds one label per downloaded product, with the price in whole units, so 199 cents
         // shows as 1.99. A label's position is the index purchaseProduct expects.
         string[] list = new string[downloadedProducts.Count];
         for (int i = 0; i < list.Length; i++) {
             list[i] = downloadedProducts[i].getName() + " FOR " + downloadedProducts[i].getPriceInCents() / 100f;
         }

         return list;
    }

    /// <summary>
    /// Purchases the product.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="handlerSuccess">Handler success.</param>
    /// <param name="failure">Failure.</param>
    public void purchaseProduct(int index, ActionClickHandler handlerSuccess, ActionClickHandler failure) {
        // The handlers are kept in fields because the result arrives later through
        // OuyaPurchaseOnSuccess, OuyaPurchaseOnFailure or OuyaPurchaseOnCancel. With no products
        // downloaded, the failure handler runs at once and nothing is requested.
        Debug.Log("Requesting product: " + index);
        this.purchaseSuccessHandler = handlerSuccess;
        this.purchaseFailureHandler = failure;
        if (downloadedProducts != null && downloadedProducts.Count > 0) {
            OuyaSDK.requestPurchase(downloadedProducts[index].getIdentifier());
        } else {
            failure();
        }
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this object, and so all its state, through every scene change.
    /// </summary>
    void Awake() {
        Debug.Log("Awake called!");
        DontDestroyOnLoad(transform.gameObject);
        // Turns the fraction of screen height into pixels, then raises it to at least 50 pixels
        // scaled by dpi / 160, or to plain 50 when the dpi is reported as 0. At 720 pixels high
        // and 320 dpi, 72 is raised to 100.
        advertTopMargin *= Screen.height;

        float addFactor = 50 * Screen.dpi / 160;
        if(Screen.dpi <= 0) addFactor = 50;

        advertTopMargin = Mathf.Max(advertTopMargin, addFactor);

        // Resets mounted parts and car items on the shared prefabs before any save is read, so
        // nothing left on them is carried into the loaded state.
        clearPrefabsData();
        openFeint = new OpenFeintFacade();


        // This second assignment is the facade that stays in use.
        openFeint = new OpenFeintFacadeAndroid();

        currentMoney = startMoney;

        // Created before loadState, whose loaders clear and fill these lists.
        playerCars = new ArrayList();
        playerParts = new ArrayList();

        sensitivities = new float[5];
        for(int i = 0; i < 5; i++) {
            sensitivities[i] = 0.5f;
            // PlayerPrefs gives 0 for a missing key, so 0 is read as never saved and the default
            // 0.5 is kept.
            float savedSensitivity = loadControlSensitivity(i);
            if(savedSensitivity != 0)
                sensitivities[i] = savedSensitivity;
        }
        

        Debug.Log("Loading current state...");
        // Must exist before loadState, since loadMines replaces it only when a mine string is
        // saved.
        minesNumbers = new int[5];
        loadState();

        loadingSkin = loadingMultiRes.getGUISkinForScreenWidth(Screen.width);

        // Prize counts come before fame, which reads them; the fame found here becomes the
        // reference for checkTitleChanged.
        updatePrizesCounter();
        currentFameValue = getFameValue();

        if(PlayerPrefs.GetInt("CAG_SHOW_RATED", 0) == 0) {
            shouldRate = true;
        } else {
            shouldRate = false;
        }


        Debug.Log("Awake of game manager finished");

        // Registered last, once the state is ready; this also starts the request for the gamer id.
        registerOUYAListeners();
    }

    protected void registerOUYAListeners() {
        OuyaSDK.registerFetchGamerUUIDListener(this);
        OuyaSDK.registerGetProductsListener(this);
        OuyaSDK.registerPurchaseListener(this);
        OuyaSDK.registerGetReceiptsListener(this);

        OuyaSDK.fetchGamerUUID();
    }

    protected void unregisterOUYAListeners() {
        OuyaSDK.unregisterFetchGamerUUIDListener(this);
        OuyaSDK.unregisterGetProductsListener(this);
        OuyaSDK.unregisterPurchaseListener(this);
        OuyaSDK.unregisterGetReceiptsListener(this);
    }

    /// <summary>
    /// Unregistering here stops the SDK from calling back into this object after it is destroyed.
    /// </summary>
    void OnDestroy() {
        unregisterOUYAListeners();
    }

    /// <summary>
    /// nitializes the new game.
    /// </summary>
    public void initNewGame() {
        // Resets memory and prefabs to a fresh game and saves it at once, overwriting the previous
        // save. clearPrizes also zeroes every track's prize in PlayerPrefs.
        currentMoney = startMoney;
        currentCarId = -1;
        playerCars = new ArrayList();
        playerParts = new ArrayList();
        minesNumbers = new int[5];
        clearPrefabsData();
        clearPrizes();

        //WARNING  - we are showing news on intial game, so we don't need to show them again on next load
        PlayerPrefs.SetInt("SHOWINTROMESS", currentVersionIntr);
        persistState();
    }

    /// <summary>
    /// Clears prefabs data
    /// </summary>
    public void clearPrefabsData() {
        clearMountedParts();
        clearCars();
    }

    private void clearMountedParts() {
        // Every part prefab must carry a PartItem, since the result is used without a check.
        for(int i = 0; i < partsPrefabs.Length; i++) {
            GameObject part = partsPrefabs[i];
            PartItem pi = part.GetComponent<PartItem>();
            pi.setMountedToCar(-1);
        }
    }

    private void clearCars() {
        // Every car prefab must carry an EigCar here.
        for(int i = 0; i < carsPrefabs.Length; i++) {
            GameObject carPrefab = carsPrefabs[i];
            EigCar car = carPrefab.GetComponent<EigCar>();
            car.clearItems();
        }
    }

    /// <summary>
    /// Note: this method does NOT turn off background music of the service - it is played as a GameManagerScript audio clip
    /// </summary>
    /// <param name="soundEnabled">If set to <c>true</c> sounds are unmuted.</param>
    public void setPlayingSound(bool soundEnabled) {
        // Stores 2 for on and 1 for off, then walks all scene objects and mutes or unmutes every
        // playing source except those on this object, which carry the music. Unmuting also
        // restarts each such source from the beginning with Play.
        PlayerPrefs.SetInt(SOUND_KEY, (soundEnabled == true ? 2 : 1));
        GameObject[] sceneObjects = (GameObject[])FindSceneObjectsOfType(typeof(GameObject));
        Debug.Log("found " + sceneObjects.Length);
        foreach(GameObject sceneObject in sceneObjects) {
            AudioSource[] sources = sceneObject.GetComponents<AudioSource>();
            if(sources != null) {
                for(int i = 0; i < sources.Length; i++) {
                    if(sources[i] != null && sources[i].isPlaying ) {
                        //If I am checking it against ONLY the game manager audio source, the checkpoints etc won't work
                        if(sources[i].gameObject != gameObject) {
                            sources[i].mute = !soundEnabled;
                            if(soundEnabled == true)//if we unmutig music, play all sounds
                                sources[i].Play();
                        }
                    }
                }
            }
        }
    }

    public void setPlayingMusic(bool musicEnabled) {
        PlayerPrefs.SetInt(MUSIC_KEY, (musicEnabled == true ? 2 : 1));
        // audio is this object's own AudioSource, the one that plays the music.
        switchSound(musicEnabled, audio);

        if (musicEnabled == true) {
            // In any scene but the main menu a random level track is chosen; the argument is only
            // logged.
            if(Application.loadedLevel != mainMenuLevelId) 
                playLevelMusic(0);
             else 
                playMenuMusic();
        }
    }

    /// <summary>
    /// Starts or stops only when needed, so a repeated call has no further effect; a null source is
    /// ignored.
    /// </summary>
    public void switchSound(bool play, AudioSource source) {
        if(play == false) {
            if(source != null && source.isPlaying) {
                source.Stop();
            }
        } else {
            if(source != null && !source.isPlaying) {
                source.Play();
            }
        }
    }

    public bool shouldMusicPlay() {
        int musicSetting = PlayerPrefs.GetInt(MUSIC_KEY);
        // 0 is the value of a key never written, so music is on by default.
        if(musicSetting == 2 || musicSetting == 0) {
            return true;
        }

        return false;
    }

    public bool shouldMusicSound() {
        int soundSetting = PlayerPrefs.GetInt(SOUND_KEY);
        if(soundSetting == 2 || soundSetting == 0) {
            return true;
        }

        return false;
    }

    public void playLevelMusic(int levelId) {
        if(shouldMusicPlay() == false) {
            return;
        }

        Debug.Log("Getting music for: " + levelId);
        // Picks a random clip from levelMusics, whatever levelId is.
        AudioClip newClip  = getRandomClipForLevel();
        // A null clip stops the music. currentlyPlayedClip then equals the null clip, so the block
        // below is skipped.
        if(newClip == null) {
            //turn off current music
            audio.Stop();
            currentlyPlayedClip = null;
        }

        // The same clip keeps playing without a restart, for example when two tracks in a row draw
        // the same music.
        if(newClip != currentlyPlayedClip) {
            audio.Stop();
            audio.clip = newClip;
            audio.Play();
            currentlyPlayedClip = newClip;
        }
    }

    public void playMenuMusic() {
        if(shouldMusicPlay() == false) {
            return;
        }

        if(menuMusic == null) {
            return;
        }

        // As in playLevelMusic, menu music that is already playing is left running.
        if (menuMusic != currentlyPlayedClip) {
            audio.Stop();
            audio.clip =  menuMusic;
            audio.Play();
            currentlyPlayedClip = menuMusic;
        }      
    }

    /// <summary>
    /// Returns the clip of the first entry whose levelId matches, or null.
    /// </summary>
    private AudioClip getProperClipForLevel(int levelId) {
        for(int i = 0; i < levelMusics.Length; i++) {
            if(levelMusics[i].levelId == levelId) {
                return levelMusics[i].clip;
            }
        }

        return null;
    }

    private AudioClip getRandomClipForLevel() {
        int id = UnityEngine.Random.Range(0, levelMusics.Length);
        return levelMusics[id].clip;
    }
    
    /// <summary>
    /// Gets the car prefab by identifier.
    /// </summary>
    /// <returns>The car prefab by identifier.</returns>
    /// <param name="id">Identifier.</param>
    public GameObject getCarPrefabById(int id) {
        // Linear search over the prefabs by CarItem id. Prefabs without a CarItem are skipped, and
        // an id that is not found gives null.
        if(carsPrefabs != null) {
            for(int i = 0; i < carsPrefabs.Length; i++) {
                CarItem sc = carsPrefabs[i].GetComponent<CarItem>();
                if(sc != null) {
                    if(sc.id == id) {
                        return carsPrefabs[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the part prefab by identifier.
    /// </summary>
    /// <returns>The part prefab by identifier.</returns>
    /// <param name="id">Identifier.</param>
    public GameObject getPartPrefabById(int id) {
        if(partsPrefabs != null) {
            for(int i = 0; i < partsPrefabs.Length; i++) {
                PartItem sc = partsPrefabs[i].GetComponent<PartItem>();
                if(sc != null) {
                    if(sc.id == id) {
                        return partsPrefabs[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Connects to open feed and checks succes
    /// </summary>
    /// <returns><c>true</c>, if to open feint was connected, <c>false</c> otherwise.</returns>
    public bool connectToOpenFeint() {
        // Initialises the facade only on the first call; later calls only ask whether a user is
        // logged in. Every leaderboard and achievement call here goes ahead only when this returns
        // true.
        if(!openFeint.isInitialized()) {
            openFeint.Init(openFeintAppName, openFeintKey, openFeintSecret, openFeintAppId, 0);
        }

        return openFeint.isUserLoggedIn();
    }

    /// <summary>
    /// Opens the dashboard.
    /// </summary>
    /// <returns><c>true</c>, if dashboard was opened, <c>false</c> otherwise.</returns>
    public bool openDashboard() {
        if(connectToOpenFeint()) {
            openFeint.OpenDashboard();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Opens the leaderboard with identifier.
    /// </summary>
    /// <returns><c>true</c>, if leaderboard with identifier was opened, <c>false</c> otherwise.</returns>
    /// <param name="leaderboardId">Leaderboard identifier.</param>
    public bool openLeaderboardWithId(int leaderboardId) {
        if(connectToOpenFeint()) {
            openFeint.LaunchDashboardWithLeaderboardID(leaderboardId.ToString());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gets the number of mines of the given kind.
    /// </summary>
    /// <returns>The number of mines.</returns>
    /// <param name="mineId">Mine id.</param>
    public int getMinesNumberForMine(int mineId) {
        // mineId must fall within the five slots created in Awake and initNewGame.
        return minesNumbers[mineId];
    }

    public void increaseMineById(int mineId) {
        minesNumbers[mineId]++;
    }

    /// <summary>
    /// Posts the track result.
    /// </summary>
    /// <returns><c>true</c>, if track result was posted, <c>false</c> otherwise.</returns>
    /// <param name="trackId">Track id.</param>
    /// <param name="time">Time.</param>
    public bool postTrackResult(int trackId, float time) {
        // The time is sent in hundredths, truncated: 63.457 seconds becomes 6345. Any exception
        // from the facade is swallowed and reported as false.
        int toPost = (int)(time * 100);
        try {
            if(connectToOpenFeint()) {
                openFeint.SubmitScore(trackId.ToString(), toPost);
                return true;
            }
        } catch(Exception e) {

        }

        return false;
    }

    /// <summary>
    /// Posts the fame value.
    /// </summary>
    /// <returns><c>true</c>, if fame value was posted, <c>false</c> otherwise.</returns>
    /// <param name="fameValue">Fame value.</param>
    public bool postFameValue(int fameValue) {
        // Errors are swallowed and reported as false, as in postTrackResult.
        try {
            if(connectToOpenFeint()) {
                openFeint.SubmitScore(fameTableId, fameValue);
                return true;
            }
        } catch(Exception e) {

        }

        return false;
    }

    public int getMainMenuLevelId() {
        return mainMenuLevelId;
    }

    public int getFirstTrackLevelId() {
        return firstTrackLevelId;
    }

    public int getMapMenuLevelId() {
        return mapMenuLevelId;
    }

    public int getTrackLevelId(int trackNum) {
        // Track 0 maps to firstTrackLevelId, and later tracks to the build indices that follow it.
        return firstTrackLevelId + trackNum;
    }

    public SteeringMethod getSteeringMethod() {
        return steeringMethod;
    }

    public bool hasMultitouch() {
        return Input.multiTouchEnabled;
    }

    public bool hasTouchSupport() {
        return touchSupportEnabled;
    }

    /// <summary>
    /// Converts the m per sec to ml per h.
    /// </summary>
    /// <returns>The m per sec to ml per h.</returns>
    /// <param name="value">Value.</param>
    public float Convert_Meters_Per_Second_To_Miles_Per_Hour(float value) {
        // Multiplies by the number of miles per hour in one metre per second, so 10 m/s gives
        // about 22.4.
        return value * 2.2369363F;
    }

    /// <summary>
    /// Loads the best time for track - local app time
    /// </summary>
    /// <returns>The best time for track.</returns>
    /// <param name="trackId">Track id.</param>
    public float loadBestTimeForTrack(int trackId) {
        // Returns 0 for a track with no stored time.
        return PlayerPrefs.GetFloat(TRACK_BESTTIME_PREFIX + trackId);
    }

    /// <summary>
    /// Stores the local record for level
    /// </summary>
    /// <param name="trackId">Track id.</param>
    /// <param name="bestPlayerTime">Best player time.</param>
    public void storeLocalRecord(int trackId, float bestPlayerTime) {
        // Overwrites without comparing; the caller decides whether the time is a record.
        PlayerPrefs.SetFloat(TRACK_BESTTIME_PREFIX + trackId, bestPlayerTime);
    }

    /// <summary>
    /// Stores the race prize
    /// </summary>
    /// <param name="trackId">Track id.</param>
    /// <param name="prizeType">Prize type.</param>
    public void storeRacePrize(int trackId, int prizeType) {
        int storedPrize = loadRacePrize(trackId);
        // Saves when the new value is lower or nothing is stored. Because 0 is lower than any
        // stored prize, storing 0 always clears the track, which clearPrizes relies on. A worse
        // prize never replaces a better one.
        if (prizeType < storedPrize || storedPrize == 0) {
            //save only better scores
            PlayerPrefs.SetInt(TRACK_PRIZE_PREFIX + trackId, prizeType);
        }

        // Rereads every track's prize, so each call costs playableMissions lookups.
        updatePrizesCounter();
    }

    /// <summary>
    /// Gets the prizes but does not recalculate prizes counter view
    /// </summary>
    /// <returns>The prizes.</returns>
    public int[] getPrizes() {
        // Raw stored values per track in track order, 0 for none; getDataString exports them.
        int[] prizes = new int[playableMissions];
        for (int i = 0; i < playableMissions; i++) {
            prizes[i] = loadRacePrize(i);
        }

        return prizes;
    }

    /// <summary>
    /// Stored prizes 1, 2 and 3 are counted at indices 0, 1 and 2; zero and values outside that
    /// range are not counted. Tracks with prizes 1, 1, 3 and 0 give counts of 2, 0 and 1.
    /// </summary>
    public int[] calculateCurrentPrizes() {
        int[] counts = new int[3];
        for(int i = 0; i < playableMissions; i++) {
            int prize = loadRacePrize(i);
            if(prize != 0) {
                int prizeIndex = prize - 1;
                if(prizeIndex >= 0 && prizeIndex < 3) {
                    counts[prizeIndex]++;
                }
            }
        }

        return counts;
    }

    private void clearPrizes() {
        // Goes through storeRacePrize, so the counter is rebuilt after each track; the last line
        // then sets the zero counts directly.
        for(int i = 0; i < playableMissions; i++) {
            storeRacePrize(i, 0);
        }
        prizesCounter = new int[3];
    }

    /// <summary>
    /// Loads the race prize.
    /// </summary>
    /// <returns>The race prize.</returns>
    /// <param name="trackId">Track id.</param>
    public int loadRacePrize(int trackId) {
        return PlayerPrefs.GetInt(TRACK_PRIZE_PREFIX + trackId);
    }

    /// <summary>
    /// Sets the steering method.
    /// </summary>
    /// <param name="method">Method.</param>
    public void setSteeringMethod(SteeringMethod method) {
        steeringMethod = method;

    }
    

    /// <summary>
    /// Gets the player parts by subcategory.
    /// </summary>
    /// <returns>The player parts by subcategory.</returns>
    /// <param name="subcategory">Subcategory.</param>
    /// <param name="onlyUnmounted">If set to <c>true</c> only unmounted.</param>
    public ArrayList getPlayerPartsBySubcategory(PartSubcategory subcategory, bool onlyUnmounted) {
        // Returns PartItem components, not the part GameObjects held in playerParts. With
        // onlyUnmounted, parts on a car are left out.
        ArrayList result = new ArrayList();
        for(int i = 0; i < playerParts.Count; i++) {
            PartItem partItem = ((GameObject)playerParts[i]).GetComponent<PartItem>();
            if(partItem != null && partItem.getSubcategory() == subcategory) {
                Debug.Log("Checking part...");
                if(onlyUnmounted && partItem.isMounted()) {
                    //if we are adding onlyunmounted but part is mounted, do nothing, pass over...
                } else {
                    Debug.Log("Adding to result");
                    result.Add(partItem);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Determines whether this instance has oil.
    /// </summary>
    /// <returns><c>true</c> if this instance has oil; otherwise, <c>false</c>.</returns>
    public bool hasMines() {
        // Only mine kind 0 is checked and spent.
        return minesNumbers[0] > 0;
    }

    public void decreaseMines() {
        // Clamped at zero and saved at once.
        minesNumbers[0]--;
        if(minesNumbers[0] < 0) {
            minesNumbers[0] = 0;
        }

        persistMines();
    }

    /// <summary>
    /// Gets the player parts by category.
    /// </summary>
    /// <returns>The player parts by category.</returns>
    /// <param name="category">Category.</param>
    /// <param name="onlyUnmounted">If set to <c>true</c> only unmounted.</param>
    public ArrayList getPlayerItemsByCategory(ShopStuffCategory category, bool onlyUnmounted) {
        // Filters by category and, like getPlayerPartsBySubcategory, returns PartItem components.
        ArrayList result = new ArrayList();
        for(int i = 0; i < playerParts.Count; i++) {
            PartItem partItem = ((GameObject)playerParts[i]).GetComponent<PartItem>();
            if(partItem != null && partItem.getCategory() == category) {
                if(onlyUnmounted && partItem.isMounted()) {
                    //if we are adding onlyunmounted but part is mounted, do nothing, pass over...
                } else {
                    result.Add(partItem);
                }
            }
        }
        return result;
    }

    protected string getCarsPersistString() {
        // Encodes each owned car as car/engine/wheels/weapon ids, with -1 for an empty slot, and
        // joins cars with ';', for example 2/5/-1/9;4/-1/-1/-1. loadPlayerCars and
        // loadStateFromString read the same format.
        string carsValue = string.Empty;
        for(int i = 0; i < playerCars.Count; i++) {
            int idCar = -1;
            int idEngine = -1;
            int idWheels = -1;
            int idWeapon = -1;
            EigCar eigCar = ((GameObject)playerCars[i]).GetComponent<EigCar>();
            CarItem carItem = ((GameObject)playerCars[i]).GetComponent<CarItem>();
            if(eigCar != null) {
                if(carItem != null) {
                    idCar = carItem.id;
                }

                if(eigCar.getEngineItem() != null) {
                    idEngine = eigCar.getEngineItem().id;
                }

                if(eigCar.getWheelItem() != null) {
                    idWheels = eigCar.getWheelItem().id;
                }

                if(eigCar.getWeaponItem() != null) {
                    idWeapon = eigCar.getWeaponItem().id;
                }//ids - car prefab,engine,wheels,weapon


                carsValue += idCar + "/" + idEngine + "/" + idWheels + "/" + idWeapon;

                if(i != (playerCars.Count - 1)) {
                    carsValue += ";";
                }
            }
        }

        return carsValue;
    }

    private void persistPlayerCars() {
        // The mounted part ids travel inside this string, so parts are restored onto the right
        // car.
        string carsValue = getCarsPersistString();

        PlayerPrefs.SetString(OWNED_CARS_KEY, carsValue);
    }

    protected string getPartsPersistString() {
        // Part ids are joined by ';', mounted parts included; mines are not in the list and so not
        // in the string.
        string partsValue = string.Empty;
        for(int i = 0; i < playerParts.Count; i++) {
            PartItem partItem = ((GameObject)playerParts[i]).GetComponent<PartItem>();
            if(partItem != null) {
                partsValue += partItem.id;
                if(i != (playerParts.Count - 1)) {
                    partsValue += ";";
                }
            }
        }

        return partsValue;
    }

    private void persistPlayerParts() {
        string partsvalue = getPartsPersistString();

        PlayerPrefs.SetString(OWNED_PARTS_KEY, partsvalue);
    }

    public void persistCurrentControlSensitivity() {
        // The key is SENSITIVITY followed by the method number, matching loadControlSensitivity.
        PlayerPrefs.SetFloat("SENSITIVITY" + (int)steeringMethod, getCurrentControlSensitivity());
    }

    public float loadControlSensitivity(int index) {
        return PlayerPrefs.GetFloat("SENSITIVITY" + index);
    }

    public void persistMoney() {
        PlayerPrefs.SetFloat(MONEY_KEY, currentMoney);
    }

    public void persistCurrentCarId() {
        PlayerPrefs.SetInt(CURRENT_CAR_ID_KEY, currentCarId);
    }

    public void persistCurrentControl() {
        PlayerPrefs.SetInt(CURRENT_CONTROL_ID_KEY, (int)steeringMethod);
    }

    private void loadCurrentControl() {
        // Casts the stored int back; a missing key gives the method with value 0.
        steeringMethod = (SteeringMethod)PlayerPrefs.GetInt(CURRENT_CONTROL_ID_KEY);
    }

    public void persistState() {
        // Best times, prizes and sensitivities are not written here; they are saved where they
        // change.
        Debug.Log("Persisting state");
        persistPlayerCars();
        persistPlayerParts();
        persistCurrentCarId();
        persistMoney();
        persistCurrentControl();
        persistMines();
        // Written last, and isStateSaved treats only this value as a save.
        PlayerPrefs.SetInt(SAVED_KEY, 5);
    }

    public bool needToShowNews() {
        // True only while the stored value equals currentVersionIntr. The value is then raised by
        // one, so later calls return false until initNewGame writes currentVersionIntr again.
        bool result = false;
        int newsVersion = PlayerPrefs.GetInt("SHOWINTROMESS");
        if(newsVersion == currentVersionIntr) {
            result = true;
            newsVersion++;
            PlayerPrefs.SetInt("SHOWINTROMESS", newsVersion);
        }

        return result;
    }

    public void loadState() {
        // Without the saved marker nothing is read and the in-memory defaults stay.
        if(isStateSaved()) {
            Debug.Log("Loading saved state");
            // Parts load before cars. loadPlayerCars adds the mounted parts again, which
            // addPartById skips as duplicates, and then mounts them.
            loadPlayerParts();
            loadPlayerCars();
            loadMoney();
            loadCurrentControl();
            loadCurrentCarId();
            loadMines();
        }
    }

    public bool isStateSaved() {
        // Any value other than 5, including the 0 of a fresh install, means no save exists.
        return PlayerPrefs.GetInt(SAVED_KEY) == 5;
    }

    private void loadMoney() {
        // A missing key would give 0 money, but loadState calls this only when the saved marker
        // exists.
        currentMoney = PlayerPrefs.GetFloat(MONEY_KEY);
    }

    private void loadCurrentCarId() {
        currentCarId = PlayerPrefs.GetInt(CURRENT_CAR_ID_KEY);
    }

    public static bool isPointInRect(int px, int py, Rect rect) {
        // Points on the edges count as inside.
        if(px >= rect.x && px <= (rect.x + rect.width) && py >= rect.y && py <= (rect.y + rect.height)) {
            return true;
        }

        return false;
    }

    private void loadMines() {
        // A missing or empty string leaves the current counts. Entries that fail to parse become
        // 0, because TryParse sets its out value to 0 on failure.
        string minesStr = PlayerPrefs.GetString(MINES_KEY, string.Empty);
        if(minesStr != string.Empty) {
            string[] minesTab = minesStr.Split(';');
            minesNumbers = new int[5];
            for(int i = 0; i < minesTab.Length; i++) {
                int.TryParse(minesTab[i], out minesNumbers[i]);
            }
        }
    }

    private void persistMines() {
        // Writes every slot, for example 3;0;0;0;0 for three mines of kind 0.
        string value = string.Empty;
        for(int i = 0; i < minesNumbers.Length; i++) {
            value += minesNumbers[i];
            if(i != minesNumbers.Length - 1) {
                value += ";";
            }
        }

        PlayerPrefs.SetString(MINES_KEY, value);
    }
    private void loadPlayerParts() {
        // Empty entries, such as the single one an empty string splits into, are skipped; a
        // malformed id makes int.Parse throw to the caller.
        playerParts.Clear();
        string playerPartsData = PlayerPrefs.GetString(OWNED_PARTS_KEY);
        if(playerPartsData != null) {
            string[] parts = playerPartsData.Split(';');
            for(int i = 0; i < parts.Length; i++) {
                if(parts[i].Length > 0) {
                    int partId = int.Parse(parts[i]);
                    if(partId != -1) {
                        addPartById(partId);
                    }
                }
            }
        }
    }

    private void loadPlayerCars() {
        playerCars.Clear();
        string playerCarsData = PlayerPrefs.GetString(OWNED_CARS_KEY);
        if(playerCarsData != null) {
            string[] cars = playerCarsData.Split(';');//get substrings for whole cars parts
            for(int i = 0; i < cars.Length; i++) {
                Debug.Log("Loaded cars string: " + cars[i]);
                string[] carParts = cars[i].Split('/');//get substrings for each of the car and all parts
                // Entries without exactly four fields are skipped, so an empty save adds no car.
                if(carParts.Length == 4) {
                    int idCar = int.Parse(carParts[0]);
                    int idEngine = int.Parse(carParts[1]);
                    int idWheels = int.Parse(carParts[2]);
                    int idWeapon = int.Parse(carParts[3]);
                    if(idCar != -1) {
                        Debug.Log("Adding car of id: " + idCar);
                        //add car prefab if exists
                        GameObject carPrefab = getCarPrefabById(idCar);
                        if(carPrefab != null) {
                            // Each stored part is added to the owned parts and mounted on the
                            // prefab before the car's properties are set from its shop items, so
                            // those parts are already in place when that happens.
                            if(idEngine != -1) {
                                addPartById(idEngine);
                                mountPartToCar(idEngine, carPrefab);
                            }

                            if(idWheels != -1) {
                                addPartById(idWheels);
                                mountPartToCar(idWheels, carPrefab);
                            }

                            if(idWeapon != -1) {
                                addPartById(idWeapon);
                                mountPartToCar(idWeapon, carPrefab);
                            }


                            Debug.Log("Adding new car to list");
                            carPrefab.GetComponent<EigCar>().setPropertiesFromShopItems(this, true);
                            playerCars.Add(carPrefab);
                        }
                    }
                }
            }
        }
    }
    #endregion

    public void getTapPoints() {
    }


    //use after creating upload to Db
    public void performDataExport(DataExportHandler handler) {
        onDataExportSend = handler;
        System.DateTime now = System.DateTime.Now;
        // The key is four letters from month, day, hour and minute, then four random letters from
        // A upward (byte % 25). For month 3, day 14, hour 9 and minute 30, the first part is DOJG.
        string randomLetters = string.Empty;

        byte[] randomBytes = new byte[4];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider()) {
            rng.GetBytes(randomBytes);
        }
        for(int i = 0; i < 4; i++) {
            char randomChar = (char)(65 + randomBytes[i] % 25);
            randomLetters += randomChar;
        }
        string key = string.Empty + intToChar(now.Month) + intToChar(now.Day) + intToChar(now.Hour) + intToChar(now.Minute) + randomLetters;
        string data = getDataString();

        // Posts the action, the data string and the key. WaitForRequest then hands the key to the
        // handler on success and "error" otherwise.
        WWWForm form = new WWWForm();
        form.AddField("action", "set_cag");
        form.AddField("data", data);
        form.AddField("codedkey", key);
        WWW www = new WWW(serverUrl, form);
        StartCoroutine(WaitForRequest(www, key));
    }

    public void performDataImport(string key, DataExportHandler handler) {
        onDataExportSend = handler;
        // Asks the server for the data stored under the key. WaitForImportRequest passes the reply
        // text to the handler, or "error" on a failure or an empty reply.
        WWWForm form = new WWWForm();
        form.AddField("action", "get_cag");
        Debug.Log("USing KEY");
        form.AddField("codedkey", key);
        WWW www = new WWW(serverUrl, form);
        StartCoroutine(WaitForImportRequest(www));
    }

    protected char intToChar(int i) {
        // Reduces the value modulo 24 and maps 0 to A, so minute 30 gives 6 and G, and values 24
        // apart give the same letter.
        i %= 24;
        return (char)(65 + i);
    }

    protected string getDataString() {
        // Six '|'-separated fields: cars string, parts string, current car id, money, kind-0 mine
        // count, and the track prizes joined by ';'. loadStateFromString reads them by the same
        // positions.
        string data = getCarsPersistString();
        data += "|";
        data += getPartsPersistString();
        data += "|";
        data += currentCarId;
        data += "|";
        data += currentMoney;
        data += "|";
        data += minesNumbers[0];
        data += "|";
        int[] prizes = getPrizes();
        string prizesText = string.Empty;
        for(int i = 0; i < prizes.Length; i++) {
            prizesText += prizes[i];
            if(i != prizes.Length - 1) {
                prizesText += ";";
            }
        }
        data += prizesText;
        return data;
    }

    public bool loadStateFromString(string str) {
        //do not write directly into database, but set prefs
        string[] data = str.Split('|');
        try {
            //every field is read before the first one is stored, so bad data leaves the save as it was
            int carId = int.Parse(data[2]);
            float money = float.Parse(data[3]);
            int mines = int.Parse(data[4]);
            int[] prizes = Array.ConvertAll(data[5].Split(';'), s => int.Parse(s));
            string carsVal = data[0];
            // The cars and parts strings go to PlayerPrefs here; loadState below rebuilds the
            // lists from them.
            PlayerPrefs.SetString(OWNED_CARS_KEY, carsVal);
            carsVal = data[1];
            PlayerPrefs.SetString(OWNED_PARTS_KEY, carsVal);
            currentCarId = carId;
            persistCurrentCarId();
            currentMoney = money;
            persistMoney();
            // Only mine kind 0 is imported; the other slots keep their current values.
            minesNumbers[0] = mines;
            persistMines();
            for(int i = 0; i < prizes.Length; i++) {
                // Goes through storeRacePrize, so an imported prize replaces a stored one only
                // when it is better or 0.
                storeRacePrize(i, prizes[i]);
            }

            PlayerPrefs.SetInt(SAVED_KEY, 5);
            // Prefabs are reset before loadState so parts from the previous cars do not stay
            // mounted.
            clearPrefabsData();
            loadState();
            updatePrizesCounter();
            currentFameValue = getFameValue();
            Debug.Log("Loading data finished");
        } catch(Exception e) {
            return false;
        }

        return true;
    }

    IEnumerator WaitForImportRequest(WWW www) {
        // Yielding the request resumes the coroutine once the transfer has finished.
        yield return www;

        // check for errors
        if(www.error == null) {
            Debug.Log("WWW Ok!: " + www.text);


            if(www.text.Length > 0) {

                onDataExportSend(www.text);
            } else {
                onDataExportSend("error");
            }
        } else {
            Debug.Log("WWW Error: " + www.error);
            onDataExportSend("error");
        }
        
    }

    IEnumerator WaitForRequest(WWW www, string key) {
        yield return www;

        // check for errors
        if(www.error == null) {
            Debug.Log("WWW Ok!: " + www.text);
            // On success the generated key is passed back instead of the reply, so it can be given
            // to performDataImport later.
            onDataExportSend(key);
        } else {
            Debug.Log("WWW Error: " + www.error);
            onDataExportSend("error");
        }
    }

    #region IFetchGamerUUIDListener implementation

    public void OuyaFetchGamerUUIDOnSuccess (string gamerUUID)
    {
        // The id is kept for later use; failure and cancel only log.
        playerUUID = gamerUUID;
        Debug.Log("Got UUIID: " + playerUUID);
    }

    public void OuyaFetchGamerUUIDOnFailure (int errorCode, string errorMessage)
    {
        Debug.Log("Can;t get UUID! ");
    }

    public void OuyaFetchGamerUUIDOnCancel ()
    {
        //do not care
    }

    #endregion
    #region IGetProductsListener implementation

    public void OuyaGetProductsOnSuccess (List<OuyaSDK.Product> products)
    {
        Debug.Log("PRoducts downlaoded!");
        // Replaces any earlier list, after which arePurchasesReady returns true.
        downloadedProducts.Clear();
        foreach (OuyaSDK.Product p in products) {
            downloadedProducts.Add(p);
        }
    }

    public void OuyaGetProductsOnFailure (int errorCode, string errorMessage)
    {
        Debug.Log("Cannot download products :( ");
    }

    public void OuyaGetProductsOnCancel ()
    {
        Debug.Log("Products downlaod canceled");
    }

    #endregion

    #region IPurchaseListener implementation

    public void OuyaPurchaseOnSuccess (OuyaSDK.Product product)
    {
        Debug.Log("Purchase success");
        // Money is credited and saved at once; an identifier not in the list is credited 1000.
        float productValue = getValueForProduct(product.getIdentifier());
        increaseMoney(productValue);
        persistMoney();

        if (purchaseSuccessHandler != null) {
            purchaseSuccessHandler();
        }
    }

    public void OuyaPurchaseOnFailure (int errorCode, string errorMessage)
    {
        Debug.Log("Purchase failure");
        if (purchaseFailureHandler != null) {
            purchaseFailureHandler();
        }
    }

    public void OuyaPurchaseOnCancel ()
    {
        // A cancel is reported through the same failure handler.
        if (purchaseFailureHandler != null) {
            purchaseFailureHandler();
        }
    }

    #endregion

    #region IGetReceiptsListener implementation

    public void OuyaGetReceiptsOnSuccess (List<OuyaSDK.Receipt> receipts)
    {
        //do not interests with listing receipts
    }

    public void OuyaGetReceiptsOnFailure (int errorCode, string errorMessage)
    {
    }

    public void OuyaGetReceiptsOnCancel ()
    {
    }

    #endregion
}
