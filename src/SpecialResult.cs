/// <summary>
/// An outcome that is either neither, a best score or a tie.
/// </summary>
public enum SpecialResult
{
	Neither,
	BestScore,
	Tied,
}
