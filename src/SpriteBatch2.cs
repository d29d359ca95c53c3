/*
 * Holds the shared material pools for sprite drawing: one instanced copy of every MaterialType
 * material per sprite slot, private copies of the special-purpose materials, and the static quad
 * lists that MainCamera fills in its Awake. Because Unity runs Awake before Start for scene
 * objects, MainCamera.Instance and TotalSprites are ready when Start sizes the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// DEVNOTE: SpriteBatch corresponds with MainCamera.
public class SpriteBatch2 : MonoBehaviour {

	#region Variables

	public	static	SpriteBatch2	Instance;
	
	// Lists
	public 	Sprite[] MasterSpriteList;
	public 	Material[] AvailableMaterials;
	public	Shader[]	ShaderRefs;
    internal static List<Transform> TexQuadTransforms   = new List<Transform>();
    internal static List<Material>  TexQuadMaterials    = new List<Material>();
    internal static List<MeshRenderer> TexQuadRenderers = new List<MeshRenderer>();
    public  Material    SolidObjectMaskMaterial;
    public  Material    DecalMaterial;
    public  Material    HeatBlobMaterial;
    public  Material    BubbleMaterial;
    public  Material    ZapperMaterial;
    public  Material    InvertMaterial;
    public  Material    DecalMaterialInvert;
    public  Material    PeekDecal;
    public  Material    DrawDepthMaterial;

    // Renderer Queues
    internal Material   MatDefault;
    /// <summary>
    /// Indexed [material type, sprite slot].
    /// </summary>
    internal Material[,]    MatQueue;
	/// <summary>
	/// One counter per material type, all zero at start.
	/// </summary>
	internal	int[] 	iAvailableMaterial;

    // Misc
    internal bool DisableDrawing;

	#endregion
    
    void Start() {
        Instance = this;
		// AvailableMaterials must hold at least this many entries in enum order, or the loop below
		// goes out of range.
		int TotalMaterials = System.Enum.GetValues(typeof(MaterialType)).Length;

		// Materials
		MatQueue				= new Material[TotalMaterials, MainCamera.Instance.TotalSprites];
		for (int t = 0; t < TotalMaterials; t++) {
			for (int m = 0; m < MainCamera.Instance.TotalSprites; m++) {
				MatQueue[t, m]		= Instantiate(AvailableMaterials[t]) as Material;
			}
		}

        iAvailableMaterial      = new int[TotalMaterials];
        MatDefault              = Instantiate(AvailableMaterials[0]) as Material;
        MatDefault.name         = "DEFAULT";
        // Replacing inspector references with copies lets runtime property changes leave the
        // shared assets untouched.
        SolidObjectMaskMaterial = Instantiate(SolidObjectMaskMaterial) as Material;
        DecalMaterial           = Instantiate(DecalMaterial) as Material;
        HeatBlobMaterial        = Instantiate(HeatBlobMaterial) as Material;
        BubbleMaterial          = Instantiate(BubbleMaterial) as Material;
        ZapperMaterial          = Instantiate(ZapperMaterial) as Material;
        DecalMaterialInvert     = Instantiate(DecalMaterialInvert) as Material;
        InvertMaterial          = Instantiate(InvertMaterial) as Material;
    }

    IEnumerator FinishSetup() {
        while (MainCamera.Instance == null) {
            yield return new WaitForEndOfFrame();
        }
    }
    
    void Update() {
        if (Input.GetButtonDown("Test")) {
            // Debug aid that logs how many materials are loaded.
            Material[] mz = GameObject.FindObjectsOfType<Material>();
            print("Currently using " + mz.Length + " materials.");
        }
    }
}
