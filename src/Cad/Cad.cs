/*
 * Represents one installed CAD product, identified by product, year, language and bitness, and
 * derives from these the registry path under which its settings live. Per-user profile names and
 * the default profile are read from a Profiles key under the current user. The executable in the
 * install location supplies the icon and is launched with an optional profile. Every value is
 * fixed at construction, so each derived property re-reads the registry or the file each time it
 * is accessed.
 */
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace ZwStart.Cad
{
    public class Cad : ICad
    {
        public Cad(string manufacture, string product, string year, string language, bool x64, string location)
        {
            Manufacture = manufacture;
            Product = product;
            Year = year;
            Language = language;
            X64 = x64;
            Location = location;
        }

        public string Product { get; }
        public string Year { get; }
        public string Language { get; }
        public string Manufacture { get; }
        public bool X64 { get; }
        public string Location { get; }

        /// <summary>
        /// For example, Product "zwcad", Year "2020" and Language "zh-cn" give
        /// Software\ZwSoft\zwcad\2020\zh-cn.
        /// </summary>
        public string RegPath => $@"Software\ZwSoft\{Product}\{Year}\{Language}";

        public string DisplayName => $"{Product} {Year} {Language} {(X64 ? "x64" : "x86")}";

        /// <summary>
        /// Opens the machine hive in the view matching the bitness, so a 32-bit install is read
        /// through the 32-bit view. The result is null when the key is absent, and the caller must
        /// dispose it.
        /// </summary>
        public RegistryKey LocalMachine =>
            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, X64 ? RegistryView.Registry64 : RegistryView.Registry32)
                .OpenSubKey(RegPath);

        public string[] ProfileNames
        {
            get
            {
                using (var profiles = Registry.CurrentUser.OpenSubKey(RegPath + @"\Profiles"))
                {
                    // A missing Profiles key yields an empty array rather than null, so callers
                    // can iterate without checking.
                    return profiles?.GetSubKeyNames() ?? new string[0];
                }
            }
        }

        /// <summary>
        /// The empty value name reads the key's default value. This is null when the key or value
        /// is missing or is not a string.
        /// </summary>
        public string DefaultProfile => Registry.GetValue(@"HKEY_CURRENT_USER\" + RegPath + @"\Profiles", "", null) as string;

        public ImageSource Icon
        {
            get
            {
                using (var icon = System.Drawing.Icon.ExtractAssociatedIcon(Path.Combine(Location, "ZWCAD.EXE")))
                {
                    // The bitmap is built from the handle while the icon is still alive, before
                    // the using block releases it.
                    return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
            }
        }

        public Process StartUp(string profile)
        {
            // A null or empty profile passes no arguments. Otherwise the name is quoted so spaces
            // survive, e.g. /p "My Profile".
            var arguments = string.IsNullOrEmpty(profile) ? "" : $"/p \"{profile}\"";
            return Process.Start(new ProcessStartInfo(Path.Combine(Location, "ZWCAD.EXE"), arguments)
            {
                WorkingDirectory = Location
            });
        }
    }
}
