/*
 * Holds an asteroid's foreground and background fill meshes and surface objects as serialized
 * lists, which start empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class AsteroidBehaviour : MonoBehaviour {
	public List<FillMeshDataSet> foregroundFillMeshes = new List<FillMeshDataSet>();
	public List<FillMeshDataSet> backgroundFillMeshes = new List<FillMeshDataSet>();
	public List<GameObject> foregroundSurfaces = new List<GameObject>();
	public List<GameObject> backgroundSurfaces = new List<GameObject>();
}
