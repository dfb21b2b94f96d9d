// Stand-in for Unity: WWW's URL escaping and WWWForm, a form built into the bytes an HTTP POST would send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		public static string EscapeURL(string s)
		{
			return s == null ? null : Uri.EscapeDataString(s);
		}

		public static string UnEscapeURL(string s)
		{
			return s == null ? null : Uri.UnescapeDataString(s);
		}
	}

	/// <summary>
	/// Fields and files of a form. With files, data is multipart/form-data; else application/x-www-form-urlencoded.
	/// </summary>
	public class WWWForm
	{
		class Part
		{
			public string name;
			public byte[] content;
			public string fileName;
			public string mimeType;
		}

		readonly List<Part> parts = new List<Part>();
		readonly string boundary = "----StandInFormBoundary" + Guid.NewGuid().ToString("N");
		bool hasFiles;

		public void AddField(string fieldName, string value)
		{
			parts.Add(new Part { name = fieldName, content = Encoding.UTF8.GetBytes(value ?? string.Empty), mimeType = "text/plain; charset=\"utf-8\"" });
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			AddBinaryData(fieldName, contents, null, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			AddBinaryData(fieldName, contents, fileName, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			hasFiles = true;
			parts.Add(new Part { name = fieldName, content = contents ?? new byte[0], fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream" });
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = hasFiles ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				using (MemoryStream s = new MemoryStream())
				{
					if (!hasFiles)
					{
						for (int i = 0; i < parts.Count; i++)
						{
							string pair = (i > 0 ? "&" : string.Empty) + Uri.EscapeDataString(parts[i].name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(parts[i].content));
							Write(s, pair);
						}
						return s.ToArray();
					}
					foreach (Part p in parts)
					{
						Write(s, "--" + boundary + "\r\n");
						Write(s, "Content-Type: " + p.mimeType + "\r\n");
						Write(s, "Content-disposition: form-data; name=\"" + p.name + "\"" + (p.fileName != null ? "; filename=\"" + p.fileName + "\"" : string.Empty) + "\r\n\r\n");
						s.Write(p.content, 0, p.content.Length);
						Write(s, "\r\n");
					}
					Write(s, "--" + boundary + "--\r\n");
					return s.ToArray();
				}
			}
		}

		static void Write(Stream s, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			s.Write(bytes, 0, bytes.Length);
		}
	}
}
