// Stand-in for the EnumExtensions library: the scripts alias the class and call none of it.
namespace EnumExtensions
{
	public static class EnumExtensions { }
}
