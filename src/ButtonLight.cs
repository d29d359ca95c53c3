/*
 * A colored light that toggles Enabled, switching Color between ColorOn and ColorOff, whenever any
 * Button with the same ColorIndex raises an alert. LegacyActivate subscribes to the static Button
 * event and Unsubcribe removes the stored delegate, so eLightButton must keep the instance that
 * was added. Update fills both colors from Color on the first frame where both are still black.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class ButtonLight : LevelObject
{
    [XmlIgnore]
    private ButtonEventHandler eLightButton;
    [XmlIgnore]
    public Color ColorOn = Color.black;
    [XmlIgnore]
    public Color ColorOff = Color.black;

    public ButtonLight()
    {
        BoundingRect = new Rect();
        Type = GetType();

        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortDecalsFront;
        Colorable = true;
        Color = CTIngame.ColorList[ColorIndex];

        Origin = new Vector2(32, 32);
    }

    public ButtonLight(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        TextureID = texID;
        Type = GetType();

        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortDecalsFront;
        Colorable = true;
        Color = CTIngame.ColorList[ColorIndex];

        Origin = new Vector2(32, 32);

        ColorOn = ColorOff = Color;
    }

    public override LevelObject Clone()
    {
        return new ButtonLight(BoundingRect, TextureID) {ColorIndex = ColorIndex};
    }

    public override void Clone(Level level)
    {
        ButtonLight clone = new ButtonLight();
        CloneType(clone, level);
    }

    public override void Unsubcribe()
    {
        Button.ButtonHandler -= eLightButton;
    }

    public override void LegacyActivate(Level level)
    {
        eLightButton = OnButtonClick;
        Button.ButtonHandler += eLightButton;

        Color = CTIngame.ColorList[ColorIndex];
        Color.a = 1;

        base.LegacyActivate(level);
    }

    public override void Update(Level level)
    {
        // Black in both means not yet set; the parameterless constructor leaves them black.
        if (ColorOn == Color.black && ColorOff == Color.black)
        {
            ColorOn = ColorOff = Color;
            Color = ColorOff;
        }

        if (Color == Color.black)
        {
            Color = CTIngame.ColorList[ColorIndex];
        }

        base.Update(level);
    }

    /// <summary>
    /// The alert kind is ignored, so a plate that is pressed and later springs back raises Down and
    /// then Up and toggles the light twice.
    /// </summary>
    public void OnButtonClick(Button button, ButtonAlert alert)
    {
        if (button.ColorIndex == ColorIndex)
        {
            Enabled = !Enabled;

            if (Enabled)
            {
                Color = ColorOn;
            }
            else
            {
                Color = ColorOff;
            }
        }
    }
}
