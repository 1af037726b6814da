/*
 * Activates one enableTargets entry by index; indices past the end and null entries are ignored.
 */
using UnityEngine;

public class ProxyEnabler : MonoBehaviour
{
	public GameObject[] enableTargets;

	public void ProxyEnable(int index)
	{
		if(index < enableTargets.Length && 
		   enableTargets[index] != null){
			enableTargets[index].SetActive(true);
		}
	}
}
