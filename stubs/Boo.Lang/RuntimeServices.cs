// Stand-in for Boo's runtime: RuntimeServices.op_Addition, UnityScript's + on a string and any value.
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, object rhs)
		{
			return lhs + rhs;
		}
	}
}
