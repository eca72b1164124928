// Stand-in for UnityEngine's AssetBundle, its async requests and Resources: bundles load at once and hand out blank assets.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            return new AssetBundle { name = path };
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
        }

        // The asked type is not given, so the blank asset is a placeholder GameObject (the kind of asset the game loads by name).
        public Object LoadAsset(string name)
        {
            return SceneStandIn.Placeholder(name);
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return new AssetBundleRequest { asset = LoadAsset(name) };
        }

        public Object[] LoadAllAssets()
        {
            return new Object[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    // Already complete: a coroutine that yields one resumes on the next frame.
    public class AsyncOperation : YieldInstruction
    {
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
