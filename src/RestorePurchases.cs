/*
 * Restores store progress from cloud saved games when the object wakes, not when the button is
 * pressed. Outside the editor, Awake fetches the saves through ISN_GameSaves and groups them by
 * name. Names with more than one save are moved aside as conflicts. Load then reads the single
 * save under a fixed name and writes its coin balance and unlocked character and level IDs into
 * encrypted prefs. The press and release handlers only animate the button and play a sound.
 */
using UnityEngine;
using SA.Common.Models;
using System.Collections.Generic;

public class RestorePurchases : MonoBehaviour {

    /// <summary>
    /// Save name to its saves; after CheckSavesOnDuplicates, only names with exactly one save
    /// remain here.
    /// </summary>
    Dictionary<string, List<GK_SavedGame>> GameSaves = new Dictionary<string, List<GK_SavedGame>>();
    /// <summary>
    /// Names that had several saves; entries are only added, never cleared.
    /// </summary>
    Dictionary<string, List<GK_SavedGame>> SavesConflicts = new Dictionary<string, List<GK_SavedGame>>();

    private Vector3 originalSize;

    private bool getSaved;
    private string loadedData;
    private string[] currentStoreProgress;
    
    private void Awake()
    {
        Fetch();
    }

    
    void Fetch()
    {
        // In the editor no fetch runs, so Load is never reached and nothing is restored.
        if (!Application.isEditor)
        {
            ISN_GameSaves.ActionSavesFetched += HandleActionSavesFetched;
            ISN_GameSaves.Instance.FetchSavedGames();
        }
        else
        {
            getSaved = true;
        }
    }


    void  HandleActionSavesFetched (GK_FetchResult res) {

        // Unsubscribes first, so a later fetch does not run this handler twice.
        ISN_GameSaves.ActionSavesFetched -= HandleActionSavesFetched;
        if (res.IsSucceeded) {
            ISN_Logger.Log("Received " + res.SavedGames.Count + " game saves", LogType.Log);

            foreach (GK_SavedGame game in res.SavedGames) {
                ISN_Logger.Log("The name of the save game " + game.Name, LogType.Log);
            }

            ISN_Logger.Log("------------------------------------------", LogType.Log);

            // Rebuilt from scratch on each successful fetch; several saves with one name share one
            // list.
            GameSaves.Clear();
            foreach (GK_SavedGame game in res.SavedGames) {
                if (!GameSaves.ContainsKey(game.Name)) {
                    GameSaves.Add(game.Name, new List<GK_SavedGame>());
                }
                GameSaves[game.Name].Add(game);
                getSaved = true;
            }

            ISN_Logger.Log("Check the saves on duplicates", LogType.Log);

            CheckSavesOnDuplicates();

        }
        // Load runs even after a failed fetch; GameSaves is then left unchanged, and on the first
        // fetch it is empty, so nothing loads.
        Load();
    }

    void CheckSavesOnDuplicates() {
        // Loops over a copy because matching keys are removed from GameSaves inside the loop.
        Dictionary<string, List<GK_SavedGame>> gameSaves = new Dictionary<string, List<GK_SavedGame>>(GameSaves);
        foreach (KeyValuePair<string, List<GK_SavedGame>> entry in gameSaves) {
            if (entry.Value.Count > 1) {

                // A name already in conflict keeps its first recorded list; a newer list for it is
                // dropped.
                if (!SavesConflicts.ContainsKey(entry.Key)) {
                    SavesConflicts.Add(entry.Key, entry.Value);
                }
                GameSaves.Remove(entry.Key);

            }
        }

        ISN_Logger.Log("------------------------------------------", LogType.Log);
        ISN_Logger.Log("Duplicates " + SavesConflicts.Count, LogType.Log);
        ISN_Logger.Log("Unique saves " + GameSaves.Count, LogType.Log);

        ISN_Logger.Log("------------------------------------------", LogType.Log);
    }

    void Load() {
        ISN_Logger.Log("Start to load game!", LogType.Log);

        // A name held by several saves was moved to SavesConflicts, so it returns null here and
        // nothing is restored.
        GK_SavedGame game = GetLoadedSave("KabuSan");

        if (game == null) {
            ISN_Logger.Log("You don't have any saved game!", LogType.Log);
            return;
        }

        // Subscribes before LoadData so the result reaches the handler.
        game.ActionDataLoaded += HandleActionDataLoaded;
        game.LoadData();
    }

    void HandleActionDataLoaded(GK_SaveDataLoaded res) {
        if (res.IsSucceeded) {
            loadedData = System.Text.Encoding.UTF8.GetString(res.SavedGame.Data);

            // Expects "coins$charIDs$levelIDs". For example, "250$2,5$3" sets the coins to 250,
            // char2 and char5 to 1 and level3 to 1.
            currentStoreProgress = loadedData.Split('$');

            string[] characterID = currentStoreProgress[1].Split(',');
            string[] levelID = currentStoreProgress[2].Split(',');

            // The stored coin balance is replaced, not added to; int.Parse throws if the first
            // part is not a number.
            EncryptedPlayerPrefs.SetInt("coin_currency_ID", int.Parse(currentStoreProgress[0]));

            for (int i = 0; i < characterID.Length; i++)
            {
                EncryptedPlayerPrefs.SetInt("char" + characterID[i], 1);
            }

            for (int j = 0; j < levelID.Length; j++)
            {
                EncryptedPlayerPrefs.SetInt("level" + levelID[j], 1);
            }
        }
        else {
            Debug.Log("Failed: " + res.Error.Message);
        }
    }

    GK_SavedGame GetLoadedSave(string saveGameName) {
        if (!GameSaves.ContainsKey(saveGameName)) {
            return null;
        }
        // After the duplicate check, each remaining list holds one save, so index 0 is that save.
        return GameSaves[saveGameName][0];
    }

    void Start ()
    {
        originalSize = transform.localScale;
    }

    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
        transform.GetComponent<Animator>().enabled = false;
    }

    void OnMouseUp()
    {
        GetComponent<AudioFromAnim>().PlayOnTouch(1);
        transform.localScale = originalSize;
        transform.GetComponent<Animator>().enabled = true;
    }
}
