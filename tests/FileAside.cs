using System;
using System.IO;
using Xunit;

// The tests share the program's folder, its files and the process environment: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FendeDor.Tests
{
    /// <summary>
    /// Moves a file beside the program out of the way for one test and puts it back afterwards.
    /// </summary>
    internal sealed class FileAside : IDisposable
    {
        private readonly string m_path;
        private readonly string m_asidePath;

        public FileAside(string path)
        {
            m_path = path;
            m_asidePath = path + ".aside";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (File.Exists(path))
            {
                File.Move(path, m_asidePath);
            }
        }

        public void Dispose()
        {
            File.Delete(m_path);
            if (File.Exists(m_asidePath))
            {
                File.Move(m_asidePath, m_path);
            }
        }
    }
}
