/*
 * Serializable record of roguelike run progress: the realm index, the scenes already played, and
 * scene-loading bookkeeping.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameState
{
    public int currentRealmIndex;
    public List<string> playedScenes;
    public bool isLoadingScene;
    public string lastLoadedScene;

    public GameState()
    {
    }

    /// <summary>
    /// Starts a fresh run at realm 0 with nothing played; the definition argument is not read.
    /// </summary>
    public GameState(RoguelikeGameDefinition gameDefinition)
    {
        currentRealmIndex = 0;
        playedScenes = new List<string>();
        isLoadingScene = false;
        lastLoadedScene = null;
    }
}
