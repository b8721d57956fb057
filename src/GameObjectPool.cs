/*
 * Plain C# pool of prefab instances grouped under one parent GameObject named after the pool. It
 * prewarms instances inactive, hands them out active from the front of the free list, and grows on
 * demand when the list is empty. SetInPool takes instances back inactive, and DestroyPool destroys
 * every instance and the parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool 
{
    private readonly GameObject Parent;
    protected GameObject Prefab;
    public List<GameObject> FreeGameObjects = new List<GameObject>();
    public List<GameObject> AllInstances = new List<GameObject>();

    public GameObjectPool(string PoolName ,GameObject prefab, int initialCount) 
    {
        if (Parent == null)
        {
            Parent = new GameObject(PoolName);
        }
        Prefab = prefab;
        for (int i = 0; i < initialCount; i++) 
        {
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            FreeGameObjects.Add(go);
            AllInstances.Add(go);
            go.SetActive(false);
            go.transform.parent = Parent.transform;
        }
    }
    
    /// <summary>
    /// Devuelve un gameobject del pool. Si el pool está vacío se crea una nueva instancia y se añade al pool.
    /// </summary>
    /// <returns>The from pool.</returns>
    public GameObject GetFromPool()
    {
        GameObject retGameObj = null;
        if (FreeGameObjects.Count > 0) 
        {
            // Takes from the front; RemoveAt(0) shifts the remaining entries down.
            retGameObj = FreeGameObjects[0];
            FreeGameObjects.RemoveAt(0);
        } 
        else 
        {
            retGameObj = UnityEngine.Object.Instantiate(Prefab) as GameObject;
            // Tracked here so that SetInPool later accepts it.
            AllInstances.Add(retGameObj);
		    retGameObj.transform.parent = Parent.transform;
        }
        retGameObj.SetActive(true);
        return retGameObj;
    }

    public void SetInPool(GameObject go) 
    {
        // Objects this pool did not create are ignored.
        if (AllInstances.Contains(go))
        {
            go.SetActive(false);
            FreeGameObjects.Add(go);
        }
    }

    public void DestroyPool()
    {
        for (int i = 0; i < AllInstances.Count; i++) 
        {
            GameObject.Destroy(AllInstances[i]);
        }
        AllInstances.Clear();
        FreeGameObjects.Clear();
        AllInstances.TrimExcess();
        FreeGameObjects.TrimExcess();

        GameObject.Destroy(Parent);
        // After this call the pool holds no prefab or parent.
        Prefab = null;
    }

}
