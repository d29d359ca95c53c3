/*
 * Drives the on-screen aiming marker for a selected PhysObject2. Start caches renderers and hides
 * them, spawns the arrow, creates the dummy square and circle rigidbodies on PhysObject2, and
 * parents the marker and arrow to the level container; it needs LevelLoader.Instance and
 * Options2.Instance to exist. Each Update tracks double taps on the dragged object. While
 * IsFlicking is set, Update turns the pointer's distance from the arrow into an arrow size,
 * direction and colour, plus a FlickPower from 0 to 1 that it exposes with FlickVector. PopUp and
 * PopDown animate the marker's scale and share the isPopping flag, so a shrink never runs over a
 * pop-up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Target2 : MonoBehaviour
{
	#region Singleton
	
	public static Target2 Instance;
	
	#endregion
	
	
	#region Target / Flick Settings
	
	/// <summary>
	/// Recomputed every frame from the Inverted option. When true, the flick direction points
	/// toward the pointer instead of away from it.
	/// </summary>
	public bool			 Reverse;
	public PhysObject2	 DragObject;
	public bool 		 IsDragging;
	public bool 		 IsFlicking;
	public float		 MaxDoubleTapTime = 0.5f;
	
	internal Transform	 transform;
	private SpriteRenderer[] Renderers;
	private BoxCollider2D[]  Colliders;
	private Vector3		 	 Scale3;
	public float		 PopUpTime = 0.5f;
	
	public GameObject 	TargetArrowPrefab;
	internal Transform	ArrowTransform;
	internal SpriteRenderer 	ArrowRenderer;
	public float		MinArrowScale = 0.33f;
	public float		MaxArrowScale = 1.5f;
	/// <summary>
	/// Half the width of the marker sprite's texture rect, set in Start; pointer distances are
	/// divided by it. For example, a 256-pixel rect gives 128.
	/// </summary>
	public float 		Radius;
	public Texture2D 			Spectrum;
	public float		FlickPower;
	internal Vector3	FlickVector;
	public GameObject	SquareTemplate;
	public GameObject	CircleTemplate;
	
	#endregion
	
	
	#region Simulation
	
	private List<Vector3>	 SimList = new List<Vector3> ();
	private LineRenderer	 LineRenderer;
	private bool			 isSimming = false;
	
	#endregion
	
	
	#region Sound / Particle
	
	internal AudioSource AudioSource;
	internal ParticleSystem Emitter;
	internal ParticlesArc  EmitterArc;
	
	#endregion
	
	
	#region Double Tap Logic
	
	internal PhysObject2				DragObjectPrev;
	/// <summary>
	/// Held at MaxDoubleTapTime while an object is dragged, then counted down to zero after
	/// release. Grabbing the same object again while the timer is strictly between 0 and
	/// MaxDoubleTapTime counts as a double tap.
	/// </summary>
	internal float 						fDoubleTapTimer = 0.0f;
	public  bool						DoubleTapAiming = false;
	public 	AudioSource					DoubleTapNoise;
	/// <summary>
	/// Set by HandleDragForDoubleTap. While set, the next qualifying re-grab is used up instead of
	/// starting double-tap aiming. It is cleared when a different object is grabbed or when the
	/// timer runs out.
	/// </summary>
	internal bool 						bResetDoubleTap;
	public  ParticleSystem  			DoubleTapFX;
	
	#endregion
	
	// Use this for initialization
	void Start () 
	{
		
		Instance		= this;
		AudioSource 	= GetComponent<AudioSource>();
		
		Emitter 		= GetComponentInChildren<ParticleSystem>();
		EmitterArc 		= GetComponentInChildren<ParticlesArc>();
		
		// Fills the field that hides Component.transform. Later code reads this field, so it must
		// be set before Update runs.
		transform		= base.transform; 
		Renderers		= GetComponentsInChildren<SpriteRenderer>();
		
		// The marker stays invisible until PopUp enables these renderers.
		foreach(SpriteRenderer sr in Renderers){
			sr.enabled	= false;
		}
		
		Colliders		= GetComponentsInChildren<BoxCollider2D>();
		Scale3			= transform.localScale;
		
		GameObject goArrow = Object.Instantiate(TargetArrowPrefab) as GameObject;
		ArrowTransform	= goArrow.transform;
		ArrowRenderer	= goArrow.GetComponent<SpriteRenderer>();
		ArrowRenderer.enabled = false;
		
		Radius 			= GetComponent<SpriteRenderer>().sprite.textureRect.width * 0.5f;
		
		transform.parent = LevelLoader.Instance.LevelContainer;
		ArrowTransform.parent = LevelLoader.Instance.LevelContainer;
		
		GameObject goSquare 	= GameObject.Instantiate (SquareTemplate) as GameObject;
		PhysObject2.DummySquare	= goSquare.GetComponent<Rigidbody2D> ();
		
		GameObject goCircle 	= GameObject.Instantiate (CircleTemplate) as GameObject;
		PhysObject2.DummyCircle	= goCircle.GetComponent<Rigidbody2D> ();
		
		LevelLoader.Grab(goSquare);
		LevelLoader.Grab(goCircle);
		
		Reverse					= !Options2.Instance.Inverted;
		LineRenderer			= GetComponent<LineRenderer>();
	}
	
	public void HandleDragForDoubleTap()
	{
		bResetDoubleTap		= true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		Reverse = !Options2.Instance.Inverted;
		
		
		
		if(DragObject)
		{
			if(DragObject != DragObjectPrev && bResetDoubleTap)
			{
				bResetDoubleTap = false;
			}
			// Example with MaxDoubleTapTime 0.5: release the object and wait 0.3 s, so the timer
			// is 0.2. Grabbing the same object again turns aiming on, with the sound and a
			// particle burst at the object, unless bResetDoubleTap was set.
			if(fDoubleTapTimer > 0 && fDoubleTapTimer < MaxDoubleTapTime && DragObjectPrev == DragObject && !DoubleTapAiming)
			{
				if(!bResetDoubleTap)
				{
					DoubleTapAiming = true;
					DoubleTapNoise.Play();
					DoubleTapFX.Emit(DragObject.transform.position, Vector3.zero, DoubleTapFX.startSize, DoubleTapFX.startLifetime, DoubleTapFX.startColor);
				}
				else
				{
					bResetDoubleTap = false;
				}
			}
			
			// Reset on every dragged frame, which keeps the check above false until the object has
			// been released and grabbed again.
			fDoubleTapTimer			= MaxDoubleTapTime;
			DragObjectPrev 			= DragObject;

			ArrowTransform.position = DragObject.Collider.bounds.center;
			
			// An object that stops being grabbable while held is asked to end its selection.
			if(!DragObject.IsGrabbable){
				DragObject.SelectionEnd ();
			}
		}
		else
		{
			DoubleTapAiming 		= false;
			fDoubleTapTimer 		-= Time.deltaTime;
			if(fDoubleTapTimer <= 0){
				fDoubleTapTimer = 0;
				bResetDoubleTap = false;
			}
		}
		
		if(IsFlicking)
		{	
			
			// Distance is measured in units of the marker radius and scaled by the sensitivity
			// option.
			float dist		= Vector3.Distance(Input2.MouseWorldPosition, ArrowTransform.position) / Radius * Options2.Instance.Sensitivity;
			
			
			// Below the minimum, the flick is cancelled: power drops to 0, the arrow is hidden and
			// Update returns early.
			if(dist < MinArrowScale){
				FlickPower = 0.0f;
				ArrowRenderer.enabled = false;
				return;
			}
			
			// Clamps, then maps the range MinArrowScale to MaxArrowScale onto 0 to 1. With the
			// defaults 0.33 and 1.5, a dist of 0.915 becomes (0.915 - 0.33) / 1.17 = 0.5.
			dist = Mathf.Min(dist, MaxArrowScale);
			
			dist -= MinArrowScale;
			
			dist /= (MaxArrowScale - MinArrowScale);
			
			ArrowTransform.localScale = Vector3.one * transform.localScale.x * dist;	
			ArrowRenderer.enabled = true;
			
			Vector3 diff	 		= Input2.MouseWorldPosition;
			
			// The pointer's z is replaced with the marker's, so the pointer's own depth does not
			// enter the direction.
			diff.z 					= transform.position.z;
			
			diff					= ArrowTransform.position - diff;
			diff					= Vector3.Normalize(diff);
			
			if(Reverse){
				diff				*= -1;
			}
			
			// Rotates the arrow sprite so that its +x axis points along the flick direction.
			ArrowTransform.rotation	= Quaternion.Euler (0, 0, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg);
			
			FlickVector				= diff;
			
			// Higher power samples further left along the spectrum's bottom row. With width 256,
			// power 0.5 reads pixel x = 128 and power 1 reads x = 0.
			ArrowRenderer.color 	= Spectrum.GetPixel(Spectrum.width - (int)(Spectrum.width * dist), 0);
			
			FlickPower 				= dist;
			
			SimulateObject();
		}
		else
		{
			// The arrow stays hidden whenever no flick is in progress.
			ArrowRenderer.enabled = false;
		}
	}
	
	void SimulateObject ()
	{
	}
	
	IEnumerator simulateObject ()
	{
		isSimming = true;
		SimList.Clear ();
		
		CircleCollider2D circle = DragObject.GetComponent<CircleCollider2D> ();
		
		Rigidbody2D Dummy = circle ? PhysObject2.DummyCircle : PhysObject2.DummySquare;
		
		Dummy.transform.position = DragObject.transform.position;
		
		if(circle){
			Dummy.transform.rotation = DragObject.transform.rotation;
		}
		
		Dummy.transform.localScale = DragObject.transform.localScale;
		
		if(circle){
			Dummy.GetComponent<CircleCollider2D> ().radius = DragObject.GetComponent<CircleCollider2D> ().radius;
			Dummy.GetComponent<CircleCollider2D> ().offset = DragObject.GetComponent<CircleCollider2D> ().offset;
		}else{
			Dummy.GetComponent<BoxCollider2D> ().size = DragObject.GetComponent<BoxCollider2D> ().size;
			Dummy.GetComponent<BoxCollider2D> ().offset = DragObject.GetComponent<BoxCollider2D> ().offset;
		}
		
		Dummy.GetComponent<Collider2D>().sharedMaterial = DragObject.Collider.sharedMaterial;
		
		Dummy.isKinematic = false;
		Dummy.velocity = FlickVector * 1100 * FlickPower;
		
		yield return new WaitForFixedUpdate ();
		yield return null;
		
		float step = 0.125f;
		
		Debug.Log ("HOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOONK");
		Debug.Log ("Start = " + Dummy.transform.position);
		
		for (float i = 0.0f; i <= 2.0f; i += step) {
			
			Dummy.MovePosition (new Vector2 (transform.position.x, transform.position.y) + Dummy.velocity * step);
			
			yield return new WaitForFixedUpdate ();
			yield return null;
			
			SimList.Add (new Vector3 (Dummy.transform.position.x, Dummy.transform.position.y, CamMobile.Instance.transform.position.z + CamMobile.Instance.Camera.nearClipPlane + 100f));
			
			Debug.Log (SimList [SimList.Count - 1] + "\n" + Dummy.velocity);
			
			yield return new WaitForFixedUpdate ();
		}
		
		LineRenderer.enabled = true;
		LineRenderer.SetVertexCount (SimList.Count);
		
		for (int i = 0; i < SimList.Count; ++i) {
			LineRenderer.SetPosition (i, SimList [i]);
		}
		
		Dummy.isKinematic = true;
		
		isSimming = false;
	}
	
	#region Popping
	
	private bool isPopping;
	
	/// <summary>
	/// Does nothing while a pop-up is running. Otherwise it moves the marker onto the object,
	/// offset by the object's origin with y negated when the object asks for origin adjustment.
	/// </summary>
	public void PopUp(PhysObject2 po)
	{
		// Return if we're currently popping.
		if (isPopping) {
			return;
		}
		
		transform.position = po.transform.position;
		if (po.InitAdjustOrigin) {
			transform.position += new Vector3 (po.Origin.x, -po.Origin.y);
		}
		
		StartCoroutine(popUp());
	}
	
	IEnumerator popUp()
	{
		isPopping = true;
		
		foreach(SpriteRenderer s in Renderers){
			s.enabled		= true;
		}
		
		// Grows from near zero to 1.5x the rest scale over the first half of PopUpTime with a sine
		// ease (sin 1.6 is just under 1), then shrinks linearly back to rest over the second half.
		// PopUpTime 0.5 gives 0.25 s per phase.
		Vector3 start		= Vector3.one * 0.01f;
		Vector3 scaleGoal	= Scale3;
		Vector3 bigGoal		= Scale3 * 1.5f;
		
		for(float f = 0; f < PopUpTime * 0.5f; f += Time.deltaTime)
		{
			transform.localScale = Vector3.Lerp(start, bigGoal, Mathf.Sin(f / (PopUpTime * 0.5f) * 1.6f));
			yield return 0;
		}
		// Snaps to the exact goal, because the frame-stepped loop stops short of it.
		transform.localScale = bigGoal;
		
		for(float f = 0; f < PopUpTime * 0.5f; f += Time.deltaTime)
		{
			transform.localScale = Vector3.Lerp(bigGoal, scaleGoal, f / (PopUpTime * 0.5f));
			yield return 0;
		}
		transform.localScale = scaleGoal;
		
		isPopping = false;
	}
	
	#endregion
	
	#region Popping Down
	
	
	public void PopDown()
	{
		// Return if we're currently popping.
		if (isPopping) {
			return;
		}
		// Skips when the marker is already hidden; this check needs Renderers to have at least one
		// entry.
		if(!Renderers[0].enabled){
			return;
		}	
		StartCoroutine(popDown());
	}
	
	IEnumerator popDown()
	{
		Vector3 orig		= Scale3;
		Vector3 goal		= Vector3.one * 0.01f;
		
		// A marker below its rest scale is not shrunk further.
		if (transform.localScale.x < orig.x) {
			yield break;
		}
		
		for(float f = 0; f < PopUpTime * 0.5f; f += Time.deltaTime)
		{	
			// A pop-up that starts mid-shrink stops this shrink and takes over the scale.
			if (isPopping) {
				yield break;
			}
			transform.localScale = Vector3.Lerp(orig, goal, f / (PopUpTime * 0.5f));
			yield return 0;
		}
		// Scale is restored while the renderers are switched off, so the next PopDown passes the
		// rest-scale check.
		transform.localScale = Scale3;
		
		foreach(SpriteRenderer sr in Renderers)
		{
			sr.enabled			= false;
		}
		
		// Hiding the marker also drops the current drag object.
		DragObject				= null;
	}
	
	#endregion
	
}
