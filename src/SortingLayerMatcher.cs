/*
 * Keeps this object's Renderer on the same sorting layer and order as targetMatch. Both are copied
 * once in Start and then rechecked every frame, so later changes to the target carry over. Both
 * renderers must exist.
 */
using UnityEngine;

public class SortingLayerMatcher : MonoBehaviour
{
    public Renderer targetMatch;

    Renderer renderer;

	// Use this for initialization
	void Start ()
    {
        renderer = GetComponent<Renderer>();

        renderer.sortingLayerID = targetMatch.sortingLayerID;
        renderer.sortingOrder = targetMatch.sortingOrder;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (renderer.sortingLayerID != targetMatch.sortingLayerID)
        {
            renderer.sortingLayerID = targetMatch.sortingLayerID;
        }
        if (renderer.sortingOrder != targetMatch.sortingOrder)
        {
            renderer.sortingOrder = targetMatch.sortingOrder;
        }
    }
}
