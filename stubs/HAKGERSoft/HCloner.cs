// Stand-in for the HAKGERSoft HCloner library: deep copies of object graphs, handed on to the DeepCloner package.
using Force.DeepCloner;

namespace HAKGERSoft
{
	public static class HCloner
	{
		/// <summary>An independent copy of source and everything it references.</summary>
		public static T DeepCopy<T>(T source)
		{
			return source.DeepClone();
		}
	}
}
