/// <summary>
/// The powerup kinds, with None first as the zero default.
/// </summary>
public enum PowerupType
{
	None,
	Bomb,
	Fireball,
	Gravity,
	Laser,
	Shockwave,
	Oilspray,
	WaterBalloon,
}
