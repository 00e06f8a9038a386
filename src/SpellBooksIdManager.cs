/*
 * Sorts skills into numbered spell-book sets and reports whether a new skill may stack with one
 * already held; skills from the same set do not stack. The table is built once, lazily, by
 * whichever of OnEnable or IsStackable runs first. InsertData fills the hand-assigned sets, then
 * InsertDefaultValueInUnassignUnitSkills gives every remaining UnitSkill value a key, so both
 * lookups in IsStackable find an entry.
 */
using System.Collections.Generic;

public class SpellBooksIdManager : SelfCreatedSingleton<SpellBooksIdManager> {
	
	/// <summary>
	/// Set only after both insert steps finish; it blocks a second fill, since Dictionary.Add
	/// throws on a key already present.
	/// </summary>
	private bool isInit;

	private Dictionary<UnitSkill, int> spellBooksIdTable = new Dictionary<UnitSkill, int>();

	/// <summary>
	/// Returns false when both skills map to the same id, true otherwise. FrostNova and
	/// GlacialSpikes both map to 2, so false; FrostNova (2) with BurstShot (3) gives true. A skill
	/// compared with itself always gives false, while two different unassigned skills have distinct
	/// negative ids and so stack.
	/// </summary>
	public bool IsStackable (UnitSkill currentSkill, UnitSkill newSkill) 
	{
		// Builds the table on demand so the check works even before OnEnable has run.
		if(isInit == false)
		{
			OnEnable();
		}
		if(this.spellBooksIdTable[currentSkill] == this.spellBooksIdTable[newSkill])
		{
			return false;
		}
		return true;
	}

	void OnEnable()
	{
		if(!this.isInit)
		{
			this.InsertData();
			this.InsertDefaultValueInUnassignUnitSkills();
			isInit = true;
		}
	}
	
