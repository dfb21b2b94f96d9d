// Stand-in for Unity: Camera. It keeps its settings and maps points between world, viewport and screen; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public DepthTextureMode depthTextureMode = DepthTextureMode.None;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;

		public Camera()
		{
			cameras.Add(this);
		}

		/// <summary>The first enabled camera tagged "MainCamera", as in Unity; null if there is none.</summary>
		public static Camera main
		{
			get { return Array.Find(allCameras, c => c.CompareTag("MainCamera")); }
		}

		/// <summary>The enabled cameras on active objects, by depth.</summary>
		public static Camera[] allCameras
		{
			get
			{
				cameras.RemoveAll(c => c == null);
				List<Camera> enabled = cameras.FindAll(c => c.isActiveAndEnabled);
				enabled.Sort((a, b) => a.depth.CompareTo(b.depth));
				return enabled.ToArray();
			}
		}

		public static int allCamerasCount
		{
			get { return allCameras.Length; }
		}

		public int pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		public int pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public Rect pixelRect
		{
			get { return new Rect(0f, 0f, pixelWidth, pixelHeight); }
		}

		public float aspect
		{
			get { return pixelHeight > 0 ? pixelWidth / (float)pixelHeight : 1f; }
		}

		/// <summary>Half the height of the view at a distance in front of the camera.</summary>
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		Vector3 Position
		{
			get { return transform != null ? transform.position : Vector3.zero; }
		}

		Quaternion Rotation
		{
			get { return transform != null ? transform.rotation : Quaternion.identity; }
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfHeight * aspect, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return Position + Rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(Rotation) * (position - Position);
			float halfHeight = HalfHeight(local.z);
			if (halfHeight == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(local.x / (2f * halfHeight * aspect) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public void Render()
		{
		}
	}
}
