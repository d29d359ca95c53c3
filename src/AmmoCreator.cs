/*
 * Places an intangible, toggleable object that, on its first update, spawns an Ammo child at its
 * own position and adds it to the level's object list. The StartUp flag limits that spawn to once
 * per instance. Clone() builds a new instance whose flag starts set again, so a copy spawns its
 * own child.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AmmoCreator : LevelObject
{
    public LevelObject Child;

    [XmlIgnore]
    private bool StartUp = true;

    public AmmoCreator()
    {
        BoundingRect = new Rect();
        Type = GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortPhysItems;
        IsSolidObject = false;
        Toggleable = true;
    }

    public AmmoCreator(Rect boundingRect, int texID)
        : this()
    {
        BoundingRect = boundingRect;
        TextureID = texID;
        // Origin is the rect's centre. For example, a 64x64 rect gives (32, 32).
        Origin = new Vector2(BoundingRect.width / 2, BoundingRect.height / 2);
    }

    public override LevelObject Clone()
    {
        return new AmmoCreator(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        AmmoCreator t = new AmmoCreator();
        CloneType(t, level);
    }

    public override void Update(Level level)
    {
        if (StartUp)
        {
            TextureID = 58;
            CreateChild(level);
            StartUp = false;
        }
        base.Update(level);
    }

    public void CreateChild(Level level)
    {
        Ammo ammo = new Ammo();
        // The child keeps a link back to this creator through Parent.
        ammo.Parent = this;
        Child = ammo;
        Child.TextureID = 28;
        Child.BoundingRect = new Rect(0, 0, 64, 64);
        // The child gets the creator's position at spawn time only; nothing here moves it later.
        Child.Position = Position;
        Child.CollisionRules = CollisionRules.Intangible;
        level.ListAllObjects.Add(Child);
    }
}
