/*
 * Sets up PathologicalGames spawn pools. CreateObjPool finds or creates a named pool parented
 * under a given object with an identity local transform. It then adds a prefab pool for the given
 * prefab with preload, culling and FIFO instance limits. BloodPool and LifeBarPrefab supply fixed
 * names for callers.
 */
using UnityEngine;
using PathologicalGames;

public class ObjPoolManager : Singleton<ObjPoolManager>
{
	public ObjPoolManager()
	{
		
	}

	public string BloodPool
	{
		get
		{
			return "Blood";
		}
	}

	public string LifeBarPrefab
	{
		get
		{
			return "life_bar";
		}
	}

	public void CreateObjPool(GameObject obj, string poolName, Transform prefab, int preloadAmount = 30, int cullAbove = 30, int cullDelay = 300, int limitAmount = 50)
	{
		SpawnPool pool = null;
		// The parent and local transform are set only for a newly created pool; an existing pool
		// keeps its current group placement.
		if(!PathologicalGames.PoolManager.Pools.ContainsKey(poolName))
		{
			pool = PathologicalGames.PoolManager.Pools.Create(poolName);
			pool.group.parent = obj.transform;
			pool.group.localPosition = Vector3.zero;
			pool.group.localScale = new Vector3(1f, 1f, 1f);
			pool.group.localRotation = Quaternion.identity;
		}
		else
		{
			pool = PathologicalGames.PoolManager.Pools[poolName];
		}
		
		createPrefabPool(prefab, pool, preloadAmount, cullAbove, cullDelay, limitAmount);

	}

	private void createPrefabPool(Transform prefab, SpawnPool pool, int preloadAmount, int cullAbove, int cullDelay, int limitAmount)
	{
		PrefabPool _prefabPool = new PrefabPool(prefab);
		if (!pool._perPrefabPoolOptions.Contains(_prefabPool))
		{
			_prefabPool = new PrefabPool(prefab);
			_prefabPool.preloadAmount = preloadAmount;
			// Despawned instances beyond cullAbove (30 by default) are culled after cullDelay (300
			// by default).
			_prefabPool.cullDespawned = true;
			_prefabPool.cullAbove = cullAbove;
			_prefabPool.cullDelay = cullDelay;
			_prefabPool.limitInstances = true;
			_prefabPool.limitAmount = limitAmount;
			// With FIFO limiting, spawning past limitAmount (50 by default) reuses the oldest
			// active instance.
			_prefabPool.limitFIFO = true;
			pool._perPrefabPoolOptions.Add(_prefabPool);
			// Passes the options entry just appended, which is the last in the list, so the pool
			// is built from those settings.
			pool.CreatePrefabPool(pool._perPrefabPoolOptions[pool._perPrefabPoolOptions.Count - 1]);
		}
	}
}
