public class ProjectileInfo
{
	public enum Type
	{
		/// <summary>
		/// An arc from the caster's shoot point.
		/// </summary>
		Float,
		/// <summary>
		/// A straight line from the caster's shoot point.
		/// </summary>
		MoveStraight,
		/// <summary>
		/// A straight fall from above the target, with a shadow.
		/// </summary>
		MoveStraightFromTop,
	}
}
