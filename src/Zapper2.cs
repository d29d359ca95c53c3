/*
 * Runs a beam hazard that linecasts up to 2000 units along its up axis on every frame. It sizes
 * its trigger collider, line and end particles to the hit, kills a Critter2 it hits and sets off
 * explosive level objects that are not breakable. A buttonPress event whose sender matches
 * Activator toggles it through Switch and SetEnabled. All zappers share the static Active count
 * and the looped sfx, which is paused once no zapper is counted as active. ZapperTrigger kills any
 * living Critter2 found on or around a collider that enters its trigger.
 */
using UnityEngine;

public class Zapper2 : LevelObject2
{
	/// <summary>
	/// Raised by each SetEnabled call with Enabled true and lowered when a still-enabled collider
	/// is switched off; it never drops below 0.
	/// </summary>
	static public int	Active;

	private float		 timer;
	public float 		 Framerate 	= 12;
	public int			 Frames		= 8;

	public float		 Length;
	public LayerMask	 CollideWith;
	internal Transform	 transform;
	
	private BoxCollider2D 	Collider;
	
	private LineRenderer		LineRenderer;
	
	public Vector3		vecEndPoint;			// For particles
	private Vector4		vecDefaultColliderInfo;	// For adjusting
	
	private ParticleSystem[]			ExtentEmitters;
	
	public static AudioSource			sfx;
	
	private bool						bSubscribed;
	
	private Vector2						vecTexScale;
	private Vector2						vecTexOffset;
	
	private bool						bIsLive;
	
	private int							checks;
	private Critter2						testCrit;
	private LevelObject2				testObj;
	
	// Use this for initialization
	void Start ()
	{
		// bSubscribed stops the repeated Start calls from editor rotate and toggle from
		// subscribing twice.
		if(!bSubscribed && LevelLoader.CheckState(this) != ObjectState.LevelEditor)
		{	
			InputOutput.Subscribe("buttonPress", Switch);
			bSubscribed = true;
		}
		
		transform	= base.transform;
		Collider 	= transform.GetChild(0).GetComponent<BoxCollider2D>();
		
		// Random.Range with ints excludes the top value, so with 8 frames the start offset is one
		// of 0, 0.125 and so on up to 0.875.
		vecTexOffset.y = 0.125f * Random.Range (0, Frames);
		
		LineRenderer		= GetComponentInChildren<LineRenderer>();
	 	ExtentEmitters		= GetComponentsInChildren<ParticleSystem>();
		
		AdjustExtents();
		AdjustLineRenderer();
		
		// The first zapper started in a loaded level creates the shared sound and resets the
		// count.
		if(LevelLoader.LevelCurrent != null && !sfx)
		{
			Active			= 0;
			sfx				= SoundManager.CreateLooped("zapperBuzz", 0.15f, 1.00f);
		}
		
		SetEnabled();
	}
	
	public override LevelObject GenerateType ()
	{
		return new Zapper ();
	}
	
	public override void RotateInEditor ()
	{
		Start ();
		ResetCollider ();
	}
	
	public override void ToggleInEditor ()
	{
		Start ();
		ResetCollider ();
	}
	
	/// <summary>
	/// Restores the size and offset captured at the start of the latest AdjustExtents, before that
	/// call stretched the collider.
	/// </summary>
	private void ResetCollider()
	{
		Collider.size	= new Vector2(vecDefaultColliderInfo.x, vecDefaultColliderInfo.y);
		Collider.offset = new Vector2(vecDefaultColliderInfo.z, vecDefaultColliderInfo.w);
	}
	
	public void SetEnabled ()
	{
		
		if (LevelLoader.LevelCurrent != null) {
			// Collider.enabled still holds the previous state here, so only a real switch-off
			// lowers the count.
			if (!Enabled && Collider.enabled) {
				--Active;
				Active		= Mathf.Clamp(Active, 0, 9999);
			} else if(Enabled){
				++Active;
			}
		}
		
		LineRenderer.enabled = 
			Collider.enabled = Enabled;
		
		if(sfx && !sfx.isPlaying && Enabled)
		{
			SoundManager.PlayExisting(sfx, 0.15f);
		}
		else if(sfx && !Enabled && Active == 0)
		{
			sfx.Pause();
		}
		
		if(LevelLoader.LevelCurrent != null)
		{
			foreach (ParticleSystem ps in ExtentEmitters) {
				if (Enabled) {
					ps.Play ();
				} else {
					ps.Stop ();
				}
			}
		}
	}
	
