// The scenes' roots, as the host knows them: the first scene holds SceneLoader, "Base" holds GameManager and the objects nothing creates.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public const string First = "Splash";

    public static void Register()
    {
        Host.RegisterScene(First, () => new GameObject("SceneLoader", typeof(RectTransform), typeof(CanvasScaler)).AddComponent<SceneLoader>());
        Host.RegisterScene("Base", () =>
        {
            new GameObject("GameManager", typeof(RectTransform)).AddComponent<GameManager>();
            new GameObject("AntiCheatHandler").AddComponent<AntiCheatHandler>();
            new GameObject("FollowUsPage", typeof(RectTransform)).AddComponent<FollowUsPage>();
        });
    }
}
