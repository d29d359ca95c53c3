/*
 * Builds the lines of a credits sequence: every constructor fixes a horizontal position from the
 * chosen alignment and appends a copy of the new value to the shared static list, in construction
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public struct CreditsText
{
    /// <summary>
    /// Read only when a Left-aligned line is constructed, so set it before building those lines;
    /// later changes do not move existing entries.
    /// </summary>
    public static float LeftIndent = 0f;

    public static float RightIndent = 0f;

    public static List<CreditsText> CreditsList = new List<CreditsText>();

    public string Text;

    public Vector2 Position;

    public bool IsBreak;

    public SpriteFont Font;

    public int PosMod;

    public CreditsText(bool isbreak)
    {
        Text = string.Empty;
        Position = Vector2.zero;
        IsBreak = isbreak;
        Font = CTMain.Font36;
        PosMod = 0;
        // Because this is a struct, the list stores a copy, so changing the local value afterwards
        // leaves the list entry unchanged.
        CreditsList.Add(this);
    }

    public CreditsText(string text, HorizontalPosition pos, SpriteFont font)
    {
        Text = text;
        Font = font;
        IsBreak = false;
        Position = Vector2.zero;
        PosMod = 0;
        if (pos == HorizontalPosition.Center)
        {
            // Centers on the title-safe area: with center x 640 and measured width 200, x = 640 -
            // 100 = 540; y stays zero.
            Position.x = CTMain.TITLESAFEAREA.center.x - Font.MeasureString(Text).x / 2f;
        }
        else if (pos == HorizontalPosition.Left)
        {
            Position.x = LeftIndent;
        }
        else if (pos == HorizontalPosition.Right)
        {
            Position.x = RightIndent;
        }
        else
        {
            Position = Vector2.zero;
        }
        CreditsList.Add(this);
    }

    public CreditsText(string text, HorizontalPosition pos, SpriteFont font, int posMod)
    {
        Text = text;
        Font = font;
        IsBreak = false;
        Position = Vector2.zero;
        PosMod = posMod;
        if (pos == HorizontalPosition.Center)
        {
            Position.x = CTMain.TITLESAFEAREA.center.x - Font.MeasureString(Text).x / 2f;
        }
        else if (pos == HorizontalPosition.Left)
        {
            Position.x = LeftIndent;
        }
        else if (pos == HorizontalPosition.Right)
        {
            Position.x = RightIndent;
        }
        else
        {
            Position = Vector2.zero;
        }
        CreditsList.Add(this);
    }
}
