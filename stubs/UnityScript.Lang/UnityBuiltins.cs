// Stand-in for UnityScript's runtime: UnityBuiltins.parseInt.
namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string value)
		{
			return int.Parse(value);
		}
	}
}
