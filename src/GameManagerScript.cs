using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;


public class GameManagerScript : MonoBehaviour, OuyaSDK.IFetchGamerUUIDListener, OuyaSDK.IGetProductsListener, OuyaSDK.IPurchaseListener, OuyaSDK.IGetReceiptsListener {
    private const string TRACK_BESTTIME_PREFIX = "TRACK_BESTTIME";
    private const string TRACK_PRIZE_PREFIX = "TRACK_PRIZE";
    private OpenFeintFacade openFeint;
    private string name = "Cars And Guns 3D";
    private string key = "YOUR_OPENFEINT_KEY";
    private string secret = "YOUR_OPENFEINT_SECRET";
    private string id = "YOUR_OPENFEINT_APP_ID";
    private string fameTableId = "885147";
    public int currentVersionIntr;
    private int[] prizesCounter;
    private string SOUND_KEY = "SOUND";
    private string MUSIC_KEY = "MUSIC";
    private string OWNED_CARS_KEY = "OWNED_CARS";
    private string OWNED_PARTS_KEY = "OWNED_PARTS";
    private string MONEY_KEY = "MONEY";
    private string CURRENT_CAR_ID_KEY = "CURRENT_CAR_ID";
    private string SAVED_KEY = "SAVED_STATE";
    private string CURRENT_CONTROL_ID_KEY = "CURRENT_CONTROL_ID";
    private string MINES_KEY = "C_AND_G_MINES";
    public float startMoney = 700;
    private SteeringMethod steeringMethod;
    public int mainMenuLevelId = 1;
    public int mapMenuLevelId = 2;
    public int firstTrackLevelId = 3;
    private int playableMissions = 26;
    public LevelMusic[] levelMusics;
    public AudioClip menuMusic;

    public AudioClip start3SFX;
    public AudioClip start2SFX;
    public AudioClip start1SFX;
    public AudioClip startGoSFX;
    public AudioClip checkpointSFX;
    public AudioClip raceEndApplauseSFX;
    public AudioClip collectableCollectSFX;
    private AudioClip currentlyPlayedClip;


    private int currentCarId = -1;
    public bool showGameNews = true;

    protected bool shouldRate = true;

    private bool mockCars= false;

    private float currentMoney;
    private ArrayList playerCars;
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

    private float valueBasePriceFactor = 0.75f;
    private float valueModif = 0.2f;
    private float[] sensitivities;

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

    private float[] levelFameValue = new float[] { 
        0,
        2500,
        5000,
        10000,
        15000,
        25000,
        50000,
        100000};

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
    private string[] productIdentifiersTabFree = new string[] { "1000free", "5000free", "10000free" };

    private string productIdentifiers = "1000,5000,10000";
    private string[] productIdentifiersTab = new string[] { "1000", "5000","10000"};
    private float[] productsValues = new float[]{ 1000, 5000, 10000 };

     
     public bool hasIntersistialAdvert = false;
     public Texture cameraImage;
     public Texture controlsImage;

     private bool tapjoyAndOpenFeintInited = false;


     protected int[] minesNumbers;
     public GameObject minePrefab;

     protected DataExportHandler onDataExportSend;

     public GameObject gameControllerCrosshairPrefab;

     public bool touchSupportEnabled = false;

     public int cups16AchievementId = 1223082;

     public bool hasAdvert = true;
     public float advertTopMargin = 0.1f;
     private string chartboostId = "YOUR_CHARTBOOST_APP_ID";
     private string chartboostSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";

     public string serverUrl = "http://game-server.example/server/server_req.php";

     private List<OuyaSDK.Product> downloadedProducts = new List<OuyaSDK.Product> ();

     protected string playerUUID;
     /************************************************************/
     /*                             OUYA INAPP PURCHASES         */
     /************************************************************/
     public string getPurchasesStatusMessage() {
        return "||";
    }

     private float getValueForProduct(string prod) {
        float res = 1000;
        string[] myProductsTab = productIdentifiersTabFree;
        for (int i = 0; i < myProductsTab.Length; i++) {
            if (prod.Equals(myProductsTab[i])) {
                res = productsValues[i];

                return res;
            }
        }

        return res;
    }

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

