/*
 * A spinning saw hazard that starts at a random angle, scales its radius and origin by Scale, and
 * plays a looping idle animation. LegacyActivate makes it neither solid nor physical and rebuilds
 * its animations as an idle and a bloody pair; Update only advances the current animation.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class Buzzsaw : LevelSolidObject
{
    public bool Chops = false;

    [XmlIgnore]
    public bool Bloodied = false;

    public float Radius = 48;

    public Buzzsaw()
    {
        BoundingRect = new Rect();
        Type = GetType();

        CollisionRules = CollisionRules.Buzzsaw;

        // Takes a value from the shared random-value queue when XNAGame.Instance exists and from
        // Unity's generator otherwise, multiplies it by 360 degrees and converts to radians.
        Rotation = MathHelper.ToRadians(XNAGame.Instance != null ? CTMain.Instance.RandomValQueue.Dequeue() * 360 : UnityEngine.Random.value * 360);

        DrawOrder = CTIngame.sortSolidItems;

        Radius *= Scale;

        Origin = new Vector2(64, 64) * Scale;
        AnimationFrame.width = 128;
        AnimationFrame.height = 128;
        AnimationList.Add("Idle", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, TextureID), 48, 4, 0));
        AnimationCurrent = AnimationList["Idle"];
        AnimationCurrent.Play();
    }

    public Buzzsaw(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        
        TextureID = texID;
        Type = GetType();

        CollisionRules = CollisionRules.Buzzsaw;

        // The int overload of Random.Range excludes its maximum, so this gives whole degrees 0 to
        // 359.
        Rotation = MathHelper.ToRadians(UnityEngine.Random.Range(0,360));

        DrawOrder = CTIngame.sortSolidItems;

        Radius *= Scale;

        Origin = new Vector2(64, 64) * Scale;
        AnimationFrame.width = 128;
        AnimationFrame.height = 128;
        AnimationList.Add("Idle", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, TextureID), 48, 4, 0));
        AnimationCurrent = AnimationList["Idle"];
        AnimationCurrent.Play();
    }

    public override LevelObject Clone()
    {
        // The constructor scaled Radius and Origin with the Scale that was in effect before this
        // initializer ran; the next two lines apply the copied Scale, so Radius ends as 48 times
        // both values.
        var saw = new Buzzsaw(BoundingRect, TextureID) {Scale = Scale};
        saw.Radius *= Scale;
        saw.Origin = new Vector2(64, 64) * Scale;
        return saw;
    }

    public override void Clone(Level level)
    {
        CloneType(new Buzzsaw(), level);
    }

    #region Update and Draw

    public override void LegacyActivate(Level level)
    {
        IsSolidObject = false;
        IsPhysical = false;
        AnimationFrame.width = 128;
        AnimationFrame.height = 128;

        // Clearing first keeps the Idle key from being added again on top of the constructor's
        // entry.
        if (AnimationList.Count > 0)
        {
            AnimationList.Clear();
        }

        AnimationList.Add("Idle", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, TextureID), 16, 4, 0));
        // Same texture and frame size as Idle; only the last argument differs.
        AnimationList.Add("Bloody", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, TextureID), 16, 4, 128));

        AnimationCurrent = AnimationList["Idle"];
        AnimationCurrent.Play();

        // The int overload again, giving whole degrees 0 to 359 before the conversion to radians.
        Rotation = UnityEngine.Random.Range(0, 360);

        Rotation = MathHelper.ToRadians(Rotation);
    }

    public override void Update(Level level)
    {
        // Only the animation advances; base.Update is not called.
        AnimationCurrent.Update();
    }

    #endregion
}
