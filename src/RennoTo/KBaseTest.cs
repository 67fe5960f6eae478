using System;
using System.Collections.Generic;
using UnityEngine;

namespace RennoTo
{
	/// <summary>
	/// Base of the developer test scenes: a set of named test buttons.
	/// </summary>
	public class KBaseTest : MonoBehaviour
	{
		private Dictionary<string, Action> btnDic = new Dictionary<string, Action>();

		void Start()
		{
			InitBtnDic();
		}

		protected virtual void InitBtnDic()
		{
		}

		protected void Add(string name, Action action)
		{
			btnDic[name] = action;
		}

		/// <summary>
		/// Presses the test button with that name.
		/// </summary>
		public void OnBtnClick(string name)
		{
			Action action;
			if (btnDic.TryGetValue(name, out action))
			{
				action();
			}
			else
			{
				Debug.Log("KBaseTest: no button " + name);
			}
		}
	}
}
