/*
 * Stands in for the engine's own loop. The static constructor registers the three scene builders
 * with Application. Start queues MainMenu and runs one frame to build it, and Main then feeds
 * standard input lines to Do until input ends or a script calls Application.Quit. Do turns each
 * line into a script call, a key press, elapsed time, a kill, a hit or a status dump. Every
 * command but show and unknown words advances at least one frame, since scripts only react inside
 * Application.Frame. The builders lay out objects in the order and hierarchy that the scripts and
 * tests index by.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds the three scenes as the inspector would, loads MainMenu, runs
/// frames and reads the typed commands (call, key, wait, kill, hit, show), one a line.
/// </summary>
public static class Host
{
    /// <summary>
    /// A 64th of a second is exact in binary floating point, so summing frames into Time.time loses
    /// nothing while the total stays below 2^18 seconds: 64 frames make exactly one scaled second.
    /// </summary>
    public const float FrameSeconds = 1f / 64;
    /// <summary>
    /// The order must match the AddScene calls below, because a scene's index here is the one
    /// LoadLevel(int) and Application.loadedLevel use, and Show looks names up by it.
    /// </summary>
    static readonly string[] sceneNames = { "MainMenu", "LevelSelection", "Scene1" };
    /// <summary>
    /// Set only by BuildScene1, so the hit command needs Scene1 to have been built at least once.
    /// </summary>
    static FPSPlayer player;

    /// <summary>
    /// Runs once, before Host is first used, so each scene is registered a single time even though
    /// tests call Start again and again.
    /// </summary>
    static Host()
    {
        Application.AddScene(sceneNames[0], BuildMainMenu);
        Application.AddScene(sceneNames[1], BuildLevelSelection);
        Application.AddScene(sceneNames[2], BuildScene1);
    }

    public static void Main()
    {
        Start();
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    public static void Start()
    {
        // Time scale and the quit flag are static and outlive a run, so they are reset here;
        // PlayerPrefs, Constants and Time.time are not.
        Time.timeScale = 1;
        Application.hasQuit = false;
        // Only queues the load; the frame below swaps the scene in and runs the Start of its
        // behaviours.
        Application.LoadLevel(0);
        Application.Frame(FrameSeconds);
    }

    public static void Do(string line)
    {
        // RemoveEmptyEntries lets repeated spaces pass, so a line with two spaces before its
        // number still gives two words; a blank line gives none and does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "call" && words.Length > 2)
        {
            Call(words);
        }
        else if (words[0] == "key" && words.Length > 1)
        {
            // The name must be a KeyCode member or Enum.Parse throws; the key reads as pressed
            // only during the frame run at the end of Do.
            Input.Press(Enum.Parse<KeyCode>(words[1]));
        }
        else if (words[0] == "wait" && words.Length > 1)
        {
            // The loop runs one frame short and the frame at the end of Do makes it up, so the
            // total is ceil(seconds * 64). For example, wait 6 gives 384 frames, exactly 6 s at
            // time scale 1, and wait 1.1 gives ceil(70.4) = 71 frames, or 1.109375 s. wait 0 still
            // runs one frame.
            for (int i = 1; i < Math.Ceiling(float.Parse(words[1]) / FrameSeconds); i++)
            {
                Application.Frame(FrameSeconds);
            }
        }
        else if (words[0] == "kill")
        {
            // Writes the shared counter directly, as an enemy's death would; with no count it adds
            // one.
            Constants.totalKilled += words.Length > 1 ? int.Parse(words[1]) : 1;
        }
        else if (words[0] == "hit" && words.Length > 1)
        {
            player.hitPoints -= float.Parse(words[1]);
        }
        else if (words[0] == "show")
        {
            // show and the usage line return early, so they never advance time.
            Show();
            return;
        }
        else
        {
            Console.WriteLine("commands: call <object> <method> [argument], key Escape, wait <seconds>, kill [n], hit <points>, show");
            return;
        }
        // A successful call has already run a frame inside Call, so it advances two frames in all;
        // a failed lookup advances only this one.
        Application.Frame(FrameSeconds);
    }

    // As a UI button does: a public method of the object's script, with a number or an active object.
    static void Call(string[] words)
    {
        GameObject target = GameObject.Find(words[1]);
        // Takes the first MonoBehaviour in the order added. Transform and AudioSource aren't
        // behaviours, so on GameController this is the GameController script.
        MonoBehaviour script = target ? target.GetComponent<MonoBehaviour>() : null;
        // GetMethod by name alone finds public methods only, and a name with overloads throws
        // AmbiguousMatchException.
        MethodInfo method = script ? script.GetType().GetMethod(words[2]) : null;
        if (method == null)
        {
            Console.WriteLine("no active object " + words[1] + " with a method " + words[2]);
            return;
        }
        // Only the first parameter is filled; any further ones are passed as null.
        object[] arguments = new object[method.GetParameters().Length];
        if (arguments.Length > 0)
        {
            Type type = method.GetParameters()[0].ParameterType;
            GameObject argument = words.Length > 3 ? GameObject.Find(words[3]) : null;
            if (type == typeof(GameObject))
            {
                arguments[0] = argument;
            }
            else if (type == typeof(Button))
            {
                arguments[0] = argument ? argument.GetComponent<Button>() : null;
            }
            else
            {
                // Other parameter types are converted from the fourth word, or from "0" when it is
                // missing: "call LevelSelection LevelSelected 2" passes 2.
                arguments[0] = Convert.ChangeType(words.Length > 3 ? words[3] : "0", type);
            }
            // Only an object argument can be null here: there is no active object by that name, or
            // the parameter is a Button and its object has none.
            if (arguments[0] == null)
            {
                Console.WriteLine("no active object " + (words.Length > 3 ? words[3] : "named") + " to pass");
                return;
            }
        }
        try
        {
            // Invoke wraps the script's exception in TargetInvocationException, so the inner one
            // is printed in the same Error form the engine uses for Start and Update.
            method.Invoke(script, arguments);
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine("Error in " + words[1] + "." + words[2] + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
        Application.Frame(FrameSeconds);
    }

    static void Show()
    {
        // loadedLevel is -1 until the first frame, so Show needs Start to have run.
        Console.WriteLine("scene " + sceneNames[Application.loadedLevel] + ", timeScale " + Time.timeScale);
        string line = "Constants:";
        foreach (FieldInfo field in typeof(Constants).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
        {
            // The const key is a literal and is skipped, leaving only the mutable fields.
            line += field.IsLiteral ? "" : " " + field.Name + "=" + field.GetValue(null);
        }
        Console.WriteLine(line);
        Console.WriteLine("PlayerPrefs: LastLevelUnLock=" + (PlayerPrefs.HasKey(Constants.LastLevelUnLock) ? PlayerPrefs.GetInt(Constants.LastLevelUnLock).ToString() : "(none)"));
        line = "active:";
        // Every object has a Transform, so this lists each active object in creation order, adding
        // its text, its slider value over maximum, or its vehicle inputs where present.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Text text = t.GetComponent<Text>();
            Slider slider = t.GetComponent<Slider>();
            EVP.VehicleStandardInput input = t.GetComponent<EVP.VehicleStandardInput>();
            line += " [" + t.name + (text ? " \"" + text.text + "\"" : "") + (slider ? " " + slider.value + "/" + slider.maxValue : "")
                + (input ? " forward " + input.forwardInput + " reverse " + input.reverseInput + " steer " + input.steerInput + " handbrake " + input.handbrakeInput : "") + "]";
        }
        Console.WriteLine(line);
    }

    static GameObject Make(string name, GameObject parent)
    {
        // Each new object joins the scene list, so the order of Make calls sets the order in which
        // Find searches, Start and Update run, and GetChild indexes children; the tests rely on
        // these indices.
        GameObject made = new GameObject(name);
        if (parent)
        {
            made.transform.SetParent(parent.transform);
        }
        return made;
    }

    static GameObject[] Many(string name, int count, GameObject parent)
    {
        GameObject[] made = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Names count from 1 while the array counts from 0: Many("Level", 10, c)[0] is Level1.
            made[i] = Make(name + (i + 1), parent);
        }
        return made;
    }

    static void BuildMainMenu()
    {
        GameObject canvas = Make("Canvas", null);
        GameObject menu = Make("MainMenu", canvas);
        menu.AddComponent<AudioSource>();
        MainMenu script = menu.AddComponent<MainMenu>();
        // The popup is a sibling of the menu under Canvas, so hiding it leaves the menu active.
        script.exitPopUp = Make("ExitPopUp", canvas);
        script.exitPopUp.SetActive(false);
    }

    static void BuildLevelSelection()
    {
        GameObject canvas = Make("Canvas", null);
        // The first child of Canvas, which tests reach with GetChild(0) while it is hidden.
        Make("LoadingScreen", canvas);
        GameObject selection = Make("LevelSelection", canvas);
        selection.AddComponent<AudioSource>();
        LevelSelection script = selection.AddComponent<LevelSelection>();
        script.levels = Many("Level", 10, canvas);
        foreach (GameObject level in script.levels)
        {
            // Number comes before Lock, so Lock is child 1 of each level.
            Make("Number", level);
            Make("Lock", level);
        }
        script.hover = Many("Hover", 10, canvas);
    }

    static void BuildScene1()
    {
        GameObject canvas = Make("Canvas", null);
        GameObject controllerObject = Make("GameController", null);
        controllerObject.AddComponent<AudioSource>();
        GameController controller = controllerObject.AddComponent<GameController>();
        controller.time = Make("Timer", canvas);
        controller.playerPosition = Many("SpawnPoint", 4, null);
        for (int i = 0; i < 4; i++)
        {
            // Spawn points sit at x = 100, 200, 300 and 400.
            controller.playerPosition[i].transform.position = new Vector3(100 * (i + 1), 0, 0);
        }
        controller.enemies = Many("Enemy", 10, null);
        controller.cameras = Many("Camera", 10, null);
        controller.policeCars = Many("PoliceCar", 10, null);
        controller.LevelsArray = Many("Level", 10, null);
        Make("MinimapCamera", null);
        GameObject healthSlider = Make("HealthSlider", canvas);
        Slider slider = healthSlider.AddComponent<Slider>();
        // Max is set before value because value clamps to the current maximum, which starts at 1:
        // in the other order the slider would stay at 1.
        slider.maxValue = 100;
        slider.value = 100;
        healthSlider.AddComponent<PlayerHealth>();

        GameObject fps = Make("FPS Main 1 Camera", null);
        GameObject playerObject = Make("Player", fps);
        playerObject.tag = "Player";
        // The Player sits under the camera object, so hiding that object also hides the player.
        player = playerObject.AddComponent<FPSPlayer>();
        playerObject.AddComponent<InputControl>();
        controller.weapons = new GameObject[] { Make("Pistol", playerObject), Make("Sniper", playerObject) };
        foreach (GameObject weapon in controller.weapons)
        {
            weapon.AddComponent<WeaponBehavior>();
        }
        // The second weapon also fills the Sniper field, so both refer to one object.
        controller.Sniper = controller.weapons[1];

        GameObject pause = Make("PauseDialogue", canvas);
        Make("Resume", pause).AddComponent<Button>();
        Make("Home", pause).AddComponent<Button>();
        Make("Restart", pause).AddComponent<Button>();
        Make("GameOverDialogue", canvas);
        Make("next", Make("GameCompleteDialogue", canvas)).AddComponent<Button>();
        Make("TimeUPDialogue", canvas);
        Make("Temporary Camera", null);
        GameObject objective = Make("ObjectiveDialogue", canvas);
        Make("ObjectiveDialogueText", objective).AddComponent<Text>();
        Make("ObjectivePlay", objective);
        Many("Panel", 6, objective);
        foreach (GameObject star in Many("Star", 3, Make("Stars", objective)))
        {
            star.AddComponent<Animation>();
        }
        Make("d1", canvas);
        Make("d2", canvas);
        Make("CarInOutButton", canvas);
        Make("Main Camera1", null).AddComponent<EVP.VehicleCameraController>();
        GameObject carControls = Make("CarControls", canvas);
        Make("Left", carControls);
        Make("Right", carControls);
        Make("PlayerControls", canvas);
        Make("Crosshair(Clone)", canvas);
        // Getting out of the car places the player here; tests check z = 34.
        Make("PlayerPosition", null).transform.position = new Vector3(12, 0, 34);
        GameObject car = Make("Car", null);
        car.tag = "car";
        car.AddComponent<EVP.VehicleStandardInput>();
        car.AddComponent<EVP.RigidbodyPause>();
        // CarPart1 to CarPart4; tests expect the camera's target and fixed position at children 2
        // and 3.
        Many("CarPart", 4, car);
        GameObject killCounter = Make("KillCounter", canvas);
        killCounter.AddComponent<Text>();
        killCounter.AddComponent<KillCounter>();
        Make("Pause", canvas).AddComponent<Button>();

        GameControl control = Make("GameControl", canvas).AddComponent<GameControl>();
        control.gearNeutral = Make("GearNeutral", carControls);
        control.gearDrive = Make("GearDrive", carControls);
        control.gearReverse = Make("GearReverse", carControls);
        // Only the neutral gear shows at start.
        control.gearDrive.SetActive(false);
        control.gearReverse.SetActive(false);
        // The same PauseDialogue that GameController's Pause button shows, so both scripts toggle
        // one dialog.
        control.pauseDialoge = pause;
        control.ObjectiveDialoge = objective;
    }
}
