namespace Fashionista.RenderToTexture.Internal
{
    //The different RTT steps
    public enum RenderToTextureSteps
    {
        /// <summary>
        /// None is 0, so an unset step reads as None.
        /// </summary>
        None,
        PrepareAndCreate,
        WaitForValidate,
        ReadScreenPixels
    }
}
