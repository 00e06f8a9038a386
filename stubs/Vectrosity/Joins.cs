// Stand-in for the Vectrosity library: Joins, how segment ends meet.
namespace Vectrosity
{
	public enum Joins { Weld }
}
