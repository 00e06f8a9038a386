// Stand-in for the HeavyDutyInspector library: CommentAttribute, an inspector comment shown above a field.
using System;

namespace HeavyDutyInspector
{
	[AttributeUsage(AttributeTargets.Field)]
	public class CommentAttribute : Attribute
	{
		public readonly string comment;
		public readonly CommentType commentType;
		public readonly int order;

		public CommentAttribute(string comment)
			: this(comment, CommentType.None, 0)
		{
		}

		public CommentAttribute(string comment, CommentType commentType, int order)
		{
			this.comment = comment;
			this.commentType = commentType;
			this.order = order;
		}
	}
}
