/*
 * Gives a GUI object a reference to its GameManager.
 */
using UnityEngine;

public class GUIBehaviour : MonoBehaviour {
	public GameManager gameManager;
}
