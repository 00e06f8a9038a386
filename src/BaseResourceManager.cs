/// <summary>
/// The player's coins, kept in the save; whoever changes them saves afterwards.
/// </summary>
public class BaseResourceManager : SelfCreatedSingleton<BaseResourceManager>
{
	public int Coins
	{
		get { return SaveDataController.Instance.Slot.coins; }
	}

	public void DeductCoins(int _amount)
	{
		SaveDataController.Instance.Slot.coins -= _amount;
	}

	public void AddCoins(int _amount)
	{
		SaveDataController.Instance.Slot.coins += _amount;
	}
}
