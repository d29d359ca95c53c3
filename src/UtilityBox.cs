/*
 * Pairs a UtilityBox level record, tagged with its own type, with the PhysObject2 that generates
 * it.
 */
using UnityEngine;

public class UtilityBox : LevelObject
{
	public UtilityBox()
	{
		Type	= typeof(UtilityBox);
	}
	
}

public class UtilityBox2 : PhysObject2
{
	public UtilityBox2()
	{
	}
	
	public override LevelObject GenerateType ()
	{
		return new UtilityBox ();
	}
}
