/// <summary>
/// Six particle impact kinds, None being the zero default.
/// </summary>
public enum ParticleImpactType
{
	None,
	Blood,
	Fire,
	Fireball,
	Oil,
	Water,
}
