/*
 * A serializable holder for one fill mesh object, as listed by AsteroidBehaviour.
 */
using UnityEngine;

[System.Serializable]
public class FillMeshDataSet {
	public GameObject fillMesh;
}
