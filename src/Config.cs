// The build's settings: test mode off, no Android plugin or Android connection on this machine,
// and the scene names (the level scene, the map scene that a level is left to, and the map
// scene that is loaded again when the map changes; PopupManager_Fail and TilteManager name them
// the same: "LevelScene", "MapSence").
public static class Config
{
    public const bool IsTestMod = false;
    public const bool AuxAndroid = false;
    public const bool HasAndroidConnect = false;

    public const string Scenes_LevelReplay = "LevelScene";
    /// <summary>
    /// The level-out scene and the map-change scene are the same scene, so a map change reloads the
    /// map.
    /// </summary>
    public const string Scenes_LevelOut = "MapSence";
    public const string Scenes_MapChange = "MapSence";
}
