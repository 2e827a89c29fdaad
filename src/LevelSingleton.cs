using SA.Common.Pattern;

/// <summary>
/// The level picked in level select (1 at first), kept across scene loads for the game scene.
/// </summary>
public class LevelSingleton : Singleton<LevelSingleton>
{
    public class Level
    {
        public int selected = 1;
    }

    public Level level = new Level();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