     public void checkAchievementsForFame(string fameTitle) {
         Debug.Log("[GameManagerScript] sprawdzam achievementy ... ");
         for (int i = 0; i < levelTitles.Length; i++) {
             if (fameTitle == levelTitles[i]) {
                 submitAchievementsForFame(i);
             }
         }
     }

     public void submitAchievementsForFame(int achievementIndex) {
         int[] achievementIds = {0, 1222262, 1222302, 1222322, 1222332, 1222342, 1222352, 1222362 };
         for (int i = 1; i <= achievementIndex; i++) {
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

    public void decreaseMoney(float m) {
        currentMoney -= m;
        if (currentMoney < 0) {
            currentMoney = 0;
        }
    }

    public void increaseMoney(float m) {
        currentMoney += m;
    }

    public float getFameValue() {
        float res = currentMoney;
        for (int i = 0; i < playerCars.Count; i++) {
            CarItem it = ((GameObject)playerCars[i]).GetComponent<CarItem>();
            res += it.price;
        }

        //add value of gold cups
        res += getPrizesNumber(PrizeType.GOLD) * 2000;
        res += getPrizesNumber(PrizeType.SILVER) * 1000;
        res += getPrizesNumber(PrizeType.BRONZE) * 500;

        return res;
    }

    public void renderLoadingLabel() {
        GUI.skin = loadingSkin;
        renderLabelWithShadow(0, 0, Screen.width, Screen.height, "LOADING...");
    }

    public void renderWaitingLabel() {
        GUI.skin = loadingSkin;
        renderLabelWithShadow(0, 0, Screen.width, Screen.height, "PLEASE WAIT...");
    }

    public void renderLabelWithShadow(float x, float y, float width, float height, string textToRender, float shadowOffsetX = 3, float shadowOffsetY = 3) {
        GUI.contentColor = new Color(0, 0, 0, 0.9f);
        GUI.Label(new Rect(x + shadowOffsetX, y + shadowOffsetY, width, height), textToRender);
        GUI.contentColor = new Color(1, 1, 1, 1);
        GUI.Label(new Rect(x, y, width, height), textToRender);
    }

    public float getCurrentControlSensitivity() {
        return sensitivities[(int)steeringMethod];
    }

    public float getSensitivity(SteeringMethod meth) {
        return sensitivities[(int)meth];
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
        int[] currentArray = new int[3];
        for (int i = 0; i < 3; i++) {
            currentArray[i] = prizesCounter[i];
        }

        //first part - for gold
        currentArray[0] -= requiredGold;
        if (currentArray[0] < 0) {
            return false;
        }

        //new code - device silver on gold and silver
        int tempSilver = requiredSilver;

        requiredSilver -= currentArray[0];

        if (requiredSilver > 0) {
            currentArray[1] -= requiredSilver;
            if (currentArray[1] < 0) {
                return false;
            }
        }
        else {
            currentArray[0] -= tempSilver;
            //move unused to silver
            currentArray[1] += currentArray[0];
        }

        //move unsed to bronze
        currentArray[2] += currentArray[1];
        if (currentArray[2] < requiredBronze) {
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


    public void setCurrentControlSensitivity(float s) {
        sensitivities[(int)steeringMethod] = s;
    }


    public void addCarById(int idCar) {
        GameObject carPrefab = getCarPrefabById(idCar);
        if(carPrefab != null) {
            GameObject newcar = (GameObject)carPrefab;
            newcar.GetComponent<EigCar>().setPropertiesFromShopItems(this, true);
            playerCars.Add(newcar);
            //while adding new car, make it current
            setCurrentCarId(idCar);
        }
    }

    public bool removePlayerCarById(int idCar) {
        //the first remaining car becomes current; none (-1) once the last car is gone
        GameObject temp = getPlayerCarById(idCar);
        if(temp != null) {
            playerCars.Remove(temp);
            //its parts are free for the other cars, and the car comes without them when bought again
            EigCar removed = temp.GetComponent<EigCar>();
            foreach(PartItem part in new PartItem[] { removed.getEngineItem(), removed.getWheelItem(), removed.getWeaponItem() }) {
                if(part != null) {
                    part.setMountedToCar(-1);
                }
            }
            removed.clearItems();
        }

        if(playerCars.Count > 0) {
            temp = (GameObject)playerCars[0];
            if(temp != null) {
                CarItem it = temp.GetComponent<CarItem>();
                if(it != null) {
                    setCurrentCarId(it.destPrefabId);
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
        float minVal = valueBasePriceFactor * item.price;
        float rndModif = (UnityEngine.Random.value - 0.5f) * valueModif * item.price + minVal;
        int valRes = (int)(rndModif / 5);
        return valRes * 5;
    }

    public GameObject getRandomPlayerCarPrefab() {
        float rnd = UnityEngine.Random.Range(0, playerCars.Count);
        return (GameObject)playerCars[(int)rnd];
    }

    public GameObject getPlayerPartById(int id) {
        for(int i = 0; i < playerParts.Count; i++) {
            PartItem temp = ((GameObject)playerParts[i]).GetComponent<PartItem>();
            if(temp != null && id == temp.id) {
                return (GameObject)playerParts[i];
            }
        }
        return null;
    }

    public ArrayList getPlayerCars() {
        return playerCars;
    }

    public GameObject getPlayerCarById(int id) {
        for(int i = 0; i < playerCars.Count; i++) {
            CarItem temp = ((GameObject)playerCars[i]).GetComponent<CarItem>();
            if(temp != null && id == temp.id) {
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
        return getPlayerCarById(currentCarId);
    }

    public int getPlayerCarsNumber() {
        return playerCars.Count;
    }

    public int getCurrentCarId() {
        return currentCarId;
    }

    public void addPartById(int id) {
        GameObject partPrefab = getPartPrefabById(id);
        if(partPrefab != null) {
            Debug.Log("Adding part to the player list");
            GameObject newpart = (GameObject)partPrefab;
            PartItem it = ((GameObject)partPrefab).GetComponent<PartItem>();

            if (it is MineItem) {//cast to mine item and add mine
                MineItem min = (MineItem)it;
                increaseMineById(min.mineId);
            } else if (!playerParts.Contains(newpart)) {
                playerParts.Add(newpart);
            }
        }
    }

    public void unmountPartById(int itemid) {
        GameObject temp = getPlayerPartById(itemid);
        if(temp != null) {
            PartItem it = temp.GetComponent<PartItem>();
            if(it != null) {
                it.setMountedToCar(-1);
            }
        }
    }

    public void mountPartToCarById(int itemid, int carId) {
        GameObject tempPart = getPlayerPartById(itemid);
        if(tempPart != null) {
            GameObject tempCar = getPlayerCarById(carId);
            if(tempCar != null) {
                PartItem itemThis = tempPart.GetComponent<PartItem>();
                if(itemThis != null) {
                    itemThis.setMountedToCar(carId);

                            if(tempCar.GetComponent<EigCar>() != null) {
                                Debug.Log("Mounting part in the car!");
                                EigCar addTo = (EigCar)tempCar.GetComponent<EigCar>();
                                addTo.setPartItem(itemThis);
                            }
                }
            }
        }
    }

    private void mountPartToCar(int itemid, GameObject car) {
        GameObject temp = getPlayerPartById(itemid);
        if(temp != null && car != null) {
            PartItem it = temp.GetComponent<PartItem>();
            if(it != null) {
                CarItem item = car.GetComponent<CarItem>();
                it.setMountedToCar(item.id);
                if(car.GetComponent<EigCar>() != null) {
                    Debug.Log("Mounting part in the car!");
                    EigCar addTo = car.GetComponent<EigCar>();
                    addTo.setPartItem(it);
                }
            }
        }
    }

    public bool shouldShowRate() {
        return shouldRate;
    }

    public void setRated() {
        shouldRate = false;
        PlayerPrefs.SetInt("CAG_SHOW_RATED", 1);
    }

    /// <summary>
    /// Starts this instance.
    /// </summary>
     private void Start() {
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
        return OuyaSDK.isIAPInitComplete() && downloadedProducts.Count > 0;
    }

    /// <summary>
    /// Gets the products names.
    /// </summary>
    /// <returns>The products names.</returns>
    public string[] getProductsNames() {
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
        Debug.Log("Requesting product: " + index);
        this.purchaseSuccessHandler = handlerSuccess;
        this.purchaseFailureHandler = failure;
        if (downloadedProducts != null && downloadedProducts.Count > 0) {
            OuyaSDK.requestPurchase(downloadedProducts[index].getIdentifier());
        } else {
            failure();
        }
    }

    void Awake() {
        Debug.Log("Awake called!");
        DontDestroyOnLoad(transform.gameObject);
        advertTopMargin *= Screen.height;

        float addFactor = 50 * Screen.dpi / 160;
        if(Screen.dpi <= 0) addFactor = 50;

        advertTopMargin = Mathf.Max(advertTopMargin, addFactor);

        clearPrefabsData();
        openFeint = new OpenFeintFacade();


        openFeint = new OpenFeintFacadeAndroid();

        currentMoney = startMoney;

        playerCars = new ArrayList();
        playerParts = new ArrayList();

        sensitivities = new float[5];
        for(int i = 0; i < 5; i++) {
            sensitivities[i] = 0.5f;
            float val = loadControlSensitivity(i);
            if(val != 0)
                sensitivities[i] = val;
        }
        

        Debug.Log("Loading current state...");
        minesNumbers = new int[5];
        loadState();

        loadingSkin = loadingMultiRes.getGUISkinForScreenWidth(Screen.width);

        updatePrizesCounter();
        currentFameValue = getFameValue();

        if(PlayerPrefs.GetInt("CAG_SHOW_RATED", 0) == 0) {
            shouldRate = true;
        } else {
            shouldRate = false;
        }


        Debug.Log("Awake of game manager finished");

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

    void OnDestroy() {
        unregisterOUYAListeners();
    }

    /// <summary>
    /// nitializes the new game.
    /// </summary>
    public void initNewGame() {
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
        for(int i = 0; i < partsPrefabs.Length; i++) {
            GameObject part = partsPrefabs[i];
            PartItem pi = part.GetComponent<PartItem>();
            pi.setMountedToCar(-1);
        }
    }

    private void clearCars() {
        for(int i = 0; i < carsPrefabs.Length; i++) {
            GameObject part = carsPrefabs[i];
            EigCar car = part.GetComponent<EigCar>();
            car.clearItems();
        }
    }

    /// <summary>
    /// Note: this method does NOT turn off background music of the service - it is played as a GameManagerScript audio clip
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public void setPlayingSound(bool flag) {
        PlayerPrefs.SetInt(SOUND_KEY, (flag == true ? 2 : 1));
        GameObject[] arrayOfButtons = (GameObject[])FindSceneObjectsOfType(typeof(GameObject));
        Debug.Log("found " + arrayOfButtons.Length);
        foreach(GameObject g in arrayOfButtons) {
            AudioSource[] sources = g.GetComponents<AudioSource>();
            if(sources != null) {
                for(int i = 0; i < sources.Length; i++) {
                    if(sources[i] != null && sources[i].isPlaying ) {
                        //If I am checking it against ONLY the game manager audio source, the checkpoints etc won't work
                        if(sources[i].gameObject != gameObject) {
                            sources[i].mute = !flag;
                            if(flag == true)//if we unmutig music, play all sounds
                                sources[i].Play();
                        }
                    }
                }
            }
        }
    }

    public void setPlayingMusic(bool flag) {
        PlayerPrefs.SetInt(MUSIC_KEY, (flag == true ? 2 : 1));
        switchSound(flag, audio);

        if (flag == true) {
            if(Application.loadedLevel != mainMenuLevelId) 
                playLevelMusic(0);
             else 
                playMenuMusic();
        }
    }

    public void switchSound(bool flag, AudioSource aud) {
        if(flag == false) {
            if(aud != null && aud.isPlaying) {
                aud.Stop();
            }
        } else {
            if(aud != null && !aud.isPlaying) {
                aud.Play();
            }
        }
    }

    public bool shouldMusicPlay() {
        int val = PlayerPrefs.GetInt(MUSIC_KEY);
        if(val == 2 || val == 0) {
            return true;
        }

        return false;
    }

    public bool shouldMusicSound() {
        int val = PlayerPrefs.GetInt(SOUND_KEY);
        if(val == 2 || val == 0) {
            return true;
        }

        return false;
    }

    public void playLevelMusic(int levelId) {
        if(shouldMusicPlay() == false) {
            return;
        }

        Debug.Log("Getting music for: " + levelId);
        AudioClip newClip  = getRandomClipForLevel();
        if(newClip == null) {
            //turn off current music
            audio.Stop();
            currentlyPlayedClip = null;
        }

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

        if (menuMusic != currentlyPlayedClip) {
            audio.Stop();
            audio.clip =  menuMusic;
            audio.Play();
            currentlyPlayedClip = menuMusic;
        }      
    }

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
        if(carsPrefabs != null) {
            for(int i = 0; i < (int)carsPrefabs.Length; i++) {
                CarItem sc = carsPrefabs[i].GetComponent<CarItem>();
                if(sc != null) {
                    if(sc.id == id) {
                        return (GameObject)carsPrefabs[i];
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
            for(int i = 0; i < (int)partsPrefabs.Length; i++) {
                PartItem sc = partsPrefabs[i].GetComponent<PartItem>();
                if(sc != null) {
                    if(sc.id == id) {
                        return (GameObject)partsPrefabs[i];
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
        if(!openFeint.isInitialized()) {
            openFeint.Init(name, key, secret, id, 0);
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
    /// Gets the oil number for mine.
    /// </summary>
    /// <returns>The oil number for mine.</returns>
    /// <param name="idd">Mine id.</param>
    public int getMinesNumberForMine(int idd) {
        return minesNumbers[idd];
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
        return value * 2.2369363F;
    }

    /// <summary>
    /// Loads the best time for track - local app time
    /// </summary>
    /// <returns>The best time for track.</returns>
    /// <param name="trackId">Track id.</param>
    public float loadBestTimeForTrack(int trackId) {
        return PlayerPrefs.GetFloat(TRACK_BESTTIME_PREFIX + trackId);
    }

    /// <summary>
    /// Stores the local record for level
    /// </summary>
    /// <param name="trackId">Track id.</param>
    /// <param name="bestPlayerTime">Best player time.</param>
    public void storeLocalRecord(int trackId, float bestPlayerTime) {
        PlayerPrefs.SetFloat(TRACK_BESTTIME_PREFIX + trackId, bestPlayerTime);
    }

    /// <summary>
    /// Stores the race prize
    /// </summary>
    /// <param name="trackId">Track id.</param>
    /// <param name="priceType">Price type.</param>
    public void storeRacePrize(int trackId, int priceType) {
        int curr = loadRacePrize(trackId);
        if (priceType < curr || curr == 0) {
            //save only better scores
            PlayerPrefs.SetInt(TRACK_PRIZE_PREFIX + trackId, priceType);
        }

        updatePrizesCounter();
    }

    /// <summary>
    /// Gets the prizes but does not recalculate prizes counter view
    /// </summary>
    /// <returns>The prizes.</returns>
    public int[] getPrizes() {
        int[] n = new int[playableMissions];
        for (int i = 0; i < playableMissions; i++) {
            n[i] = loadRacePrize(i);
        }

        return n;
    }

    public int[] calculateCurrentPrizes() {
        int[] n = new int[3];
        for(int i = 0; i < playableMissions; i++) {
            int val = loadRacePrize(i);
            if(val != 0) {
                int myVal = val - 1;
                if(myVal >= 0 && myVal < 3) {
                    n[myVal]++;
                }
            }
        }

        return n;
    }

    private void clearPrizes() {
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
        ArrayList newlist = new ArrayList();
        for(int i = 0; i < playerParts.Count; i++) {
            PartItem temp = ((GameObject)playerParts[i]).GetComponent<PartItem>();
            if(temp != null && temp.getSubcategory() == subcategory) {
                Debug.Log("Checking part...");
                if(onlyUnmounted && temp.isMounted()) {
                    //if we are adding onlyunmounted but part is mounted, do nothing, pass over...
                } else {
                    Debug.Log("Adding to result");
                    newlist.Add(temp);
                }
            }
        }
        return newlist;
    }

    /// <summary>
    /// Determines whether this instance has oil.
    /// </summary>
    /// <returns><c>true</c> if this instance has oil; otherwise, <c>false</c>.</returns>
    public bool hasMines() {
        return minesNumbers[0] > 0;
    }

    public void decreaseMines() {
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
        ArrayList newlist = new ArrayList();
        for(int i = 0; i < playerParts.Count; i++) {
            PartItem temp = ((GameObject)playerParts[i]).GetComponent<PartItem>();
            if(temp != null && temp.getCategory() == category) {
                if(onlyUnmounted && temp.isMounted()) {
                    //if we are adding onlyunmounted but part is mounted, do nothing, pass over...
                } else {
                    newlist.Add(temp);
                }
            }
        }
        return newlist;
    }

    protected string getCarsPersistString() {
        string carsValue = string.Empty;
        for(int i = 0; i < playerCars.Count; i++) {
            int idPref = -1;
            int idEngine = -1;
            int idWheels = -1;
            int idWeapon = -1;
            EigCar temp = ((GameObject)playerCars[i]).GetComponent<EigCar>();
            CarItem carTemp = ((GameObject)playerCars[i]).GetComponent<CarItem>();
            if(temp != null) {
                if(carTemp != null) {
                    idPref = carTemp.id;
                }

                if(temp.getEngineItem() != null) {
                    idEngine = temp.getEngineItem().id;
                }

                if(temp.getWheelItem() != null) {
                    idWheels = temp.getWheelItem().id;
                }

                if(temp.getWeaponItem() != null) {
                    idWeapon = temp.getWeaponItem().id;
                }//ids - car prefab,engine,wheels,weapon


                carsValue += string.Empty + idPref + "/" + idEngine + "/" + idWheels + "/" + idWeapon;

                if(i != (playerCars.Count - 1)) {
                    carsValue += ";";
                }
            }
        }

        return carsValue;
    }

    private void persistPlayerCars() {
        string carsValue = getCarsPersistString();

        PlayerPrefs.SetString(OWNED_CARS_KEY, carsValue);
    }

    protected string getPartsPersistString() {
        string partsValue = string.Empty;
        for(int i = 0; i < playerParts.Count; i++) {
            PartItem temp = ((GameObject)playerParts[i]).GetComponent<PartItem>();
            if(temp != null) {
                partsValue += string.Empty + temp.id;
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
        steeringMethod = (SteeringMethod)PlayerPrefs.GetInt(CURRENT_CONTROL_ID_KEY);
    }

    public void persistState() {
        Debug.Log("Persisting state");
        persistPlayerCars();
        persistPlayerParts();
        persistCurrentCarId();
        persistMoney();
        persistCurrentControl();
        persistMines();
        PlayerPrefs.SetInt(SAVED_KEY, 5);
    }

    public bool needToShowNews() {
        bool result = false;
        int val = PlayerPrefs.GetInt("SHOWINTROMESS");
        if(val == currentVersionIntr) {
            result = true;
            val++;
            PlayerPrefs.SetInt("SHOWINTROMESS", val);
        }

        return result;
    }

    public void loadState() {
        if(isStateSaved()) {
            Debug.Log("Loading saved state");
            loadPlayerParts();
            loadPlayerCars();
            loadMoney();
            loadCurrentControl();
            loadCurrentCarId();
            loadMines();
        }
    }

    public bool isStateSaved() {
        return PlayerPrefs.GetInt(SAVED_KEY) == 5;
    }

    private void loadMoney() {
        currentMoney = PlayerPrefs.GetFloat(MONEY_KEY);
    }

    private void loadCurrentCarId() {
        currentCarId = PlayerPrefs.GetInt(CURRENT_CAR_ID_KEY);
    }

    public static bool isPointInRect(int px, int py, Rect rect) {
        if(px >= rect.x && px <= (rect.x + rect.width) && py >= rect.y && py <= (rect.y + rect.height)) {
            return true;
        }

        return false;
    }

    private void loadMines() {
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
        string value = string.Empty;
        for(int i = 0; i < minesNumbers.Length; i++) {
            value += string.Empty + minesNumbers[i];
            if(i != minesNumbers.Length - 1) {
                value += ";";
            }
        }

        PlayerPrefs.SetString(MINES_KEY, value);
    }
    private void loadPlayerParts() {
        playerParts.Clear();
        string playerPartsData = PlayerPrefs.GetString(OWNED_PARTS_KEY);
        if(playerPartsData != null) {
            string[] parts = playerPartsData.Split(';');
            for(int i = 0; i < parts.Length; i++) {
                if(parts[i].Length > 0) {
                    int val = int.Parse(parts[i]);
                    if(val != -1) {
                        addPartById(val);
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
                if(carParts.Length == 4) {
                    int idCar = int.Parse(carParts[0]);
                    int idPart = int.Parse(carParts[1]);
                    int idWheels = int.Parse(carParts[2]);
                    int idUpg = int.Parse(carParts[3]);
                    if(idCar != -1) {
                        Debug.Log("Adding car of id: " + idCar);
                        //add car prefab if exists
                        GameObject carPrefab = getCarPrefabById(idCar);
                        if(carPrefab != null) {
                            GameObject addCarPrefab = (GameObject)carPrefab;

                            if(idPart != -1) {
                                addPartById(idPart);
                                mountPartToCar(idPart, addCarPrefab);
                            }

                            if(idWheels != -1) {
                                addPartById(idWheels);
                                mountPartToCar(idWheels, addCarPrefab);
                            }

                            if(idUpg != -1) {
                                addPartById(idUpg);
                                mountPartToCar(idUpg, addCarPrefab);
                            }


                            Debug.Log("Adding new car to list");
                            addCarPrefab.GetComponent<EigCar>().setPropertiesFromShopItems(this, true);
                            playerCars.Add(addCarPrefab);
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
        System.DateTime d = System.DateTime.Now;
        string keyeded = string.Empty;

        byte[] randomBytes = new byte[4];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider()) {
            rng.GetBytes(randomBytes);
        }
        for(int i = 0; i < 4; i++) {
            char randomChar = (char)(65 + randomBytes[i] % 25);
            keyeded += randomChar;
        }
        string key = string.Empty + intToChar(d.Month) + string.Empty + intToChar(d.Day) + string.Empty + intToChar(d.Hour) + string.Empty + intToChar(d.Minute) + keyeded;
        string val = getDataString();

        WWWForm form = new WWWForm();
        form.AddField("action", "set_cag");
        form.AddField("data", val);
        form.AddField("codedkey", key);
        WWW www = new WWW(serverUrl, form);
        StartCoroutine(WaitForRequest(www, key));
    }

    public void performDataImport(string key, DataExportHandler handler) {
        onDataExportSend = handler;
        WWWForm form = new WWWForm();
        form.AddField("action", "get_cag");
        Debug.Log("USing KEY");
        form.AddField("codedkey", key);
        WWW www = new WWW(serverUrl, form);
        StartCoroutine(WaitForImportRequest(www));
    }

    protected char intToChar(int i) {
        i %= 24;
        return (char)(65 + i);
    }

    protected string getDataString() {
        string resulttoupload = getCarsPersistString();
        resulttoupload += "|";
        resulttoupload += getPartsPersistString();
        resulttoupload += "|";
        resulttoupload += currentCarId;
        resulttoupload += "|";
        resulttoupload += currentMoney;
        resulttoupload += "|";
        resulttoupload += minesNumbers[0];
        resulttoupload += "|";
        int[] prizes = getPrizes();
        string prc = string.Empty;
        for(int i = 0; i < prizes.Length; i++) {
            prc += prizes[i];
            if(i != prizes.Length - 1) {
                prc += ";";
            }
        }
        resulttoupload += prc;
        return resulttoupload;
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
            PlayerPrefs.SetString(OWNED_CARS_KEY, carsVal);
            carsVal = data[1];
            PlayerPrefs.SetString(OWNED_PARTS_KEY, carsVal);
            currentCarId = carId;
            persistCurrentCarId();
            currentMoney = money;
            persistMoney();
            minesNumbers[0] = mines;
            persistMines();
            for(int i = 0; i < prizes.Length; i++) {
                storeRacePrize(i, prizes[i]);
            }

            PlayerPrefs.SetInt(SAVED_KEY, 5);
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
            onDataExportSend(key);
        } else {
            Debug.Log("WWW Error: " + www.error);
            onDataExportSend("error");
        }
    }

    #region IFetchGamerUUIDListener implementation

    public void OuyaFetchGamerUUIDOnSuccess (string gamerUUID)
    {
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
        float val = getValueForProduct(product.getIdentifier());
        float valC = val;
        increaseMoney(valC);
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
