/*
 * Holds the hot-fix description: a platform package lists the processor code names it serves and
 * has a Consumer and a Corporate package, each naming a setup file and a bin file by version and
 * path string. Every constructor fills its members, so new objects have empty strings, an empty
 * list and non-null nested packages.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Norrano.Processor.Intel;

namespace Norrano.IntelME.HotFix
{
    public class MEHotFixFileInfo : IEquatable<MEHotFixFileInfo>
    {
        public MEHotFixFileInfo()
        {
            this.Version = string.Empty;
            this.Path = string.Empty;
        }

        public string Version { get; set; }
        public string Path { get; set; }

        /// <summary>
        /// Copies the two string references; strings are immutable, so the clone behaves as
        /// independent.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Version and Path are both compared ignoring case under the invariant culture; a null
        /// other gives false.
        /// </summary>
        public bool Equals(MEHotFixFileInfo other)
        {
            bool result = false;

            if (other == null)
            {
                return result;
            }

            // compare version
            if (string.Compare(this.Version, other.Version, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            // compare path
            if (string.Compare(this.Path, other.Path, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            result = true;
            return result;
        }
    }

    public class MEHotFixPackage
    {
        public MEHotFixPackage()
        {
            this.SetupFile = new MEHotFixFileInfo();
            this.BinFile = new MEHotFixFileInfo();
        }

        public MEHotFixFileInfo SetupFile{ get; set; }

        public MEHotFixFileInfo BinFile { get; set; }

        /// <summary>
        /// Shallow copy: the SetupFile and BinFile objects are shared with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }


    }

    public class MEHotFixPlatformPackage
    {
        public MEHotFixPlatformPackage()
        {
            // must need 
            this.ProcessorSupportList = new List<IntelCodeNames>();

            this.Consumer = new MEHotFixPackage();
            this.Corporate = new MEHotFixPackage();
        }

        public List<IntelCodeNames> ProcessorSupportList{get; set;}
        public MEHotFixPackage Consumer { get; set; }
        public MEHotFixPackage Corporate { get; set; }

        /// <summary>
        /// Shallow copy: ProcessorSupportList and the Consumer and Corporate objects are shared
        /// with the original, so editing them through one shows through the other.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
