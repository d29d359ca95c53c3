/// <summary>
/// Names the causes of death, with None first as value zero.
/// </summary>
public enum DeathType
{
	None,
	Burned,
	Chopped,
	Exploded,
	Fell,
	Impaled,
	Shredded,
	Spiked,
	Zapped,
}
