// Stand-in for the Ultimate Mobile plug-in: UM_PurchaseResult, the outcome of a store purchase flow.
public class UM_PurchaseResult
{
	public bool isSuccess;
}
