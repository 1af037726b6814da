/*
 * Sets up the briefing screen. Init recolours the asteroid with the briefing materials and hides
 * its surfaces, then shows either the detonate button (all bombs armed) or the level number. It
 * then wobbles each unarmed bomb slot in turn and reveals the next button after the last one,
 * which sets BombslotPopupDone and raises OnNextButtonVisible.
 */
using UnityEngine;

public class BriefingBehaviour : MonoBehaviour
{
	public GUIBehaviour guiBehaviour;
	public tk2dTextMesh levelNumberText;
	public tk2dSprite vehicleSprite;
	public GameObject nextButton;
	public GameObject detonateButton;

	public System.Action OnNextButtonVisible;

	/// <summary>
	/// Set to the max delay in Awake and lowered to the min delay after the first popup, so later
	/// briefings start sooner.
	/// </summary>
	private float bombSlotStartDelay;
	private bool bombslotPopupDone;
	public bool BombslotPopupDone { get { return bombslotPopupDone; } }
	public float bombslotPopupMaxStartDelay = 1.5f;
	public float bombslotPopupMinStartDelay = 0.75f;
	public float bombslotBetweenDelay = 0.3f;

	void Awake() {
		bombSlotStartDelay = bombslotPopupMaxStartDelay;
	}

	// Use this for initialization
	void Start()
	{
		// Level is zero-based, so level 0 displays "Asteroid #1".
		levelNumberText.text = "Asteroid #" + (CampaignDataAccess.Level + 1);
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void Init() {
		ColorLevelGreen();

		if(guiBehaviour.gameManager.areAllBombsArmed) {
			detonateButton.SetActive(true);
			levelNumberText.gameObject.SetActive(false);
		} else {
			detonateButton.SetActive(false);
			levelNumberText.gameObject.SetActive(true);
		}
		StartBombSlotPopup();
	}

	void ColorLevelGreen() {
		foreach(FillMeshDataSet set in guiBehaviour.gameManager.asteroidBehaviour.foregroundFillMeshes) {
			set.fillMesh.GetComponent<Renderer>().material = guiBehaviour.gameManager.briefingForegroundMaterial;
		}
		foreach(FillMeshDataSet set in guiBehaviour.gameManager.asteroidBehaviour.backgroundFillMeshes) {
			set.fillMesh.GetComponent<Renderer>().material = guiBehaviour.gameManager.briefingBackgroundMaterial;
		}
		foreach(GameObject obj in guiBehaviour.gameManager.asteroidBehaviour.foregroundSurfaces) {
			obj.SetActive(false);
		}
		foreach(GameObject obj in guiBehaviour.gameManager.asteroidBehaviour.backgroundSurfaces) {
			obj.SetActive(false);
		}
	}

	public void UpdateVehicleSprite() {
		if(!vehicleSprite.gameObject.activeSelf) {
			vehicleSprite.gameObject.SetActive(true);
		}

		// Vehicle ids do not map directly to sprite ids (0 shows 1, 2 shows 0); any id outside 0
		// to 5 hides the sprite.
		switch(guiBehaviour.gameManager.playerData.vehicle) {
		case 0:
			vehicleSprite.SetSprite(1);
			break;
		case 1:
			vehicleSprite.SetSprite(2);
			break;
		case 2:
			vehicleSprite.SetSprite(0);
			break;
		case 3:
			vehicleSprite.SetSprite(3);
			break;
		case 4:
			vehicleSprite.SetSprite(4);
			break;
		case 5:
			vehicleSprite.SetSprite(5);
			break;
		default:
			vehicleSprite.gameObject.SetActive(false);
			break;
		}
	}

	void StartBombSlotPopup() {
		// If either object is missing, nothing is scheduled and BombslotPopupDone keeps its
		// previous value.
		if(guiBehaviour.gameManager.bombslotParent != null && nextButton != null) {
			bombslotPopupDone = false;
			BombSlotBehaviour[] behaviours = guiBehaviour.gameManager.bombslotParent.GetComponentsInChildren<BombSlotBehaviour>();
			int cnt = 0;
			for(int i = 0; i < behaviours.Length; ++i) {
				if(!behaviours[i].Armed) {
					// With a 1.5 start and 0.3 gap, the third unarmed slot (cnt 2) wobbles at 2.1
					// seconds.
					behaviours[i].WobleMarker(bombSlotStartDelay + bombslotBetweenDelay * cnt);
					cnt += 1;
				}
			}

			nextButton.transform.localScale = Vector3.zero;
			// With three unarmed slots this is 1.5 + 0.9 = 2.4 seconds, after the last marker;
			// with none it is just the start delay.
			float delay = bombSlotStartDelay + bombslotBetweenDelay * cnt;
			// Invoke finds the method by its name string, so renaming ShowNextButton stops the
			// call.
			Invoke("ShowNextButton", delay);

			bombSlotStartDelay = bombslotPopupMinStartDelay;
		}
	}

	void ShowNextButton() {
		bombslotPopupDone = true;
		nextButton.GetComponent<TransformerManager>().PlayTransform("Wobble");

		if(OnNextButtonVisible != null)
			OnNextButtonVisible();
	}
}
