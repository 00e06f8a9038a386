using System;

/// <summary>
/// One entry of SpellBooksLibrary: the book asset Skills/SpellBooks/&lt;classType&gt;/&lt;spellbookName&gt;
/// that gives unitSkill at level toLevel.
/// </summary>
[Serializable]
public class SpellBookInfo
{
	public UnitSkill unitSkill;
	public PlayerController.ClassType classType;
	public string spellbookName = string.Empty;
	public int toLevel;
}
