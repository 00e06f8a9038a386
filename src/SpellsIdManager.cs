/*
 * Decides whether a new skill effect may stack on a current one by comparing group ids in a table
 * keyed by UnitSkill. Awake fills the table: InsertData sets hand-assigned groups 1 to 13, then
 * InsertDefaultValueInUnassignUnitSkills gives every other skill a unique negative id. IsStackable
 * depends on Awake having run; before that the dictionary is empty and its indexer throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;

public class SpellsIdManager : Singleton<SpellsIdManager> {
	
	private Dictionary<UnitSkill, int> skillsIdTables = new Dictionary<UnitSkill, int>();
	
	/// <summary>
	/// Same id means false: Cure and Bless (both 6) give false, while Cure (6) and Slam (9) give
	/// true. A skill compared with itself gives false.
	/// </summary>
	public bool IsStackable (UnitSkill currentSkill, UnitSkill newSkill)
	{
		// Two Stackable values always stack; without this early return they would share one id and
		// give false.
		if(currentSkill == UnitSkill.Stackable &&
			newSkill == UnitSkill.Stackable)
		{
			return true;
		}
		
		if(this.skillsIdTables[currentSkill] == this.skillsIdTables[newSkill])
		{
			return false;
		}
		
		
		return true;
	}
	
	/// <summary>
	/// Fills the table once per instance; a repeat call would throw ArgumentException from Add on
	/// keys already present.
	/// </summary>
	void Awake()
	{
		this.InsertData();
		// Must follow InsertData so the listed skills keep their positive group ids instead of
		// getting negative defaults.
		this.InsertDefaultValueInUnassignUnitSkills();
	}
	
	private void InsertData()
	{
		this.skillsIdTables.Add(UnitSkill.SuretyStrike, 1);
		this.skillsIdTables.Add(UnitSkill.Chivalry, 1);
		this.skillsIdTables.Add(UnitSkill.ShinyArmor, 1);
		this.skillsIdTables.Add(UnitSkill.HeroCall, 1);
		this.skillsIdTables.Add(UnitSkill.CalvaryCall, 1);
		
		this.skillsIdTables.Add(UnitSkill.FrostNova, 2);
		this.skillsIdTables.Add(UnitSkill.EnergyBurst, 2);
		this.skillsIdTables.Add(UnitSkill.MeditatedMind, 2);
		this.skillsIdTables.Add(UnitSkill.GroundZero, 2);
		this.skillsIdTables.Add(UnitSkill.GlacialSpikes, 2);
		
		this.skillsIdTables.Add(UnitSkill.BurstShot, 3);
		this.skillsIdTables.Add(UnitSkill.RapidFire, 3);
		this.skillsIdTables.Add(UnitSkill.Farsight, 3);
		this.skillsIdTables.Add(UnitSkill.ArcShot, 3);
		this.skillsIdTables.Add(UnitSkill.Bullseye, 3);
		
		this.skillsIdTables.Add(UnitSkill.Smokescreen, 4);
		this.skillsIdTables.Add(UnitSkill.SpeedShooter, 4);
		this.skillsIdTables.Add(UnitSkill.SleightOfHand, 4);
		this.skillsIdTables.Add(UnitSkill.BombCluster, 4);
		this.skillsIdTables.Add(UnitSkill.BladeFury, 4);
		
		this.skillsIdTables.Add(UnitSkill.BoltBash, 5);
		this.skillsIdTables.Add(UnitSkill.Might, 5);
		this.skillsIdTables.Add(UnitSkill.SpikyArmor, 5);
		this.skillsIdTables.Add(UnitSkill.Spin, 5);
		this.skillsIdTables.Add(UnitSkill.RaveSmash, 5);
		
		this.skillsIdTables.Add(UnitSkill.ChainHealing, 6);
		this.skillsIdTables.Add(UnitSkill.HealingHeart, 6);
		this.skillsIdTables.Add(UnitSkill.Cure, 6);
		this.skillsIdTables.Add(UnitSkill.Bless, 6);
		this.skillsIdTables.Add(UnitSkill.DivineGift, 6);
		
		this.skillsIdTables.Add(UnitSkill.CripplingTrap, 7);
		this.skillsIdTables.Add(UnitSkill.HunterSight, 7);
		this.skillsIdTables.Add(UnitSkill.PoisonArrow, 7);
		this.skillsIdTables.Add(UnitSkill.BurstTrap, 7);
		this.skillsIdTables.Add(UnitSkill.DeathTrap, 7);
		
		this.skillsIdTables.Add(UnitSkill.TriSlash, 8);
		this.skillsIdTables.Add(UnitSkill.Shadowmeld, 8);
		this.skillsIdTables.Add(UnitSkill.Vigilance, 8);
		this.skillsIdTables.Add(UnitSkill.Frenzy, 8);
		this.skillsIdTables.Add(UnitSkill.FatalSlit, 8);
		
		this.skillsIdTables.Add(UnitSkill.Slam, 9);
		this.skillsIdTables.Add(UnitSkill.ProtectorsWill, 9);
		this.skillsIdTables.Add(UnitSkill.Rejuvenation, 9);
		this.skillsIdTables.Add(UnitSkill.SacrificialSoul, 9);
		this.skillsIdTables.Add(UnitSkill.Preseverance, 9);
		
		this.skillsIdTables.Add(UnitSkill.Flarewave, 10);
		this.skillsIdTables.Add(UnitSkill.Pyretouch, 10);
		this.skillsIdTables.Add(UnitSkill.Flameguard, 10);
		this.skillsIdTables.Add(UnitSkill.EmberObelisk, 10);
		this.skillsIdTables.Add(UnitSkill.BlazeStorm, 10);
		
		this.skillsIdTables.Add(UnitSkill.PiercingShot, 11);
		this.skillsIdTables.Add(UnitSkill.IceArrows, 11);
		this.skillsIdTables.Add(UnitSkill.DistantTargets, 11);
		this.skillsIdTables.Add(UnitSkill.ArrowOfFate, 11);
		this.skillsIdTables.Add(UnitSkill.Arrowstorm, 11);
		
		this.skillsIdTables.Add(UnitSkill.Fanblades, 12);
		this.skillsIdTables.Add(UnitSkill.Fiesty, 12);
		this.skillsIdTables.Add(UnitSkill.Allure, 12);
		this.skillsIdTables.Add(UnitSkill.VipersDance, 12);
		this.skillsIdTables.Add(UnitSkill.ConchLullaby, 12);
		
		// SlowEffect alone forms group 13, so it does not stack with another SlowEffect but stacks
		// with every other skill.
		this.skillsIdTables.Add(UnitSkill.SlowEffect, 13);
	}

	/// <summary>
	/// Assigns -1, -2 and so on in enum order to each value not yet present, so unlisted skills
	/// never share an id. Stackable is one of these, which is why IsStackable checks it before the
	/// lookup.
	/// </summary>
	private void InsertDefaultValueInUnassignUnitSkills()
	{
		UnitSkill [] unitSkills = System.Enum.GetValues(typeof(UnitSkill)) as UnitSkill[];
		int index = -1;
		foreach(UnitSkill skill in unitSkills)
		{
			if(!this.skillsIdTables.ContainsKey(skill))
			{
				this.skillsIdTables.Add(skill, index);
				index --;
			}
		}
	}
}
