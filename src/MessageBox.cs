/*
 * Builds a box centred in CTMain.TITLESAFEAREA holding a body, either one wrapped Message or a
 * vertical stack of them, plus one to four prompt Messages in 48-pixel rows counted up from the
 * bottom edge. Both constructors compute the front and display rectangles first, because the body
 * is wrapped to the display rectangle and the prompts are placed from the front one. Every Message
 * created is passed to CTHUD.AddMessage, and the Visible property then shows or hides them
 * together.
 */
using UnityEngine;

public class MessageBox
{
    // Instructions stuff
    public Texture2D[] TexInstructionsHeader;
    /// <summary>
    /// Index into TexInstructionsHeader; AddInstructionTextures resets it to 0.
    /// </summary>
    public int TexCurrentImage;

    // Generic Stuff
    public bool MessageReceived;
    /// <summary>
    /// Chooses which body Visible updates: Messages when true, Message when false.
    /// </summary>
    public bool MultipleMessages;

    // Single Message
    public Message Message;

    // Multiple Messages
    public Message[] Messages;

    // Input Messages

    public Message[] Input;

    public Rect DrawRectFront;
    Rect drawRectBack;
    Rect displayRect;

    public Rect DrawRectBack
    {
        // Same size as DrawRectFront but shifted 32 right and 32 down, recomputed on every read so
        // it follows any change to DrawRectFront.
        get
        {
            drawRectBack = DrawRectFront;

            drawRectBack.x = DrawRectFront.x + 32;
            drawRectBack.y = DrawRectFront.y + 32;

            return drawRectBack;
        }
    }
    public Rect DisplayRect
    {
        get { return displayRect; }
    }

    public MessageBoxPrompt Prompt;

    bool visible;

    public bool Visible
    {
        get { return visible; }
        // Pushes the value to every prompt and to whichever body MultipleMessages selects; each
        // constructor creates Input and its matching body, so the loops have something to update.
        set
        {
            visible = value;
            for (int i = 0; i < Input.Length; i++)
            {
                Input[i].Visible = value;
            }
            if (!MultipleMessages)
            {
                Message.Visible = value;
            }
            else
            {
                for (int i = 0; i < Messages.Length; i++)
                {
                    Messages[i].Visible = value;
                }
            }
        }
    }

