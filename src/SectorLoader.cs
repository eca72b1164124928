/*
 * Loads a sector's enemy part art and scrolling background from asset bundles and unloads the
 * previous sector's bundles. SetSector is the entry point: it loads enemies by sector number, then
 * the background by sector number minus one, and only then records the new sector in
 * currentLoadedSector. Both loaders read that field while it still holds the previous sector, so
 * they know what to unload. Enemy loading creates a per-sector spawn pool, loads the bundle's
 * collections and destroy material, and builds normal and mini-boss skeletons. It then hands them
 * to the enemy ship; background loading instantiates a scrolling layer and objects for BGManager.
 */
using System.Collections.Generic;
using PathologicalGames;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class SectorLoader : Singleton<SectorLoader>
{
    [SerializeField] private EnemyConfig enemyConfig;
    [SerializeField] private BGBundleConfig[] bgBundleData;
    [ReadOnly] public Material destroyMaterial;

    /// <summary>
    /// -1 means no sector has been loaded yet, so neither loader tries to unload a previous bundle.
    /// </summary>
    private int currentLoadedSector = -1;
    
    public void SetSector(int sectorNumber)
    {
        // A missing quality benchmark falls back to High before any bundle is loaded.
        if (Singleton<GameManager>.Instance.gameQuality == QualityMode.Null)
        {
            Debug.Log("Game Quality has not been benchmarked.");
            Singleton<GameManager>.Instance.gameQuality = QualityMode.High;
        }
        
        LoadEnemiesFromBundle(sectorNumber);
        // bgBundleData is indexed from zero while sector numbers are one above that index, so
        // sector 3 uses bgBundleData[2].
        LoadFromBGBundle(sectorNumber - 1);
        
        // Assigned only after both loads so that their unload steps still see the previous sector.
        currentLoadedSector = sectorNumber;
    }
    
    
    #region Enemy Skeletons

    public void LoadEnemiesFromBundle(int sector)
    {
        Singleton<EnemyShipManager>.Instance.EnemyShipObject.PartsParent.gameObject.SetActive(true);
        // Reloading the sector already loaded keeps its enemy bundle, unlike the background side,
        // which always unloads.
        if (currentLoadedSector != -1 && sector != currentLoadedSector)
        {
            UnloadPreviousEnemyBundle();
        }

        SectorSkeletonBundle skeletonBundleData = enemyConfig.skeletonBundleData.Find(x => x.SectorID == sector);
        
        string bundleName = skeletonBundleData.bundleName;

        // The result is checked with IsLoaded below rather than assumed; on failure the sector's
        // skeletons are not set.
        Singleton<BundleManager>.Instance.LoadBundle(bundleName);
        SectorSkeletons sectorSkeletons = new SectorSkeletons();
        sectorSkeletons.SectorID = sector;
        
        if (Singleton<BundleManager>.Instance.IsLoaded(bundleName))
        {
            // The pool is named "Sector" plus the number and is created once;
            // UnloadPreviousEnemyBundle destroys it by the same name.
            if (!PoolManager.Pools.ContainsKey("Sector" + sector))
            {
                GameObject poolObject = new GameObject("PartPool_Sector" + sector);
                poolObject.transform.SetParent(Singleton<EnemyShipManager>.Instance.EnemyShipObject.PartsParent);
                poolObject.transform.localScale = Vector3.one;
                poolObject.transform.localPosition = Vector3.zero;
                PoolManager.Pools.Create("Sector" + sector, poolObject);   
            }


            for (int i = 0; i < skeletonBundleData.collections.Length; i++)
            {
                Singleton<BundleManager>.Instance.GetBundle(bundleName).LoadAsset(skeletonBundleData.collections[i]);
            }


            // Loaded before the skeletons because LoadPartsFromBundle reads destroyMaterial to
            // assign it to every spawned part.
            destroyMaterial = Singleton<BundleManager>.Instance.GetBundle(bundleName).LoadAsset(skeletonBundleData.destroyMaterial) as Material;
            
            // LOAD NORMAL ENEMY SKELETON
            sectorSkeletons.normalSkeleton = LoadSkeletonFromBundle(bundleName, skeletonBundleData.normalSkeleton, sector);


            // LOAD MINIBOSS ENEMY SKELETON
            sectorSkeletons.miniBossSkeleton = LoadSkeletonFromBundle(bundleName, skeletonBundleData.miniBossSkeleton, sector);

            Singleton<EnemyShipManager>.Instance.EnemyShipObject.SetSectorSkeleton(sectorSkeletons);
        }
        else
        {
            Debug.Log("The bundle for this sector is not loaded");
        }
    }
    
    /// <summary>
    /// Builds one SkeletonData from bundle names: the skeleton prefab's Skeleton component, the
    /// pool names, and the head, wing and turret prefabs. The parts are spawned into the pool and
    /// then all despawned, leaving pooled instances ready for reuse.
    /// </summary>
    private SkeletonData LoadSkeletonFromBundle(string bundleName, SkeletonBundleData bundleData, int sector)
    {
        SkeletonData skeletonData = new SkeletonData();
        skeletonData.skeleton = Singleton<BundleManager>.Instance.LoadBundledObject(bundleName, bundleData.skeleton).GetComponent<Skeleton>();
        skeletonData.poolName = bundleData.poolName;
        skeletonData.mixedPoolName = bundleData.mixedPoolName;
        
        skeletonData.heads = LoadPartsFromBundle(bundleName, bundleData.heads, sector, skeletonData.poolName);
        skeletonData.wings = LoadPartsFromBundle(bundleName, bundleData.wings, sector, skeletonData.poolName);
        skeletonData.turrets = LoadPartsFromBundle(bundleName, bundleData.turrets, sector, skeletonData.poolName);

        PoolManager.Pools[skeletonData.poolName].DespawnAll();

        return skeletonData;
    }

    /// <summary>
    /// Returns the loaded prefabs, not the spawned instances; each prefab is spawned once into
    /// poolName, which must already exist in PoolManager.Pools. Each spawned part needs a
    /// _2dxFX_DestroyedFX_2DTK component, or the material assignment throws.
    /// </summary>
    private GameObject[] LoadPartsFromBundle(string bundleName, string[] partNames, int sector, string poolName)
    {
        int count = partNames.Length;
        GameObject[] loadedParts = new GameObject[count];

        for (int i = 0; i < count; i++)
        {
            loadedParts[i] = Singleton<BundleManager>.Instance.LoadBundledObject(bundleName, partNames[i]);
            Transform part = PoolManager.Pools[poolName].Spawn(loadedParts[i]);
            part.GetComponent<_2dxFX_DestroyedFX_2DTK>().ForceMaterial = destroyMaterial;
        }
            

        return loadedParts;
    }

    /// <summary>
    /// Uses currentLoadedSector to find the previous bundle, so it must run before SetSector
    /// updates that field.
    /// </summary>
    public void UnloadPreviousEnemyBundle()
    {
        SectorSkeletonBundle skeletonBundleData = enemyConfig.skeletonBundleData.Find(x => x.SectorID == currentLoadedSector);
        string bundleName = skeletonBundleData.bundleName;

        if (Singleton<BundleManager>.Instance.IsLoaded(bundleName))
        {
            // The material comes from the bundle being unloaded, so the reference is cleared with
            // it.
            destroyMaterial = null;
            PoolManager.Pools.Destroy("Sector" + currentLoadedSector);
            Singleton<BundleManager>.Instance.UnLoadBundle(bundleName);
        }
        else
        {
            Debug.Log("Previous sector bundle is not loaded");
        }
    }

    #endregion

    #region Background SetUp

    public void LoadFromBGBundle(int sector)
    {
        // Runs for any loaded sector, including the same one, so the background is rebuilt on
        // every call.
        if (currentLoadedSector != -1)
        {
            UnloadPreviousBGBundle();
        }

        // sector is already the zero-based array index here.
        string bundleName = bgBundleData[sector].bundleName;  
        Singleton<BundleManager>.Instance.LoadBundle(bundleName);
        
        if (Singleton<BundleManager>.Instance.IsLoaded(bundleName))
        {
            for (int i = 0; i < bgBundleData[sector].collections.Length; i++)
            {
                Singleton<BundleManager>.Instance.GetBundle(bundleName).LoadAsset(bgBundleData[sector].collections[i]);
            }
            
            // SETUP SCROLLING LAYER
            GameObject bGObject, t;
            bGObject = Singleton<BundleManager>.Instance.LoadBundledObject(bundleName, bgBundleData[sector].bgLayerName);
            // Instances keep the prefab's own position and rotation.
            t = Instantiate(bGObject, bGObject.transform.position, bGObject.transform.rotation);
            ScrollingLayer bgLayer = t.GetComponent<ScrollingLayer>();


            // SETUP SCROLLING OBJECTS
            List<ScrollingObject> items = new List<ScrollingObject>();
            int count = bgBundleData[sector].bgObjectNames.Length;
            for (int i = 0; i < count; i++)
            {
                bGObject = Singleton<BundleManager>.Instance.LoadBundledObject(bundleName, bgBundleData[sector].bgObjectNames[i]);
                t = Instantiate(bGObject, bGObject.transform.position, bGObject.transform.rotation);
                items.Add(t.GetComponent<ScrollingObject>());    
            }
            
            Singleton<BGManager>.Instance.InitSectorBG(bgLayer, items);
        }
        else
        {
            Debug.Log("The bundle for this sector is not loaded");
        }
    }
    
    public void UnloadPreviousBGBundle()
    {
        // Subtracts one to turn the stored sector number back into the array index used when it
        // was loaded.
        string bundleName = bgBundleData[currentLoadedSector - 1].bundleName;
        // The original background is restored even when the previous bundle is not loaded.
        Singleton<BGManager>.Instance.SwapToOriginalBG(false);
        if (Singleton<BundleManager>.Instance.IsLoaded(bundleName))
        {
            Singleton<BGManager>.Instance.DestroyAll();
            Singleton<BundleManager>.Instance.UnLoadBundle(bundleName);
        }
        else
        {
            Debug.Log("Previous sector bundle is not loaded");
        }
    }

    #endregion
}
