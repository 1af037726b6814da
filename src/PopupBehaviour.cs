/*
 * Shows a single shared yes/no popup: Instance creates it from the Resources prefab on first use,
 * Popup fills its texts, positions and layers it and adds a callback, and the button handlers
 * report true or false.
 */
using UnityEngine;

public class PopupBehaviour : MonoBehaviour
{
	private static PopupBehaviour instance;
	public static PopupBehaviour Instance{
		get{
			if(instance == null){
				// The new object is deactivated at once; Popup later activates only the object
				// held in the popup field.
				instance = Instantiate(Resources.Load<GameObject>("Prefabs/GUI/Popup")).GetComponent<PopupBehaviour>();
				instance.gameObject.SetActive(false);
			}
			return instance;
		}
	}

	public System.Action<bool> onChoiseDone;

	public GameObject popup;

	public tk2dTextMesh body;
	public tk2dTextMesh okButton;
	public tk2dTextMesh cancelButton;
		

	#region Static methods
	public static void Popup(System.Action<bool> choiseDone, Vector3 position = default(Vector3), string body = "Something Happened",
	                         string okButton = "Ok", string cancelButton = "Cancel", int layer = 0)
	{
		if(Instance == null){ return;}
		// Callbacks accumulate with +=, so a second Popup before any press makes one press notify
		// both.
		Instance.onChoiseDone += choiseDone;

		Instance.body.text = body;
		Instance.okButton.text = okButton;
		Instance.cancelButton.text = cancelButton;

		Instance.popup.transform.position = position;

		Instance.popup.SetActive(true);
		Instance.popup.transform.ChangeLayersRecursively(layer);
	}
	#endregion

	public void OnOkPressed()
	{
		// Cleared and hidden before invoking, so each callback fires only once and a popup that
		// a callback opens stays.
		System.Action<bool> choiseDone = Instance.onChoiseDone;
		Instance.onChoiseDone = null; //Remove after use
		
		Instance.popup.SetActive(false);
		if(choiseDone != null){
			choiseDone(true);
		}
	}

	public void OnCancelPressed()
	{
		System.Action<bool> choiseDone = Instance.onChoiseDone;
		Instance.onChoiseDone = null; //Remove after use
		
		Instance.popup.SetActive(false);
		if(choiseDone != null){
			choiseDone(false);
		}
	}

}
