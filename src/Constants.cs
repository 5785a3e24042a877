/// <summary>
/// The game's shared static state: the level being played, its kill count and target, and the
/// flags that the scripts set as the level is won, lost or paused.
/// </summary>
public static class Constants
{
    public static int level;
    public static bool startFiring;
    public static int totalKilled;
    public static int numberOfEnemies;
    public static bool gameOver;
    public static bool gameComplete;
    public static bool gamePause;
    public static bool carDrive;

    // The PlayerPrefs key that holds the highest unlocked level.
    public const string LastLevelUnLock = "LastLevelUnLock";
}
