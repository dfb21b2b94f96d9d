#define CANVAS_MANAGER

namespace Foundation.GUI
{
	using Fashionista.Game;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class CanvasManager : MonoBehaviour
	{
		public List<Canvas> CanvasLayers;
		CanvasHolder[] canvices;

		public static CanvasManager Instance { get; private set; }

		void Awake()
		{
			if (Instance == null)
			{
				canvices = new CanvasHolder[CanvasLayers.Count];
				for (int i = 0; i < canvices.Length; i++)
				{
					canvices[i] = new CanvasHolder(CanvasLayers[i], i != 0);
				}
				
				Instance = this;
			}
			else
			{
				Debug.LogError("[CanvasManager] Multiple instances detected!");
				Destroy(this);
			}
		}

		public Vector2 CanvasSize()
		{
			CanvasManager.CanvasHolder holder = canvices[0];
			RectTransform rectTransform = holder.Canvas.transform as RectTransform;
			return new Vector2(rectTransform.rect.width, rectTransform.rect.height);
		}

		public Canvas FetchCanvas(int index)
		{
			CanvasHolder holder = canvices[index];
			holder.RefAdd();
			return holder.Canvas;
		}

		public void ReturnCanvas(int index)
		{
			CanvasHolder holder = canvices[index];
			holder.RefRemove();
		}

		private class CanvasHolder
		{
			public Canvas Canvas { get { return canvas; } }
			Canvas canvas;

			public int RefCount { get { return refCount; } }
			int refCount;

			GameObject gameObject;

			public CanvasHolder(Canvas canvas, bool disable = true)
			{
				this.canvas = canvas;
				gameObject = canvas.gameObject;
#if CANVAS_MANAGER
				if (disable)
				{
					ActiveGameObjectManager.Instance.SetActive(gameObject, false);
				}
#endif
				refCount = 0;
			}

			public void RefAdd()
			{
#if CANVAS_MANAGER
				if (refCount++ == 0)
				{
					ActiveGameObjectManager.Instance.SetActive(gameObject, true);
				}
#endif
			}

			public void RefRemove()
			{
#if CANVAS_MANAGER
				if (refCount == 0)
				{
					Debug.LogWarning("[CanvasHolder:RefRemove] Not referenced");
					return;
				}

				if (--refCount == 0)
				{
					ActiveGameObjectManager.Instance.SetActive(gameObject, false);
				}
#endif
			}
		}
	}
}
