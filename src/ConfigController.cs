using System;
using UnityEngine;

[Serializable]
public class Config
{
    public bool enableFacebookFeatures = true;
    public string facebookPageID;
}

/// <summary>
/// The game's settings, set in the scene. Made once and kept across scenes.
/// </summary>
public class ConfigController : MonoBehaviour
{
    public static ConfigController instance;
    public Config config;

    public static Config Config
    {
        get { return instance != null ? instance.config : new Config(); }
    }

    void Awake()
    {
        instance = this;
    }
}
