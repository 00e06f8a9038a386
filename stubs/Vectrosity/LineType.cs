// Stand-in for the Vectrosity library: LineType, how a line's points join into segments.
namespace Vectrosity
{
	public enum LineType { Continuous }
}
