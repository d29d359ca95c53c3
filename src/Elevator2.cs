/*
 * Elevator that opens its two doors while its linked button reports enabled, and captures live
 * critters that touch it while open. Start fixes the door targets, sets render orders and
 * subscribes OpenClose to button presses. Update slides the doors toward their open or closed
 * spots and publishes the screen-space corners of NW and SE as a global shader vector. Captured
 * critters get a mask material and the Elevator sorting layer.
 */
using UnityEngine;

public class Elevator2 : LevelObject2 {
	public Material DefaultMaskMaterial;
	internal Transform transform;
	public GameObject NW;
	public GameObject SE;
	public GameObject DoorL;
	public GameObject DoorR;
	/// <summary>
	/// Open targets for the doors, 48 units either side of where the elevator stood when Start ran;
	/// Update moves the doors here while Enabled and back to the centre otherwise.
	/// </summary>
	Vector3 vecDoorL;
	Vector3 vecDoorR;
	public BoxCollider2D IngameCollider;
	public BoxCollider2D LevelEditorCollider;

	private Vector3 vecLastPos = new Vector3(-9999,-9999,0); // so we trigger an update on the first frame
	private Matrix4x4 matLastCam;
	private string strSortingLayerName = "Elevator";

	void Start() {
		transform = base.transform;

		// Door rendering order
		DoorL.GetComponent<SpriteRenderer>().sortingOrder = Renderer.sortingOrder + 100;
		DoorR.GetComponent<SpriteRenderer>().sortingOrder = Renderer.sortingOrder + 99;

		vecDoorL = transform.position - Vector3.right * 48;
		vecDoorR = transform.position + Vector3.right * 48;

		InputOutput.Subscribe("buttonPress", OpenClose);

		// default level editor behavior for movers
		LevelEditorCollider.enabled = false;
		IngameCollider.enabled = true;

		Renderer.sortingOrder = 0;
	}

	public void Unsubscribe() {
		InputOutput.Unsubscribe("buttonPress", OpenClose);
	}

	public override LevelObject GenerateType() {
		return new Elevator(); // edit return type when class is created
	}

	public override void ToggleInEditor() {
		transform = base.transform;
		if(Enabled) {
			DoorL.transform.position = transform.position - Vector3.right * 48;
			DoorR.transform.position = transform.position + Vector3.right * 48;

		}
		else {
			DoorL.transform.position = DoorR.transform.position = transform.position;
		}
		Renderer.sortingOrder = 0;
	}

	/// <summary>
	/// Mask coordinates are recomputed only when the elevator or the camera view changed since the last frame; the
	/// sentinel start position forces the first pass.
	/// </summary>
	void Update() {

		// update mask coordinates
		Matrix4x4 matCam = CamMobile.Instance.Camera.projectionMatrix * CamMobile.Instance.Camera.worldToCameraMatrix;
		if(vecLastPos != transform.position || matCam != matLastCam) {
			matLastCam = matCam;
			Shader.SetGlobalFloat("_ScreenWidth", (float)Screen.width);
			Shader.SetGlobalFloat("_ScreenHeight", (float)Screen.height);

			// Packs the screen positions of the NW and SE markers as (NW.x, NW.y, SE.x, SE.y) for
			// the mask shader, next to the screen size set just above.
			Vector4 v4tmp = new Vector4(CamMobile.Instance.Camera.WorldToScreenPoint(NW.transform.position).x,
										CamMobile.Instance.Camera.WorldToScreenPoint(NW.transform.position).y,
										CamMobile.Instance.Camera.WorldToScreenPoint(SE.transform.position).x,
										CamMobile.Instance.Camera.WorldToScreenPoint(SE.transform.position).y);
			Shader.SetGlobalVector("_MaskCoords", v4tmp);
		}

		// move doors
		if(Enabled) {
			// 800/12.5 gives 64 units per second; MoveTowards lands exactly on the target, which
			// the exact comparison in AreDoorsClosed depends on.
			DoorL.transform.position = Vector3.MoveTowards(DoorL.transform.position, vecDoorL, 800/12.5f*Time.deltaTime);
			DoorR.transform.position = Vector3.MoveTowards(DoorR.transform.position, vecDoorR, 800/12.5f*Time.deltaTime);
		}
		else {
			DoorL.transform.position = Vector3.MoveTowards(DoorL.transform.position, transform.position, 800/12.5f*Time.deltaTime);
			DoorR.transform.position = Vector3.MoveTowards(DoorR.transform.position, transform.position, 800/12.5f*Time.deltaTime);
		}

		vecLastPos = transform.position;
	}

	public bool AreDoorsClosed {
		get {
			if(DoorL.transform.position == transform.position && DoorR.transform.position == transform.position) {
				return true;
			}
			return false;
		}
	}

	private void OpenClose(LevelObject2 sender, object args) {
		// Only the button whose UniqueID matches Activator drives this elevator, and the elevator
		// copies that button's Enabled state rather than toggling.
		if(sender.UniqueID == Activator) {

			// met criteria for opening
			if(Enabled == false && sender.Enabled == true) {
				SoundManager.PlayOnce("elevatorOpen");
			}

			Enabled = sender.Enabled;
		}
	}

	void OnTriggerEnter2D(Collider2D collider) {
		if(!Enabled || !enabled) return;
		CheckCapture(collider);
	}

	void OnTriggerStay2D(Collider2D collider) {
		if(!Enabled || !enabled) return;
		CheckCapture(collider);
	}

	void CheckCapture(Collider2D collider) {
		if(collider.gameObject.layer == 12) {
			Critter2 critter = collider.gameObject.GetComponent<Critter2>();
			// Captured is set first, so the Stay callbacks on later frames skip this critter.
			if(critter && !critter.Dead && !critter.Captured) {
				critter.Captured = true;
				critter.IsGrabbable = false;
				critter.gameObject.layer = 14;
				// Each critter gets its own material instance, so the shared DefaultMaskMaterial
				// asset is never modified.
				critter.Renderer.material = Object.Instantiate(DefaultMaskMaterial);
				critter.Renderer.sortingOrder = Random.Range(Renderer.sortingOrder, Renderer.sortingOrder + 98);
				critter.Renderer.sortingLayerName = strSortingLayerName;
				critter.CapturedFX.Play();
				critter.DisableMisc();
				LevelLoader.LevelCurrent.Rules.SaveCritter(critter);
				AudioSource.Play();
			}
		}
	}
}
