/// <summary>
/// Three kinds of prediction obstacle: static, static trigger or dynamic.
/// </summary>
public enum PredictionType
{
	Static,
	StaticTrigger,
	Dynamic,
}
