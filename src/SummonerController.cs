/// <summary>
/// The player's own unit; it holds the data of the skills the player casts.
/// </summary>
public class SummonerController : PlayerController
{
	public Skill[]							skills;

	static SummonerController				summoner;

	/// <summary>
	/// The scene's summoner, found on first use.
	/// </summary>
	public static SummonerController Get
	{
		get
		{
			if (summoner == null) summoner = FindObjectOfType<SummonerController>();
			return summoner;
		}
	}

	/// <summary>
	/// The summoner is fighting an enemy.
	/// </summary>
	public static bool IsEngaged
	{
		get { return Get != null && Get.IsBattling; }
	}

	public static Skill GetSkillByType(Skill.Type _type)
	{
		foreach (Skill _skill in Get.skills)
		{
			if (_skill.type == _type) return _skill;
		}
		return null;
	}
}
