/*
 * Bit flags for collision behavior; Prison combines Solid, SeeThrough and WaterproofSeal, value
 * 13.
 */
using System;

[Flags]
public enum CollisionRules
{
	None = 0,
	Solid = 1,
	Intangible = 2,
	SeeThrough = 4,
	WaterproofSeal = 8,
	Critter = 16,
	Prison = Solid | SeeThrough | WaterproofSeal,
	Buzzsaw = 64,
	Spikes = 128,
	Spring = 256,
	Oildrum = 512,
	StopBlock = 1024,
	Zapping = 2048,
}
