using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The constructor writes the static MaxLevels, so all quadtrees share the last depth given.
/// </summary>
public class Quadtree2
{
	public Quad2 QuadRoot;
	
	public Quadtree2(int maxLevels)
	{
		MaxLevels = maxLevels;

		QuadRoot = new Quad2(null, 0);
	}
	
	public static int MaxLevels = 2;
	public static bool ContainmentCheckOnly = true;
}

/// <summary>
/// Children are built in the constructor. Only the root holds dynamic obstacles, and only bottom
/// quads hold static ones.
/// </summary>
public class Quad2
{
	public Bounds Bounds;
	public Quad2 QuadParent;
	public Quad2[] QuadChildren;
	public PredictionObstacle[] ListOfObstacles;
	public PredictionObstacle[] DynamicObstacles;
	public bool IsBottomQuad;
	public int QuadLevel;
	
	public Quad2(Quad2 parentQuad, int creationNumber)
	{
		// Make the root quad
		if (parentQuad == null)
		{
			// The root covers the camera's width and height from the origin, 100 deep in z. Static
			// obstacles outside that area are never listed.
			Bounds = new Bounds(new Vector3(CamMobile.Width * 0.5f, CamMobile.Height * 0.5f, 1),
								new Vector3(CamMobile.Width, CamMobile.Height, 100));
			QuadParent = null;
			QuadLevel = 0;
			
			QuadChildren = new Quad2[4];
			for (int i = 0; i < QuadChildren.Length; i++)
			{
				QuadChildren[i] = new Quad2(this, i);
			}
			
			// Add in all dynamic objects to this root, so that they are always considered part of the collision
			List<PredictionObstacle> temp = new List<PredictionObstacle>();
			// Requires the level to be loaded before the tree is built. The obstacle set is fixed
			// at build time.
			PredictionObstacle[] gos = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<PredictionObstacle>();
			foreach (PredictionObstacle b in gos)
			{
				if (b.Type == PredictionType.Dynamic) temp.Add(b);
			}
			DynamicObstacles = temp.ToArray();
		}
		// A child quad
		else
		{
			QuadParent = parentQuad;
			QuadLevel = parentQuad.QuadLevel+1;
			// With MaxLevels 2 there are 16 leaves. Since the root is level 0, MaxLevels 0 would
			// never stop recursing.
			if (QuadLevel == Quadtree2.MaxLevels) IsBottomQuad = true;
			
			// Create the child's bounds
			if (creationNumber == 0) //Bottom left
			{
				Bounds = SubdivideBounds(0.25f, 0.25f);
			}
			else if (creationNumber == 1) //Top left
			{
				Bounds = SubdivideBounds(0.25f, 0.75f);
			}
			else if (creationNumber == 2) //Top right
			{
				Bounds = SubdivideBounds(0.75f, 0.75f);
			}
			else if (creationNumber == 3) 
			{
				Bounds = SubdivideBounds(0.75f, 0.25f);
			}
			
			// If it's not the bottom quad, we need to create 4 more quads
			if (!IsBottomQuad)
			{
				QuadChildren = new Quad2[4];
				for (int i = 0; i < QuadChildren.Length; i++)
				{
					QuadChildren[i] = new Quad2(this, i);
				}
			}
			// If it is a bottom quad, we need to assign the list of obstacles
			//  note that we don't want to do this in the root because then 
			//  this will always just grab all the obstacles.
			else
			{
				List<PredictionObstacle> temp = new List<PredictionObstacle>();
				PredictionObstacle[] gos = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<PredictionObstacle>();
				foreach (PredictionObstacle b in gos)
				{
					if (b.Type != PredictionType.Dynamic)
					{
						// An obstacle crossing quad borders is listed in each quad it touches.
						if (b.Collider.bounds.Intersects(Bounds))
						{
							temp.Add(b);
						}
					}
				}
				ListOfObstacles = temp.ToArray();
			}
			
		}
		
	}
	
	/// <summary>
	/// Arguments are fractions across the parent. For example, 0.25 and 0.75 give the centre of the
	/// top-left quarter, with half the parent's width and height and the same z depth.
	/// </summary>
	Bounds SubdivideBounds(float towardsRight, float towardsTop)
	{
		Vector3 newSize = QuadParent.Bounds.size * 0.5f;
		newSize.z = QuadParent.Bounds.size.z;
		float x = Mathf.Lerp(QuadParent.Bounds.center.x - QuadParent.Bounds.extents.x,
							 QuadParent.Bounds.center.x + QuadParent.Bounds.extents.x,
							 towardsRight);
		float y = Mathf.Lerp(QuadParent.Bounds.center.y - QuadParent.Bounds.extents.y,
							 QuadParent.Bounds.center.y + QuadParent.Bounds.extents.y,
							 towardsTop);
		Vector3 center = new Vector3(x, y, 1);


		Bounds myBounds = new Bounds(center, newSize);
		return myBounds;
	}
}
