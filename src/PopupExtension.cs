/*
 * Sets the layer of a transform's object and every descendant, recursing depth-first.
 */
using UnityEngine;

public static class PopupExtension
{
	public static void ChangeLayersRecursively(this Transform trans, int layer)
	{
		trans.gameObject.layer = layer;
		foreach (Transform child in trans)
		{
			child.ChangeLayersRecursively(layer);
		}
	}
}
