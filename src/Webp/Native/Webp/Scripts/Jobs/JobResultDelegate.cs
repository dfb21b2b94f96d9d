namespace Webp
{
    public delegate void JobResultDelegate(object result);
}
