using UnityEngine;
using Backend.Assets;

namespace Fashionista.Assets
{
	/// <summary>
	/// Base class for mesh assets that can be prepared for UI presentation or for render to texture.
	/// </summary>
	[AddComponentMenu("")]
	public abstract class MeshAsset : AssetBase
	{
		// Prepared state
		///<value>The presentation mode the asset has been prepared for.</value>
		protected PresentationMode			presentationMode;

		// Layer info
		///<value>The layer id to restore on teardown.</value>
		protected int						defaultLayer;
		///<value>The layer for this asset (for multi-layer materials).</value>
		protected int						renderSortingLayer;

		// Abstract methods
		/// <summary>
		/// Prepare a mesh for UI
		/// </summary>
		/// <param name="renderSortingLayer">The sorting layer to render the asset in.</param>
		public abstract void PrepareForUI(int renderSortingLayer = 1);

		/// <summary>
		/// Restore a mesh after rendering in UI
		/// </summary>
		/// <remarks>
		/// The reverse of <see cref="PrepareForUI" />.
		/// </remarks>
		public abstract void RestoreAfterUI();

		/// <summary>
		/// Prepare a mesh for render to texture
		/// </summary>
		public abstract void PrepareForRenderToTexture();

		/// <summary>
		/// Restores the after render to texture.
		/// </summary>
		/// <remarks>
		/// The reverse of <see cref="PrepareForRenderToTexture" />.
		/// </remarks>
		public abstract void RestoreAfterRenderToTexture();

		/// <summary>
		/// Determines whether the asset is ready to render.
		/// </summary>
		/// <returns><c>true</c> if the asset is ready to render; otherwise, <c>false</c>.</returns>
		/// <param name="error">Filled with error concerning a false result.</param>
		public abstract override bool ReadyToRender(out int error);
	
		/// <summary>
		/// The type of the asset.
		/// </summary>
		public override AssetType Type { get { return AssetType.Mesh; } }

		/// <summary>
		/// The mode the mesh has been prepared for.
		/// </summary>
		/// <value>The presentation mode.</value>
		public PresentationMode PresentationMode { get { return presentationMode; } }

		/// <summary>
		/// Unprepare the mesh for presentation.
		/// </summary>
		public override void Shutdown ()
		{
			// Base shutdown runs before the mesh is restored, so the restore methods below run
			// after AssetBase has done its own teardown.
			base.Shutdown();

			// Restore the mesh to before it was prepared for presentation
			if(presentationMode == PresentationMode.UI)
			{
				// Only the mode recorded in presentationMode is undone. Any other value, including
				// the enum default, leaves the mesh untouched.
				RestoreAfterUI();
			}
			else if(presentationMode == PresentationMode.RenderToTexture)
			{
				// This method does not reset presentationMode, so calling Shutdown twice runs the
				// matching restore twice unless a subclass clears the field.
				RestoreAfterRenderToTexture();
			}
		}
	}
}
