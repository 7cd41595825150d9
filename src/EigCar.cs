/*
 * The player car. It holds the shop items it is fitted with and applies them to speed, turning,
 * energy, wheel materials and a mounted weapon. Each frame it reads throttle, steering, handbrake,
 * shooting and mine input from the touch controls, an OUYA controller or the keyboard, in that
 * order of preference. When destroyed it tells the opponents' race engine, and each mine it spawns
 * lowers the game manager's stock.
 */
using UnityEngine;

public class EigCar : GenericCar {
	
	private Joystick moveJoystick;
	private Joystick shootJoystick;
	
	private SteeringWheel steeringWheel;
	
	protected CarItem carItem;
	protected EngineItem engineItem;
	protected WheelItem wheelItem;
	protected WeaponItem weaponItem;
	
	void Awake()
	{
		// Items start empty, so a car only has the parts given to it through the setters.
		clearItems();
	}
	
	public void clearItems()
	{
		//car has not items by default
		carItem=null;
		engineItem=null;
		wheelItem=null;
		weaponItem=null;
	}
	
	public WheelItem getWheelItem()
	{
		return wheelItem;
	}
	
	public CarItem getCarItem()
	{
		return carItem;
	}
	
	public EngineItem getEngineItem()
	{
		return engineItem;
	}
	
	public WeaponItem getWeaponItem()
	{
		return weaponItem;
	}
	
	public void setWeaponItem(WeaponItem weapon)
	{
		weaponItem=weapon;
	}
	
	public void setWheelItem(WheelItem wheel)
	{
		wheelItem=wheel;
	}
	
	public void setCarItem(CarItem car)
	{
		carItem=car;
	}
	
	public void setEngineItem(EngineItem engine)
	{
		engineItem=engine;
	}
	
	/// <summary>
	/// The car class item is not copied, because setPropertiesFromShopItems reads it from this
	/// object's own CarItem component.
	/// </summary>
	public void copyPartsFromCar(EigCar otherCar)
	{
		engineItem=otherCar.getEngineItem();
		wheelItem=otherCar.getWheelItem();
		weaponItem=otherCar.getWeaponItem();
	}
	
	protected override void onDestroy()
	{
		base.onDestroy ();
		
		GameObject raceEngine= GameObject.Find ("__RaceEngine");
		if(raceEngine!=null)
		{
			OpponentsRaceEngine opponentsRaceEngine=raceEngine.GetComponent<OpponentsRaceEngine>();
			if(opponentsRaceEngine!=null)
			{
				opponentsRaceEngine.handlePlayerDestroyed();
			}
		}
	}
	
	/// <summary>
	/// A part of any other type changes nothing.
	/// </summary>
	public void setPartItem(PartItem part)
	{
		if(part is EngineItem)
		{
			engineItem=(EngineItem)part;
		}else if(part is WheelItem)
		{
			wheelItem=(WheelItem)part;
		}else if(part is WeaponItem)
		{
			weaponItem=(WeaponItem)part;
		}
	}
	
	public void setPropertiesFromShopItems(GameManagerScript gmanager,bool isPrefab)
	{
		//copy properties from items
		
		//determine properties from car class
		carItem=GetComponent<CarItem>();
		// The base stats come from the CarItem before the bonuses are added. Without a CarItem, a
		// repeat call adds the bonuses again on top of the earlier totals.
		if(carItem!=null)
		{
			topSpeed = carItem.topSpeed;
			maximumTurn = carItem.wheelsMaxAngle;
			initialEnergy = carItem.resistance;
			currentEnergy=initialEnergy;
		}
		
		//add engine bonus, if applicable
		if(engineItem!=null)
		{
			topSpeed+= engineItem.additionalSpeed; 
		}
		
		if(wheelItem!=null)
		{
			maximumTurn+= wheelItem.angleModifier;
			// Only the first material of the item is used, and it goes onto every front and rear
			// wheel model at "kolo/kolo_model".
			Material material = wheelItem.materialsArray [0];
			
			for(int i=0;i<frontWheels.Length;i++)
			{
				Transform wheelModelTransform = frontWheels [i].transform.Find ("kolo/kolo_model");
				wheelModelTransform.renderer.material=material;
			}
			
			
			for(int i=0;i<rearWheels.Length;i++)
			{
				Transform wheelModelTransform = rearWheels [i].transform.Find ("kolo/kolo_model");
				wheelModelTransform.renderer.material=material;
			}
			
		}else
		{
			Material material = gmanager.defaultWheelMaterial;
			
			for(int i=0;i<frontWheels.Length;i++)
			{
				Transform wheelModelTransform = frontWheels [i].transform.Find ("kolo/kolo_model");
				wheelModelTransform.renderer.material=material;
			}
			
			
			for(int i=0;i<rearWheels.Length;i++)
			{
				Transform wheelModelTransform = rearWheels [i].transform.Find ("kolo/kolo_model");
				wheelModelTransform.renderer.material=material;
			}
		}

        // The gun is mounted only when an object tagged "Player" already exists and this car is
        // not a prefab.
        GameObject oldCar = GameObject.FindWithTag("Player");
        mountGun(isPrefab, oldCar);
    }

