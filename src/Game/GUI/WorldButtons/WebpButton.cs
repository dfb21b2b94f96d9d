/*
 * Serializable pairing of a UI Button with the WebpSpriteRenderer that draws its image.
 */
using Candlelight.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Game;
using Webp;

namespace Fashionista.GUI.Buttons
{
[Serializable]
public class WebpButton
{
    public Button Button;
    public WebpSpriteRenderer Renderer;
}
}
