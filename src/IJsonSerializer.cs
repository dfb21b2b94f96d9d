/*
 * Declares the write side of a name-keyed JSON serializer, where each call pairs a field name with
 * one value. Overloads cover single primitives, dates and time spans, sequences of those, a fixed
 * set of dictionary pairings, and nested IJsonSerializable objects, either alone or in sequences
 * or dictionaries. An IJsonSerializable's Serialize method receives this interface and calls these
 * methods for its fields.
 */
using System;
using System.Collections.Generic;

namespace Backend.Serialization
{
	public interface IJsonSerializer
	{
		void WriteValue(string name, byte value);
		void WriteValue(string name, int value);
		void WriteValue(string name, long value);
		void WriteValue(string name, short value);
		void WriteValue(string name, uint value);
		void WriteValue(string name, ulong value);
		void WriteValue(string name, ushort value);
		void WriteValue(string name, sbyte value);
		void WriteValue(string name, float value);
		void WriteValue(string name, double value);
		void WriteValue(string name, decimal value);
		void WriteValue(string name, string value);
		void WriteValue(string name, bool value);
		void WriteValue(string name, DateTime value);
		void WriteValue(string name, TimeSpan value);

		/// <summary>
		/// Sequence overloads take IEnumerable, so arrays, lists and lazy queries all fit.
		/// </summary>
		void WriteValue(string name, IEnumerable<byte> value);
		void WriteValue(string name, IEnumerable<int> value);
		void WriteValue(string name, IEnumerable<long> value);
		void WriteValue(string name, IEnumerable<short> value);
		void WriteValue(string name, IEnumerable<uint> value);
		void WriteValue(string name, IEnumerable<ulong> value);
		void WriteValue(string name, IEnumerable<ushort> value);
		void WriteValue(string name, IEnumerable<sbyte> value);
		void WriteValue(string name, IEnumerable<float> value);
		void WriteValue(string name, IEnumerable<double> value);
		void WriteValue(string name, IEnumerable<decimal> value);
		void WriteValue(string name, IEnumerable<string> value);
		void WriteValue(string name, IEnumerable<bool> value);
		void WriteValue(string name, IEnumerable<DateTime> value);
		void WriteValue(string name, IEnumerable<TimeSpan> value);

		/// <summary>
		/// Only these seven key/value pairings have overloads. A dictionary with any other pairing,
		/// such as Dictionary&lt;int, long&gt;, matches none of them and must be converted first.
		/// </summary>
		void WriteValue(string name, Dictionary<int, int> value);
		void WriteValue(string name, Dictionary<int, string> value);
		void WriteValue(string name, Dictionary<string, int> value);
		void WriteValue(string name, Dictionary<long, long> value);
		void WriteValue(string name, Dictionary<long, string> value);
		void WriteValue(string name, Dictionary<string, long> value);
		void WriteValue(string name, Dictionary<string, string> value);

		/// <summary>
		/// The class and new() constraints limit T to reference types with a public parameterless
		/// constructor, the same limits ISaveManager's single-object load uses.
		/// </summary>
		void WriteObject<T>(string name, T value) where T : class, IJsonSerializable, new();

		void WriteObject<T>(string name, IEnumerable<T> value) where T : class, IJsonSerializable, new();
		void WriteObject<T>(string name, Dictionary<string, T> value) where T : class, IJsonSerializable, new();
		void WriteObject<T>(string name, Dictionary<int, T> value) where T : class, IJsonSerializable, new();
		void WriteObject<T>(string name, Dictionary<long, T> value) where T : class, IJsonSerializable, new();

		/// <summary>
		/// This non-generic form accepts any IJsonSerializable, including structs, which are boxed
		/// when passed as the interface.
		/// </summary>
		void WriteObject(string name, IJsonSerializable value);
	}
}
