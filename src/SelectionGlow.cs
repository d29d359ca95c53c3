/*
 * Blurs a source texture into a glow texture. Start turns the component off, and leaves Instance
 * unset, when image effects or the blur shader are unsupported. Otherwise it sets Instance and
 * turns the component off. RenderImage reduces the source to a quarter of its width and height. It
 * then blurs it several times with growing offsets, using the shared blur material, and copies the
 * result into the destination, creating that texture if it is null.
 */
using UnityEngine;

[AddComponentMenu("Rendering/Selection Glow")]
public class SelectionGlow : MonoBehaviour
{
	public static SelectionGlow Instance = null;
	
	public Color GlowColor;
	public Material GlowMaterial;
	
	public RenderTexture texFinalGlow;
	public RenderTexture texTemporary;
	
	public int iterations = 3;
	public float blurSpread = 0.6f;
	
	public float Multiplier = 4.0f;
	
    public Shader blurShader;
	/// <summary>
	/// Static, so every instance uses the first material created, built from that instance's
	/// blurShader.
	/// </summary>
	private static Material m_Material;
	private RenderTexture rtTemp;
	
	string strAddTex = "_AddTex";
	string strMainTex = "_MainTex";
	string strMult = "_Multiplier";
	string strColor = "_Color";
	
	#region Settings
    protected Material material
    {
        get
		{
            if (m_Material == null)
            {
                m_Material = new Material(blurShader);
                // DontSave keeps the material created at runtime out of saved scenes.
                m_Material.hideFlags = HideFlags.DontSave;
            }
            return m_Material;
        }
    }

    protected void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }
		
        if (!blurShader || !material.shader.isSupported)
        {
            enabled = false;
            return;
        }
		
		Instance = this;
		
		enabled = false; // initializes with effect off
	}
	#endregion
    
	#region Rendering
    // performs one iteration of the separable blur
    public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration)
    {
        // Spread grows each pass: with blurSpread 0.6 the three default passes sample at 0.5, 1.1
        // and 1.7.
        float off = 0.5f + iteration * blurSpread;
		
        Graphics.BlitMultiTap(source, dest, material,
            new Vector2(-off, -off),
            new Vector2(-off, off),
            new Vector2(off, off),
            new Vector2(off, -off)
        );
    }

    // Downsamples the texture to a quarter resolution.
    private void DownSample4x(RenderTexture source, RenderTexture dest)
    {
        // Samples one step away on both axes; the quarter size comes from the buffer passed in.
        float off = 1.0f ;
        Graphics.BlitMultiTap(source, dest, material,
            new Vector2(-off, -off),
            new Vector2(-off, off),
            new Vector2(off, off),
            new Vector2(off, -off)
        );
    }

    public void RenderImage(RenderTexture source, ref RenderTexture destination)
    {
		// The ref parameter lets a texture created here stay with the caller, at screen size with
		// a 16-bit depth buffer.
		if (destination == null)
		{
			destination = new RenderTexture(Screen.width, Screen.height, 16);
			destination.Create();
		}
		
        // A 1920 by 1080 source gives a 480 by 270 buffer.
        int rtW = source.width / 4;
        int rtH = source.height / 4;
        RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0);

        // first iteration
        DownSample4x(source, buffer);

        // subsequent iterations
        for (int i = 0; i < iterations; i++)
        {
            RenderTexture buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0);
            FourTapCone(buffer, buffer2, i);
            // The old buffer is released as soon as the next pass has read it, so at most two
            // temporaries are held at once.
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer2;
        }
		
		GlowMaterial.SetColor(strColor, GlowColor);
		
        // The final copy uses no material, so the blurred buffer goes into destination unchanged.
        Graphics.Blit(buffer, destination);
        RenderTexture.ReleaseTemporary(buffer);
    }
	#endregion
}
