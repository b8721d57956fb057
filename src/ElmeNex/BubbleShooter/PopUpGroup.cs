/*
 * Serializable popup-group data: an exclusive flag and layer prefabs, each paired with a
 * PopUpBlock.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


namespace ElmeNex.BubbleShooter
{
	[System.Serializable]
	public class PopUpGroupData
	{
		public PopUpLayer popupPrefab;
        public PopUpBlock below;
	}

	public class PopUpGroupAsset : ScriptableObject {
		public bool exclusive;
		public List<PopUpGroupData> prefab = new List<PopUpGroupData>();
	}
}
