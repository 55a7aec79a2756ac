// A stand-in for the Boo and UnityScript runtime helpers that compiled UnityScript calls (not the engine).
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }
		public static string op_Addition(object lhs, string rhs) { return lhs + rhs; }

		/// <summary>The value as the type: itself when it already is one, else converted.</summary>
		public static object Coerce(object value, Type toType)
		{
			return value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
		}

		public static float UnboxSingle(object value) { return Convert.ToSingle(value); }
	}
}

namespace Boo.Lang
{
	public static class Builtins
	{
		public static void print(object o) { UnityEngine.Debug.Log(o); }
	}
}

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(Array a) { return a.Length; }
	}

	public static class UnityRuntimeServices
	{
		/// <summary>An enumerator that has already finished.</summary>
		public static IEnumerator EmptyEnumerator { get { return new object[0].GetEnumerator(); } }
	}
}