    protected override void mountGun(bool isPrefab, GameObject oldCar)
    {
        Debug.Log("Checking gun item");
        if (weaponItem != null)
        {
            Debug.Log("Loking for mount point");
            Transform gunMountPoint = transform.Find(GUN_MOUNT_POINT_ELEMENT_NAME);
            if (gunMountPoint != null)
            {
                Debug.Log("Mount point found");
                if (oldCar != null && !isPrefab)
                {
                    Debug.Log("Player car found");

                    //instantiate item
                    gun = (GameObject)Instantiate(weaponItem.gameObject, gunMountPoint.position, transform.rotation);
                    gun.name = TOP_GUN_NAME;
                    gun.transform.parent = transform;
                }
            }
        }
    }
	
	protected override void setupAdditionalItems()
	{
		Debug.Log ("Setuping itmes");
		
		// The items are applied and the gun mounted before initGuns, so the steering wheel can
		// then see whether topGun exists.
		setPropertiesFromShopItems (gameManager,false);
        
        initGuns();
		
		setupMobileJoysticks ();
	}
	
	private void setupMobileJoysticks()
	{
		GameObject raceEngine= GameObject.Find ("__RaceEngine");
		if(raceEngine!=null)
		{
			// Without a "__RaceEngine" object, steeringWheel stays unset.
			steeringWheel=raceEngine.GetComponent<EigRaceEngine> ().steeringWheel;
			steeringWheel.setGunSupported(topGun!=null);
			steeringWheel.setMineSupported(gameManager.hasMines());
		}
	}
	
	protected override void GetInputValues(Vector3 relativeVelocity)
	{
		//relativeVelocity not used at all
		GetInput ();
	}
	
	private void GetInput()
	{
		bool isShooting=false;
		bool isPlacingMine=false;
		
		if(gameManager.hasTouchSupport ()){
			//TOUCH CONTROLS
			
			if(gameManager.getSteeringMethod() == SteeringMethod.JOYSTICK)
			{
				//ANALOG JOYSTICK CONTROLS
				throttle=moveJoystick.position.y;
				steer=moveJoystick.position.x;
			}else
			{
				//ACCELEROMETER OR DIGITAL STEERING WHEEL
				throttle=steeringWheel.getPedalsThrottle();
				steer=steeringWheel.getWheelAngle();
				
				CheckHandbrake(steeringWheel.isHandbreakPressed());
				isShooting=steeringWheel.isShooting();
				isPlacingMine=steeringWheel.isSettingMine();
			}
			
			// If the touch controls give nothing, the OUYA shoulder buttons, the keyboard axes and
			// the jump and space keys are used instead.
			if(throttle==0 && steer==0 && !isShooting)
			{
				//check OUYA
				if(OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_R1,OuyaExampleCommon.Player))
				{
					throttle=1;
				}else
				{
					if(OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_L1,OuyaExampleCommon.Player))
					{
						throttle=-1;
					}
				}
				
				if(throttle==0)
				{
					throttle=Input.GetAxis("Vertical");
				}
				steer=Input.GetAxis ("Horizontal");
				isShooting=Input.GetButton("Jump") || OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_O,OuyaExampleCommon.Player);
				CheckHandbrake(OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_L3,OuyaExampleCommon.Player) ||  Input.GetKey("space"));
			}
		}else
		{
			//KEYBORD & CONTROLLER CONTROLS
			
			if(OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_R1,OuyaExampleCommon.Player))
			{
				throttle=1;
			}else
			{
				if(OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_L1,OuyaExampleCommon.Player))
				{
					throttle=-1;
				}else
				{
					throttle=0;
				}
			}
			
			if(throttle==0)
			{
				throttle=Input.GetAxis("Vertical");
				if(throttle==0)
				{
					throttle=-OuyaExampleCommon.GetAxis(OuyaSDK.KeyEnum.AXIS_L2_Y,OuyaExampleCommon.Player);
				}
			}
            steer = Input.GetAxis("Horizontal");
			// When the keyboard's Horizontal axis is zero, the OUYA left stick x is used.
			if(steer==0)
			{
				steer=OuyaExampleCommon.GetAxis(OuyaSDK.KeyEnum.AXIS_L1_X,OuyaExampleCommon.Player);
			}
			isShooting=Input.GetButton("Jump") || OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_O,OuyaExampleCommon.Player);
			CheckHandbrake(OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_L3,OuyaExampleCommon.Player) ||  Input.GetKey("space"));
			
			// On this path, mines need stock in the game manager and the A button.
			isPlacingMine =gameManager.hasMines() && OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_A,OuyaExampleCommon.Player);
		}
		
		handleShootingGun(isShooting);
		
		// After a mine is placed, the steering wheel's mine button is refreshed, since the stock
		// may now be empty.
		if(handlePlacingMine(isPlacingMine))
		{
			steeringWheel.setMineSupported(gameManager.hasMines());
		}
	}
	
	protected override void handleMineSpawned ()
	{
		// Each mine spawned by the base class uses up one mine from the game manager's stock.
		gameManager.decreaseMines();
	}
}
