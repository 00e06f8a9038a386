/// <summary>
/// Every skill a unit can have. Assets store the value as a number, so new values go at the end.
/// </summary>
public enum UnitSkill
{
	SuretyStrike,
	Chivalry,
	ShinyArmor,
	HeroCall,
	CalvaryCall,

	FrostNova,
	EnergyBurst,
	MeditatedMind,
	GroundZero,
	GlacialSpikes,

	BurstShot,
	RapidFire,
	Farsight,
	ArcShot,
	Bullseye,

	Smokescreen,
	SpeedShooter,
	SleightOfHand,
	BombCluster,
	BladeFury,

	BoltBash,
	Might,
	SpikyArmor,
	Spin,
	RaveSmash,

	ChainHealing,
	HealingHeart,
	Cure,
	Bless,
	DivineGift,

	CripplingTrap,
	HunterSight,
	PoisonArrow,
	BurstTrap,
	DeathTrap,

	TriSlash,
	Shadowmeld,
	Vigilance,
	Frenzy,
	FatalSlit,

	Slam,
	ProtectorsWill,
	Rejuvenation,
	SacrificialSoul,
	Preseverance,

	Flarewave,
	Pyretouch,
	Flameguard,
	EmberObelisk,
	BlazeStorm,

	PiercingShot,
	IceArrows,
	DistantTargets,
	ArrowOfFate,
	Arrowstorm,

	Fanblades,
	Fiesty,
	Allure,
	VipersDance,
	ConchLullaby,

	SlowEffect,
	Stackable,
}
