/*
 * Keeps a fixed pool of TextMesh objects under one container and draws text by reusing them in
 * turn. Each DrawText call takes the mesh at AvailableText, sizes and places it in screen-scaled
 * pixels, and gives it a depth taken from ClearSprites.Instance.fCurrentIncrement. That depth
 * counter is then lowered, so later text gets a smaller z. SetTextLayer picks the Unity layer for
 * the next draw or for all later draws.
 */
using System.Collections.Generic;
using UnityEngine;

// Minimum Draw call, with zbuffer
public class DynamicTexter : MonoBehaviour
{
	public static DynamicTexter Instance;
	public GameObject TextContainer;
	public Font DefaultFont;
	public Material FontMaterial;
	
	/// <summary>
	/// Read in Start to size the pool; changing it after Start has no effect on the lists.
	/// </summary>
	public int TextPool = 128;
	
	int availableText = 0;
	/// <summary>
	/// The setter wraps to 0 once the index reaches the pool size, so with 128 meshes the 129th
	/// draw reuses mesh 0.
	/// </summary>
	internal int AvailableText { get { return availableText; } set { availableText = value; if (TextTransforms != null && availableText >= TextTransforms.Count) availableText = 0; } }
	
	public GUIStyle TestStyle;
	
	List<Transform> TextTransforms = new List<Transform>();
	List<TextMesh> TextMeshes = new List<TextMesh>();
	
	internal List<MeshRenderer> TextRenderers = new List<MeshRenderer>();
	internal List<GameObject> TextGameObjs = new List<GameObject>();
	
	/// <summary>
	/// -1 means no chosen layer, and DrawText then uses layer 0.
	/// </summary>
	int iNextLayer = -1;
	
	void Awake()
	{

	}
	
	void Start()
	{
		Instance = this;
		
		TextContainer = new GameObject("TextContainer");
		
		for (int i = 0; i < TextPool; i++)
		{
			GameObject g = new GameObject("Text");
			TextGameObjs.Add(g);
			TextTransforms.Add(g.transform);
			g.transform.parent = TextContainer.transform;
			
			TextMesh textMesh = g.AddComponent<TextMesh>();
			textMesh.font = DefaultFont;
			textMesh.text = "Empty";
			TextMeshes.Add(textMesh);
			
			MeshRenderer r = g.GetComponent<MeshRenderer>();
			r.material = FontMaterial;
			r.receiveShadows = false;
			r.castShadows = false;
			// Renderers start hidden; DrawText turns on each one it uses.
			r.enabled = false;
			TextRenderers.Add(r);
		}
		
		TestStyle.font = DefaultFont;
		TestStyle.fontSize = 36;
		
		print("Dynamic Texter created.");
	}
	
	bool bResetLayer;
	
	TextMesh testTextMesh;
	Vector3 tempVec3;
	/// <summary>
	/// A Once layer applies only to the next DrawText call; any other persistence keeps the layer
	/// for all later calls until changed again.
	/// </summary>
	public void SetTextLayer(int iLayer, DrawPersistence persistence)
	{
		iNextLayer = iLayer;
		if (persistence == DrawPersistence.Once)
			bResetLayer = true;
		else
			bResetLayer = false;
	}
	
	public void DrawText(SpriteFont font, string str, Vector2 pos, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layer)
	{
		testTextMesh = TextMeshes[AvailableText];
		// Font size scales with the horizontal screen multiplier, e.g. size 20 with multiplier 1.5
		// gives 30.
		testTextMesh.fontSize = (int)(font.Size * 1 * CTMain.ScreenMatrixMultiplier.x);
		testTextMesh.text = str;
		testTextMesh.characterSize = 0.1F * 100F;
		
		tempVec3.x = pos.x * CTMain.ScreenMatrixMultiplier.x;
		// Flips y from top-down to bottom-up: with height 1080, pos.y 100 and multiplier 1.5, y is
		// 1080 - 150 = 930.
		tempVec3.y = Screen.height - (pos.y * CTMain.ScreenMatrixMultiplier.y);
		// A larger layer value gives a smaller z for this text.
		tempVec3.z = ClearSprites.Instance.fCurrentIncrement - layer;
		
		testTextMesh.color = color;

		TextTransforms[AvailableText].position = tempVec3;
		TextRenderers[AvailableText].enabled = true;
		if (iNextLayer > -1)
		{
			TextGameObjs[AvailableText].layer = iNextLayer;
		}
		else
		{
			TextGameObjs[AvailableText].layer = 0;
		}
		// A Once layer is cleared here, after it has been used for exactly one draw.
		if (bResetLayer)
		{
			bResetLayer = false;
			iNextLayer = -1; // Reset to default
		}
		AvailableText++;
		// Lowers the shared depth counter by the text step plus layer, so the next text sits at a
		// smaller z.
		ClearSprites.Instance.fCurrentIncrement -= (ClearSprites.Instance.TextIncrement + layer);
	}
}
