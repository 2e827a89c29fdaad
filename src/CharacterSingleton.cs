using SA.Common.Pattern;

/// <summary>
/// The character picked in the menus (1 at first), kept across scene loads for the game scene.
/// </summary>
public class CharacterSingleton : Singleton<CharacterSingleton>
{
    public class Character
    {
        public int selected = 1;
    }

    public Character character = new Character();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
