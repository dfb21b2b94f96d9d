/*
 * Holds the raw WebP bytes for one named image as a ScriptableObject, serialized but hidden in the
 * inspector.
 */
using UnityEngine;

public class WebpAsset : ScriptableObject
{
    public string Name;

    [HideInInspector, SerializeField]
    private byte[] imageData;

    public byte[] ImageData
    {
        get { return imageData; }
        private set { imageData = value; }
    }

    /// <summary>
    /// False for both null and zero-length data.
    /// </summary>
    public bool HasImageData
    {
        get { return imageData != null && imageData.Length > 0; }
    }

    public override string ToString()
    {
        return Name + " " + base.ToString();
    }
}
