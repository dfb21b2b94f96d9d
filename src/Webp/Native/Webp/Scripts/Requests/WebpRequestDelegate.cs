namespace Webp
{
    public delegate void WebpRequestDelegate(WebpResource webpResource);
}
