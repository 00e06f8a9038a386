/*
 * Maps skills to spell-book assets through an inspector-set array of SpellBookInfo entries and
 * loads the matching BaseSpellBook from Resources. GetSpellBook finds the entry, and
 * GetSpellBookFromResource builds the load path from its class type and spellbook name, falling
 * back through two shared folders.
 */
using UnityEngine;

public class SpellBooksLibrary : Singleton<SpellBooksLibrary> {
	
	[SerializeField]
	private SpellBookInfo [] spellBookInfos;
	
	/// <summary>
	/// Only the first entry with this skill is used; returns null if no entry matches or no asset
	/// loads.
	/// </summary>
	public BaseSpellBook GetSpellBook(UnitSkill unitSkill)
	{
		BaseSpellBook spellBook = null;
		for(int i = 0 ; i < this.spellBookInfos.Length ; ++i)
		{
			SpellBookInfo info = this.spellBookInfos[i];
			if(info.unitSkill.Equals(unitSkill))
			{	
				spellBook = this.GetSpellBookFromResource(info.classType, info.unitSkill);
				break;
			}
		}
		
		return spellBook;
	}
	
	private BaseSpellBook GetSpellBookFromResource(PlayerController.ClassType _classType, UnitSkill unitSkill)
	{
		string spellbookName = this.GetSpellBookInfo(unitSkill).spellbookName;
		_classType = PlayerController.ClassTypeFix(_classType);
		// Tries the class folder first, then "Enemy Spells", then "NPC"; the first load that
		// yields an asset wins.
		BaseSpellBook _spellBook = Resources.Load("Skills/SpellBooks/" + _classType + "/" + spellbookName, typeof(BaseSpellBook)) as BaseSpellBook;
		if(_spellBook == null)
		{
			_spellBook = Resources.Load("Skills/SpellBooks/Enemy Spells/" + spellbookName , typeof(BaseSpellBook)) as BaseSpellBook;
		}
		if(_spellBook == null)
		{
			_spellBook = Resources.Load("Skills/SpellBooks/NPC/" + spellbookName , typeof(BaseSpellBook)) as BaseSpellBook;
		}
		if(_spellBook != null)
		{
			// Stamps the requested skill on the loaded asset so callers can read which skill it
			// serves.
			_spellBook.UnitSkill = unitSkill;
		}
		return _spellBook;
	}
	
	/// <summary>
	/// Keeps the input order and length; a null slot marks a skill with no book.
	/// </summary>
	public BaseSpellBook[] GetSpellBooks(UnitSkill[] unitSkills)
	{
		BaseSpellBook[] spellBooks = new BaseSpellBook[unitSkills.Length];
		int index = 0;
		foreach(UnitSkill skill in unitSkills)
		{
			spellBooks[index] = this.GetSpellBook(skill);
			index ++;
		}
		return spellBooks;
	}
	
	public SpellBookInfo GetSpellBookInfo(UnitSkill _unitSkill)
	{
		for(int i = 0 ; i < this.spellBookInfos.Length ; ++i)
		{
			SpellBookInfo _info = this.spellBookInfos[i];
			if(_info.unitSkill == _unitSkill){
				return _info;
			}
		}
		return null;
	}
	
	public BetterList<SpellBookInfo> GetSpellBooks(PlayerController.ClassType _classType, int _level){
		
		_classType = PlayerController.ClassTypeFix(_classType);
		
		BetterList<SpellBookInfo> bookInfos = new BetterList<SpellBookInfo>();
		for(int i = 0 ; i < this.spellBookInfos.Length ; ++i)
		{
			SpellBookInfo _info = this.spellBookInfos[i];
			if(_info.classType == _classType)
			{
				if(_info.toLevel == _level){
					bookInfos.Add(_info);
				}
			}
		}
		// Returns null rather than an empty list when no entry matches both class and level.
		if(bookInfos.size > 0){
			return bookInfos;
		}
		return null;
	}
}
