using CefSharp.Handler;

namespace LorroLor.src
{
    /// <summary>
    /// Keeps CefSharp's default request handling.
    /// </summary>
    internal class CustomRequestHandler : RequestHandler
    {
    }
}
