// Stand-in for MahApps.Metro's AppTheme: a named base theme (Light or Dark) and its resource dictionary.
using System;
using System.Windows;

namespace MahApps.Metro
{
    public class AppTheme
    {
        public AppTheme(string name, Uri resourceAddress)
        {
            this.Name = name;
            this.Resources = new ResourceDictionary { Source = resourceAddress };
        }

        public string Name { get; private set; }

        public ResourceDictionary Resources { get; private set; }
    }
}
