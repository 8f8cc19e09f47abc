/*
 * Drives a run through the realms of a RoguelikeGameDefinition, where each realm lists scene names
 * and how many of them to play. Scenes are drawn at random without repeats until that count is
 * reached, and then the next realm begins. Progress lives in a GameState holding the realm index,
 * played scenes, last scene and loading flag; SaveGame writes it to PlayerPrefs as JSON and
 * LoadGame reads it back. GoToNextScene picks a scene through DetermineNextScene, loads it through
 * LoadScene, then saves. Right after LoadGame it reopens the saved scene once instead of drawing a
 * new one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class RoguelikeSceneController
{
    private readonly RoguelikeGameDefinition _gameDefinition;
    private GameState _gameState;
    private const string SaveKey = "GameSaveData";
    /// <summary>
    /// Set only by LoadGame and cleared by the next GoToNextScene, which then loads lastLoadedScene
    /// instead of drawing a scene.
    /// </summary>
    private bool _shouldLoadLastScene;

    [Inject]
    public RoguelikeSceneController(RoguelikeGameDefinition gameDefinition)
    {
        _gameDefinition = gameDefinition;
        _gameState = new GameState(_gameDefinition);
    }

    public void GoToNextScene()
    {
        // Refuses a second request while the flag is set; LoadScene clears the flag right after
        // asking SceneManager to load.
        if (_gameState.isLoadingScene)
        {
            Debug.Log("Scene loading already in progress. Ignoring request.");
            return;
        }

        _gameState.isLoadingScene = true;

        string nextScene;
        if (_shouldLoadLastScene)
        {
            nextScene = _gameState.lastLoadedScene;
            _shouldLoadLastScene = false;
            Debug.Log($"Loading last scene: {nextScene}");
        }
        else
        {
            nextScene = DetermineNextScene();
            // A null pick starts a fresh GameState and draws again from the first realm.
            if (nextScene == null)
            {
                Debug.Log("No valid scene determined. Resetting game.");
                _gameState = new GameState(_gameDefinition);
                nextScene = DetermineNextScene();
            }

            Debug.Log($"Determined next scene: {nextScene}");
        }

        if (nextScene != null)
        {
            LoadScene(nextScene);
            // The load finishes on the next frame, so the scene being loaded is saved by name.
            SaveGame(nextScene);
        }
        else
        {
            Debug.LogWarning("Next scene name is null. Unable to proceed.");
            _gameState.isLoadingScene = false;
        }
    }

    /// <summary>
    /// Advances realms until one has an unplayed scene and room left under scenesToPlay, then draws
    /// one scene and records it as played. For example, with sceneNames A, B, C and scenesToPlay 2,
    /// the count reaches 2 after two draws, so the index moves on and the third scene goes unplayed
    /// in that run.
    /// </summary>
    private string DetermineNextScene()
    {
        List<string> availableScenes;
        while (true)
        {
            // If we've gone through all realms, reset the game
            if (_gameState.currentRealmIndex >= _gameDefinition.realms.Count)
            {
                Debug.Log("Game Over - All realms completed! Resetting.");
                _gameState = new GameState(_gameDefinition);
                continue;
            }

            var currentRealm = _gameDefinition.realms[_gameState.currentRealmIndex];

            // Check if we've played enough scenes in the realm
            if (_gameState.playedScenes.Count >= currentRealm.scenesToPlay)
            {
                Debug.Log($"Moving to next realm after playing {currentRealm.scenesToPlay} scenes.");
                _gameState.currentRealmIndex++;
                // Clearing keeps playedScenes per realm, so the count check and the unplayed
                // filter only see the current realm.
                _gameState.playedScenes.Clear();
                continue;
            }

            availableScenes = currentRealm.sceneNames
                .Where(scene => !_gameState.playedScenes.Contains(scene))
                .ToList();

            // A realm whose scenes are all played moves on even if scenesToPlay was not reached.
            if (availableScenes.Count != 0)
                break;
            Debug.Log($"No available scenes in realm {currentRealm.realmName}. Moving to next realm.");
            _gameState.currentRealmIndex++;
            _gameState.playedScenes.Clear();
        }

        // Each unplayed scene has an equal chance of being picked, and the name is then added to
        // playedScenes so it cannot be drawn again in this realm.
        var shuffledScenes = availableScenes.OrderBy(_ => Random.value).ToList();
        var randomIndex = Random.Range(0, shuffledScenes.Count);
        var nextScene = shuffledScenes[randomIndex];

        _gameState.playedScenes.Add(nextScene);
        Debug.Log($"Added {nextScene} to played scenes. Count: {_gameState.playedScenes.Count}");

        return nextScene;
    }

    private void LoadScene(string sceneName)
    {
        Debug.Log($"Loading scene: {sceneName}");
        SceneManager.LoadScene(sceneName);
        // SceneManager.LoadScene only requests the load, so the flag is cleared and
        // lastLoadedScene is set before the new scene starts.
        _gameState.isLoadingScene = false;
        _gameState.lastLoadedScene = sceneName;
        Debug.Log($"Scene loaded: {sceneName}");
    }

    /// <summary>
    /// With no argument the active scene's name is used, and that name is stored as lastLoadedScene
    /// in the saved JSON.
    /// </summary>
    public void SaveGame(string sceneName = null)
    {
        var currentScene = sceneName ?? SceneManager.GetActiveScene().name;
        // Skips saving when the scene is not in any realm, or when the gallery flag is set,
        // so those visits never overwrite the run.
        if (!IsValidScene(currentScene) ||
            PlayerPrefs.GetInt("EnteredFromTheGallery") != 0) return;
        _gameState.lastLoadedScene = currentScene;
        var json = JsonUtility.ToJson(_gameState);
        PlayerPrefs.SetString(SaveKey, json);
        PlayerPrefs.Save();
        Debug.Log(
            $"Game Saved.  Last Loaded Scene: {_gameState.lastLoadedScene}, Played scenes: {string.Join(", ", _gameState.playedScenes)}");
    }

    private bool IsValidScene(string sceneName)
    {
        foreach (var realm in _gameDefinition.realms)
        {
            if (realm.sceneNames.Contains(sceneName))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Any exception from parsing, from filtering, or from the scene change that follows falls back
    /// to a new game.
    /// </summary>
    public void LoadGame()
    {
        var json = PlayerPrefs.GetString(SaveKey, "");
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                _gameState = JsonUtility.FromJson<GameState>(json);

                // Validate playedScenes
                _gameState.playedScenes = _gameState.playedScenes.Where(IsValidScene).ToList();

                Debug.Log(
                    $"Game Loaded. Current Realm: {_gameState.currentRealmIndex}, Played Scenes: {_gameState.playedScenes.Count}");
                // Makes the following GoToNextScene reopen the saved scene; realm progress and
                // played scenes stay as loaded.
                _shouldLoadLastScene = true;
                GoToNextScene();
            }
            catch (System.Exception e)
            {
                Debug.LogError($"Error loading game: {e.Message}");
                InitializeNewGame();
            }
        }
        else
        {
            Debug.Log("No save data found. Starting new game.");
            InitializeNewGame();
        }
    }

    private void InitializeNewGame()
    {
        _gameState = new GameState(_gameDefinition);
        GoToNextScene();
    }

    /// <summary>
    /// Only replaces the in-memory state; the saved JSON and any pending reload flag stay as they
    /// are.
    /// </summary>
    public void Reset()
    {
        _gameState = new GameState(_gameDefinition);
    }

    /// <summary>
    /// Keeps realm progress, so the next GoToNextScene draws a new scene from where the run stood.
    /// </summary>
    public void ResetForMainMenu()
    {
        _shouldLoadLastScene = false;
        _gameState.isLoadingScene = false;
    }
}
