// Stand-in for the Boo language's runtime library (Boo.Lang.Runtime.RuntimeServices): the dynamic
// helpers the game's converted scripts call, on .NET reflection.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		//A public field or property by name
		public static object GetProperty(object target, string name)
		{
			Type type = target.GetType();
			var field = type.GetField(name);
			return field != null ? field.GetValue(target) : type.GetProperty(name).GetValue(target);
		}

		//A new array of that element type holding both
		public static Array AddArrays(Type elementType, Array lhs, Array rhs)
		{
			Array both = Array.CreateInstance(elementType, lhs.Length + rhs.Length);
			lhs.CopyTo(both, 0);
			rhs.CopyTo(both, lhs.Length);
			return both;
		}
	}
}
