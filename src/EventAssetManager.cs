/*
 * Loads the event's assets from asset bundles and exposes them through read-only properties: enemy
 * skeletons for normal, mini-boss and golden boss enemies, a scrolling background layer with its
 * objects, and transition objects. Load runs the steps in a fixed order: the enemy bundle load
 * sets the material that every spawned part receives, and the golden boss is read from that same
 * enemy bundle. The background must load before the transition objects, which only check that the
 * background bundle is present. SwapToEventBG passes the loaded background to BGManager, and
 * UnloadBGBundle destroys those instances and unloads the bundle.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
public class EventAssetManager : MonoBehaviour
{
    [HideInInspector]
    public bool isEventBGOn;
    private ScrollingLayer _bgLayer;

    /// <summary>
    /// Filled by LoadBGBundle in the order of the config's bgObjectNames, and emptied by
    /// UnloadBGBundle.
    /// </summary>
    private List<ScrollingObject> _bgObjects = new List<ScrollingObject>();

    /// <summary>
    /// Created in LoadEnemyBundle, so the enemy skeleton properties throw until Load has run.
    /// </summary>
    private SectorSkeletons _eventEnemySkeletons;

    private SkeletonData _event_goldenboss_skeleton;

    /// <summary>
    /// Set before any parts are spawned, because LoadPartsFromBundle copies it onto every spawned
    /// part's destroy effect.
    /// </summary>
    private Material destroyMaterial;
    public ScrollingLayer bgLayer
    {
        get { return _bgLayer; }
    }
    public List<ScrollingObject> bgObjects
    {
        get { return _bgObjects; }
    }
    public SkeletonData enemy_normal_skeleton
    {
        get { return _eventEnemySkeletons.normalSkeleton; }
    }
    public SkeletonData enemy_miniBoss_skeleton {
        get { return _eventEnemySkeletons.miniBossSkeleton; }
    }

    public SkeletonData event_goldenboss_skeleton
    {
        get { return _event_goldenboss_skeleton; }
    }
    #region interface SectorBundle
    /// <summary>
    /// Changing this order breaks dependencies: LoadGoldenEnemy needs the enemy bundle and material
    /// already loaded, and LoadTransitionObjects only logs if the background bundle is not loaded
    /// yet.
    /// </summary>
    public void Load()
    {
        LoadEnemyBundle();
        LoadGoldenEnemy();
        LoadBGBundle();
        LoadTransitionObjects();
    }
    #endregion
    #region enemyBundle
    private void LoadEnemyBundle()
    {
        SectorSkeletonBundle bundle = Singleton<EventManager>.Instance.config.eventEnemy;
        _eventEnemySkeletons = new SectorSkeletons();

        // The root for the "Event_Parts" pool is named after the mini-boss pool and placed under
        // the enemy ship with identity scale and local position.
        GameObject tempParent = new GameObject(bundle.miniBossSkeleton.poolName);
        tempParent.transform.SetParent(Singleton<EnemyShipManager>.Instance.EnemyShipObject.transform);
        tempParent.transform.localScale = Vector3.one;
        tempParent.transform.localPosition = Vector3.zero;
        PathologicalGames.PoolManager.Pools.Create("Event_Parts", tempParent);
        Singleton<BundleManager>.Instance.LoadBundle(bundle.bundleName);
        // If the bundle failed to load, both skeletons stay null and only a log line is written.
        if (Singleton<BundleManager>.Instance.IsLoaded(bundle.bundleName))
        {
            // The collection assets are loaded before any skeleton or part, and the returned
            // objects are not stored.
            for (int i = 0; i < bundle.collections.Length; i++)
            {
                Singleton<BundleManager>.Instance.GetBundle(bundle.bundleName).LoadAsset(bundle.collections[i]);
            }
            // This must come before LoadSkeletonFromBundle, whose parts read destroyMaterial while
            // they spawn.
            destroyMaterial = Singleton<BundleManager>.Instance.GetBundle(bundle.bundleName).LoadAsset(bundle.destroyMaterial) as Material;

            _eventEnemySkeletons.normalSkeleton = LoadSkeletonFromBundle(bundle.bundleName, bundle.normalSkeleton);
            _eventEnemySkeletons.miniBossSkeleton = LoadSkeletonFromBundle(bundle.bundleName, bundle.miniBossSkeleton);
           
        }
        else
        {
            Debug.Log("The bundle for this sector is not loaded");
        }


    }

    /// <summary>
    /// Takes the Skeleton component from the bundled skeleton object and loads the head, wing and
    /// turret arrays through the named pool. It then despawns everything in that pool, so the parts
    /// spawned during loading do not stay in view.
    /// </summary>
    private SkeletonData LoadSkeletonFromBundle(string bundleName, SkeletonBundleData bundleData)
    {
        SkeletonData skeletonContainer = new SkeletonData();

        //asset manager gets the skeletons from the bundle assets
        skeletonContainer.skeleton = Singleton<BundleManager>.Instance.LoadBundledObject(bundleName, bundleData.skeleton).GetComponent<Skeleton>();
        skeletonContainer.poolName = bundleData.poolName;
        skeletonContainer.heads = LoadPartsFromBundle(bundleName, bundleData.heads, skeletonContainer.poolName);
        skeletonContainer.wings = LoadPartsFromBundle(bundleName, bundleData.wings, skeletonContainer.poolName);
        skeletonContainer.turrets = LoadPartsFromBundle(bundleName, bundleData.turrets, skeletonContainer.poolName);

        //despawing all to remove parts from view
        PathologicalGames.PoolManager.Pools[skeletonContainer.poolName].DespawnAll();

        return skeletonContainer;


    }
    /// <summary>
    /// Returns the bundled objects rather than the spawned copies. Each part is spawned once so
    /// that its instance's _2dxFX_DestroyedFX_2DTK gets the destroy material, which means every
    /// part must carry that component. An empty name array returns an empty array.
    /// </summary>
    private GameObject[] LoadPartsFromBundle(string bundleName, string[] partNames, string poolName)
    {
        int upper = partNames.Length;
        GameObject[] tempArray = new GameObject[upper];
        //asset managers gets the parts of the skeletons from the bundle assets
        for (int i = 0; i < upper; i++)
        {
            tempArray[i] = Singleton<BundleManager>.Instance.LoadBundledObject(bundleName, partNames[i]);
            Transform t = PathologicalGames.PoolManager.Pools[poolName].Spawn(tempArray[i]);
            t.GetComponent<_2dxFX_DestroyedFX_2DTK>().ForceMaterial = destroyMaterial;
        }
        return tempArray;
    }

    /// <summary>
    /// Destroys the "Event_Parts" pool and unloads the enemy bundle. If the bundle is not loaded,
    /// it only logs.
    /// </summary>
    private void UnloadEnemyBundle()
    {
        SectorSkeletonBundle bundle = Singleton<EventManager>.Instance.config.eventEnemy;
        if (Singleton<BundleManager>.Instance.IsLoaded(bundle.bundleName))
        {
            destroyMaterial = null;
            PathologicalGames.PoolManager.Pools.Destroy("Event_Parts");
            Singleton<BundleManager>.Instance.UnLoadBundle(bundle.bundleName);
        }
        else
        {
            Debug.Log("Previous sector bundle is not loaded");
        }
    }
    #endregion

    #region goldenEnemy
    private void LoadGoldenEnemy()
    {
        // Uses the enemy bundle's name with the golden enemy's config, so it relies on
        // LoadEnemyBundle having loaded that bundle and set destroyMaterial.
        _event_goldenboss_skeleton = LoadSkeletonFromBundle(Singleton<EventManager>.Instance.config.eventEnemy.bundleName, Singleton<EventManager>.Instance.config.eventGoldenEnemy);
    }
    #endregion
    #region BGBundle
    private void LoadBGBundle()
    {
        BGBundleConfig bundle = Singleton<EventManager>.Instance.config.eventBGBundle;
        Singleton<BundleManager>.Instance.LoadBundle(bundle.bundleName);
        if (Singleton<BundleManager>.Instance.IsLoaded(bundle.bundleName))
        {
            for (int i = 0; i < bundle.collections.Length; i++)
            {
                Singleton<BundleManager>.Instance.GetBundle(bundle.bundleName).LoadAsset(bundle.collections[i]);
            }
            GameObject obj;
            GameObject temp;
            temp = Singleton<BundleManager>.Instance.LoadBundledObject(bundle.bundleName, bundle.bgLayerName);
            // The layer is instantiated at the prefab's own position and rotation.
            obj = GameObject.Instantiate(temp, temp.transform.position, temp.transform.rotation) as GameObject;
            _bgLayer = obj.GetComponent<ScrollingLayer>();
            _bgLayer.reverse = false;

            // Indexing _bgObjects by i assumes the list was empty before the loop, as on first
            // load or after UnloadBGBundle.
            for (int i = 0, upper = bundle.bgObjectNames.Length; i < upper; i++)
            {
                temp = Singleton<BundleManager>.Instance.LoadBundledObject(bundle.bundleName, bundle.bgObjectNames[i]);
                obj = GameObject.Instantiate(temp, temp.transform.position, temp.transform.rotation) as GameObject;
                // The prefab's local scale is copied onto the new instance before it is
                // repositioned.
                obj.transform.localScale = temp.transform.localScale;
                _bgObjects.Add(obj.GetComponent<ScrollingObject>());
                _bgObjects[i].Reposition();
            }
        }
        else
        {
            Debug.Log("The bundle for this sector is not loaded");
        }

    }

    /// <summary>
    /// Destroys the instantiated layer and objects immediately, then clears the list so the next
    /// LoadBGBundle indexes from zero. If the bundle is not loaded, it does nothing but log.
    /// </summary>
    public void UnloadBGBundle()
    {
        BGBundleConfig bundle = Singleton<EventManager>.Instance.config.eventBGBundle;
        if (Singleton<BundleManager>.Instance.IsLoaded(bundle.bundleName))
        {
            DestroyImmediate(_bgLayer.gameObject);
            for (int i = 0, upper = _bgObjects.Count; i < upper; i++)
            {
                DestroyImmediate(_bgObjects[i].gameObject);
            }
            _bgObjects.Clear();
            Singleton<BundleManager>.Instance.UnLoadBundle(bundle.bundleName);
        }
        else
        {
            Debug.Log("Previous sector bundle is not loaded");
        }
    }

    /// <summary>
    /// The instantiated transition objects are not stored, so UnloadBGBundle does not destroy them.
    /// </summary>
    private void LoadTransitionObjects()
    {
        BGBundleConfig bundle = Singleton<EventManager>.Instance.config.eventBGBundle;
        if (Singleton<BundleManager>.Instance.IsLoaded(bundle.bundleName))
        {
            {
                GameObject temp;
                int upper = Singleton<EventManager>.Instance.config.transitionObjects.Length;
                for (int i = 0; i < upper; i++)
                {
                    temp = Singleton<BundleManager>.Instance.LoadBundledObject(bundle.bundleName, Singleton<EventManager>.Instance.config.transitionObjects[i]);
                    GameObject obj = GameObject.Instantiate(temp, temp.transform.position, temp.transform.rotation) as GameObject;
                    obj.transform.localScale = temp.transform.localScale;
                }
            }
        }
        else
        {
            Debug.Log("The bundle for this sector is not loaded");
        }
    }
    #endregion
    #region interface ManageBG

    /// <summary>
    /// Requires a successful LoadBGBundle, because otherwise _bgLayer is null.
    /// </summary>
    public void SwapToEventBG()
    {
        Singleton<BGManager>.Instance.SwapToTempBG(_bgLayer, _bgObjects);
    }
    #endregion

   
}
