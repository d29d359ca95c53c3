/*
 * Small rendering helpers. RenderTarget gives an offscreen camera that draws into its own
 * screen-sized texture. Point holds integer coordinates. SpriteHolder wraps a Sprite in its own
 * GameObject and registers each instance in a shared static list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenderTarget {
    public Camera Camera;
    public RenderTexture Texture;
    public RenderTarget(string name, Camera sourceCamera, float depth) {
        GameObject cameraObject = new GameObject("Camera, " + name);
        Camera = cameraObject.AddComponent<Camera>();
        Camera.CopyFrom(sourceCamera);
        Camera.depth = depth;
        Camera.clearFlags = CameraClearFlags.SolidColor;
        Camera.backgroundColor = new Color(0, 0, 0, 0);
        // The texture size is fixed at the screen size at construction and has a 16-bit depth
        // buffer. The camera is disabled, so it renders only when asked to, clearing to
        // transparent black.
        Texture = new RenderTexture(Screen.width, Screen.height, 16);
        Texture.Create();
        Texture.DiscardContents();
        Texture.name = name + " RT";
        Texture.filterMode = FilterMode.Trilinear;
        Texture.wrapMode = TextureWrapMode.Clamp;
        Texture.anisoLevel = 1;
        Camera.targetTexture = Texture;
        Camera.enabled = false;
    }
}
public struct Point {
    public int x;
    public int y;
    public Point(int X, int Y) {
        x = X;
        y = Y;
    }
    /// <summary>
    /// The casts truncate toward zero, so (2.9, -1.5) becomes (2, -1).
    /// </summary>
    public Point(float X, float Y) {
        x = (int)X;
        y = (int)Y;
    }
}

public class SpriteHolder {
    public static List<SpriteHolder> Holders = new List<SpriteHolder>();
    public GameObject GameObject;
    public Transform Transform;
    public SpriteRenderer SpriteRenderer;
    public Sprite Sprite;
    public bool ManuallyRender;
    float wp;
    public SpriteHolder(Sprite sprite, string name) {
        Holders.Add(this);
        Sprite = sprite;
        GameObject = new GameObject(name);
        Transform = GameObject.transform;
        SpriteRenderer = GameObject.AddComponent<SpriteRenderer>();
        SpriteRenderer.sprite = sprite;
        ManuallyRender = true;
    }
    public void Draw() {
        SpriteRenderer.enabled = true;
    }
    /// <summary>
    /// The clone shares the Sprite but gets a fresh GameObject at the default transform, and is
    /// added to Holders as well.
    /// </summary>
    public SpriteHolder Clone() {
        return new SpriteHolder(Sprite, GameObject.name + " Clone");
    }
    public void Kill() {
        Object.Destroy(GameObject);
    }
}
