using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds pooledAmount inactive clones of each prefab, created in Start.
/// </summary>
public class ObjectPooler : MonoBehaviour {
	public GameObject[] pooledObjects;// these are the objects before instantiated
	public int pooledAmount; // creates multiple objects per pooled object
	List<GameObject> pooledObjectList; // the list holding all of the instantiated objects

	private void Start()
	{
        // creates an empty list of gameobjects, go through it and fill it with our pooled objects...
		pooledObjectList = new List<GameObject>();
		// Clones are added in rounds of one per prefab, so index i holds prefab i %
		// pooledObjects.Length; 2 prefabs and 3 rounds give 6 clones.
		for(int i = 0; i < pooledAmount; i++)
		{
			foreach(GameObject pooledObj in pooledObjects)
			{
                // create a new object from the prefab template, setting it to false means it won't activate
				GameObject clone = Instantiate(pooledObj);
				clone.SetActive(false);
				pooledObjectList.Add(clone);
			}

		}
	}

    // gets the pooled object from the objectList...
    // default the index to -1, we're going to check some things out first
	public GameObject GetPooledObject(int index = -1)
	{
        // check if the index is -1...
        // this means we want something random
        // random will be our default, specific will only be called when we're making the first few objects
		if(index == -1)
		{
            // create a random index
			int randomIndex = Random.Range(0, pooledObjectList.Count); 
			// step forward from the random index, wrapping around with a modulus,
			// until an inactive object is found or the whole list has been checked
			for(int j = 0; pooledObjectList[randomIndex].activeInHierarchy && j < pooledObjectList.Count; j++)
			{
				// With 6 clones, a start of 4 checks 4, 5, 0, 1, 2, 3.
				randomIndex = (randomIndex + 1) % pooledObjectList.Count;
			}
			if(!pooledObjectList[randomIndex].activeInHierarchy)
			{
				return pooledObjectList[randomIndex];
			}
			else
			{
				// When every clone is active, the pool grows by one clone of the first prefab
				// only.
				GameObject clone = Instantiate(pooledObjects[0]);
				clone.SetActive(false);
				pooledObjectList.Add(clone);
				return clone;
			}
		}
		else
		{
			// A specific index must lie within the list, or the lookup throws.
			return pooledObjectList[index];
		}

	}
}
