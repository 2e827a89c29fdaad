// Stand-in for the mobile plug-ins' cloud saves (ISN_GameSaves with GK_SavedGame, GK_FetchResult
// and GK_SaveDataLoaded): it holds the saves put there, hands them all back on a fetch, and loads a
// save's bytes; a save put there without bytes fails to load.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public class GK_SavedGame
{
    public readonly string Name;
    public byte[] Data { get; private set; }
    private readonly byte[] stored;

    public event Action<GK_SaveDataLoaded> ActionDataLoaded = delegate { };

    public GK_SavedGame(string name, byte[] data)
    {
        Name = name;
        stored = data;
    }

    public void LoadData()
    {
        Data = stored;
        ActionDataLoaded(stored != null ? new GK_SaveDataLoaded(this, null) : new GK_SaveDataLoaded(this, new Error("The save holds no data")));
    }
}

public class GK_FetchResult : Result
{
    public readonly List<GK_SavedGame> SavedGames;

    public GK_FetchResult(List<GK_SavedGame> savedGames) => SavedGames = savedGames;
}

public class GK_SaveDataLoaded : Result
{
    public readonly GK_SavedGame SavedGame;

    public GK_SaveDataLoaded(GK_SavedGame savedGame, Error error) : base(error) => SavedGame = savedGame;
}

public class ISN_GameSaves : Singleton<ISN_GameSaves>
{
    public static event Action<GK_FetchResult> ActionSavesFetched = delegate { };

    private readonly List<GK_SavedGame> saves = new List<GK_SavedGame>();

    static ISN_GameSaves()
    {
        Host.Resetting += () => ActionSavesFetched = delegate { };
    }

    public void SaveGame(byte[] data, string name) => saves.Add(new GK_SavedGame(name, data));

    public void FetchSavedGames() => ActionSavesFetched(new GK_FetchResult(new List<GK_SavedGame>(saves)));
}
