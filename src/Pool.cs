/*
 * Reuses instances of one prefab instead of creating and destroying them. Every instance is a
 * PoolObject kept in a shared list and flagged active or inactive, and requests return the first
 * inactive entry or, unless limited to pooled objects, a new instance. Instances inactive for
 * longer than the time to live can be destroyed and dropped by CleanUpInactives.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool
{
    List<PoolObject> _poolList;
    float _timeToLive;

    GameObject _pooledPrefab;
    public System.Collections.Generic.List<PoolObject> poolList
    {
        get
        {
            return _poolList;
        }
    }

    Transform _parentTransform;

    /// <summary>
    /// Defaults to a 5 second time to live and parents instances under a "&lt;name&gt; Pool" scene
    /// object, found by name or created.
    /// </summary>
    public Pool(GameObject prefab)
    {
        _pooledPrefab = prefab;
        _timeToLive = 5f;
        _poolList = new List<PoolObject>();

        GameObject _parentObject = GameObject.Find(prefab.name + " Pool");

        if (!_parentObject)
        {
            _parentObject = new GameObject();
        }

        _parentObject.name = prefab.name + " Pool";

        _parentTransform = _parentObject.transform;

    }
    public Pool(GameObject prefab, float timeToLive, Transform parent)
    {
        _pooledPrefab = prefab;
        _timeToLive = timeToLive;
        _poolList = new List<PoolObject>();
        _parentTransform = parent;
    }
    /// <summary>
    /// Rejects a prefab without a PoolObject component by logging an error, pausing the editor and
    /// returning before any field is set.
    /// </summary>
    public Pool(GameObject prefab, float timeToLive, Transform parent, int preinstantiateQuantity)
    {
        if (prefab.GetComponent<PoolObject>() == null)
        {
            Debug.LogError("New Pool object does not contain PoolObject component!");
            Debug.Break();
            return;
        }

        _pooledPrefab = prefab;
        _timeToLive = timeToLive;
        _poolList = new List<PoolObject>();
        _parentTransform = parent;

        PreInstantiatePooled(preinstantiateQuantity);
    }
    public int Count
    {
        get
        {
            return _poolList.Count;
        }
    }
    public GameObject PooledPrefab
    {
        get
        {
            return _pooledPrefab;
        }
    }
    public float TimeToLive
    {
        get
        {
            return _timeToLive;
        }
        set
        {
            _timeToLive = value;
        }
    }

    public GameObject GetElement(bool onlyPooled)
    {
        return GetElement(Vector3.zero, Quaternion.identity, onlyPooled);
    }
    /// <summary>
    /// Returns null only when onlyPooled is true and no inactive entry exists; the null check skips
    /// entries whose objects were destroyed.
    /// </summary>
    public GameObject GetElement(Vector3 position, Quaternion rotation, bool onlyPooled)
    {
        PoolObject pooledObject = null;

        //look for an available object
        pooledObject = _poolList.Find(x => x != null && !x.IsActive);


        //if none found and it's not set to getting only pooled Objects...
        if (!pooledObject && !onlyPooled)
        {
            //... instantiate a new object
            pooledObject = InstantiatePooled(position, rotation);
        }
            

        //if return not null, reset initial position, euler and return it
        //Otherwise returns null
        if (pooledObject)
        {
            // Reused objects are moved to the requested pose here because they still hold their
            // last position and rotation.
            pooledObject.transform.position = position;
            pooledObject.transform.rotation = rotation;
            pooledObject.IsActive = true;
            return pooledObject.gameObject;
        }

        return null;

    }

    /// <summary>
    /// Unlike GetElement, a reused object keeps its previous pose; only a newly created one gets
    /// the given position and rotation.
    /// </summary>
    public PoolObject GetElementPoolObject(Vector3 position, Quaternion rotation, bool onlyPooled)
    {
        PoolObject pooledObject = null;

        //look for an available object
        pooledObject = _poolList.Find(x => !x.IsActive);


        //if none found and it's not set to getting only pooled Objects...
        if (!pooledObject && !onlyPooled)
        {
            //... instantiate a new object
            pooledObject = InstantiatePooled(position, rotation);
        }

        if (pooledObject)
            pooledObject.IsActive = true;

        return pooledObject;

    }

    /// <summary>
    /// Requires the prefab to carry a PoolObject component. The new instance starts inactive so
    /// that callers decide when to activate it.
    /// </summary>
    PoolObject InstantiatePooled(Vector3 position, Quaternion rotation)
    {
        //instantiate new GO at default position and rotation
        GameObject go = (GameObject)Object.Instantiate(_pooledPrefab, position, rotation);
        //put it under the PoolParent transform
        go.transform.parent = _parentTransform;

        PoolObject pooledObject = go.GetComponent<PoolObject>();
        pooledObject.IsActive = false;

        // Hands the instance the same list object this pool stores, not a copy.
        pooledObject._poolList = _poolList;

        _poolList.Add(pooledObject);

        return pooledObject;
    }

    public void PreInstantiatePooled(int quantity)
    {
        PreInstantiatePooled(quantity, Vector3.zero, Quaternion.identity);
    }

    public void PreInstantiatePooled(int quantity, Vector3 position, Quaternion rotation)
    {
        for (int i = 0; i < quantity; i++)
        {
            InstantiatePooled(position, rotation);
        }
    }

    /// <summary>
    /// Iterating a copy lets entries be removed from the list during the loop; with a time to live
    /// of 5, an object inactive since time 10 is removed at time 16 but kept at time 14.
    /// </summary>
    public void CleanUpInactives()
    {
        PoolObject[] _tmp = new PoolObject[_poolList.Count];

        _poolList.CopyTo(_tmp);

        foreach (PoolObject e in _tmp)
        {
            if (!e.IsActive)
            {
                if (Time.time - e.LastActivationTime > _timeToLive)
                {
                    _poolList.Remove(e);
                    GameObject.Destroy(e.gameObject);
                }
            }
        }

    }

    /// <summary>
    /// Destroys the objects but leaves their entries in the list; they then compare equal to null,
    /// and GetElement's lookup passes over them.
    /// </summary>
    public void DestroyAll()
    {
        for (int i = _poolList.Count; i > 0; i--)
        {
            PoolObject e = _poolList[i - 1];

            if (e && e.gameObject)
            {
                GameObject.Destroy(e.gameObject);
            }
        }
    }

}
