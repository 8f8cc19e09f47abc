/*
 * Holds one path, PlayerPrefsKeys.txt under persistentDataPath, computed once when the class is
 * first used.
 */
using UnityEngine;

public static class SharedDataPaths
{
    public static readonly string PlayerPrefsKeysFilePath = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefsKeys.txt");
}
