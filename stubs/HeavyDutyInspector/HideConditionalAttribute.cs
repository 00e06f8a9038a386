// Stand-in for the HeavyDutyInspector library: HideConditionalAttribute, an inspector hint showing a field only while another field has a given value.
using System;

namespace HeavyDutyInspector
{
	[AttributeUsage(AttributeTargets.Field)]
	public class HideConditionalAttribute : Attribute
	{
		public readonly string conditionFieldName;
		public readonly object visibleValue;

		public HideConditionalAttribute(string conditionFieldName, object visibleValue)
		{
			this.conditionFieldName = conditionFieldName;
			this.visibleValue = visibleValue;
		}
	}
}
