// Stand-in for MahApps.Metro's Accent: a named accent colour and its resource dictionary.
using System;
using System.Windows;

namespace MahApps.Metro
{
    public class Accent
    {
        public Accent(string name, Uri resourceAddress)
        {
            this.Name = name;
            this.Resources = new ResourceDictionary { Source = resourceAddress };
        }

        public string Name { get; private set; }

        public ResourceDictionary Resources { get; private set; }
    }
}
