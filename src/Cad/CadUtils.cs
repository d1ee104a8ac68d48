/*
 * Finds ZWCAD installations by scanning HKLM\Software\ZwSoft in the 32-bit registry view and, on a
 * 64-bit OS, also in the 64-bit view. It keeps each key three levels down whose Location value is
 * a folder holding ZWCAD.EXE. LoadCads then pairs each found install with the first config
 * condition that accepts it and drops installs with no match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZwStart.Models;
using ZwStart.ViewModel;

namespace ZwStart.Cad
{
    public static class CadUtils
    {
        public static IEnumerable<ICad> GetAllInstalledCads()
        {
            return GetAllInstalledZwCads();
        }

        private static IEnumerable<ICad> GetAllInstalledZwCads()
        {
            try
            {
                var list = new List<ICad>();
                list.AddRange(GetInstalledZwCads(Microsoft.Win32.RegistryView.Registry32));
                // Each view is scanned separately, and the entries it yields carry that view in
                // their x64 flag.
                if (Environment.Is64BitOperatingSystem)
                {
                    list.AddRange(GetInstalledZwCads(Microsoft.Win32.RegistryView.Registry64));
                }
                return list;
            }
            catch (Exception e)
            {
                // Errors are written to the console and rethrown, though GetInstalledZwCads
                // already turns its own errors into a returned list.
                Console.WriteLine(e);
                throw;
            }
        }

        private static IEnumerable<ICad> GetInstalledZwCads(Microsoft.Win32.RegistryView registryView)
        {
            var list = new List<ICad>();
            // Only Registry64 counts as 64-bit; the Registry32 scan always produces entries with
            // x64 false.
            bool x64 = registryView == Microsoft.Win32.RegistryView.Registry64;
            try
            {
                using (var zwsoftKey =
                    Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, registryView)
                        .OpenSubKey(@"Software\ZwSoft"))
                {
                    // This throw lands in the catch below, so a missing ZwSoft key just yields an
                    // empty list.
                    if (zwsoftKey == null)
                        throw new KeyNotFoundException();

                    // Depth 3 yields relative paths such as "a\b\c", which later become the
                    // manufacture-level parts of each Cad.
                    foreach (string key in zwsoftKey.GetSubKeys(3))
                    {
                        using (var cadKey = zwsoftKey.OpenSubKey(key))
                        {
                            string cadInstallLocation = cadKey?.GetValue("Location")?.ToString();
                            // Keys without a Location value are skipped rather than treated as
                            // installs.
                            if (cadInstallLocation == null) continue;
                            if (System.IO.File.Exists(System.IO.Path.Combine(cadInstallLocation, "ZWCAD.EXE")))
                            {
                                var parts = key.Split('\\');
                                // A depth-3 path splits into exactly three parts, so parts[0..2]
                                // are always present; a trailing backslash is dropped from the
                                // location.
                                list.Add(new Cad("ZWSOFT", parts[0], parts[1], parts[2], x64, cadInstallLocation.TrimEnd('\\')));
                            }
                        }
                    }
                }
                return list;
            }
            catch (Exception)
            {
                // On any failure, the entries collected before the error are still returned.
                return list;
            }
        }
        
        public static CadViewModel[] LoadCads(this ZwProductConfig config)
        {
            // Conditions are tried in order, and FirstOrDefault returns null when none matches, so
            // such installs are filtered out.
            return (from cad in GetAllInstalledCads() select new CadViewModel(cad, config.Conditions.FirstOrDefault(cond=>cond.Valid(cad))) into cadvm where cadvm.CadCond != null select cadvm).ToArray();
        }
    }
}
