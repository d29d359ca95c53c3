/*
 * Places a light source in a level, marks itself as the active one in Start, and saves as a
 * LightSource with its orb flag. When a level is loaded, Prep shows the in-game child and pushes
 * it to 100 units before the camera's far clip plane.
 */
using UnityEngine;

public class LightSource2 : LevelObject2 {

    public GameObject EditorChild;
    public GameObject IngameChild;
    public bool IsOrb;

    public GameObject Darken;

    public Color[] BackgroundColor;
    LevelStyle[] LevelStyles = new LevelStyle[] {
        LevelStyle.Tropics,
        LevelStyle.Desert,
        LevelStyle.Swamp,
        LevelStyle.Autumn,
        LevelStyle.Snowy,
        LevelStyle.Storm
    };

    public static LightSource2 Active;

    void Start() {
        Active = this;
    }

    public override LevelObject GenerateType() {
        return new LightSource() {
            IsOrb = IsOrb
        };
    }

    public override void Prep() {
        if (LevelLoader.LevelCurrent != null) {
            IngameChild.SetActive(true);
            IngameChild.transform.position = new Vector3(IngameChild.transform.position.x, IngameChild.transform.position.y, CamMobile.Instance.transform.position.z + CamMobile.Instance.Camera.farClipPlane - 100f);
        }
        base.Prep();
    }

    void Update() {
    }

    /// <summary>
    /// Returns the colour at the style's position among the six listed styles, or the first colour
    /// for any other style.
    /// </summary>
    public Color SetBackgroundColor(LevelStyle style) {
        for (int i = 0; i < 6; i++) {
            if (LevelStyles[i] == style) {
                return BackgroundColor[i];
            }
        }
        return BackgroundColor[0];
    }
}
