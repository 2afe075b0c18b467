/*
 * Groups several prefab pools by index, each parented under its own child object named after the
 * prefab, beneath the given transform. Calls pass through to the chosen Pool or to all of them.
 */
using UnityEngine;

public class PoolArray {

    Pool[] _poolArray;

    public PoolArray(GameObject[] prefabs, float timeToLive, Transform parentTransform)
    {
        _poolArray = new Pool[prefabs.Length];

        for (int i =0; i < prefabs.Length; i++)
        {
            GameObject go = new GameObject(prefabs[i].name);
            go.transform.parent = parentTransform;
            
            // Uses the Pool constructor that creates no instances and does not check for a
            // PoolObject component.
            _poolArray[i] = new Pool(prefabs[i], timeToLive, go.transform);
            
        }
    }

    public GameObject GetRandomElement(bool getOnlyPooled)
    {
        // The integer Range excludes its maximum, so the index runs from 0 to Length - 1.
        int _index = Random.Range(0, _poolArray.Length);
        return _poolArray[_index].GetElement(getOnlyPooled);
    }
    public GameObject GetElement(int index, bool getOnlyPooled)
    {
        return _poolArray[index].GetElement(getOnlyPooled);
    }

    public void CleanUpInactives()
    {
        foreach(Pool p in _poolArray)
        {
            p.CleanUpInactives();
        }
    }
    
    public void Preinstantiate(int quantity)
    {
        foreach (Pool p in _poolArray)
        {
            p.PreInstantiatePooled(quantity);
        }
    }

    /// <summary>
    /// Adds instances only to the pool at index, which must be within the prefab array.
    /// </summary>
    public void Preinstantiate(int index, int quantity)
    {
        _poolArray[index].PreInstantiatePooled(quantity);
    }

}
