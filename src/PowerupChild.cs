/*
 * Shows a powerup icon for one type drawn at random from the ruleset's available list, as an
 * intangible sprite sorted with the HUD. The constructor does all the work: it sets the draw and
 * collision settings, picks the type, builds a single-frame idle animation, points that frame at
 * the matching icon rectangle and then registers the object in the current level's object list.
 * Update does nothing, so the icon stays where it was placed until something else removes it.
 */
using UnityEngine;

public class PowerupChild : LevelObject // Display a random powerup
{

    public bool HasEnteredScreen = false;
    public PowerupType PowerupType;
    public Rect rectDrawFrame;

    public PowerupChild(Vector2 startPos)
    {
        this.Origin = new Vector2(64, 64);
        this.BoundingRect = new Rect(0, 0, 96, 96);
        this.TextureID = 56;
        this.DrawOrder = CTIngame.sortHUD;
        this.Type = this.GetType();
        this.CollisionRules = CollisionRules.Intangible;
        this.IgnoreTinting = true;

        this.Position = startPos;
        // Integer Random.Range excludes the upper bound, so i can be any index of the list; an
        // empty list would make the indexing throw.
        int i = UnityEngine.Random.Range(0, Ruleset.PowerupOdds_AvailableTypes.Length);
        this.PowerupType = Ruleset.PowerupOdds_AvailableTypes[i];

        this.AnimationFrame.width = 128;
        this.AnimationFrame.height = 128;
        this.AnimationList.Add("Idle", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 1, 1, 0));
        this.AnimationCurrent = this.AnimationList["Idle"];
        this.AnimationCurrent.Play(true);

        if (this.PowerupType == PowerupType.Fireball) { rectDrawFrame = CTIngame.rectPU_Fireball; }
        else if (this.PowerupType == PowerupType.Bomb) { rectDrawFrame = CTIngame.rectPU_Bomb; }
        else if (this.PowerupType == PowerupType.Gravity) { rectDrawFrame = CTIngame.rectPU_Gravity; }
        else if (this.PowerupType == PowerupType.Laser) { rectDrawFrame = CTIngame.rectPU_Laser; }
        else if (this.PowerupType == PowerupType.Shockwave) { rectDrawFrame = CTIngame.rectPU_Shockwave; }
        else if (this.PowerupType == PowerupType.Oilspray) { rectDrawFrame = CTIngame.rectPU_Oil; }
        else if (this.PowerupType == PowerupType.WaterBalloon) { rectDrawFrame = CTIngame.rectPU_Water; }
        

        // Only x and y are copied, so the frame keeps its 128 by 128 size; a type not matched
        // above leaves rectDrawFrame at its default rectangle.
        this.AnimationCurrent.animationFrame.x = rectDrawFrame.x;
        this.AnimationCurrent.animationFrame.y = rectDrawFrame.y;

        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }

    public override void Update(Level level)
    {
        
    }
}
