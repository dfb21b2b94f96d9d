// Stand-in for Unity: Material and Shader. A material keeps its shader and named properties; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>The shader of that name (the same object for the same name).</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (name == null)
			{
				return null;
			}
			if (!found.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				found[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			return Animator.StringToHash(name);
		}
	}

	public class Material : Object
	{
		[Serializable]
		struct Property
		{
			public string name;
			public Color color;
			public Texture texture;
			public float number;
		}

		Shader materialShader;
		List<Property> properties = new List<Property>();

		public int renderQueue = -1;

		public Material()
			: this((Shader)null)
		{
		}

		public Material(Shader shader)
		{
			materialShader = shader;
			SetColor("_Color", Color.white);
		}

		public Material(Material source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			materialShader = source.materialShader;
			name = source.name;
			renderQueue = source.renderQueue;
			properties = new List<Property>(source.properties);
		}

		public Shader shader
		{
			get { return materialShader; }
			set { materialShader = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		int IndexOf(string propertyName)
		{
			return properties.FindIndex(p => p.name == propertyName);
		}

		Property Get(string propertyName)
		{
			int i = IndexOf(propertyName);
			return i >= 0 ? properties[i] : new Property { name = propertyName };
		}

		void Put(Property property)
		{
			int i = IndexOf(property.name);
			if (i >= 0)
			{
				properties[i] = property;
			}
			else
			{
				properties.Add(property);
			}
		}

		public bool HasProperty(string propertyName)
		{
			return IndexOf(propertyName) >= 0;
		}

		public void SetColor(string propertyName, Color value)
		{
			Property p = Get(propertyName);
			p.color = value;
			Put(p);
		}

		public Color GetColor(string propertyName)
		{
			return Get(propertyName).color;
		}

		public void SetTexture(string propertyName, Texture value)
		{
			Property p = Get(propertyName);
			p.texture = value;
			Put(p);
		}

		public Texture GetTexture(string propertyName)
		{
			return Get(propertyName).texture;
		}

		public void SetFloat(string propertyName, float value)
		{
			Property p = Get(propertyName);
			p.number = value;
			Put(p);
		}

		public float GetFloat(string propertyName)
		{
			return Get(propertyName).number;
		}

		public void SetInt(string propertyName, int value)
		{
			SetFloat(propertyName, value);
		}

		public int GetInt(string propertyName)
		{
			return (int)GetFloat(propertyName);
		}

		public void CopyPropertiesFromMaterial(Material source)
		{
			properties = new List<Property>(source.properties);
		}
	}
}
