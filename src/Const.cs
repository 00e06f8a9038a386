/// <summary>
/// Fixed values of the battle field.
/// </summary>
public static class Const
{
	/// <summary>
	/// The isometric squash: a ground circle shows as an ellipse this much as deep as it is wide.
	/// </summary>
	public const float IsoPercentage = 0.7f;

	/// <summary>
	/// How near its summon slot a unit counts as standing on it.
	/// </summary>
	public const float ColRadius = 3f;
}
