/// <summary>
/// Why a spell book refused to cast, passed to the caster's error callback.
/// </summary>
public class StaffErrorInfo
{
	public enum ErrorType
	{
		CoolingDown,
		NoCaster,
	}

	public ErrorType errorType;
	public string message;

	public StaffErrorInfo(ErrorType _errorType, string _message)
	{
		errorType = _errorType;
		message = _message;
	}
}
