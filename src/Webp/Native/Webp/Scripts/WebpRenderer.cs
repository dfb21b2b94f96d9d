using System;
using UnityEngine;
using Fashionista.Assets;

namespace Webp
{
    /** Shows WEBP images, colors and variables on the material of the Renderer beside it.
     *  Image i is set as the material's texture "_Image{i}", color i as "_Color{i}", variable i as "_Variable{i}".
     */
    public class WebpRenderer : MonoBehaviour
    {
        private ImageTemplate[] images = new ImageTemplate[0];
        private WebpAsset[] imageAssets = new WebpAsset[0];
        private WebpTexture[] textures = new WebpTexture[0];
        private Color[] colors = new Color[0];
        private float[] variables = new float[0];

        public void ExternalSetImages(ImageTemplate[] images)
        {
            for (int i = 0; i < images.Length; i++)
                ExternalSetImage(i, images[i]);
            for (int i = this.images.Length - 1; i >= images.Length; i--)
                ExternalSetImage(i, null);
        }

        public void ExternalSetImage(int index, ImageTemplate image)
        {
            Grow(ref images, index);
            Grow(ref imageAssets, index);
            Grow(ref textures, index);

            WebpAsset oldAsset = imageAssets[index];
            WebpTexture oldTexture = textures[index];
            images[index] = image;
            imageAssets[index] = null;
            textures[index] = null;

            if (image != null)
            {
                WebpTexture webpTexture;
                imageAssets[index] = WebpAssetFactory.CreateAsset(image.Name);
                if (WebpManager.Instance.CreateOrGetTexture(imageAssets[index], out webpTexture))
                {
                    textures[index] = webpTexture;
                    if (webpTexture.Request != null)
                        webpTexture.Request.RegisterCallback(TextureReady);
                    else
                        TextureReady(webpTexture);
                }
            }

            if (oldTexture != null)
                WebpManager.Instance.ReleaseTexture(oldTexture);
            if (oldAsset != null)
                WebpAssetFactory.DestroyAsset(oldAsset);
        }

        public void ExternalSetColors(Color[] colors)
        {
            for (int i = 0; i < colors.Length; i++)
                ExternalSetColor(i, colors[i]);
        }

        public void ExternalSetColor(int index, Color color)
        {
            Grow(ref colors, index);
            colors[index] = color;

            var material = Material;
            if (material != null)
                material.SetColor("_Color" + index, color);
        }

        public void ExternalSetVariables(float[] values)
        {
            for (int i = 0; i < values.Length; i++)
                ExternalSetVariable(i, values[i]);
        }

        public void ExternalSetVariable(int index, float value)
        {
            Grow(ref variables, index);
            variables[index] = value;

            var material = Material;
            if (material != null)
                material.SetFloat("_Variable" + index, value);
        }

        /** Takes over the images, colors and variables of another renderer. */
        public void ExternalInheritFrom(WebpRenderer other)
        {
            ExternalSetImages(other.images);
            ExternalSetColors(other.colors);
            ExternalSetVariables(other.variables);
        }

        /** True once every image is loaded. */
        public virtual bool ReadyToRender(out int error)
        {
            error = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                if (textures[i] != null && !textures[i].ReadyToRender(out error))
                    return false;
            }
            return true;
        }

        protected virtual void OnDestroy()
        {
            for (int i = 0; i < textures.Length; i++)
            {
                if (textures[i] != null)
                    WebpManager.Instance.ReleaseTexture(textures[i]);
                if (imageAssets[i] != null)
                    WebpAssetFactory.DestroyAsset(imageAssets[i]);
            }
            textures = new WebpTexture[0];
            imageAssets = new WebpAsset[0];
        }

        private void TextureReady(WebpResource webpResource)
        {
            int index = Array.IndexOf(textures, webpResource);
            var material = Material;
            if (index >= 0 && material != null)
                material.SetTexture("_Image" + index, textures[index].Texture);
        }

        private Material Material
        {
            get
            {
                var meshRenderer = GetComponent<Renderer>();
                return meshRenderer != null ? meshRenderer.material : null;
            }
        }

        private static void Grow<T>(ref T[] array, int index)
        {
            if (index >= array.Length)
                Array.Resize(ref array, index + 1);
        }
    }
}
