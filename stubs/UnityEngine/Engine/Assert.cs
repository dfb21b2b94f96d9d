// Stand-in for Unity: UnityEngine.Assertions. A failed assertion throws an AssertionException.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		readonly string userMessage;

		public AssertionException(string message, string userMessage)
			: base(message)
		{
			this.userMessage = userMessage;
		}

		public override string Message
		{
			get { return userMessage != null ? base.Message + "\n" + userMessage : base.Message; }
		}
	}

	public static class Assert
	{
		static void Fail(string message, string userMessage)
		{
			throw new AssertionException(message, userMessage);
		}

		public static void IsTrue(bool condition)
		{
			IsTrue(condition, null);
		}

		public static void IsTrue(bool condition, string message)
		{
			if (!condition)
			{
				Fail("Assertion failed. Value was False\nExpected: True", message);
			}
		}

		public static void IsFalse(bool condition)
		{
			IsFalse(condition, null);
		}

		public static void IsFalse(bool condition, string message)
		{
			if (condition)
			{
				Fail("Assertion failed. Value was True\nExpected: False", message);
			}
		}

		public static void IsNotNull(object value)
		{
			IsNotNull(value, null);
		}

		public static void IsNotNull(object value, string message)
		{
			Object obj = value as Object;
			if (value == null || (value is Object && obj == null))
			{
				Fail("Assertion failure. Value was Null\nExpected: Value was not Null", message);
			}
		}

		public static void IsNull(object value)
		{
			IsNull(value, null);
		}

		public static void IsNull(object value, string message)
		{
			Object obj = value as Object;
			if (value != null && !(value is Object && obj == null))
			{
				Fail("Assertion failure. Value was not Null\nExpected: Value was Null", message);
			}
		}

		public static void AreEqual<T>(T expected, T actual)
		{
			AreEqual(expected, actual, null);
		}

		public static void AreEqual<T>(T expected, T actual, string message)
		{
			if (!EqualityComparer<T>.Default.Equals(expected, actual))
			{
				Fail("Assertion failure. Values are not equal.\nExpected: " + expected + " == " + actual, message);
			}
		}

		public static void AreNotEqual<T>(T expected, T actual)
		{
			AreNotEqual(expected, actual, null);
		}

		public static void AreNotEqual<T>(T expected, T actual, string message)
		{
			if (EqualityComparer<T>.Default.Equals(expected, actual))
			{
				Fail("Assertion failure. Values are equal.\nExpected: " + expected + " != " + actual, message);
			}
		}
	}
}
