/// <summary>
/// What the encyclopedia shows of a unit class.
/// </summary>
public class PlayerClassDetail
{
	public PlayerController.ClassType		classType;
	public string							description;
	public GameData.CharacterDetail			characterDetail;
}
