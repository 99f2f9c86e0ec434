using System;

namespace Norrano.MultiLanguage
{
    /// <summary>
    /// The window's culture manager: it holds nothing yet, and the window disposes it on shutdown.
    /// </summary>
    public class MultiLanguagePath : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
