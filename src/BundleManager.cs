using System.Collections;
using System.Collections.Generic;
using UnityEngine; 
using System.IO;

/// <summary>
/// Caches the bundles it loads from StreamingAssets and the objects drawn from them, both by name.
/// A bundle must be unloaded before it can be loaded again.
/// </summary>
public class BundleManager : Singleton<BundleManager>
{
    Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();
    Dictionary<string, Dictionary<string, GameObject>> loadedObjects = new Dictionary<string, Dictionary<string, GameObject>>();

    //We use these to prevent issues with loading multiple async of the same object / bundle
    List<string> objects_being_loaded = new List<string>();

    public delegate void LoadBundleCallback();
    public delegate void LoadObjectCallback();
    LoadBundleCallback loadBundleEvent;
    LoadObjectCallback loadObjectEvent;

    string platform = "/"; // specify streming asset subfolder for platform if require .. 

    #region Load & UnLoad Using Sync Methods

    //Method To Load A Bundle Using A Synch Call
    public void LoadBundle(string bundleName)
    {
        if (loadedBundles.ContainsKey(bundleName))
        {
            Debug.LogWarning("Bundle " + bundleName + " has already been loaded. Please unload it before loading another one of the same type.");
            return;
        }

        // The platform string starts with "/". Path.Combine keeps that separator, so it joins onto
        // the StreamingAssets path.
        string path = Application.streamingAssetsPath + Path.Combine(platform, bundleName); //This returns the full path to the asset bundle
        // A failed load leaves null in the dictionary for a moment. It is taken out just below.
        loadedBundles.Add(bundleName, AssetBundle.LoadFromFile(path));

        if (loadedBundles[bundleName] == null)
        {
            Debug.LogError("Could not load bundle : " + bundleName);
            loadedBundles.Remove(bundleName);
            return;
        }
    }

    //Method To Load An Object From Bundle Using A Synch Call
    public GameObject LoadBundledObject(string bundleName, string objName)
    {
        // A failed load here leaves no entry, so the indexer below would throw for a bundle that
        // is missing.
        if (!loadedBundles.ContainsKey(bundleName))
            LoadBundle(bundleName);

        if (!loadedObjects.ContainsKey(bundleName))
            loadedObjects.Add(bundleName, new Dictionary<string, GameObject>());

        if (loadedObjects[bundleName].ContainsKey(objName))
            return loadedObjects[bundleName][objName];

        //This loads the GameObject we want
        var obj = loadedBundles[bundleName].LoadAsset(objName) as GameObject;

        //Only objects that were found in the bundle are cached
        if (obj != null)
            loadedObjects[bundleName].Add(objName, obj);
        else
            Debug.LogError("Bundle : " + bundleName + " does not contain object : " + objName);

        return obj;
    }

    public void LoadAllObjects(string bundleName)
    {
        if (!loadedBundles.ContainsKey(bundleName))
            LoadBundle(bundleName);

        // The returned assets are not added to loadedObjects, so GetAsset will not find them
        // afterwards.
        loadedBundles[bundleName].LoadAllAssets();
    }
    #endregion

    #region Load Using ASync Methods
    public IEnumerator LoadBundleAsync(string bundleName, LoadBundleCallback callback = null)
    {
        if (loadedBundles.ContainsKey(bundleName))
        {
            Debug.LogWarning("Bundle " + bundleName + " has already been loaded. Please unload it before loading another one of the same type.");
            yield break;
        }

        if (callback != null)
            loadBundleEvent += callback;

        objects_being_loaded.Add(bundleName);

        string filePath = Application.streamingAssetsPath + Path.Combine(platform, bundleName); //This returns the full path to the asset bundle
        var bundle = AssetBundle.LoadFromFileAsync(filePath); //This kicks off the async load 
        yield return bundle; //Wait for it to load and then..

        // Add throws if the same bundle name finished loading in the meantime. IsLoading lets
        // callers check for that first.
        loadedBundles.Add(bundleName, bundle.assetBundle);  //Add the newly created bundle to the dictionary of loaded bundles
        objects_being_loaded.Remove(bundleName);

        if (loadedBundles[bundleName] == null)
        {
            Debug.LogError("Could not load bundle : " + bundleName);
            loadedBundles.Remove(bundleName);

            loadBundleEvent -= callback;
            yield break;
        }

        if (callback != null)
        {
            callback();
            loadBundleEvent -= callback;
        }
    }

