/*
 * Builds lookup tables of descriptions and details for player classes and enemy classes from the
 * game data's collection, then answers lookups by class type through static methods. Awake stores
 * the instance in a static field and fills both arrays, leaving out every entry flagged hidden.
 * Until that Awake has run, the static instance is null and both lookups return null.
 */
using UnityEngine;

/** The main controller of this scene. */
public class EncyclopediaController : MonoBehaviour
{
    private static EncyclopediaController encyclopedia;

    private PlayerClassDetail[] _playerClassDetails;
    public static PlayerClassDetail[] PlayerClassDetails { 
        get { return encyclopedia._playerClassDetails; }
    }

    private EnemyClassDetail[] _enemyClassDetails;


    public static PlayerClassDetail GetPlayerClassDetail(PlayerController.ClassType _classType)
    {
        // Returns the first entry whose class matches, so later duplicates of a class type are
        // never reached. A missing instance, an empty table or an unmatched type all give null.
        if (encyclopedia != null && PlayerClassDetails != null && 
            PlayerClassDetails.Length > 0)
        {
            foreach (PlayerClassDetail details in PlayerClassDetails)
            {
                if (details != null && details.classType == _classType)
                {
                    return details;
                }
            }
        }

        return null;
    }

    public static EnemyClassDetail GetEnemyClassDetail(EnemyController.ClassType _classType)
    {
        if (encyclopedia != null && encyclopedia._enemyClassDetails != null && 
            encyclopedia._enemyClassDetails.Length > 0)
        {
            foreach (EnemyClassDetail details in encyclopedia._enemyClassDetails)
            {
                if (details != null && details.classType == _classType)
                {
                    return details;
                }
            }
        }

        return null;
    }

    protected void Awake()
    {
        encyclopedia = this;

        GameData.UnitCollection[] _units = MainController.GameData.collection.units;
        BetterList<PlayerClassDetail> _playerDetails = new BetterList<PlayerClassDetail>();
        foreach (GameData.UnitCollection _unit in _units)
        {
            if (_unit.hidden)
            {
                continue;
            }

            PlayerClassDetail _assigned = new PlayerClassDetail();
            _assigned.classType = _unit.classType;
            _assigned.description = _unit.description;
            _assigned.characterDetail = _unit.detail;
            _playerDetails.Add(_assigned);
        }

        // The array is the list's backing buffer, which may be longer than the number of entries
        // added and hold null slots after them. This is why the lookups test for a null array and
        // skip null entries.
        _playerClassDetails = _playerDetails.buffer;

        GameData.EnemyCollection[] _enemies = MainController.GameData.collection.enemies;
        BetterList<EnemyClassDetail> _enemyDetails = new BetterList<EnemyClassDetail>();
        foreach (GameData.EnemyCollection _enemy in _enemies)
        {
            if (_enemy.hidden)
            {
                continue;
            }

            EnemyClassDetail _assigned = new EnemyClassDetail();
            _assigned.classType = _enemy.classType;
            _assigned.description = _enemy.description;
            _assigned.characterDetail = _enemy.detail;
            _enemyDetails.Add(_assigned);
        }

        _enemyClassDetails = _enemyDetails.buffer;
    }
}
