/*
 * Runs one gameplay scene for whichever 1-based level Constants.level holds. Start hides every
 * per-level police car, enemy and camera, re-enables the entries at index level-1, and finds UI
 * and camera objects by name and hides them. It then applies that level's hit points, objective
 * text, spawn point, sniper ammo and kill target. An intro coroutine started from Start later
 * shows the objective, fades the camera and hands control to either the car or the on-foot player.
 * Update ends the level when the shared kill count reaches the target, and the result and pause
 * paths freeze play with Time.timeScale 0.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{

    public  GameObject timeUpDialogue;
    public GameObject time;
    /// <summary>
    /// Spawn points for on-foot levels: index 0 for level 3, 1 for levels 4 and 5, 2 for levels 6,
    /// 9 and 10, and 3 for levels 7 and 8.
    /// </summary>
    public GameObject[] playerPosition;
    public GameObject[] weapons;
    public GameObject Sniper;
    /// <summary>
    /// Indexed by level-1 in Start and by fixed indices up to 5 for levels 12 to 15 in
    /// DialoguesWait. It needs at least as many entries as the highest level played.
    /// </summary>
    public GameObject[] enemies;
    public GameObject MinimapCamera;
    public GameObject[] cameras;
    public GameObject[] policeCars;
    public GameObject crossHair;
    public GameObject healthSlider;
    public GameObject[] LevelsArray;
    public GameObject carInOutButton;

    public GameObject CarControls;
    public GameObject PlayerControls;
    public GameObject FPS;
    public GameObject CarCamera;

    public GameObject Dialogue1;
    public GameObject Dialogue2;
    public GameObject objectiveDialogue;
    public GameObject objectiveText;
    public AudioClip AlarmSound;

    public GameObject extraCam;
    public GameObject PauseDialogue;
    public GameObject GameOverDialogue;
    public GameObject GameCompleteDialogue;
    /// <summary>
    /// Starts true, and CarInOut flips it on each call, so the first call takes the player out of
    /// the car.
    /// </summary>
    bool carIn = true;

    /// <summary>
    /// The code before the first yield runs inside Start's StartCoroutine call. The rest runs only
    /// after 6 s, by which time Start has already set hit points and hidden the controls.
    /// </summary>
    IEnumerator DialoguesWait()
    {
        // The crosshair is a spawned clone found by name, so it must exist when Start runs; this
        // replaces any value set in the inspector.
        crossHair = GameObject.Find("Crosshair(Clone)");
        crossHair.SetActive(false);
        yield return new WaitForSeconds(6);
        objectiveDialogue.SetActive(true);
        yield return new WaitForSeconds(3);

        GetComponent<AudioSource>().Play();
        objectiveDialogue.SetActive(false);
        // Fades to half opacity over 1 s while gameplay objects are switched on, then fades back
        // to clear after the next 1 s wait.
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(0.5f, 1.0f);
        yield return new WaitForSeconds(1);
        time.SetActive(true);
        // Levels 1 and 2 keep the on-foot player hidden; every other level shows it here.
        if (Constants.level == 1)
        {
            FPS.SetActive(false);
        }
        else if (Constants.level == 2)
        {
            FPS.SetActive(false);
        }
        else
        {
            FPS.SetActive(true);
        }
        yield return new WaitForSeconds(1);
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(0.0f, 1.0f);
        extraCam.SetActive(false);
        {
            // This condition holds for every level except 3, so levels 4 to 10 get car controls
            // here and the next block switches them back to on foot. Net result: car for levels 1,
            // 2 and above 10; on foot for 3 to 10.
            if (Constants.level != 3 || Constants.level == 4 || Constants.level == 5 || Constants.level == 6 || Constants.level == 7 || Constants.level == 8 || Constants.level == 9 || Constants.level == 10)
            {
                CarControls.SetActive(true);
                // Level 8 skips the retargeting, and its car camera is turned off below anyway.
                // Child 3 of the car is the fixed camera position and child 2 the follow target,
                // matching CarInOut.
                if (Constants.level != 8)
                {
                    CarCamera.GetComponent<EVP.VehicleCameraController>().targetFixedPosition = GameObject.FindWithTag("car").transform.GetChild(3);
                    CarCamera.GetComponent<EVP.VehicleCameraController>().target = GameObject.FindWithTag("car").transform.GetChild(2);
                }
                CarCamera.SetActive(true);
            }



        }
        crossHair.SetActive(false);
        // The slider's range comes from the hit points Start set for this level, for example 500
        // on level 1, so the bar starts full; PlayerHealth then lowers its value each frame.
        healthSlider.GetComponent<UnityEngine.UI.Slider>().maxValue = FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints;
        healthSlider.GetComponent<UnityEngine.UI.Slider>().value = FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints;
        if (Constants.level == 3 || Constants.level == 4 || Constants.level == 5 || Constants.level == 6 || Constants.level == 7 || Constants.level == 8 || Constants.level == 9 || Constants.level == 10)
        {
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
            PlayerControls.SetActive(true);
            crossHair.SetActive(true);
            FPS.SetActive(true);
            FPS.transform.Rotate(new Vector3(0, 180, 0));
        }
        // Level 8 is already covered by the block above; this repeats the switch without the
        // rotation, so level 8 is still turned only once.
        if (Constants.level == 8)
        {
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
            PlayerControls.SetActive(true);
            crossHair.SetActive(true);
            FPS.SetActive(true);
        }
        yield return new WaitForSeconds(1);
        Debug.Log(Constants.level);
        MinimapCamera.SetActive(true);
        // Re-enables this level's camera, which Start already activated. Levels 12 to 15 also
        // switch on two extra enemies by fixed index.
        cameras[Constants.level - 1].SetActive(true);
        if (Constants.level == 12)
        {
            enemies[0].SetActive(true);
            enemies[2].SetActive(true);
        }
        else if (Constants.level == 13)
        {
            enemies[1].SetActive(true);
            enemies[3].SetActive(true);
        }
        else if (Constants.level == 14)
        {
            enemies[2].SetActive(true);
            enemies[4].SetActive(true);
        }
        else if (Constants.level == 15)
        {
            enemies[2].SetActive(true);
            enemies[5].SetActive(true);
        }
    }
    /// <summary>
    /// Needs Constants.level set beforehand, at least 1 and no greater than the length of
    /// policeCars, enemies and cameras, for every level-1 index below.
    /// </summary>
    void Start()
    {
        time.SetActive(false);
        // Resets the shared counters so a reloaded scene starts with zero kills.
        Constants.startFiring = false;
        Constants.totalKilled = 0;
        for (int i = 0; i < LevelsArray.Length; i++)
        {
            LevelsArray[i].SetActive(false);
        }
        for (int i = 0; i < policeCars.Length; i++)
        {
            policeCars[i].SetActive(false);
        }
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].SetActive(false);
        }
        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].SetActive(false);
        }
        policeCars[Constants.level - 1].SetActive(true);
        enemies[Constants.level - 1].SetActive(true);
        cameras[Constants.level - 1].SetActive(true);
        // Each lookup must come before that object's SetActive(false), because GameObject.Find
        // skips inactive objects. After hiding, these references are the only way back to them.
        MinimapCamera = GameObject.Find("MinimapCamera");
        MinimapCamera.SetActive(false);
        healthSlider = GameObject.Find("HealthSlider");
        FPS = GameObject.Find("FPS Main 1 Camera");
        FPS.SetActive(false);
        Constants.gameOver = false;
        Constants.gameComplete = false;
        Constants.gamePause = false;
        PauseDialogue = GameObject.Find("PauseDialogue");
        GameOverDialogue = GameObject.Find("GameOverDialogue");
        GameCompleteDialogue = GameObject.Find("GameCompleteDialogue");
        PauseDialogue.SetActive(false);
        GameOverDialogue.SetActive(false);
        GameCompleteDialogue.SetActive(false);
        extraCam = GameObject.Find("Temporary Camera");
        objectiveDialogue = GameObject.Find("ObjectiveDialogue");
        objectiveText = GameObject.Find("ObjectiveDialogueText");
        objectiveDialogue.SetActive(false);
        Dialogue1 = GameObject.Find("d1");
        Dialogue2 = GameObject.Find("d2");
        Dialogue1.SetActive(false);
        Dialogue2.SetActive(false);
        carInOutButton = GameObject.Find("CarInOutButton");
        CarCamera = GameObject.Find("Main Camera1");
        CarControls = GameObject.Find("CarControls");
        PlayerControls = GameObject.Find("PlayerControls");
        CarControls.SetActive(false);
        CarCamera.SetActive(false);
        carInOutButton.SetActive(false);
        timeUpDialogue = GameObject.Find("TimeUPDialogue");
        timeUpDialogue.SetActive(false);
        PlayerControls.SetActive(false);
        // Started before the per-level setup below, but it yields right after hiding the
        // crosshair, so that setup finishes before the intro continues.
        StartCoroutine(DialoguesWait());
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].GetComponent<WeaponBehavior>().haveWeapon = true;
        }
        if (Constants.level == 1)
        {
            // Goes through the object named GameController, which is this component when the
            // script sits on that object. GetComponentInChildren(true) reaches the player even
            // though FPS was just deactivated.
            GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints = 500;
            objectiveText.GetComponent<UnityEngine.UI.Text>().text = "Go and Chasing Down the Enemy Car in Time..";
            // Update compares totalKilled against this target; level 1 needs 5 kills and level 2
            // needs 2.
            Constants.numberOfEnemies = 5;
        }
        else if (Constants.level == 2)
        {
            GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints = 600;
            objectiveText.GetComponent<UnityEngine.UI.Text>().text = "Go and Chasing Down the Enemy Car and Kill Two Enemies..";
            Constants.numberOfEnemies = 2;
        }
        else if (Constants.level == 3)
        {
            objectiveText.GetComponent<UnityEngine.UI.Text>().text = "Stop the Drug Dealing of Two Persons Kill Both in time Using Your Favourite Gun..";
            FPS.transform.position = playerPosition[0].transform.position;
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
            GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints = 10;
            Constants.numberOfEnemies = 2;
        }
        else if (Constants.level == 4)
        {

            objectiveText.GetComponent<UnityEngine.UI.Text>().text = "Oh ! Kill these Enemies Car Before Crossing the Border..";
            FPS.transform.position = playerPosition[1].transform.position;
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
            GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints = 10;
            Constants.numberOfEnemies = 3;
        }
        else if (Constants.level == 5)
        {

            objectiveText.GetComponent<UnityEngine.UI.Text>().text = "Using Sniper Kill this Orange Shirt Boss in 3 Bullets Chanllange ";
            // Level 5 gives the sniper 3 rounds per clip and 0 to reload, so the boss must fall
            // within one clip. Levels 6 to 10 each set their own counts, and levels 1 to 4 leave
            // them untouched.
            Sniper.GetComponent<WeaponBehavior>().bulletsPerClip = 3;
            Sniper.GetComponent<WeaponBehavior>().bulletsToReload = 0;
            GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints = 10;
            FPS.transform.position = playerPosition[1].transform.position;
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
            Constants.numberOfEnemies = 1;
        }
        else if (Constants.level == 6)
        {
            Sniper.GetComponent<WeaponBehavior>().bulletsPerClip = 15;
            Sniper.GetComponent<WeaponBehavior>().bulletsToReload = 10;
            objectiveText.GetComponent<UnityEngine.UI.Text>().text = "Choose your Gun and Kill all Border Terrorist ";
            GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints = 200;
            FPS.transform.position = playerPosition[2].transform.position;
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
            Constants.numberOfEnemies = 6;
        }
        else if (Constants.level == 7)
        {
            Sniper.GetComponent<WeaponBehavior>().bulletsPerClip = 15;
            Sniper.GetComponent<WeaponBehavior>().bulletsToReload = 10;
            objectiveText.GetComponent<UnityEngine.UI.Text>().text = "Kil all Border Terrorist and Terrorist Vans ";
            GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints = 300;
            Constants.numberOfEnemies = 6;
            FPS.transform.position = playerPosition[3].transform.position;
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
        }
        else if (Constants.level == 8)
        {
            Sniper.GetComponent<WeaponBehavior>().bulletsPerClip = 13;
            Sniper.GetComponent<WeaponBehavior>().bulletsToReload = 6;
            objectiveText.GetComponent<UnityEngine.UI.Text>().text = "Destroy all Terrorist Vans Before Crossing Border ";
            GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints = 350;
            Constants.numberOfEnemies = 5;
            FPS.transform.position = playerPosition[3].transform.position;
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
        }
        else if (Constants.level == 9)
        {
            Sniper.GetComponent<WeaponBehavior>().bulletsPerClip = 20;
            Sniper.GetComponent<WeaponBehavior>().bulletsToReload = 0;
            objectiveText.GetComponent<UnityEngine.UI.Text>().text = "Kil all Border Terrorist and Terrorist Vans ";
            GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints = 350;
            Constants.numberOfEnemies = 9;
            FPS.transform.position = playerPosition[2].transform.position;
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
        }
        else if (Constants.level == 10)
        {
            Sniper.GetComponent<WeaponBehavior>().bulletsPerClip = 15;
            Sniper.GetComponent<WeaponBehavior>().bulletsToReload = 10;
            objectiveText.GetComponent<UnityEngine.UI.Text>().text = "Kil all Border Terrorist and Terrorist Vans in time to Complete Level ";
            GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>(true).hitPoints = 350;
            FPS.transform.position = playerPosition[2].transform.position;
            Constants.numberOfEnemies = 13;
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
        }
    }

    /// <summary>
    /// Checked every frame. The gameComplete flag keeps the completion coroutine from starting
    /// again while the count stays at or above target; with a target of 2, the second kill triggers
    /// it once.
    /// </summary>
    void Update()
    {
        if (Constants.totalKilled >= Constants.numberOfEnemies && !Constants.gameComplete)
        {
            Constants.gameComplete = true;
            GameComplete();
        }
    }

    /// <summary>
    /// Leaving the car pauses its body via RigidbodyPause, moves the player to the object named
    /// PlayerPosition and swaps controls and cameras. Entering reverses this and retargets the car
    /// camera to children 3 and 2. Only the exit branch touches carInOutButton, hiding it.
    /// </summary>
    public void CarInOut()
    {
        if (!carIn)
        {
            Constants.carDrive = true;
            carIn = true;
            CarControls.SetActive(true);
            CarCamera.SetActive(true);
            FPS.SetActive(false);
            PlayerControls.SetActive(false);
            crossHair.SetActive(false);
            GameObject.FindWithTag("car").GetComponent<EVP.RigidbodyPause>().pause = false;
            CarCamera.GetComponent<EVP.VehicleCameraController>().targetFixedPosition = GameObject.FindWithTag("car").transform.GetChild(3);
            CarCamera.GetComponent<EVP.VehicleCameraController>().target = GameObject.FindWithTag("car").transform.GetChild(2);
            iTween.CameraFadeAdd();
            iTween.CameraFadeFrom(0.5f, 1.0f);

        }
        else
        {
            Constants.carDrive = false;
            GameObject.FindWithTag("car").GetComponent<EVP.RigidbodyPause>().pause = true;
            carInOutButton.SetActive(false);
            carIn = false;
            CarControls.SetActive(false);
            CarCamera.SetActive(false);
            FPS.transform.GetComponentInChildren<InputControl>(true).gameObject.transform.position = GameObject.Find("PlayerPosition").transform.position;
            FPS.SetActive(true);
            crossHair.SetActive(true);
            PlayerControls.SetActive(true);
            iTween.CameraFadeAdd();
            iTween.CameraFadeFrom(0.5f, 1.0f);
        }

    }

    /// <summary>
    /// Dispatches on the button's GameObject name through independent ifs, so a name matching none
    /// does nothing. timeScale is global and survives the load, so setting it after the load call
    /// still unfreezes the new scene.
    /// </summary>
    public void ButtonPressed(UnityEngine.UI.Button b)
    {
        if (b.name == "next")
        {
            Application.LoadLevel("LevelSelection");
            Time.timeScale = 1;
        }
        if (b.name == "Pause")
        {
            Adds.instance.ShowUnityAd();
            PauseDialogue.SetActive(true);
            Time.timeScale = 0;
            Constants.gamePause = true;
        }
        if (b.name == "Resume")
        {
            PauseDialogue.SetActive(false);
            Time.timeScale = 1;
            Constants.gamePause = false;
        }
        if (b.name == "Home")
        {
            Application.LoadLevel("MainMenu");
            Time.timeScale = 1;
        }
        if (b.name == "Restart")
        {
            Application.LoadLevel(Application.loadedLevel);
            Time.timeScale = 1;
        }

    }

    public void GameComplete()
    {
        StartCoroutine(WaitForgameComplete());
    }

    /// <summary>
    /// The 2 s wait runs on scaled time while play continues; only afterwards is the dialog shown
    /// and time frozen.
    /// </summary>
    IEnumerator WaitForgameComplete()
    {
        Adds.instance.ShowUnityAd();
        GoogleAnalytics.instance.LogScreen("Level Completed");
        yield return new WaitForSeconds(2);
        // Unlocks the next level only when the current level is the highest one unlocked, so
        // replaying older levels never changes progress, and there is a next level.
        if (Constants.level == PlayerPrefs.GetInt(Constants.LastLevelUnLock) && Constants.level < LevelsArray.Length)
        {
            PlayerPrefs.SetInt(Constants.LastLevelUnLock, PlayerPrefs.GetInt(Constants.LastLevelUnLock) + 1);
        }
        GameCompleteDialogue.SetActive(true);
        Constants.gameComplete = true;
        Time.timeScale = 0;

    }

    /// <summary>
    /// PlayerHealth calls this when the health value reaches zero. It sets gameOver first, and the
    /// coroutine sets it again when the dialog appears.
    /// </summary>
    public void GameOver()
    {
        StartCoroutine(WaitForgameOver());
    }

    IEnumerator WaitForgameOver()
    {
        Adds.instance.ShowAdmobInterstitialAd();
        GoogleAnalytics.instance.LogScreen("Level Failed");
        yield return new WaitForSeconds(2);
        GameOverDialogue.SetActive(true);
        Constants.gameOver = true;
        Time.timeScale = 0;
    }
    public void TimeUp()
    {
        StartCoroutine(WaitForTimeUp());
    }
    /// <summary>
    /// Same flow as game over, but with the time-up dialog and a different ad call before the 2 s
    /// delay.
    /// </summary>
    IEnumerator WaitForTimeUp()
    {
        Adds.instance.ShowChartboost();
        GoogleAnalytics.instance.LogScreen("Level Failed");
        yield return new WaitForSeconds(2);
        timeUpDialogue.SetActive(true);
        Constants.gameOver = true;
        Time.timeScale = 0;
    }

}
