/*
 * A swinging live wire that sparks each time its swing passes through zero rotation while it is
 * enabled. Rotation follows a sine of accumulated scaled time. Linked buttons toggle Enabled
 * through the static Button event subscribed in LegacyActivate. The flash position is fixed on the
 * first Update at Position plus the rectangle height in y.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class Livewire : LevelObject
{
    private float period;
    [XmlIgnore]
    private ButtonEventHandler eWireButton;
    private ExplosionFlash flash;
    private Vector2 vecFlashPos;

    public Livewire()
    {
        BoundingRect = new Rect();
        Type = GetType();

        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidItems;

        Origin = new Vector2(16, 0);

        Toggleable = true;
    }

    public Livewire(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        TextureID = texID;

        Type = GetType();

        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidObjects;

        Origin = new Vector2(16, 0);

        Toggleable = true;
    }

    public override LevelObject Clone()
    {
        return new Livewire(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        CloneType(new Livewire(), level);
    }

    public override void Unsubcribe()
    {
        Button.ButtonHandler -= eWireButton;
    }

    public override void LegacyActivate(Level level)
    {
        eWireButton = OnButtonClick;
        Button.ButtonHandler += eWireButton;

        base.LegacyActivate(level);
    }

    public override void Update(Level level)
    {
        if (!EventSubscribed)
        {
            // EventSubscribed serves here only as a first-Update flag for the flash position; it
            // does not subscribe anything.
            vecFlashPos = new Vector2(Position.x, Position.y + BoundingRect.height);
            EventSubscribed = true;
        }

        period += (Time.deltaTime * CTMain.GT);

        // Swings between -0.25 and 0.25 radians, about ±14.3 degrees, repeating every 2π seconds
        // of scaled time.
        Rotation = Mathf.Sin(period) / 4;

        // Under 0.25 degrees means |sin(period)| below about 0.0175, a window about 0.035 wide in
        // period around each zero crossing. At 1/60 s frames that gives roughly two frames of
        // sparks every π seconds.
        if (Mathf.Abs(MathHelper.ToDegrees(Rotation)) < 0.25f && Enabled)
        {
            CTMain.ParticleManager.CreateFX_Sparks(this);
            CTMain.Audio.PlaySound(AudioManager.sndLiveWireSparks);
            flash = new ExplosionFlash(vecFlashPos, 0.1f);
            flash.Color = CTHUD.cOrange;
        }

        base.Update(level);
    }

    public void OnButtonClick(Button button, ButtonAlert alert)
    {
        if (Activator == button.UniqueID)
        {
            Enabled = !Enabled;
        }
    }
}
