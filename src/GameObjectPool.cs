/*
 * Keeps pools of inactive copies of prefabs, each pool in its own folder object under a shared
 * "GameObjectPools" root or a given parent. SetUpPool finds or creates a PoolInfo in the static
 * GOPool list and fills a new one with startAmount copies. It returns a GameObjectPoolHandle whose
 * Generate hands out inactive copies and grows the pool when none is free.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Settings and bookkeeping for one pool. folder holds every copy, active or not. available rises
/// for each copy created and falls when Generate reuses one.
/// </summary>
public class PoolInfo
{
    public int poolID;
    public GameObject prefab;
    public string prefabPath;
    public GameObject folder;
    public int available;
    public int startAmount = 5;
    public int increaseAmount = 5;
    public bool isHardLimited = false;
    public int hardLimit = 10;
}

public static class GameObjectPool
{
    private static GameObject root;
    //DEFAULT VALUES
    public static int standartStartAmount = 5;
    /// <summary>
    /// Together with standartStartAmount above, these values are used by the single-argument
    /// SetUpPool overloads.
    /// </summary>
    public static int standartIncreaseAmount = 5;
    public static bool standartIsHardLimited = false;
    public static int standartHardLimit = 10;

    public static List<PoolInfo> GOPool = new List<PoolInfo>();

    public static GameObjectPoolHandle SetUpPool(string prefabPath, int startAmount, int increaseAmount, bool useHardLimit, int hardLimit, Transform folderParent)
    {
        CheckRoot();
        // A null parent becomes the root, and the lookup below compares against this replaced
        // value.
        if (folderParent == null)
        {
            folderParent = root.transform;
        }

        for (int i = 0; i < GOPool.Count; i++)
        {
            // A pool with the same path and folder parent is returned unchanged, and the amounts
            // and limits passed to this call are ignored.
            if (GOPool[i].prefabPath == prefabPath && folderParent == GOPool[i].folder.transform.parent)
            {
                return new GameObjectPoolHandle(GOPool[i]);
            }
        }

        PoolInfo pool = new PoolInfo();
        // The path must name a prefab in a Resources folder. Otherwise prefab is null and reading
        // its name below throws.
        pool.prefab = Resources.Load<GameObject>(prefabPath);
        pool.prefabPath = prefabPath;
        pool.startAmount = startAmount;
        pool.increaseAmount = increaseAmount;
        pool.isHardLimited = useHardLimit;
        pool.hardLimit = hardLimit;
        pool.folder = new GameObject(pool.prefab.name + "Pool");


        if (folderParent == null)
        {
            pool.folder.transform.parent = root.transform;
        }
        else
        {
            pool.folder.transform.parent = folderParent;
        }
        pool.folder.transform.position = pool.folder.transform.parent.position;

        GOPool.Add(pool);
        // The ID equals the list index. ClearAll and CleanUp only ever empty the whole list.
        pool.poolID = GOPool.IndexOf(pool);


        AddMoreGameObjects(pool, pool.startAmount);
        return new GameObjectPoolHandle(pool);
    }
    public static GameObjectPoolHandle SetUpPool(GameObject gameObject, int startAmount, int increaseAmount, bool useHardLimit, int hardLimit, Transform folderParent)
    {
        CheckRoot();
        if (folderParent == null)
        {
            folderParent = root.transform;
        }
        foreach (var item in GOPool)
        {
            // Pools are matched by prefab name here, so two different objects with the same name
            // and parent share one pool.
            if (item.prefab.name == gameObject.name && folderParent == item.folder.transform.parent)
            {
                return new GameObjectPoolHandle(item);
            }
        }

        PoolInfo pool = new PoolInfo();
        pool.prefab = gameObject;
        pool.startAmount = startAmount;
        pool.increaseAmount = increaseAmount;
        pool.isHardLimited = useHardLimit;
        pool.hardLimit = hardLimit;
        pool.folder = new GameObject(pool.prefab.name + "Pool");

        if (folderParent == null)
        {
            pool.folder.transform.parent = root.transform;
        }
        else
        {
            pool.folder.transform.parent = folderParent;
        }
        pool.folder.transform.position = pool.folder.transform.parent.position;


        GOPool.Add(pool);
        pool.poolID = GOPool.IndexOf(pool);


        AddMoreGameObjects(pool, pool.startAmount);
        return new GameObjectPoolHandle(pool);
    }

    public static GameObjectPoolHandle SetUpPool(string prefabPath)
    {
        return SetUpPool(prefabPath, standartStartAmount, standartIncreaseAmount, standartIsHardLimited, standartHardLimit, null);
    }

    public static GameObjectPoolHandle SetUpPool(GameObject gameObject)
    {
        return SetUpPool(gameObject, standartStartAmount, standartIncreaseAmount, standartIsHardLimited, standartHardLimit, null);
    }

    public static void ClearPool(PoolInfo pool)
    {
        // Destroying the folder destroys every copy, active ones too. The replacement folder goes
        // under the root whatever parent the pool had before.
        GameObject.Destroy(pool.folder);
        pool.folder = new GameObject(pool.prefab.name + "Pool");
        pool.folder.transform.parent = root.transform;
    }

    public static void ClearAll()
    {
        GOPool.Clear();
        // Destroying the root removes every folder and copy under it. Folders placed under another
        // parent stay in the scene.
        GameObject.Destroy(root);
        root = null;
        CheckRoot();
    }
    public static void CleanUp()
    {
        // Only forgets the pools; their folders and copies remain in the scene.
        GOPool.Clear();
    }

    /// <summary>
    /// Creates up to amount inactive copies. With a hard limit it stops once the folder
    /// holds hardLimit children, active ones included. Returns the last copy, or null if none was
    /// made.
    /// </summary>
    public static GameObject AddMoreGameObjects(PoolInfo pool, int amount)
    {
        GameObject lastCreated = null;
        for (int i = 0; i < amount; i++)
        {
            // By operator precedence this reads as (limited and below the limit) or not limited.
            if (pool.isHardLimited && pool.folder.transform.childCount < pool.hardLimit || !pool.isHardLimited)
            {
                GameObject tempGo = GameObject.Instantiate(pool.prefab);
                tempGo.transform.parent = pool.folder.transform;
                tempGo.name = pool.prefab.name;
                tempGo.SetActive(false);
                pool.available++;
                lastCreated = tempGo;
            }
        }
        return lastCreated;
    }

    public static PoolInfo FindPoolInfo(int id)
    {
        foreach (PoolInfo item in GOPool)
        {
            if (item.poolID ==id)
            {
                return item;
            }
        }
        return null;

    }

    private static void CheckRoot()
    {
        if (root == null)
        {
            root = new GameObject("GameObjectPools");
        }
    }

}

/// <summary>
/// Thin wrapper around one PoolInfo that hands out its copies.
/// </summary>
public class GameObjectPoolHandle
{
    PoolInfo pool;
    public GameObjectPoolHandle(PoolInfo poolInfo)
    {
        this.pool = poolInfo;
    }

    /// <summary>
    /// Any inactive child counts as free, so callers return an object by deactivating it and
    /// leaving it under the pool folder. When none is free, the pool grows first; a full
    /// hard-limited pool gives null.
    /// </summary>
    public GameObject Generate()
    {
        // Children are scanned in sibling order, so the first inactive one is reused.
        foreach (Transform item in pool.folder.transform)
        {
            if (!item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(true);
                pool.available--;
                return item.gameObject;
            }
        }
        // When the pool grows by several copies, only the last one created is activated and
        // returned. The rest wait inactive for later calls.
        GameObject newObject = GameObjectPool.AddMoreGameObjects(pool, pool.increaseAmount);
        if (newObject != null)
        {
            newObject.SetActive(true);
        }
        return newObject;

    }
}