    public MessageBox(string text, SpriteFont font, MessageBoxPrompt prompt, int width, int height)
    {
        MultipleMessages = false;

        SpriteFont tempFont = font;

        // width / 2 and height / 2 are integer divisions, so odd sizes lose half a pixel: a width
        // of 501 puts the left edge 250 left of the centre.
        DrawRectFront = new Rect(CTMain.TITLESAFEAREA.center.x - width / 2, CTMain.TITLESAFEAREA.center.y - height / 2, width, height);
        drawRectBack = DrawRectFront;


        Rect drawRect = DrawRectFront;
        // The display area is inset 16 on the left and right; on PC the top inset is 32 instead of
        // 16 and the height shrinks by 48 instead of 32, so the bottom inset is 16 either way.
        // Example: a 600 by 400 box at (340, 160) gives (356, 192, 568, 352) on PC.
        displayRect = new Rect(drawRect.x + 16, drawRect.y + (CTMain.IsOnPC ? 32 : 16), drawRect.width - 32, drawRect.height - (CTMain.IsOnPC ? 48 : 32));

        Prompt = prompt;

        visible = false;

        // Each prompt line sits 48, 96 or 144 pixels above the box's bottom edge, with the last
        // array entry on the lowest row.
        if (prompt == MessageBoxPrompt.Okay)
        {
            Input = new Message[1];
            Input[0] = new Message("[AB] Okay", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.OkayAndCancel)
        {
            Input = new Message[2];

            Input[0] = new Message("[AB] Okay", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            Input[1] = new Message("[BB] Cancel", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.BuyAndCancel)
        {
            Input = new Message[2];

            Input[0] = new Message("[XB] Purchase from the Xbox Marketplace", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            Input[1] = new Message("[BB] Cancel", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.OkayAndDelete)
        {
            Input = new Message[2];

            Input[0] = new Message("[AB] Okay", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            Input[1] = new Message("[BB] Delete this Info Point", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.YesAndNo)
        {
            Input = new Message[2];

            Input[0] = new Message("[AB] Yes", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            Input[1] = new Message("[BB] No", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.Paused)
        {
            Input = new Message[4];

            Input[0] = new Message("[YB] Hold to view Controls", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 144));
            Input[1] = new Message("[bB] Quit to Menu", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            // The "[LB] + " line and the Restart Level line share the bottom row, the second
            // starting 96 pixels further right, so the two read as a single line.
            Input[2] = new Message("[LB] + ", CTMain.Font24b, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
            Input[3] = new Message("[RB] Restart Level", CTMain.Font24b, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 112, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.Instructions)
        {
            Input = new Message[3];

            // Next and Back share the upper row, with Back starting 144 pixels further right.
            Input[0] = new Message("[AB] Next", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            Input[1] = new Message("[BB] Back", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 160, DrawRectFront.yMax - 96));
            Input[2] = new Message("[bB] Close", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        {
            // Any prompt value without its own branch gets the single Okay line.
            Input = new Message[1];
            Input[0] = new Message("[AB] Okay", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }


        // The body is wrapped into displayRect leaving room for one prompt per Input entry, except
        // Paused and Instructions, which reserve room for two. Example: OkayAndCancel with a
        // 352-high display area allows 352 - 112 + 16 = 256 pixels of text.
        Message = new Message(text, tempFont, CTHUD.cWhite, 3f, displayRect, Prompt != MessageBoxPrompt.Paused && Prompt != MessageBoxPrompt.Instructions ? Input.Length : 2);
        CTHUD.AddMessage(Message);

        for (int i = 0; i < Input.Length; i++)
        {
            CTHUD.AddMessage(Input[i]);
        }
    }
    /// <summary>
    /// Stacks one Message per string, each wrapped to the full display area with no room reserved
    /// for prompts, and uses a 16-pixel inset on every side whatever the platform. There is no
    /// BuyAndCancel branch here, so that prompt gets the single Okay line.
    /// </summary>
    public MessageBox(string[] msgs, SpriteFont font, MessageBoxPrompt prompt, int width, int height)
    {
        MultipleMessages = true;

        DrawRectFront = new Rect(CTMain.TITLESAFEAREA.center.x - width / 2, CTMain.TITLESAFEAREA.center.y - height / 2, width, height);
        drawRectBack = DrawRectFront;

        Rect drawRect = DrawRectFront;
        displayRect = new Rect(drawRect.x + 16, drawRect.y + 16, drawRect.width - 32, drawRect.height - 32);
        Prompt = prompt;

        Messages = new Message[msgs.Length];
        for (int i = 0; i < msgs.Length; i++)
        {
            Messages[i] = new Message(msgs[i], font, CTHUD.cWhite, 3f, displayRect, 0);
            Messages[i].ButtonList.Clear();
            CTHUD.AddMessage(Messages[i]);
            if (i > 0)
            {
                // Each message after the first starts below the one before: its y plus that text's
                // height, measured with the font argument rather than the message's own Font, plus
                // a 24-pixel gap. Example: a previous y of 176 and a height of 60 give 260.
                float nextMsgY = font.MeasureString(Messages[i - 1].Text).y + 24;

                Messages[i].Position.y = Messages[i - 1].Position.y + nextMsgY;
            }
        }
        visible = false;
        if (prompt == MessageBoxPrompt.Okay)
        {
            Input = new Message[1];
            Input[0] = new Message("[AB] Okay", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.OkayAndCancel)
        {
            Input = new Message[2];

            Input[0] = new Message("[AB] Okay", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            Input[1] = new Message("[BB] Cancel", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.OkayAndDelete)
        {
            Input = new Message[2];

            Input[0] = new Message("[AB] Okay", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            Input[1] = new Message("[BB] Delete This Info Point", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.YesAndNo)
        {
            Input = new Message[2];

            Input[0] = new Message("[AB] Yes", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            Input[1] = new Message("[BB] No", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.Paused)
        {
            Input = new Message[4];

            Input[0] = new Message("[SB] Continue", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 144));
            Input[1] = new Message("[bB] Quit to Menu", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            Input[2] = new Message("[LB] + ", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
            Input[3] = new Message("[RB] Restart Level", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 112, DrawRectFront.yMax - 48));
        }
        else
        if (prompt == MessageBoxPrompt.Instructions)
        {
            Input = new Message[3];

            Input[0] = new Message("[AB] Next", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 96));
            Input[1] = new Message("[BB] Back", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 160, DrawRectFront.yMax - 96));
            Input[2] = new Message("[bB] Close", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        else
        {
            Input = new Message[1];
            Input[0] = new Message("[AB] Okay", CTMain.Font24, CTHUD.cWhite, 10, new Vector2(DrawRectFront.x + 16, DrawRectFront.yMax - 48));
        }
        for (int i = 0; i < Input.Length; i++)
        {
            CTHUD.AddMessage(Input[i]);
        }
    }

    public void AddInstructionTextures(Texture2D[] textures)
    {
        // Stores the caller's array reference itself and restarts display at its first image.
        TexInstructionsHeader = textures;
        TexCurrentImage = 0;
    }
}
