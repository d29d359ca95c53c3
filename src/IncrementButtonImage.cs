/*
 * Cycles an Image through a sprite list, wrapping from the last sprite back to index 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class IncrementButtonImage : MonoBehaviour {

    public Image SourceImage;
    public Sprite[] Sprites;
    private int index;

    public void Increment(){
        if (Sprites == null || Sprites.Length == 0)
            return;

        index++;
        if (index >= Sprites.Length)
            index = 0;

        SourceImage.sprite = Sprites[index];
    }

    /// <summary>
    /// Jumps straight to index i, so the next Increment shows i + 1.
    /// </summary>
    public void Set(int i){
        index = i;
        SourceImage.sprite = Sprites[i];
    }
}
