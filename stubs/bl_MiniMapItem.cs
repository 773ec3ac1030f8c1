// Stand-in for bl_MiniMapItem, a minimap asset's item: it keeps whether its icon is on the map.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour {
	public bool onMap = true;

	public void DestroyItem (bool inmediate) {
		onMap = false;
		System.Console.WriteLine ("minimap: icon of " + gameObject.name + " removed");
	}
}
