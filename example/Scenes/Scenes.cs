/*
 * Maps each scene name and each Resources path to the method that builds it, so HeadlessPlayer can
 * build a scene or prefab when a script loads it by name. Program calls Register before loading
 * Launch, so every name has to be registered here before the first load.
 */
using UnityEngine;

namespace Example
{
    /// <summary>Registers every scene and prefab the scripts load, as the Unity player's build holds them.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            HeadlessPlayer.RegisterScene("Launch", Menus.Launch);
            HeadlessPlayer.RegisterScene("Home", Menus.Home);
            HeadlessPlayer.RegisterScene("StartShow", Menus.StartShow);
            HeadlessPlayer.RegisterScene("Map", Menus.Map);
            HeadlessPlayer.RegisterScene("EndShow", Menus.EndShow);
            HeadlessPlayer.RegisterScene("Stage1", Stage1Scene.Build);
            HeadlessPlayer.RegisterScene("Stage2", Stage2Scene.Build);
            HeadlessPlayer.RegisterScene("Stage3", Stage3Scene.Build);
            HeadlessPlayer.RegisterScene("Stage4", Stage4Scene.Build);
            HeadlessPlayer.RegisterScene("Stage5", Stage5Scene.Build);
            HeadlessPlayer.RegisterScene("Stage6", Stage6Scene.Build);
            HeadlessPlayer.RegisterAsset("Prefabs/loading", Prefabs.Loading);
            HeadlessPlayer.RegisterAsset("Prefabs/RateUs", Prefabs.RateUs);
            // One builder serves two paths: Store opens with the StoreButtons group active,
            // MiniStore with every group hidden.
            HeadlessPlayer.RegisterAsset("Prefabs/Store", () => Prefabs.MiniStore(true));
            HeadlessPlayer.RegisterAsset("Prefabs/MiniStore", () => Prefabs.MiniStore(false));
            HeadlessPlayer.RegisterAsset("Prefabs/PhotoPopUp", Prefabs.PhotoPopUp);
        }
    }
}
