/*
 * Fires one Inspector-wired UnityEvent in Awake for the platform the build runs on, so
 * platform-specific setup happens before any Start. Editor runs are routed by host OS to
 * OnWindows, OnMacOS or OnLinux; Awake never invokes OnEditor. The DebugLog methods are ready-made
 * listeners that only log a message.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class PlatformEvents : MonoBehaviour
{
    // Optional: You can define UnityEvents to hook up custom actions in the Inspector
    [Serializable]
    public class PlatformEvent : UnityEvent { }

    [Tooltip("Invoked when running on Android.")]
    public PlatformEvent OnAndroid;
    [Tooltip("Invoked when running on Windows.")]
    public PlatformEvent OnWindows;
    [Tooltip("Invoked when running on WebGL.")]
    public PlatformEvent OnWebGL;
    [Tooltip("Invoked when running in the Unity Editor.")]
    public PlatformEvent OnEditor;
    [Tooltip("Invoked when running on iOS.")]
    public PlatformEvent OniOS;
    [Tooltip("Invoked when running on macOS.")]
    public PlatformEvent OnMacOS;
    [Tooltip("Invoked when running on Linux.")]
    public PlatformEvent OnLinux;
    [Tooltip("Invoked when running on a platform not specifically listed. Provides the RuntimePlatform as a string.")]
    public UnityEvent<string> OnOtherPlatform;


    void Awake()
    {
        // Application.platform reports the runtime platform, editor variants included.
        RuntimePlatform currentPlatform = Application.platform;

        switch (currentPlatform)
        {
            case RuntimePlatform.Android:
                OnAndroid.Invoke();
                break;
            // Editor and player for the same OS share a case, so their listeners cannot tell the
            // two apart.
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                OnWindows.Invoke();
                break;
            case RuntimePlatform.WebGLPlayer:
                OnWebGL.Invoke();
                break;
            case RuntimePlatform.IPhonePlayer:
                OniOS.Invoke();
                break;
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXEditor:
                OnMacOS.Invoke();
                break;
            case RuntimePlatform.LinuxPlayer:
            case RuntimePlatform.LinuxEditor:
                OnLinux.Invoke();
                break;
            // LinuxServer is matched so that it fires nothing instead of falling through to
            // OnOtherPlatform.
            case RuntimePlatform.LinuxServer:
                break;
            default:
                // Each unlisted platform passes its enum member name as the string argument, which
                // OtherPlatformDebugLog can print.
                OnOtherPlatform.Invoke(currentPlatform.ToString());
                break;
        }
    }

    // Example methods to be called by Unity Events (if you prefer that over inheritance)
    public void AndroidDebugLog()
    {
        Debug.Log("Running on Android!");
    }

    public void WindowsDebugLog()
    {
        Debug.Log("Running on Windows!");
    }

    public void WebGLDebugLog()
    {
        Debug.Log("Running on WebGL!");
    }

    public void EditorDebugLog()
    {
        Debug.Log("Running in the Editor!");
    }

    public void iOSDebugLog()
    {
        Debug.Log("Running on iOS!");
    }

    public void MacOSDebugLog()
    {
        Debug.Log("Running on MacOS!");
    }

    public void LinuxDebugLog()
    {
        Debug.Log("Running on Linux!");
    }

    /// <summary>
    /// Takes a string to match OnOtherPlatform, so it can be bound as a dynamic listener.
    /// </summary>
    public void OtherPlatformDebugLog(string platformName)
    {
        Debug.Log("Running on an unhandled platform: " + platformName);
    }
}
