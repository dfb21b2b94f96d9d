using UnityEngine;

namespace Fashionista.Assets
{
	/// <summary>
	/// Main class for all items coming from AssetManager.
	/// </summary>
	[AddComponentMenu("")]
	public abstract class AssetBase : MonoBehaviour
	{
		/// <summary>
		/// AssetManager uses this to choose the pool an asset is returned to.
		/// </summary>
		public abstract AssetType Type { get; }

	    /// <summary>Template that asset is based on.</summary>
		public string TemplateName { get; protected set; }

        /// <summary>Debug name.</summary>
		public string Name { get; protected set; }

        /// <summary>
        /// If asset is completely ready to show. Used for automatic show/hide events.
        /// Set error for possible debugging issue.
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public abstract bool ReadyToRender(out int error);

        /// <summary>
        /// Setup with database.
        /// </summary>
        /// <param name="templateName"></param>
        /// <param name="name"></param>
        public virtual void Setup(string templateName, string name)
		{
			TemplateName = templateName;
			Name = name;
		}

        /// <summary>
        /// Clear references and shutdown.
        /// </summary>
        public virtual void Shutdown()
        {
        }
	}
}
