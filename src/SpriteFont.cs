/*
 * Measures strings at this font's Size through the shared DynamicTexter test style, and checks the
 * Font for glyphs.
 */
using UnityEngine;

public class SpriteFont
{
    internal Font Font;

    internal GUIContent testContent = new GUIContent();

    public int Size;

    private Vector2 vecHeight = new Vector2(1f, 1.2f);

    public bool HasChar(char c)
    {
        return this.Font.HasCharacter(c);
    }

    public Vector2 MeasureString(string str) 
    {
        this.testContent.text = str;

        DynamicTexter.Instance.TestStyle.fontSize = this.Size;

        this.vecHeight = DynamicTexter.Instance.TestStyle.CalcSize(this.testContent);

        // Pads the height by 20 percent, so a measured height of 10 becomes 12.
        this.vecHeight.y *= 1.2f;
        return this.vecHeight;
    }
}
