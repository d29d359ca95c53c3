/*
 * Holds one piece of HUD text with its font, colour, position, timing flags and the button icons
 * that stand in for tokens in it. The constructors fix the text and a starting position in one of
 * three ways: by aligning it inside CTMain.TITLESAFEAREA, by taking a given point, or by
 * word-wrapping it to a rectangle while stepping to other fonts from CTMain's lists until the
 * wrapped block is short enough. AddButtons then swaps each four-character token such as "[AB]"
 * for blanks and records an icon texture and screen position in ButtonList. MakeClickable and
 * StoreDimensions measure the text as it stands when called.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Message
{
    /// <summary>
    /// Default tint only; every constructor overwrites it with its color argument.
    /// </summary>
    public Color Color = CTHUD.cWhite;
    internal RenderTexture BlurTexture;
    public string Text;
    public SpriteFont Font;
    public float DisplayTime;
    public Vector2 Position;
    /// <summary>
    /// Filled by AddButtons with one entry per token found; each constructor starts it as a new
    /// empty list.
    /// </summary>
    public List<ButtonMsgInfo> ButtonList;
    public bool Visible;
    public bool TimerActive;
    public bool Persistent;
    public bool ResetVisibility;
    public bool ButtonsAdded;

    public bool OutlineEnabled;
    public float OutlineOffset;
    public Color OutlineColor = Color.black;

    /// <summary>
    /// Written only by MakeClickable; clickXY holds the text size measured there, truncated to
    /// whole pixels.
    /// </summary>
    bool isClickable;
    Point clickXY;
    Rect clickZone;

    public bool IsMouseOver;
    public Color MouseOverColor;
    public bool WasClicked;
    public Texture2D MouseOverBlur;
    /// <summary>
    /// Filled only by StoreDimensions, so it reflects Text and Font as they were at that call.
    /// </summary>
    public Vector2 Dimensions;

    public bool IsClickable
    {
        get { return isClickable; }
    }
    public Rect ClickZone
    {
        // Rebuilt on each read from the current Position, truncated to whole pixels, and the size
        // stored by MakeClickable, so moving the message moves the zone but changing the text
        // later does not resize it. Example: Position (100.7, 40.2) with a 180 by 30 measurement
        // gives a rect at (100, 40) of 180 by 30.
        get
        {
            clickZone.x = (int)Position.x;
            clickZone.y = (int)Position.y;
            clickZone.width = clickXY.x;
            clickZone.height = clickXY.y;
            return clickZone;
        }
    }

    /// <summary>
    /// Measures Text with Font once and truncates the size to ints, so 180.9 wide becomes 180; call
    /// it again after Text or Font change or the click zone keeps the old size.
    /// </summary>
    public void MakeClickable(Color color)
    {
        Vector2 xy = Font.MeasureString(Text);
        clickXY.x = (int)xy.x;
        clickXY.y = (int)xy.y;
        isClickable = true;
        MouseOverColor = color;
    }
    public void AddOutline(float offset, Color color)
    {
        OutlineEnabled = true;
        OutlineColor = color;
        OutlineOffset = offset;
    }
    /// <summary>
    /// A snapshot taken at call time; it does not follow later changes to Text or Font.
    /// </summary>
    public void StoreDimensions()
    {
        Dimensions = Font.MeasureString(Text);
    }

    // Constructors ----------------------------------------

    public Message(string text, SpriteFont font, Color color, float disptime, HorizontalPosition hpos, VerticalPosition vpos)
    {
        // Text, Font, DisplayTime and Color are taken as given, and Visible starts false here as
        // in the other constructors.
        Text = text;
        Font = font;
        DisplayTime = disptime;
        Color = color;
        Visible = false;

        // Both coordinates start at 0, so an hpos or vpos that matches none of the cases below
        // leaves that coordinate at 0.
        Position = default(Vector2);
        ButtonList = new List<ButtonMsgInfo>();

        #region HorizontalPosition

        // Horizontal alignment against the title-safe area uses the measured width of the whole
        // text. Example: a safe area from x 64 to 1216 (centre 640) and a 200-wide text give 64
        // for Left, 1016 for Right so the right edge meets xMax, and 540 for Center.
        switch (hpos)
        {
            case (HorizontalPosition.Left):
                {
                    Position.x = CTMain.TITLESAFEAREA.x;
                    break;
                }
            case (HorizontalPosition.Right):
                {
                    Position.x = CTMain.TITLESAFEAREA.xMax - Font.MeasureString(Text).x;
                    break;
                }
            case (HorizontalPosition.Center):
                {
                    Position.x = CTMain.TITLESAFEAREA.center.x - Font.MeasureString(Text).x / 2;
                    break;
                }
        }

        #endregion

        #region VerticalPosition

        // Vertical alignment mirrors the horizontal one with the measured height: Bottom puts the
        // lower edge of the text on yMax, and Center puts its middle on the area's centre.
        switch (vpos)
        {
            case (VerticalPosition.Top):
                {
                    Position.y = CTMain.TITLESAFEAREA.y;
                    break;
                }
            case (VerticalPosition.Bottom):
                {
                    Position.y = CTMain.TITLESAFEAREA.yMax - Font.MeasureString(Text).y;
                    break;
                }
            case (VerticalPosition.Center):
                {
                    Position.y = CTMain.TITLESAFEAREA.center.y - Font.MeasureString(Text).y / 2;
                    break;
                }
        }

        #endregion
    }

    /// <summary>
    /// Takes the position exactly as given; with no position the text sits at (0, 0), and with no
    /// display time DisplayTime is 0.
    /// </summary>
    public Message(string text, SpriteFont font, Color color, float disptime = 0f, Vector2 position = default(Vector2))
    {
        Text = text;
        Font = font;
        DisplayTime = disptime;
        Color = color;
        Visible = false;
        Position = position;
        ButtonList = new List<ButtonMsgInfo>();
    }

    /// <summary>
    /// Static scratch vector shared by all instances and written by the rectangle constructor;
    /// Position receives a copy because Vector2 is a struct, so later constructions do not move
    /// earlier messages.
    /// </summary>
    public static Vector2 rectVector = Vector2.zero;
    /// <summary>
    /// Wraps text to fit Rect and, when needed, switches to another font from the same list so the
    /// wrapped block leaves room for numInputs prompt lines below it. Only the rect's top-left
    /// corner becomes Position; width and height are used only for wrapping and fitting. Text ends
    /// up as the wrapped string, not the raw argument.
    /// </summary>
    public Message(string text, SpriteFont font, Color color, float disptime, Rect Rect, int numInputs)
    {
        Text = text;
        Font = font;
        DisplayTime = disptime;
        Color = color;
        Visible = false;

        rectVector.x = Rect.x;
        rectVector.y = Rect.y;
        Position = rectVector;
        ButtonList = new List<ButtonMsgInfo>();

        // Find the index in FontList that corresponds to the assigned Font
        int fontIndex = 0;

        List<SpriteFont> myFontList;

        // Font48b selects FontListB and any other font uses FontList; every later font change
        // stays inside the list chosen here.
        if (Font == CTMain.Font48b)
        {
            myFontList = CTMain.FontListB;
        }
        else
        {
            myFontList = CTMain.FontList;
        }

        // If the font is not in the list, fontIndex stays 0, which also means the height check
        // further down never changes the font.
        for (int i = 0; i < myFontList.Count; i++)
        {
            if (Font == myFontList[i])
            {
                fontIndex = i;
                break;
            }
        }

        // Check to see that no parts of the text string are too long for the box.

        bool isTextGoodLength = true;

        do
        {
            string tempString = string.Empty;
            char[] delimiterChars = " ".ToCharArray();

            // Words are split on single spaces only and measured as they grow with the first font
            // of the chosen list, not with Font. A word wider than Rect.width replaces the local
            // text with an error sentence, which is then wrapped and shown instead; Text itself is
            // only replaced at the end of the constructor.
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != delimiterChars[0])
                {
                    tempString += text[i];

                    if (myFontList[0].MeasureString(tempString).x > Rect.width)
                    {
                        text = "ERROR: There's a word in here that's too long. Try adding some spaces.";
                        isTextGoodLength = true;
                        break;
                    }
                    else
                    {
                        isTextGoodLength = true;
                    }
                }
                else
                {
                    tempString = string.Empty;
                }
            }
        } while (!isTextGoodLength);

        // Appending the string so that it fits in the box properly if it doesn't

        bool doneTesting = true;
        string appendedString = string.Empty;

        string tempStr = string.Empty;
        string subStr = string.Empty;
        string curString = string.Empty;

        appendedString = string.Empty;
        int j = 0;
        int pj = 0;

        // The extra space makes the last word end on a space, so its width gets tested like the
        // others; it stays at the end of the wrapped Text.
        text += " ";
        // Each pass wraps the unwrapped text with the current Font. j marks where the current line
        // starts in text, and pj is the last space at which the line so far still fit.
        do
        {
            doneTesting = true;
            tempStr = string.Empty;
            curString = string.Empty;
            appendedString = string.Empty;
            j = 0;
            pj = 0;

            for (int i = 0; i < text.Length; i++)
            {
                curString = text[i].ToString();
                tempStr += text[i];

                if (curString == " ")
                {
                    // Width is only tested at spaces, on tempStr, which holds the current line
                    // including this space. Example: with "one two three " where "one two " fits
                    // but "one two three " does not, pj is 7 when i reaches 13, so "one two" and a
                    // newline are written, i returns to 7, j becomes 8, and "three " builds the
                    // next line.
                    if (Font.MeasureString(tempStr).x > Rect.width)
                    {
                        // When no earlier space on this line fit, the line breaks at this space.
                        if (pj < j || pj == 0) pj = i;
                        // Copies the line up to but not including the space at pj, so each break
                        // consumes exactly that one space.
                        for (int k = j; k < pj; k++)
                        {
                            appendedString += text[k];
                        }
                        appendedString += "\n";
                        // Rewinds the scan to the break; after the loop's increment, the words
                        // following it are read again into the new, empty line.
                        i = pj;
                        j = pj + 1;
                        tempStr = string.Empty;
                    }
                    else
                    {
                        // This space still fits on the line, so it becomes the latest break
                        // candidate.
                        pj = i;
                    }
                }
            }

            // The last line never triggers a break, so it is appended as it stands, trailing space
            // included.
            if (tempStr != string.Empty && tempStr != null)
            {
                appendedString += tempStr;
            }

            // The block may be as tall as the rect height less 56 per prompt line, plus 16.
            // Example: height 400 and numInputs 2 give a limit of 400 - 112 + 16 = 304. If the
            // wrapped text is taller and fontIndex is above 0, the font one place earlier in the
            // list is taken and wrapping restarts; at index 0 the too-tall result is kept.
            if (Font.MeasureString(appendedString).y > (Rect.height - 56 * numInputs) + 16 && fontIndex > 0)
            {
                fontIndex--;

                Font = myFontList[fontIndex];
                doneTesting = false;
            }
        } while (!doneTesting);

        // From here Text is the wrapped string, and Font may differ from the font that was passed
        // in.
        Text = appendedString;
    }

    // Methods ---------------------------------------------

    public void AddButtons()
    {
        string findstring = string.Empty;
        // This initial texture is never used on its own; an icon is only added after a token match
        // has set it.
        Texture2D buttonToAdd = CTHUD.btnA;

        // The division by 2.5f is to help make sure that we can account for the portion of the
        // characters in the message that have room above/below them, but not as wide on the left/right
        float buttonWidth = Font.MeasureString("_").x / 2.5f;

        // The bound Length - 4 includes a token that ends exactly at the last character.
        for (int i = 0; i <= Text.Length - 4; i++)
        {
            // Each four-character window is compared with the token list, and one that matches
            // nothing clears findstring so no icon is added for it. Text.Length is read again on
            // every pass, so the loop bound follows the text as tokens are replaced; text shorter
            // than four characters is not scanned at all.
            findstring = Text.Substring(i, 4);
            if (findstring == "[AB]")
            {
                buttonToAdd = CTHUD.btnA;
            }
            else
                if (findstring == "[BB]")
                {
                    buttonToAdd = CTHUD.btnB;
                }
                else
                    if (findstring == "[XB]")
                    {
                        buttonToAdd = CTHUD.btnX;
                    }
                    else
                        if (findstring == "[YB]")
                        {
                            buttonToAdd = CTHUD.btnY;
                        }
                        else
                            if (findstring == "[SB]")
                            {
                                buttonToAdd = CTHUD.btnStart;
                            }
                            else
                                if (findstring == "[bB]")
                                {
                                    buttonToAdd = CTHUD.btnBack;
                                }
                                else
                                    if (findstring == "[LS]")
                                    {
                                        buttonToAdd = CTHUD.btnLStick;
                                    }
                                    else
                                        if (findstring == "[RS]")
                                        {
                                            buttonToAdd = CTHUD.btnRStick;
                                        }
                                        else
                                            if (findstring == "[LT]")
                                            {
                                                buttonToAdd = CTHUD.btnLTrig;
                                            }
                                            else
                                                if (findstring == "[RT]")
                                                {
                                                    buttonToAdd = CTHUD.btnRTrig;
                                                }
                                                else
                                                    if (findstring == "[LB]")
                                                    {
                                                        buttonToAdd = CTHUD.btnLShoulder;
                                                    }
                                                    else
                                                        if (findstring == "[RB]")
                                                        {
                                                            buttonToAdd = CTHUD.btnRShoulder;
                                                        }
                                                        else
                                                            if (findstring == "[DU]")
                                                            {
                                                                buttonToAdd = CTHUD.btnDUp;
                                                            }
                                                            else
                                                                if (findstring == "[DD]")
                                                                {
                                                                    buttonToAdd = CTHUD.btnDDown;
                                                                }
                                                                else
                                                                    if (findstring == "[DL]")
                                                                    {
                                                                        buttonToAdd = CTHUD.btnDLeft;
                                                                    }
                                                                    else
                                                                        if (findstring == "[DR]")
                                                                        {
                                                                            buttonToAdd = CTHUD.btnDRight;
                                                                        }
                                                                        else
                                                                            if (findstring == "[Es]")
                                                                            {
                                                                                buttonToAdd = CTHUD.keyEscape;
                                                                            }
                                                                            else
                                                                                if (findstring == "[F5]")
                                                                                {
                                                                                    buttonToAdd = CTHUD.keyF5;
                                                                                }
                                                                                else
                                                                                    if (findstring == "[De]")
                                                                                    {
                                                                                        buttonToAdd = CTHUD.keyDelete;
                                                                                    }
                                                                                    else
                                                                                        if (findstring == "[PD]")
                                                                                        {
                                                                                            buttonToAdd = CTHUD.keyPageDown;
                                                                                        }
                                                                                        else
                                                                                            if (findstring == "[PU]")
                                                                                            {
                                                                                                buttonToAdd = CTHUD.keyPageUp;
                                                                                            }
                                                                                            else
                                                                                                if (findstring == "[Qk]")
                                                                                                {
                                                                                                    buttonToAdd = CTHUD.keyQ;
                                                                                                }
                                                                                                else
                                                                                                    if (findstring == "[Zk]")
                                                                                                    {
                                                                                                        buttonToAdd = CTHUD.keyZ;
                                                                                                    }
                                                                                                    else
                                                                                                        if (findstring == "[Ck]")
                                                                                                        {
                                                                                                            buttonToAdd = CTHUD.keyC;
                                                                                                        }
                                                                                                        else
                                                                                                            if (findstring == "[Rk]")
                                                                                                            {
                                                                                                                buttonToAdd = CTHUD.keyR;
                                                                                                            }
                                                                                                            else
                                                                                                                if (findstring == "[LM]")
                                                                                                                {
                                                                                                                    buttonToAdd = CTHUD.mouseL;
                                                                                                                }
                                                                                                                else
                                                                                                                    if (findstring == "[RM]")
                                                                                                                    {
                                                                                                                        buttonToAdd = CTHUD.mouseR;
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        findstring = string.Empty;
                                                                                                                    }
            if (findstring != string.Empty)
            {
                // The token becomes blanks roughly as wide as the icon: the texture width divided
                // by buttonWidth, truncated. Example: "_" measuring 20 gives buttonWidth 8, so a
                // 32-pixel icon gets 4 spaces and a 30-pixel one gets 3.
                string newString = string.Empty;

                // The division by buttonWidth is to help make sure that we can account for the portion of 
                // the characters in the message that have room above/below them, but not as wide on the left/right
                for (int j = 0; j < (int)(buttonToAdd.width / buttonWidth); j++)
                {
                    newString += " ";
                }

                // before is all text ahead of the token. tokenX is the width of its last line,
                // found by measuring that line plus "I" and taking away the width of "I" alone;
                // tokenY is the height of all of before plus "I", less one "I" height, which gives
                // how far down the token's line starts.
                string before = Text.Substring(0, i);
                float tokenX = Font.MeasureString(before.Substring(before.LastIndexOf('\n') + 1) + "I").x - Font.MeasureString("I").x;
                float tokenY = Font.MeasureString(before + "I").y - Font.MeasureString("I").y;

                StringBuilder newText = new StringBuilder(Text);
                // StringBuilder.Replace changes every occurrence of the token, so an identical
                // token later in Text is already blanks when the scan reaches it and gets no icon
                // of its own.
                newText.Replace(findstring, newString);

                Text = newText.ToString();

                // Each icon's x and line are taken from where the token sat. Its y is centred on
                // half the height of an "I" on that line, then raised 4 px.
                ButtonList.Add(new ButtonMsgInfo(buttonToAdd, new Vector2(Position.x + tokenX, Position.y + tokenY + Font.MeasureString("I").y / 2f - buttonToAdd.height / 2f - 4)));
            }
        }
    }

    private string FormatText(string str)
    {
        return str;
    }
}
