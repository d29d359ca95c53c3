/*
 * Draws a predicted flight path for the object being flicked, and warns when a critter's current
 * motion leads into an instant-kill trigger. Both go through the static Predict. It steps gravity
 * and velocity forward and finds nearby obstacles through the Quadtree2 built in Start. It pushes
 * the test bounds out of static solids while reflecting and damping velocity, and records evenly
 * spaced sample positions. Update hides every dot each frame, repositions them from those samples,
 * and separately reruns Predict about once a second for DoomedCritter; Predict reads Instance, so
 * Start must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Prediction : MonoBehaviour
{
	public bool IsOn = true;
	/// <summary>
	/// Each simulated step advances time by Time.fixedDeltaTime times this value, so larger values
	/// mean fewer, coarser steps.
	/// </summary>
	public float PhysicsStepMultiplier = 4;
	public float PredictionTime = 2f;
	/// <summary>
	/// Start sizes the dot arrays from this value and Update indexes them with the current value,
	/// so it must not grow after Start.
	/// </summary>
	public int PredictionTicks = 8;
	public static Prediction Instance;
	public Sprite SpriteDot;
	public Sprite SpriteArrow;
	
	Transform[] spriteTrans;
	SpriteRenderer[] spriteRends;
	/// <summary>
	/// Receives the sample array from the doom check, which only uses the returned flag.
	/// </summary>
	Vector4[] emptyVec4 = new Vector4[3];
	
	internal Quadtree2 Quadtree;
	Target2 Target;
	Vector4[] simPoints;
	float oldFlickPower;
	Vector3 oldFlickVector;
	
	internal Critter2 DoomedCritter;
	float fDoomCheckTimer;
	
	void Start()
	{
		Instance = this;
		Quadtree = new Quadtree2(2);
		Target = GetComponent<Target2>();
		
		spriteTrans = new Transform[PredictionTicks];
		spriteRends = new SpriteRenderer[PredictionTicks];
		for (int i = 0; i < PredictionTicks; i++)
		{
			GameObject go = new GameObject("Dot");
			go.layer = 23;
			go.transform.position = Vector2.zero;
			go.transform.localScale = Vector3.one;
			go.transform.parent = transform;
			spriteTrans[i] = go.transform;
			spriteRends[i] = go.AddComponent<SpriteRenderer>();
			if (SpriteDot) spriteRends[i].sprite = SpriteDot;
			spriteRends[i].sortingLayerName = "HUD";
			spriteRends[i].sortingOrder = 100;
			spriteRends[i].enabled = false;
		}

		IsOn = Options2.Instance.ShowTrajectory;
	}


	#region Obstacle list
	
	/// <summary>
	/// Orders obstacles along inVector. With d pointing from b's center to a's, d1 equals dot(d, n)
	/// and d2 its negation, so a sorts first when its center lies further back along the motion
	/// than b's. A zero vector normalizes to zero, which makes the pair compare equal.
	/// </summary>
	public static void SortObstacles(List<PredictionObstacle> list, Bounds testBounds, Vector3 inVector)
	{
		list.Sort(delegate(PredictionObstacle a, PredictionObstacle b)
		{
			Vector3 n = Vector3.Normalize(inVector);
			Vector3 d = Vector3.Normalize(a.Collider.bounds.center - b.Collider.bounds.center);
			float d1 = Vector3.Dot(-d, n) * -1;
			float d2 = Vector3.Dot(d, n) * -1;
			return d1.CompareTo(d2);
		});
	}
	
	#endregion
	
	/// <summary>
	/// Scratch lists shared by every Predict call and cleared at each step, so Predict must not run
	/// re-entrantly or from several threads.
	/// </summary>
	static List<Quad2> myQuads = new List<Quad2>();
	static List<Quad2> nextQuads = new List<Quad2>();
	static List<PredictionObstacle> obstacles = new List<PredictionObstacle>();
	static string strDontDelete = "DontDelete";

	public void ToggleAimPrediction()
	{
		IsOn = !IsOn;
	}
	
	void Update()
	{
		// Cancel out old dots
		for (int i = 0; i < PredictionTicks; i++) spriteRends[i].enabled = false;


		// Get a prediction going
		if (IsOn && Target.DragObject && Target.ArrowRenderer.enabled)
		{
			// Launch velocity scales the flick direction by the flick power and a fixed factor of
			// 1100.
			Predict (Target.DragObject,
					 Target2.Instance.FlickVector * 1100f * Target2.Instance.FlickPower,
					 PredictionTime,
			         PredictionTicks,
			         out simPoints);
				
			// Starts at 1 because Predict never writes sample 0, which keeps the zero vector.
			for (int i = 1; i < PredictionTicks; i++)
			{
				spriteTrans[i].position = new Vector3(simPoints[i].x, simPoints[i].y, simPoints[i].z);
				spriteRends[i].enabled = true;
				spriteRends[i].color = Target.ArrowRenderer.color;

				// Adjust the rotation of the arrow
				if (i == (PredictionTicks - 1))
				{
					spriteRends[i].sprite = SpriteArrow;
					// The last dot becomes an arrow aimed from the previous dot to the last; the
					// second LookRotation points the sprite's forward along -z so it stays in the
					// screen plane.
					spriteTrans[i].rotation =
						Quaternion.LookRotation(spriteTrans[i].position - spriteTrans[i-1].position, -Vector3.forward);
					spriteTrans[i].rotation = Quaternion.LookRotation(-Vector3.forward, spriteTrans[i].right);
				}
			}
		}
		
		
		if (DoomedCritter && DoomedCritter.IsGrounded) DoomedCritter = null;
		if (DoomedCritter && fDoomCheckTimer == 0)
		{
			fDoomCheckTimer = 1;
			
			// Looks two seconds ahead with two samples; on a hit the warning plays once and the
			// critter is dropped.
			if (Predict(DoomedCritter, DoomedCritter.Rigidbody.velocity, 2f, 2, out emptyVec4))
			{
				DoomedCritter.AudioSource.Stop();
				VoiceManager.Play(VocalsType.AboutToDie, DoomedCritter.AudioSourceDeath, true, false, 1.0f);
				DoomedCritter = null;
			}
		}
		
		// Clamping to exactly 0 is what lets the check above fire again.
		if (fDoomCheckTimer > 0) fDoomCheckTimer -= Time.deltaTime;
		if (fDoomCheckTimer < 0) fDoomCheckTimer = 0;
		
		oldFlickPower = Target.FlickPower;
		oldFlickVector = Target.FlickVector;
	}

	
	/// <summary>
	/// Returns true when the path touches an instant-kill trigger; solids bounce the path but never
	/// end it. The out array has one slot per tick.
	/// </summary>
	public static bool Predict(PhysObject2 po,
	                           Vector2 velocity,
	                           float timeProjected,
	                           int ticks,
	                           out Vector4[] simulationPoints)
	{
		Bounds testBounds = po.Collider.bounds;
		// The center's y is rounded to the nearest whole unit before the first step; x and z are
		// kept.
		testBounds.center = new Vector3(testBounds.center.x, Mathf.Round(testBounds.center.y), testBounds.center.z);

		float bounciness = po.Collider.sharedMaterial.bounciness;
		Vector3 theoreticalVelocity = Vector3.zero;
		simulationPoints = new Vector4[ticks];
		bool warningTriggered = false;
		
		int simArrayIndex = 0;
		int simArrayLastIndex = 0;
		
		// Example with a fixed step of 0.02 s, multiplier 4 and 2 s: steps of 0.08 s at t = 0,
		// 0.08 … 1.92, which makes 25 steps, because 2.0 is past the 1.98 limit.
		for (float t = 0; t <= timeProjected - Time.fixedDeltaTime; t += Time.fixedDeltaTime * Instance.PhysicsStepMultiplier)
		{
			// Simulate "physics"
			velocity += (Physics2D.gravity * Time.fixedDeltaTime * Instance.PhysicsStepMultiplier);
			theoreticalVelocity.x = velocity.x;
			theoreticalVelocity.y = velocity.y;
			testBounds.center += (theoreticalVelocity * Time.fixedDeltaTime * Instance.PhysicsStepMultiplier);

			// Determine if a new simulation point is needed
			simArrayIndex = (int)Mathf.Lerp(0, ticks, t / timeProjected);
			if (simArrayIndex > simArrayLastIndex)
			{
				simulationPoints[simArrayIndex] = new Vector4(testBounds.center.x,
				                                              testBounds.center.y,
				                                              testBounds.center.z,
				                                              0);
				simArrayLastIndex = simArrayIndex;
			}
			
			// Given the current position, get the quad(s) that we currently occupy
			myQuads.Clear(); nextQuads.Clear(); obstacles.Clear();
			myQuads.Add(Instance.Quadtree.QuadRoot);
			// Breadth-first descent: intersecting quads with children pass those children on, and
			// intersecting leaves add their obstacles once each. The loop ends when a level adds
			// no quads.
			do {
				for (int i = 0; i < myQuads.Count; i++)
				{
					if (DoesIntersect(myQuads[i].Bounds, testBounds) &&
						myQuads[i].QuadChildren != null && myQuads[i].QuadChildren.Length > 0)
					{
						for (int j = 0; j < myQuads[i].QuadChildren.Length; j++)
							nextQuads.Add(myQuads[i].QuadChildren[j]);
					}
					else if (DoesIntersect(myQuads[i].Bounds, testBounds) &&
						myQuads[i].ListOfObstacles != null && myQuads[i].ListOfObstacles.Length > 0)
					{
						for (int j = 0; j < myQuads[i].ListOfObstacles.Length; j++)
						{
							if (myQuads[i].ListOfObstacles[j] && myQuads[i].ListOfObstacles[j].Collider &&
								!obstacles.Contains(myQuads[i].ListOfObstacles[j]))
							{
								obstacles.Add(myQuads[i].ListOfObstacles[j]);
							}
						}
					}
				}
				myQuads.Clear();
				for (int i = 0; i < nextQuads.Count; i++) myQuads.Add(nextQuads[i]);
				nextQuads.Clear();
			} while (myQuads.Count > 0);
			
			// Trim out obstacles that don't actually intersect/are disabled
			for (int i = obstacles.Count-1; i >= 0; i--)
			{
				if (!DoesIntersect (testBounds, obstacles[i].Collider.bounds) || !obstacles[i].Collider.enabled)
				{
					obstacles.RemoveAt(i);
				}
			}
			
			// Handle dynamic objects
			for (int i = 0; i < Instance.Quadtree.QuadRoot.DynamicObstacles.Length; i++)
			{
				if (Instance.Quadtree.QuadRoot.DynamicObstacles[i] &&
					Instance.Quadtree.QuadRoot.DynamicObstacles[i].Collider.enabled &&
					DoesIntersect(testBounds, Instance.Quadtree.QuadRoot.DynamicObstacles[i].Collider.bounds))
				{
					obstacles.Add(Instance.Quadtree.QuadRoot.DynamicObstacles[i]);
				}
			}
			
			
			// Handle collision detection
			if (obstacles.Count > 0)
			{
				// Sort the objects in order of closest normal
				if (obstacles.Count > 1) SortObstacles(obstacles, testBounds, theoreticalVelocity);
				
				for (int i = 0; i < obstacles.Count; i++)
				{
					// Tested again because earlier pushes in this loop may have moved the bounds
					// clear.
					if (DoesIntersect(testBounds, obstacles[i].Collider.bounds))
					{
						if (obstacles[i].Type == PredictionType.Static)
						{
							Vector3 unCollide = Uncollide(testBounds, obstacles[i].Collider.bounds, theoreticalVelocity);
							testBounds.center += unCollide;
							
							Vector3 vNormal = unCollide.normalized;
							Vector3 vReflected = Vector3.Reflect(theoreticalVelocity, vNormal);
							
							// Mathf.Sign returns 1 for zero, so the axis that Uncollide zeroed
							// counts as positive here.
							if (Mathf.Sign(theoreticalVelocity.x) == Mathf.Sign(vNormal.x) &&
							    Mathf.Sign(vNormal.x) != Mathf.Sign(vReflected.x) ||
							    Mathf.Sign (theoreticalVelocity.y) == Mathf.Sign(vNormal.y) && 
							    Mathf.Sign(vNormal.y) != Mathf.Sign(vReflected.y))
							{
								// Foolish attempt to stop the inversion of the reflect force
								// but basically get out of here because you'll get messed up
								// otherwise
								break;
							}
							
							// A zero push gives a zero normal, so the remaining obstacles are
							// skipped for this step.
							if (vNormal.sqrMagnitude < 0.01f) break;

							theoreticalVelocity = vReflected;
							
							// Standard collision, set velocity
							if (unCollide.x == 0)
							{
								theoreticalVelocity.y *= bounciness + obstacles[i].Bounce;
							}
							else
							{
								theoreticalVelocity.x *= bounciness + obstacles[i].Bounce;
							}
							
							// Gravity integrates velocity on the next step, so the bounce must be
							// copied back into it.
							velocity.x = theoreticalVelocity.x;
							velocity.y = theoreticalVelocity.y;
						}
						else if (obstacles[i].Type == PredictionType.StaticTrigger)
						{
							// Without a circle collider, overlapping the bounds of an instant-kill
							// trigger is enough; with one, the circle test decides.
							if (!(obstacles[i].CircleCollider) && obstacles[i].Instakill)
							{
								warningTriggered = true;
							}
							else if ((obstacles[i].CircleCollider) &&
							         obstacles[i].Instakill &&
							         CheckCircleCollision(obstacles[i].CircleCollider, testBounds))
							{
								warningTriggered = true;
							}
						}
						else if (obstacles[i].Type == PredictionType.Dynamic && obstacles[i].TopCollider)
						{
							// Handle dynamic collisions
							if (obstacles[i].TopCollider.Simulate(testBounds, theoreticalVelocity))
							{
								theoreticalVelocity = Vector3.Reflect(theoreticalVelocity, Vector3.up);
								theoreticalVelocity.y *= obstacles[i].Bounce;
								
								velocity.x = theoreticalVelocity.x;
								velocity.y = theoreticalVelocity.y;
							}
						}
					}
				}
			}

		}
		
		return warningTriggered;
	}
	
	public static bool DoesIntersect(Bounds b1, Bounds b2)
	{
		return b1.Intersects(b2);
	}
	
	/// <summary>
	/// Clamps the circle center into the box to get the box's nearest point, then compares the
	/// squared distance with the squared radius, which comes from the x extent. Example: center (3,
	/// 0), radius 1, box x 0..2 and y −1..1 give nearest point (2, 0) and distance² 1 ≤ 1, so
	/// touching counts.
	/// </summary>
	static bool CheckCircleCollision(CircleCollider2D circle, Bounds bounds)
	{
		Vector3 c = circle.bounds.center;
		float r = circle.bounds.extents.x;
		float yMax = c.y - Mathf.Clamp(c.y, bounds.min.y, bounds.max.y);
		float xMax = c.x - Mathf.Clamp(c.x, bounds.min.x, bounds.max.x);
		
		if ((xMax * xMax + yMax * yMax) <= r * r)
		{
			return true;
		}
		
		return false;
	}
	
	static float ymax = 0;
	static float ymin = 0;
	static float xmax = 0;
	static float xmin = 0;
	/// <summary>
	/// Each overlap length is both sizes added minus the span the two boxes cover together. Example
	/// on x: 0..2 and 1..4 give 2 + 3 − 4 = 1. A length goes negative when the boxes are apart on
	/// that axis.
	/// </summary>
	internal static float OverlapArea(Bounds b1, Bounds b2)
	{
		xmin = Mathf.Min(b1.center.x - b1.extents.x, b2.center.x - b2.extents.x);
		xmax = Mathf.Max(b1.center.x + b1.extents.x, b2.center.x + b2.extents.x);
		ymin = Mathf.Min(b1.center.y - b1.extents.y, b2.center.y - b2.extents.y);
		ymax = Mathf.Max(b1.center.y + b1.extents.y, b2.center.y + b2.extents.y);
		float width = (b1.size.x + b2.size.x) - (xmax - xmin);
		float height = (b1.size.y + b2.size.y) - (ymax - ymin);
		return width * height;
	}
	
	/// <summary>
	/// Scratch values shared by Uncollide and CollisionDepth.
	/// </summary>
	static float halfWidthA, halfHeightA,
	             halfWidthB, halfHeightB,
	             distanceX, distanceY,
	             minDistanceX, minDistanceY;
	static Vector2 centerA = Vector2.zero, centerB = Vector2.zero;
	static Vector3 depthCalc = Vector3.zero;
	/// <summary>
	/// Returns a push along one axis only, plus a 0.05 margin in the direction of the push.
	/// </summary>
	static Vector3 Uncollide(Bounds test, Bounds other, Vector3 inVelocity)
	{
		distanceX = (test.center.x - other.center.x);
		distanceY = (test.center.y - other.center.y);
		
		minDistanceX = test.extents.x + other.extents.x;
		minDistanceY = test.extents.y + other.extents.y;
		
		// Signed depth: with centers 1 apart and extents 1 each, x depth is 2 − 1 = 1 when test
		// lies to the right, or −2 + 1 = −1 when it lies to the left.
		depthCalc.x = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
		depthCalc.y = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;
		
		// modify fix by velocity
		if (Mathf.Abs(depthCalc.x) < Mathf.Abs(depthCalc.y))
		{
			if (Mathf.Sign(inVelocity.x) != Mathf.Sign(depthCalc.x))
				depthCalc.y = 0;
			else
				depthCalc.x = 0;
		}
		else
		{
			if (Mathf.Sign(inVelocity.y) != Mathf.Sign(depthCalc.y))
				depthCalc.x = 0;
			else
				depthCalc.y = 0;
		}
		
		if (depthCalc.x != 0) depthCalc.x += 0.05f * Mathf.Sign(depthCalc.x);
		if (depthCalc.y != 0) depthCalc.y += 0.05f * Mathf.Sign(depthCalc.y);
		
		return depthCalc;
	}
	
	/// <summary>
	/// Sum of the absolute per-axis depths, using the same signed depth formula as Uncollide.
	/// </summary>
	static float CollisionDepth(Bounds test, Bounds other, Vector3 inVelocity)
	{
		halfWidthA = test.extents.x;
		halfHeightA = test.extents.y;
		halfWidthB = other.extents.x;
		halfHeightB = other.extents.y;
		
		centerA.x = test.center.x;
		centerA.y = test.center.y;
		
		centerB.x = other.center.x;
		centerB.y = other.center.y;
		
		distanceX = (centerA.x - centerB.x);
		distanceY = (centerA.y - centerB.y);
		
		minDistanceX = halfWidthA + halfWidthB;
		minDistanceY = halfHeightA + halfHeightB;
		
		float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
		float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;

		float result = Mathf.Abs(depthX) + Mathf.Abs(depthY);
		
		return result;
	}
}
