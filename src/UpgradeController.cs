/*
 * Holds designer-set level-up data: each LevelUp entry has a target level, exp and mana costs, and
 * typed upgrades. UpgradeController returns the entries for a given level. An editor context-menu
 * action fills in `valueType` for upgrades still marked None, using their older `isMultiplier`
 * flag.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class LevelUp 
{
	public string															name;
	public int																toLevel;
	public int																expRequired;
	public int																manaRequired;
    public UpgradeSetting[]                                                 upgrades;

    [System.Serializable]
    public class MultiplierSetting
    {
        public MultiplierType type;
        public float value;
    }

    [System.Serializable]
    public class UpgradeSetting
    {
        public UpgradeType type;
        public float value;
        public float[] values;
        public bool isMultiplier;

        public ValueType valueType;

        /// <summary>
        /// None marks a setting that UpdateData has not yet converted from isMultiplier.
        /// </summary>
        public enum ValueType { None, Replace, Multi, Add, }
    }


    /// <summary>
    /// Returns the first upgrade whose type matches, or null when there is none or the array is
    /// null or empty.
    /// </summary>
    public UpgradeSetting GetUpgrade(UpgradeType _type)
    {
        if (upgrades != null && upgrades.Length > 0)
        {
            foreach (var item in upgrades)
            {
                if (item.type == _type)
                {
                    return item;
                }
            }
        }
        return null;
    }
}



public class UpgradeController : MonoBehaviour
{
	public LevelUp[]															levelUps;

	/// <summary>
	/// Returns every entry whose toLevel equals the level, in array order. The list is empty when
	/// nothing matches.
	/// </summary>
	public List<LevelUp> GetUpgradeByLevel(int _level)
	{
		List<LevelUp> _result			= new List<LevelUp>();
		for (int i = 0; i < levelUps.Length; i++)
		{
			if (levelUps[i].toLevel == _level)
			{
				_result.Add(levelUps[i]);
			}
		}
		
		return _result;
	}

    /// <summary>
    /// Runs from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("Update Data")]
    void UpdateData()
    {
        if (levelUps != null)
        {
            for (int i = 0; i < levelUps.Length; i++)
            {
                LevelUp _level = levelUps[i];
                if (_level.upgrades != null)
                {
                    for (int u = 0; u < _level.upgrades.Length; u++)
                    {
                        LevelUp.UpgradeSetting _upgrade = _level.upgrades[u];
                        // Only settings still at None are converted: multipliers become Multi and
                        // all others become Replace. Settings already set are left as they are.
                        if (_upgrade != null && _upgrade.valueType == LevelUp.UpgradeSetting.ValueType.None)
                        {
                            if (_upgrade.isMultiplier)
                            {
                                _upgrade.valueType = LevelUp.UpgradeSetting.ValueType.Multi;
                            }
                            else
                            {
                                _upgrade.valueType = LevelUp.UpgradeSetting.ValueType.Replace;
                            }
                        }
                        _level.upgrades[u] = _upgrade;
                    }
                }
                levelUps[i] = _level;
            }
        }
    }
}
