// Stand-in for Unity: the handle that the tests and the device stand-in (stubs/Player) use to drive the one frame loop.
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		/// <summary>Seconds that pass in one frame.</summary>
		public static float FrameTime
		{
			get { return Time.FrameDelta; }
			set { Time.FrameDelta = value; }
		}

		public static void RunFrame()
		{
			Scene.Frame();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Scene.Frame();
			}
		}

		public static void RunSeconds(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end)
			{
				Scene.Frame();
			}
		}

		/// <summary>Runs frames until the condition holds or the frame limit is reached; answers whether it holds.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				Scene.Frame();
			}
			return condition();
		}

		/// <summary>
		/// Unloads the scene (every object is destroyed) and reloads the scripting domain, as Unity does when play starts:
		/// the static fields of the game's assemblies start over. A new start then begins empty.
		/// </summary>
		public static void Reset()
		{
			Scene.Clear();
			Application.ResetQuit();
			Assembly engine = typeof(Object).Assembly;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly == engine || assembly.GetName().Name.EndsWith(".Tests") || !assembly.GetReferencedAssemblies().Any(a => a.Name == engine.GetName().Name))
				{
					continue;
				}
				foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
				{
					try
					{
						foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (!field.IsLiteral && !field.IsInitOnly)
							{
								field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
							}
						}
						if (type.TypeInitializer != null)
						{
							RunTypeInitializer(type);
						}
					}
					catch (Exception)
					{
						// A type that can't start over keeps its statics, as a native plugin's would.
					}
				}
			}
		}

		/// <summary>Runs a type's static initializer again (reflection alone won't run it twice).</summary>
		static void RunTypeInitializer(Type type)
		{
			DynamicMethod rerun = new DynamicMethod("ReloadStatics", null, Type.EmptyTypes, type.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)rerun.CreateDelegate(typeof(Action)))();
		}

		public static void SendToAll(string message, params object[] args)
		{
			Scene.Broadcast(message, args);
		}
	}
}
