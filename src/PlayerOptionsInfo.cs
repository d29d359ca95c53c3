/*
 * Holds the player's settings (full-screen and bloom flags, resolution, mouse sensitivity and
 * eight key bindings). GetKey and SetKey share one slot numbering, 0 to 7, so a caller can walk
 * every binding by index. CustomCritters is a second name for BloomEnabled and is kept out of XML
 * output.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class PlayerOptionsInfo
{
    public Boolean FullScreen;

    public Boolean BloomEnabled;

    public Point Resolution = new Point(1, 3);

    public Single MouseSensitivity = 4f;

    public KeyCode KeyLeft = KeyCode.A;

    public KeyCode KeyRight = KeyCode.D;

    public KeyCode KeyHold = KeyCode.S;

    public KeyCode KeyPreview = KeyCode.Q;

    public KeyCode KeyGhost = KeyCode.E;

    public KeyCode KeyEndLevel = KeyCode.F;

    public KeyCode KeyRestartLevel = KeyCode.R;

    public KeyCode KeyPrecision = KeyCode.Space;

    /// <summary>
    /// CustomCritters reads and writes the BloomEnabled field, so setting either one changes both;
    /// XmlIgnore stops that single value from being serialized a second time.
    /// </summary>
    [XmlIgnore]
    public Boolean CustomCritters
    {
        get
        {
            return this.BloomEnabled;
        }

        set
        {
            this.BloomEnabled = value;
        }
    }

    /// <summary>
    /// Slots do not follow field order: 3 is KeyPrecision and 4 to 7 are preview, ghost, end level
    /// and restart. Any other index falls through, so GetKey(8) or GetKey(-1) returns KeyLeft.
    /// </summary>
    public KeyCode GetKey(Int32 i)
    {
        switch (i)
        {
            case 0:
                return this.KeyLeft;
            case 1:
                return this.KeyRight;
            case 2:
                return this.KeyHold;
            case 3:
                return this.KeyPrecision;
            case 4:
                return this.KeyPreview;
            case 5:
                return this.KeyGhost;
            case 6:
                return this.KeyEndLevel;
            case 7:
                return this.KeyRestartLevel;
        }

        return this.KeyLeft;
    }

    /// <summary>
    /// Uses the same slot numbering as GetKey. An index outside 0 to 7 changes nothing, and GetKey
    /// for that index then returns KeyLeft rather than the key passed in.
    /// </summary>
    public void SetKey(Int32 i, KeyCode key)
    {
        switch (i)
        {
            case 0:
                this.KeyLeft = key;
                break;
            case 1:
                this.KeyRight = key;
                break;
            case 2:
                this.KeyHold = key;
                break;
            case 3:
                this.KeyPrecision = key;
                break;
            case 4:
                this.KeyPreview = key;
                break;
            case 5:
                this.KeyGhost = key;
                break;
            case 6:
                this.KeyEndLevel = key;
                break;
            case 7:
                this.KeyRestartLevel = key;
                break;
        }
    }
}
