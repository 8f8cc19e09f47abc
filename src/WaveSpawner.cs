/*
 * Runs waves of enemies in order, and each wave places at most one enemy per spawn point in
 * shuffled order. Update waits until every spawned enemy is destroyed, and the next wave follows
 * one second later. After the last wave, onAllWavesCompleted fires. Each enemy gets two waypoints,
 * the previous spawn point in the shuffle and its own, which chains the wave's spawn points
 * together.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class WaveSpawner : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onAllWavesCompleted;

    public List<Transform> spawnPoints;

    [System.Serializable]
    public class Wave
    {
        public GameObject[] enemyPrefabs;
    }

    public Wave[] waves;

    private int currentWaveIndex = 0;
    private bool waveInProgress = false;

    private List<GameObject> spawnedEnemies = new List<GameObject>();
    private Transform previousSpawnPoint;

    void Start()
    {
        // Any empty setup disables the component before anything spawns.
        if (spawnPoints.Count == 0 || waves.Length == 0)
        {
            Debug.LogError("WaveSpawner: Missing spawn points or waves!");
            enabled = false;
            return;
        }

        foreach (var wave in waves)
        {
            if (wave.enemyPrefabs.Length == 0)
            {
                Debug.LogError("WaveSpawner: A wave has no enemy prefabs!");
                enabled = false;
                return;
            }
        }

        SpawnCurrentWave();
    }

    void Update()
    {
        if (!waveInProgress) return;
        // Destroyed objects compare equal to null in Unity, so this drops killed enemies; a wave
        // of only null prefabs leaves the list empty and completes on the next frame.
        spawnedEnemies.RemoveAll(enemy => enemy == null);

        if (spawnedEnemies.Count != 0) return;
        waveInProgress = false;
        WaveCompleted();
    }

    void SpawnCurrentWave()
    {
        if (currentWaveIndex >= waves.Length)
        {
            Debug.Log("All waves completed!");
            onAllWavesCompleted.Invoke();
            return;
        }

        waveInProgress = true;
        var wave = waves[currentWaveIndex];

        spawnedEnemies.Clear();

        var availableSpawnPoints = new List<Transform>(spawnPoints);

        Shuffle(availableSpawnPoints);

        // Seeding with the last shuffled point makes the first enemy's route start where the final
        // one ends. For example, the shuffle P2, P0, P1 gives the routes P1 to P2, P2 to P0 and P0
        // to P1.
        previousSpawnPoint = availableSpawnPoints[^1];

        var spawnPointIndex = 0;

        for (var i = 0; i < wave.enemyPrefabs.Length; i++)
        {
            if (spawnPointIndex >= availableSpawnPoints.Count)
            {
                Debug.LogWarning("More enemies than spawn points. Some enemies will not be spawned.");
                break;
            }

            var spawnPoint = availableSpawnPoints[spawnPointIndex];
            GameObject enemyPrefab = wave.enemyPrefabs[i];

            if (enemyPrefab == null)
            {
                Debug.LogWarning("Null enemy prefab found. Skipping.");
                // Skipping before spawnPointIndex++ leaves this spawn point, and
                // previousSpawnPoint, for the next prefab.
                continue;
            }

            var enemy = Instantiate(enemyPrefab, spawnPoint.position, spawnPoint.rotation);
            spawnedEnemies.Add(enemy);

            var enemyAI = enemy.GetComponent<EnemyAI>();
            if (enemyAI != null)
            {
                List<GameObject> waypoints = new List<GameObject>();
                if (previousSpawnPoint != null)
                {
                    waypoints.Add(previousSpawnPoint.gameObject);
                }
                waypoints.Add(spawnPoint.gameObject);

                enemyAI.SetWaypoints(waypoints);
            }
            else
            {
                Debug.LogError($"Enemy prefab {enemyPrefab.name} is missing the EnemyAI component!");
            }
            previousSpawnPoint = spawnPoint;

            spawnPointIndex++;
        }

        Debug.Log($"Wave {currentWaveIndex + 1} spawned.");
    }

    void WaveCompleted()
    {
        Debug.Log($"Wave {currentWaveIndex + 1} completed!");

        currentWaveIndex++;

        // currentWaveIndex is already advanced, so the delayed call spawns the next wave or, past
        // the end, fires onAllWavesCompleted.
        Invoke(nameof(SpawnCurrentWave), 1f);
    }

    /// <summary>
    /// Fisher-Yates shuffle: Random.Range's int max is exclusive, so k covers 0..n and every order
    /// is equally likely.
    /// </summary>
    void Shuffle<T>(List<T> list)
    {
        var n = list.Count;
        while (n > 1)
        {
            n--;
            var k = Random.Range(0, n + 1);
            (list[k], list[n]) = (list[n], list[k]);
        }
    }
}
