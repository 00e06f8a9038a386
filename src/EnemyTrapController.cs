/// <summary>
/// An enemy trap (combatType Trap). It lies unseen until activated, by a unit stepping on it or by
/// a detection skill revealing it.
/// </summary>
public class EnemyTrapController : EnemyController
{
	/// <summary>
	/// The enabled traps of the level.
	/// </summary>
	public static BetterList<EnemyTrapController> GetEnemyTraps()
	{
		BetterList<EnemyTrapController> _traps	= new BetterList<EnemyTrapController>();
		BetterList<EnemyController> _enemies	= GetEnabledEnemies();
		for (int i = 0; i < _enemies.size; i++)
		{
			EnemyTrapController _trap			= _enemies[i] as EnemyTrapController;
			if (_trap != null) _traps.Add(_trap);
		}
		return _traps;
	}
}
