// Stand-in for the HeavyDutyInspector library: CommentType, the icon shown with an inspector comment.
namespace HeavyDutyInspector
{
	public enum CommentType { None, Info }
}