    public IEnumerator LoadBundledObjectAsync(string bundleName, string objName, LoadObjectCallback callback = null)
    {
        if (!loadedBundles.ContainsKey(bundleName))
            LoadBundle(bundleName);

        if (!loadedObjects.ContainsKey(bundleName))
            loadedObjects.Add(bundleName, new Dictionary<string, GameObject>());

        if (callback != null)
            loadObjectEvent += callback;

        if (loadedObjects[bundleName].ContainsKey(objName))
            yield return null;
        else
        {
            objects_being_loaded.Add(objName);
            var loadedAsset = loadedBundles[bundleName].LoadAssetAsync(objName);
            yield return loadedAsset;

            objects_being_loaded.Remove(objName);

            // A missing asset leads to a null cast, which stores null. GetAsset then treats that
            // entry as not loaded.
            loadedObjects[bundleName].Add(objName, (GameObject)loadedAsset.asset); //Add the object with its name to the dictionary of loaded objects
        }

        if (callback != null)
        {
            callback();
            loadObjectEvent -= callback;
        }
    }
    #endregion

    #region UnLoad All & Individual Objects

    public void UnLoadBundle(string bundleName)//You need to unload the bundle when your done with it otherwise you end up with multiple bundles of the same type in the scene
    {
        if (!loadedBundles.ContainsKey(bundleName) || loadedBundles[bundleName] == null)
        {
            Debug.LogWarning(bundleName + " bundle has not been loaded. Can't unload it.");
            return;
        }

        //UnloadAssets will unload all the assets contained in the asset bundle
        //UnloadAssets is redundant if we are passing in true to Unload
        //The true will free the asset bundle AND the contained assets
        loadedObjects.Remove(bundleName);
        loadedBundles[bundleName].Unload(true); //Once an asset bundle is loaded we need to unload it manually
        loadedBundles.Remove(bundleName);

        // Frees assets that nothing references any more, including ones loaded through
        // LoadAllObjects.
        Resources.UnloadUnusedAssets();
    }
    public void UnLoadBundledObject(string bundleName, string objectName)
    {
        if (!loadedBundles.ContainsKey(bundleName) || loadedBundles[bundleName] == null)
        {
            Debug.LogWarning(bundleName + " bundle has not been loaded. Can't unload it.");
            return;
        }

        if (!loadedObjects.ContainsKey(bundleName) || !loadedObjects[bundleName].ContainsKey(objectName) || loadedObjects[bundleName][objectName] == null)
        {
            Debug.LogError(objectName + " has not been created from bundle " + bundleName + ". Can't unload it.");
            return;
        }

        // This removes only the cached reference. The asset stays in memory until its bundle is
        // unloaded.
        loadedObjects[bundleName].Remove(objectName);
    }
    #endregion
    #region Get Loaded Objects 
    public bool IsLoaded(string bundleName)
    {
        // A true result only means the name is in the dictionary. GetBundle also rejects a null
        // entry.
        return loadedBundles.ContainsKey(bundleName);
    }
    public bool IsLoading(string objName)
    {
        return objects_being_loaded.Contains(objName);
    }
    public GameObject GetAsset(string bundleName, string assetName)
    {
        if (!loadedBundles.ContainsKey(bundleName) || loadedBundles[bundleName] == null)
        {
            Debug.LogWarning(bundleName + " bundle has not been loaded. Can't unload it.");
            return null;
        }

        if (!loadedObjects.ContainsKey(bundleName) || !loadedObjects[bundleName].ContainsKey(assetName) || loadedObjects[bundleName][assetName] == null)
        {
            Debug.LogError(assetName + " has not been created from bundle " + bundleName + ". Can't unload it.");
            return null;
        }
        return loadedObjects[bundleName][assetName];
    }
    public AssetBundle GetBundle(string bundleName)
    {
        if (!loadedBundles.ContainsKey(bundleName) || loadedBundles[bundleName] == null)
        {
            Debug.LogWarning(bundleName + " bundle has not been loaded. Can't unload it.");
            return null;
        }
        return loadedBundles[bundleName];
    }
    #endregion
}
