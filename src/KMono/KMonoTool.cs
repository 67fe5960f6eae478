using System;
using UnityEngine;
using UnityEngine.UI;

namespace KMono
{
	public static class KMonoTool
	{
		/// <summary>
		/// "atlas:name" names the sprite name inside atlas; withSize sizes the image to the sprite.
		/// </summary>
		public static void SetSpriteWithSize(this Image img, string path, bool withSize = true)
		{
			Sprite sp = Resources.Load<Sprite>(path.Replace(':', '/'));
			img.sprite = sp;
			if (withSize && sp != null)
			{
				img.rectTransform.sizeDelta = sp.textureRect.size;
			}
		}

		public static void CopyGameObjectProperties(GameObject from, GameObject to)
		{
			Transform f = from.transform, t = to.transform;
			t.localPosition = f.localPosition;
			t.localScale = f.localScale;
			t.localRotation = f.localRotation;
			RectTransform rf = f as RectTransform, rt = t as RectTransform;
			if (rf != null && rt != null)
			{
				rt.sizeDelta = rf.sizeDelta;
			}
		}

		/// <summary>
		/// Calls cb for each direct child of parent that holds a T.
		/// </summary>
		public static void DoInChild<T>(Transform parent, Action<T> cb) where T : Component
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				T item = parent.GetChild(i).GetComponent<T>();
				if (item != null)
				{
					cb(item);
				}
			}
		}
	}
}