	/// <summary>
	/// Each block of five skills shares one positive id from 1 to 12; IsStackable only tests these
	/// ids for equality.
	/// </summary>
	private void InsertData()
	{
		this.spellBooksIdTable.Add(UnitSkill.SuretyStrike, 1);
		this.spellBooksIdTable.Add(UnitSkill.Chivalry, 1);
		this.spellBooksIdTable.Add(UnitSkill.ShinyArmor, 1);
		this.spellBooksIdTable.Add(UnitSkill.HeroCall, 1);
		this.spellBooksIdTable.Add(UnitSkill.CalvaryCall, 1);
		
		this.spellBooksIdTable.Add(UnitSkill.FrostNova, 2);
		this.spellBooksIdTable.Add(UnitSkill.EnergyBurst, 2);
		this.spellBooksIdTable.Add(UnitSkill.MeditatedMind, 2);
		this.spellBooksIdTable.Add(UnitSkill.GroundZero, 2);
		this.spellBooksIdTable.Add(UnitSkill.GlacialSpikes, 2);
		
		this.spellBooksIdTable.Add(UnitSkill.BurstShot, 3);
		this.spellBooksIdTable.Add(UnitSkill.RapidFire, 3);
		this.spellBooksIdTable.Add(UnitSkill.Farsight, 3);
		this.spellBooksIdTable.Add(UnitSkill.ArcShot, 3);
		this.spellBooksIdTable.Add(UnitSkill.Bullseye, 3);
		
		this.spellBooksIdTable.Add(UnitSkill.Smokescreen, 4);
		this.spellBooksIdTable.Add(UnitSkill.SpeedShooter, 4);
		this.spellBooksIdTable.Add(UnitSkill.SleightOfHand, 4);
		this.spellBooksIdTable.Add(UnitSkill.BombCluster, 4);
		this.spellBooksIdTable.Add(UnitSkill.BladeFury, 4);
		
		this.spellBooksIdTable.Add(UnitSkill.BoltBash, 5);
		this.spellBooksIdTable.Add(UnitSkill.Might, 5);
		this.spellBooksIdTable.Add(UnitSkill.SpikyArmor, 5);
		this.spellBooksIdTable.Add(UnitSkill.Spin, 5);
		this.spellBooksIdTable.Add(UnitSkill.RaveSmash, 5);
		
		this.spellBooksIdTable.Add(UnitSkill.ChainHealing, 6);
		this.spellBooksIdTable.Add(UnitSkill.HealingHeart, 6);
		this.spellBooksIdTable.Add(UnitSkill.Cure, 6);
		this.spellBooksIdTable.Add(UnitSkill.Bless, 6);
		this.spellBooksIdTable.Add(UnitSkill.DivineGift, 6);
		
		this.spellBooksIdTable.Add(UnitSkill.CripplingTrap, 7);
		this.spellBooksIdTable.Add(UnitSkill.HunterSight, 7);
		this.spellBooksIdTable.Add(UnitSkill.PoisonArrow, 7);
		this.spellBooksIdTable.Add(UnitSkill.BurstTrap, 7);
		this.spellBooksIdTable.Add(UnitSkill.DeathTrap, 7);
		
		this.spellBooksIdTable.Add(UnitSkill.TriSlash, 8);
		this.spellBooksIdTable.Add(UnitSkill.Shadowmeld, 8);
		this.spellBooksIdTable.Add(UnitSkill.Vigilance, 8);
		this.spellBooksIdTable.Add(UnitSkill.Frenzy, 8);
		this.spellBooksIdTable.Add(UnitSkill.FatalSlit, 8);
		
		this.spellBooksIdTable.Add(UnitSkill.Slam, 9);
		this.spellBooksIdTable.Add(UnitSkill.ProtectorsWill, 9);
		this.spellBooksIdTable.Add(UnitSkill.Rejuvenation, 9);
		this.spellBooksIdTable.Add(UnitSkill.SacrificialSoul, 9);
		this.spellBooksIdTable.Add(UnitSkill.Preseverance, 9);
		
		this.spellBooksIdTable.Add(UnitSkill.Flarewave, 10);
		this.spellBooksIdTable.Add(UnitSkill.Pyretouch, 10);
		this.spellBooksIdTable.Add(UnitSkill.Flameguard, 10);
		this.spellBooksIdTable.Add(UnitSkill.EmberObelisk, 10);
		this.spellBooksIdTable.Add(UnitSkill.BlazeStorm, 10);
		
		this.spellBooksIdTable.Add(UnitSkill.PiercingShot, 11);
		this.spellBooksIdTable.Add(UnitSkill.IceArrows, 11);
		this.spellBooksIdTable.Add(UnitSkill.DistantTargets, 11);
		this.spellBooksIdTable.Add(UnitSkill.ArrowOfFate, 11);
		this.spellBooksIdTable.Add(UnitSkill.Arrowstorm, 11);
		
		this.spellBooksIdTable.Add(UnitSkill.Fanblades, 12);
		this.spellBooksIdTable.Add(UnitSkill.Fiesty, 12);
		this.spellBooksIdTable.Add(UnitSkill.Allure, 12);
		this.spellBooksIdTable.Add(UnitSkill.VipersDance, 12);
		this.spellBooksIdTable.Add(UnitSkill.ConchLullaby, 12);
	}

	/// <summary>
	/// Gives each enum value not yet in the table a descending negative id, -1, -2 and so on in
	/// enum order, so none matches another or a positive set id. It must run after InsertData, or
	/// the assigned skills would be taken here first and InsertData's Add would throw.
	/// </summary>
	private void InsertDefaultValueInUnassignUnitSkills()
	{
		UnitSkill [] unitSkills = System.Enum.GetValues(typeof(UnitSkill)) as UnitSkill[];
		int index = -1;
		foreach(UnitSkill skill in unitSkills)
		{
			if(!this.spellBooksIdTable.ContainsKey(skill))
			{
				this.spellBooksIdTable.Add(skill, index);
				index --;
			}
		}
	}
}
