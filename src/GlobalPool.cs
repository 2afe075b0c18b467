/*
 * Keeps one Pool per prefab in a dictionary keyed by the prefab asset, creating each pool on its
 * first request, and hands out, registers or pre-creates instances through it. A single scene
 * instance is found lazily through the static instance property. Awake must run before any other
 * member, because it builds the dictionary they all read. In debug mode each GetElement call and
 * DestroyAll rewrites a TextMesh with per-pool counts, totals and the last action line.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalPool : MonoBehaviour {

    /// <summary>
    /// Cached scene instance; the property below fills it on first access and reuses it afterwards.
    /// </summary>
    static GlobalPool _instance;
    /// <summary>
    /// Keyed by the prefab asset itself, so two prefabs with the same name still get separate
    /// pools.
    /// </summary>
    Dictionary<GameObject, Pool> _globalPool;
    
    [SerializeField]
    bool debugMode;

    [SerializeField]
    TextMesh debugText;

    /// <summary>
    /// Last action message, appended after the counts on each debug refresh.
    /// </summary>
    string debugLine;

    public static GlobalPool instance
    {
        get
        {
            // The scene is searched only while the cache is empty; a destroyed instance compares
            // equal to null and triggers a new search.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<GlobalPool>();
            }

            return _instance;
        }
    }

    void Awake() 
    {
        _globalPool = new Dictionary<GameObject, Pool>();

        if (debugMode)
        {
            if(debugText != null)
            {
                debugLine = "GlobalPool Awake()";
                debugText.text = "GlobalPool Awake()";
            }
            else
            {
                // Debug mode is switched off when no TextMesh is assigned, so UpdateDebugText,
                // which only does work in debug mode, always has a text to write to.
                debugMode = false;
            }
        }
        else
        {
            if(debugText!= null)
            {
                debugText.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole text; for pools "Car" with 3 objects and "Coin" with 5 it writes "Car
    /// Pool: 3", "Coin Pool: 5", "Total Pools: 2", "Total Objects: 8", then debugLine.
    /// </summary>
    void UpdateDebugText()
    {
        if (debugMode)
        {
            debugText.text = string.Empty;
            
            int totalCount = 0;
            int totalPools = 0;

            foreach (KeyValuePair<GameObject, Pool> element in _globalPool)
            {
                totalPools++;
                totalCount += element.Value.Count;
                debugText.text += element.Key.name + " Pool: " + element.Value.Count + "\n";
            }

            debugText.text += "Total Pools: " + totalPools + "\n";
            debugText.text += "Total Objects: " + totalCount + "\n";
            debugText.text += debugLine;

        }
    }

    /// <summary>
    /// Destroys every pooled object but keeps the pools in the dictionary, so later requests reuse
    /// the same Pool entries.
    /// </summary>
    public void DestroyAll()
    {
        debugLine = string.Empty;

        foreach (KeyValuePair<GameObject, Pool> element in _globalPool)
        {
            element.Value.DestroyAll();
            
            if (debugMode)
            {
                debugLine += element.Key.name + "Pool Destroyed\n";
            }
        }

        UpdateDebugText();
    }

    /// <summary>
    /// Registers an existing object with the prefab's pool and points it at that pool's shared
    /// list; the Contains check keeps one entry per object when the same object is registered
    /// twice.
    /// </summary>
    public void AddElementToPoolList(GameObject prefab, PoolObject poolObject)
    {
        Pool _pool;

        if (_globalPool.TryGetValue(prefab, out _pool))
        {
            poolObject._poolList = _pool.poolList;
            if (!_pool.poolList.Contains(poolObject))
            {
                _pool.poolList.Add(poolObject);
            }
                
        }
        else
        {
            // Finding or creating the "<name> Pool" object here means the Pool constructor finds
            // this object by the same name and does not create a second parent.
            GameObject _parent = GameObject.Find(prefab.name + " Pool");

            if(!_parent)
            {
                _parent = new GameObject();
                _parent.name = prefab.name + " Pool";
            }

            _globalPool.Add(prefab, new Pool(prefab));

            _globalPool.TryGetValue(prefab, out _pool);
            poolObject._poolList = _pool.poolList;
            if (!_pool.poolList.Contains(poolObject))
                _pool.poolList.Add(poolObject);
        }
    }

    public GameObject GetElement(GameObject prefab, bool getOnlyPooled = false)
    {
        return GetElement(prefab, Vector3.zero, Quaternion.identity, getOnlyPooled);
    }
    public GameObject GetElement(GameObject prefab, Vector3 position, Quaternion rotation, bool getOnlyPooled = false)
    {
        Pool _pool;
        GameObject pooledObject = null;

        if (_globalPool.TryGetValue(prefab, out _pool))
        {
            pooledObject = _pool.GetElement(position, rotation, getOnlyPooled);
            if (debugMode)
            {
                debugLine = "Got Element: " + pooledObject.name + "\n";
            }
        }
        else
        {
            GameObject _parent = GameObject.Find(prefab.name + " Pool");

            if (!_parent)
            {
                _parent = new GameObject();
            }

            // Naming the new object before the pool is built lets Pool's constructor find it and
            // use it as the parent.
            _parent.name = prefab.name + " Pool";

            _globalPool.Add(prefab, new Pool(prefab));

            _globalPool.TryGetValue(prefab, out _pool);

            pooledObject = _pool.GetElement(position, rotation, getOnlyPooled);

            if (debugMode)
            {
                debugLine = "Created new Pool!\nGot Element: " + pooledObject.name + "\n";
            }

        }

        UpdateDebugText();

        return pooledObject;
    }

    /// <summary>
    /// Body is empty; calling it does nothing.
    /// </summary>
    public void CleanUpBehind(float zPosition)
    {

    }

    public void CleanUpInactives()
    {

    }

    /// <summary>
    /// Creates the pool on first use, then adds quantity inactive instances so later GetElement
    /// calls can reuse them.
    /// </summary>
    public void Preinstantiate(GameObject prefab, int quantity)
    {
        Pool _pool;

        if (_globalPool.TryGetValue(prefab, out _pool))
        {
            _pool.PreInstantiatePooled(quantity);
        }
        else
        {
            _globalPool.Add(prefab, new Pool(prefab));

            _globalPool.TryGetValue(prefab, out _pool);

            _pool.PreInstantiatePooled(quantity);
        }
    }

}
