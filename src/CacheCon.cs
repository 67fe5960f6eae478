/*
 * Pools PaiItem objects: GetItem reuses the oldest cached item or instantiates the prefab,
 * reparents and activates it, then copies the prefab's properties onto it; Cache parks items
 * hidden under this object.
 */
using System.Collections.Generic;
using KMono;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class CacheCon:KMono.KMono {
	public PaiItem itemPrefab;
	List<PaiItem> list = new List<PaiItem> ();
	public PaiItem GetItem(Transform parent){
		PaiItem result;
		if (list.Count > 0) {
			result = list[0];
			list.RemoveAt(0);
		} else {
			result = Instantiate(itemPrefab);
		}
		result.gameObject.SetActive (true);
		result.transform.SetParent (parent);
		KMonoTool.CopyGameObjectProperties (itemPrefab.gameObject, result.gameObject);
		return result;
	}

	public void Cache(PaiItem item){
		item.transform.SetParent (transform);
		item.gameObject.SetActive (false);
		list.Add (item);
	}
}
