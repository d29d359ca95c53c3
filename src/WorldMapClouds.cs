/*
 * Scrolls randomly chosen cloud prefabs rightward under child, with speed and size set by each
 * cloud's height between two bounds taken from the camera. Start spawns Density clouds at random x
 * positions, then calls Update repeatedly to advance them by SpinupTime seconds before the first
 * frame. Each Update moves every cloud and respawns any that is past x 1280 and outside the camera
 * frustum captured in Start. While ParentCanvas is disabled, child is hidden and nothing moves.
 */
using UnityEngine;

public class WorldMapClouds : MonoBehaviour
{
	public GameObject[] Prefabs = null;

	public float SizeVariance = 0.25f;

	public Vector2 SpeedRange = Vector2.zero;

	public Vector2 SizeRange = Vector2.zero;

	public int Density = 5;

	private GameObject[] Instances = null;

	public float SpinupTime = 30.0f;

	private float lbound;

	private float ubound;

	public Vector2 SpawnHeightRange = Vector2.zero;

	public float Timescale = 1.0f;

	private Plane[] camPlanes;

	public Canvas ParentCanvas = null;

	public GameObject child = null;

	void Start()
	{
		// World y of the viewport fractions in SpawnHeightRange, the span that Lerp maps to 0..1.
		this.lbound = CamMobile.Instance.Camera.ViewportToWorldPoint(new Vector3(0.0f, this.SpawnHeightRange.x, 0.0f)).y;
		this.ubound = CamMobile.Instance.Camera.ViewportToWorldPoint(new Vector3(0.0f, this.SpawnHeightRange.y, 0.0f)).y;
		this.camPlanes = GeometryUtility.CalculateFrustumPlanes(CamMobile.Instance.Camera.projectionMatrix * CamMobile.Instance.Camera.worldToCameraMatrix);

		this.Instances = new GameObject[this.Density];

		for (int i = 0; i < this.Density; i++)
		{
			this.SpawnCloud(i, true);
		}

		// Steps by one frame's deltaTime until SpinupTime is covered.
		for (float i = 0; i < this.SpinupTime; i += Time.deltaTime)
		{
			this.Update();
		}
	}

	void Update()
	{
		if (!this.ParentCanvas.enabled)
		{
			this.child.SetActive(false);
			return;
		}

		this.child.SetActive(true);

		for (int i = 0; i < this.Instances.Length; i++)
		{
			this.Instances[i].transform.position += Vector3.right * Lerp(this.Instances[i], this.SpeedRange) * Time.deltaTime * this.Timescale;

			bool isOff = this.Instances[i].transform.position.x > 1280.0f;

			// Each cloud needs a Collider2D for its bounds.
			if (isOff && !GeometryUtility.TestPlanesAABB(this.camPlanes, this.Instances[i].GetComponent<Collider2D>().bounds))
				this.SpawnCloud(i, false);
		}
	}

	private float Lerp(GameObject go, Vector2 options)
	{
		// Height between the bounds: lbound 100, ubound 500 and y 300 give 0.5, so SpeedRange (10,
		// 30) yields 20; Mathf.Lerp clamps heights outside the bounds.
		float d = (go.transform.position.y - this.lbound) / (this.ubound - this.lbound);
		return Mathf.Lerp(options.x, options.y, d);
	}

	private void SpawnCloud(int index, bool randomX)
	{
		// Replaces the slot's previous cloud.
		if (this.Instances[index])
		{
			Destroy(this.Instances[index]);
		}

		int i = index;
		int choice = Random.Range(0, this.Prefabs.Length);

		this.Instances[i] = Instantiate(this.Prefabs[choice]);
		this.Instances[i].transform.SetParent(this.child.transform);
		// First spawns land anywhere from x 0 to 1280, respawns at the prefab's own x; height
		// spans the SpawnHeightRange fractions of CamMobile.Height.
		this.Instances[i].transform.position = new Vector3(randomX ? Random.Range(0.0f, 1280.0f) : this.FindInitOffset(choice), Random.Range(CamMobile.Height * this.SpawnHeightRange.x, CamMobile.Height * this.SpawnHeightRange.y), CamMobile.Instance.Camera.nearClipPlane + 10.0f);
		// SizeVariance 0.25 gives a random factor from 0.75 to 1.25, applied before the
		// height-based size factor.
		this.Instances[i].transform.localScale *= 1.0f + (Random.value * this.SizeVariance * 2.0f - this.SizeVariance);
		this.Instances[i].transform.localScale *= Lerp(this.Instances[i], this.SizeRange); // Must be last to make sure overwritten.
		// Lower clouds get higher orders and draw in front: y 200 gives 1080.
		this.Instances[i].GetComponent<SpriteRenderer>().sortingOrder = 1280 - (int)this.Instances[i].transform.position.y;
	}

	public void ResetPos()
	{
		this.transform.position = Vector3.zero;
	}

	public float FindInitOffset(int choice)
	{
		return this.Prefabs[choice].transform.position.x;
	}

}