	private void Switch(LevelObject2 sender, object args)
	{
		if(Activator == sender.UniqueID)
		{
			Enabled = !Enabled;
			SetEnabled ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The beam texture repeats once per 512 units; for example, a Length of 1024 gives a scale
		// of 2.
		vecTexScale.x				= Length / 512;
		LineRenderer.material.mainTextureScale	= vecTexScale;
		
		timer += Time.deltaTime;
		if (timer >= 1/Framerate) {
			
			timer = 0;
			// Steps one eighth of the texture at each Framerate tick. Multiples of 0.125 are exact
			// in floating point, so the equality check does catch 1.0 and wraps.
			vecTexOffset.y += 0.125f;
			if(vecTexOffset.y == 1.0f){
				vecTexOffset.y = 0.0f;
			}
			LineRenderer.material.mainTextureOffset = vecTexOffset;
		}
		// The call from Start runs before this is set, so it only measures the beam.
		bIsLive			= true;
		AdjustExtents();
		AdjustLineRenderer();
	}
	
	private void AdjustExtents()
	{
		
		checks++;
		
		vecDefaultColliderInfo = new Vector4 (Collider.size.x, Collider.size.y, Collider.offset.x, Collider.offset.y);
		
		RaycastHit2D hit		= Physics2D.Linecast(transform.position, transform.position + transform.up * 2000, CollideWith.value);
		
		if(hit.collider)
		{	
			Length				= Vector2.Distance(transform.position, hit.point);
			vecEndPoint			= hit.point;
		}
		else
		{
			Length				= 2000;
			vecEndPoint			= transform.position + transform.up * 2000;
		}
		
		// Needs at least two child particle systems; both are moved to the beam's end.
		ExtentEmitters[0].transform.position = ExtentEmitters[1].transform.position = vecEndPoint;
		
		// The collider spans the beam from its origin: its height is Length and its centre sits at
		// half of that.
		Collider.size 			= new Vector2(Collider.size.x, Length);
		Collider.offset			= new Vector2(Collider.offset.x, Collider.size.y * 0.5f);
		
		if(!bIsLive){
			return;
		}
		
		// Do live raycast checks
		if (Collider.enabled) {
			
			if(hit.collider){
				testCrit		= hit.collider.GetComponent<Critter2>();
				testObj			= hit.collider.GetComponent<LevelObject2>();
			}
			else
			{
				testCrit		= null;
				testObj			= null;
			}
			
			if (testCrit) {
				hit.collider.GetComponent<Critter2>().Kill (DeathType.Zapped);
				// After a kill or an explosion, the beam is measured again. checks limits this
				// chain to 64 nested calls and is reset as each call finishes.
				if(checks < 64)
					AdjustExtents();
			}
			else if(testObj && testObj.IsExplosive && !testObj.GetComponent<BreakableObject2>())
			{
				LevelObject2 lvl = hit.collider.GetComponent<LevelObject2>();
				lvl.HandleExplosion ();
				
				if(checks < 64)
					AdjustExtents();

			}
		}
		
		
		checks = 0;
	}
	
	private void AdjustLineRenderer()
	{
		vecTexScale				= LineRenderer.material.mainTextureScale;
		
		// Two points, from zero to the beam length along up, 64 units wide.
		LineRenderer.SetWidth(64, 64);
		LineRenderer.SetVertexCount(2);
		LineRenderer.SetPosition(0, Vector3.zero);
		LineRenderer.SetPosition(1, Vector3.up * (vecEndPoint - transform.position).magnitude);
	}
}


public class ZapperTrigger : MonoBehaviour
{
	Critter2 testCrit;
	
	/// <summary>
	/// Looks for the Critter2 in the entering collider's children first, then in its parents.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		testCrit 		= other.GetComponentInChildren<Critter2>();
		if(!testCrit){
			testCrit	= other.GetComponentInParent<Critter2>();
		}
		
		if(testCrit && !testCrit.Dead){
			testCrit.Kill(DeathType.Zapped);
		}
	}
}
