// The prefabs that the game loads through Resources.Load and Glb<T> ("LevelRes/..."): Unity reads
// them from the project's prefab files, which are not here; each area's builder registers them,
// blank, carrying the scripts the code takes from them.
public static partial class Scenes
{
    static partial void TitlePrefabs();
    static partial void MapPrefabs();
    static partial void LevelPrefabs();
    static partial void ShopPrefabs();
    static partial void ActivityPrefabs();
    static partial void PopupPrefabs();
}
