/// <summary>
/// Texts by key. The keys are the English texts and no other language ships, so a key is its own
/// text.
/// </summary>
public class LocalizationManager : SelfCreatedSingleton<LocalizationManager>
{
	public string GetLocalizedText(string _key)
	{
		return _key;
	}
}
