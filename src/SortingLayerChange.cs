/*
 * Applies a chosen sorting layer and order to the object's Renderer at Start, and lets other code
 * change both later. The values are stored even when no Renderer is present.
 */
using UnityEngine;

public class SortingLayerChange : MonoBehaviour
{
    public string sortingLayerName = string.Empty;
    public int sortingOrder;

	// Use this for initialization
	void Start ()
    {
        SetSortingLayer(sortingLayerName, sortingOrder);
	}

    public void SetSortingLayer(string name, int order)
    {
        sortingLayerName = name;
        sortingOrder = order;

        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().sortingLayerName = name;
            GetComponent<Renderer>().sortingOrder = order;
        }
    }
}
