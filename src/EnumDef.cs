// The game's enums are global (Enums.cs); this namespace only has to exist for the "using EnumDef;" lines.
namespace EnumDef
{
	internal static class EnumDefMarker
	{
	}
}
