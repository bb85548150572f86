// Stand-in for MiniJSON: src only imports the namespace (`using MiniJSON;`) and calls none of its members.
namespace MiniJSON
{
	public static class Json { }
}
