/// <summary>
/// Data of one of the summoner's skills.
/// </summary>
[System.Serializable]
public class Skill
{
	public enum Type
	{
		Heal,
		Fume,
	}

	public Type type;
	/// <summary>
	/// Heal: health given per pulse. Fume: the accuracy blinded enemies are left with.
	/// </summary>
	public float effect;
	public float effectRadius;
	/// <summary>
	/// Seconds the skill stays in effect once cast.
	/// </summary>
	public float stayActiveTime;
}
