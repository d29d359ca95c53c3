/*
 * Swaps a sprite to match the current level's style, preferring the editor's level when one is
 * open and otherwise using the loaded level. The component keeps polling every frame only when a
 * LevelEditorImage is set; otherwise Start disables it after one update.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnvironmentSwitch : MonoBehaviour {
	private LevelStyle Style;
	private LevelStyle OldStyle;
	public Sprite[] Versions;
	private SpriteRenderer sr;
	public Image LevelEditorImage;
	private Sprite sprite;
	
	void Awake() {
		if(LevelEditor2.LevelCurrent != null) {
			Style = LevelEditor2.LevelCurrent.LevelStyle;
		}
		else if(LevelLoader.LevelCurrent != null) {
			Style = LevelLoader.LevelCurrent.LevelStyle;
		}
		sr = GetComponent<SpriteRenderer>();
		
		// Awake applies the style early only when sprites are assigned; Start applies it
		// unconditionally.
		if(Versions != null && Versions.Length > 0) {
			SetStyle();
		}
    }

    void Start() {
		SetStyle();
		if(!LevelEditorImage) enabled = false;
    }

	void Update() {
		SetStyle();
	}

	public void SetStyle() {
		sprite = GetStyle();
		// The editor image is updated only when there is no SpriteRenderer or the renderer already
		// shows the chosen sprite.
		if(sr && sr.sprite != sprite) {
			sr.sprite = sprite;
		}
		else if(LevelEditorImage && LevelEditorImage.sprite != sprite) {
			LevelEditorImage.sprite = sprite;
		}
	}

	/// <summary>
	/// Versions must hold six sprites ordered Tropics, Desert, Swamp, Autumn, Snowy, Storm; an
	/// unknown style falls back to the first.
	/// </summary>
	public Sprite GetStyle() {
		if(LevelEditor2.LevelCurrent != null) {
			Style = LevelEditor2.LevelCurrent.LevelStyle;
		}
		else {
			Style = LevelLoader.LevelCurrent.LevelStyle;
		}

		if(Style == LevelStyle.Tropics) {
			sprite = Versions[0];
		}
		else if(Style == LevelStyle.Desert) {
			sprite = Versions[1];
		}
		else if(Style == LevelStyle.Swamp) {
			sprite = Versions[2];
		}
		else if(Style == LevelStyle.Autumn) {
			sprite = Versions[3];
		}
		else if(Style == LevelStyle.Snowy) {
			sprite = Versions[4];
		}
		else if(Style == LevelStyle.Storm) {
			sprite = Versions[5];
		}
		else {
			sprite = Versions[0];
		}

		return sprite;
	}
}
