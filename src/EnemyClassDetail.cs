/// <summary>
/// What the encyclopedia shows of an enemy class.
/// </summary>
public class EnemyClassDetail
{
	public EnemyController.ClassType		classType;
	public string							description;
	public GameData.CharacterDetail			characterDetail;
}
