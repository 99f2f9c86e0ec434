/*
 * Reads SkinColor.xml in the program's folder through a GenericConfigurationFile and watches that
 * one file with a FileSystemWatcher. GetColor and GetAppTheme read the file under a lock and
 * record what they read as the last colour and theme. Each watcher event rereads the file,
 * compares it with those records, updates them, and only then raises the events. The records start
 * as Blue and Light, so a change seen before the first Get call is compared against those
 * defaults.
 */
using System;
using System.IO;
using Norrano.SystemManagement;
using Norrano.Xml;

namespace Norrano.SkinColor
{
    /// <summary>
    /// Reads the skin settings file SkinColor.xml beside the program and watches it. A change of
    /// the colour or theme from the last one read raises GuiAccentColorChanged or
    /// GuiAppThemeChanged, on a thread of the file watcher.
    /// </summary>
    public class GuiSkinInfo : IDisposable
    {
        private const string TXT_XML_NAME = "SkinColor.xml";

        private readonly GenericConfigurationFile<GuiSkinSetting> m_skinFile;
        private readonly FileSystemWatcher m_watcher;
        private readonly object m_lock = new object();
        /// <summary>
        /// Example: with Blue and Light recorded, a write of Red and Dark raises
        /// GuiAccentColorChanged(Red) and then GuiAppThemeChanged(Dark); a second event for the
        /// same content raises nothing.
        /// </summary>
        private GuiAccentColors m_lastAccentColor = GuiAccentColors.Blue;
        private AppThemeTypes m_lastAppTheme = AppThemeTypes.Light;

        public GuiSkinInfo()
        {
            string folder = WorkingDirectory.GetCurrentDirectory(true);

            this.m_skinFile = new GenericConfigurationFile<GuiSkinSetting>(Path.Combine(folder, TXT_XML_NAME));

            this.m_watcher = new FileSystemWatcher(folder, TXT_XML_NAME);
            // FileName and the Created and Renamed handlers catch a file that is replaced by a new
            // or renamed file rather than written in place.
            this.m_watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size;
            this.m_watcher.Changed += new FileSystemEventHandler(this.SkinFile_Changed);
            this.m_watcher.Created += new FileSystemEventHandler(this.SkinFile_Changed);
            this.m_watcher.Renamed += new RenamedEventHandler(this.SkinFile_Changed);
            // Enabled last, so no event can arrive before every handler is attached.
            this.m_watcher.EnableRaisingEvents = true;
        }

        public event GuiAccentColorChangedEventHandler GuiAccentColorChanged;

        public event GuiAppThemeChangedEventHandler GuiAppThemeChanged;

        /// <summary>
        /// Throws when the file cannot be read.
        /// </summary>
        public void GetColor(out GuiAccentColors pAccentColor)
        {
            // The lock keeps this read and its record from interleaving with SkinFile_Changed;
            // when Read throws, the record is left as it was.
            lock (this.m_lock)
            {
                pAccentColor = this.Read().AccentColor;
                this.m_lastAccentColor = pAccentColor;
            }
        }

        public void GetAppTheme(out AppThemeTypes pAppTheme)
        {
            lock (this.m_lock)
            {
                pAppTheme = this.Read().AppTheme;
                this.m_lastAppTheme = pAppTheme;
            }
        }

        /// <summary>
        /// Takes no lock and records nothing, because no event watches the board type.
        /// </summary>
        public void GetMotherboardType(out MotherboardProductTypes pMotherboardProductType)
        {
            pMotherboardProductType = this.Read().MotherboardProductType;
        }

        public void Dispose()
        {
            // Stops new events first; a handler already running may still finish.
            this.m_watcher.EnableRaisingEvents = false;
            this.m_watcher.Dispose();
        }

        private GuiSkinSetting Read()
        {
            GuiSkinSetting setting = null;

            // Covers both a failed read and a file that deserialises to null.
            if (!this.m_skinFile.Read(ref setting) || (setting == null))
            {
                throw new InvalidDataException(string.Format("The skin settings file {0} cannot be read.", this.m_skinFile.FilePath));
            }

            return setting;
        }

        /// <summary>
        /// A file that cannot be read yet (it may be half written) raises nothing; the next write
        /// raises the change.
        /// </summary>
        private void SkinFile_Changed(object sender, FileSystemEventArgs e)
        {
            GuiSkinSetting setting = null;
            bool bAccentColorChanged = false;
            bool bAppThemeChanged = false;

            lock (this.m_lock)
            {
                // Returns before touching the records, so the next readable write is still
                // compared with the last good values.
                if (!this.m_skinFile.Read(ref setting) || (setting == null))
                {
                    return;
                }

                // Compared before the records are overwritten; both flags can be true for one
                // write.
                bAccentColorChanged = setting.AccentColor != this.m_lastAccentColor;
                bAppThemeChanged = setting.AppTheme != this.m_lastAppTheme;
                this.m_lastAccentColor = setting.AccentColor;
                this.m_lastAppTheme = setting.AppTheme;
            }

            // Raised after the lock is released, so a slow handler does not hold up GetColor or
            // GetAppTheme on other threads; the colour event always comes before the theme event.
            if (bAccentColorChanged && (this.GuiAccentColorChanged != null))
            {
                this.GuiAccentColorChanged(this, new GuiAccentColorChangedEventArgs(setting.AccentColor));
            }

            if (bAppThemeChanged && (this.GuiAppThemeChanged != null))
            {
                this.GuiAppThemeChanged(this, new GuiAppThemeChangedEventArgs(setting.AppTheme));
            }
        }
    }
}
