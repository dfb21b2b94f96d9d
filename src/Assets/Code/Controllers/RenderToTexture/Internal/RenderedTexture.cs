/*
 * Holds a finished texture and the holders using it. RenderToTextureManager calls Cleanup to
 * destroy it once NumTextureHolders reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fashionista.RenderToTexture.Internal
{
	public class RenderedTexture
	{
		public string Name { get; private set; }
		public Texture2D Texture { get; private set; }

		private List<IRenderToTexture> holders;
		public int NumTextureHolders { get { return holders.Count; } }

		public RenderedTexture(RenderToTextureRequest request)
		{
			Name = request.Name;
			Texture = request.Texture;
			// The request's requesters become the first holders, taken from the array copy that
			// Requesters returns.
			holders = new List<IRenderToTexture>(request.Requesters);
		}

		public void RegisterHolder(IRenderToTexture holder)
		{
			// Duplicate registrations are ignored, so one ReleaseTexture per holder is enough.
			if (!holders.Contains(holder))
			{
				holders.Add(holder);
			}
		}

		public void UnregisterHolder(IRenderToTexture holder)
		{
			holders.Remove(holder);
		}

		public void Cleanup()
		{
			if (Texture)
			{
				GameObject.Destroy(Texture);
				Texture = null;
			}

			holders.Clear();
		}
	}
}
