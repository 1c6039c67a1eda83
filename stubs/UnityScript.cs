// Stand-in for the UnityScript language's runtime library (UnityScript.Lang.UnityBuiltins).
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string value)
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
