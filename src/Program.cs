/*
 * Loads ZwProductConfig.xml from beside the executable and asks it for the installs that meet its
 * conditions. Without arguments, it prints each install with its index and its profiles, marking
 * the default. With an index argument, it starts that install using the second argument as the
 * profile, or the default profile if none is given.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ZwStart.Cad;
using ZwStart.Models;

namespace ZwStart
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZwProductConfig.xml");
            var config = (ZwProductConfig)new XmlSerializer(typeof(ZwProductConfig)).Deserialize(XmlReader.Create(file));
            var cads = config.LoadCads();
            if (args.Length == 0)
            {
                for (var i = 0; i < cads.Length; i++)
                {
                    var cad = cads[i].Cad;
                    var defaultProfile = cad.DefaultProfile;
                    Console.WriteLine($"{i}: {cad.DisplayName}");
                    foreach (var profile in cad.ProfileNames)
                    {
                        // Names are compared ignoring case, so a profile whose letters differ only
                        // in case from the default is still marked.
                        var mark = string.Equals(profile, defaultProfile, StringComparison.OrdinalIgnoreCase) ? " (default)" : "";
                        Console.WriteLine($"    {profile}{mark}");
                    }
                }
                return;
            }
            // The index is the number printed by the listing. A non-numeric or out-of-range value
            // throws here.
            var chosen = cads[int.Parse(args[0])].Cad;
            var started = chosen.StartUp(args.Length > 1 ? args[1] : chosen.DefaultProfile);
            Console.WriteLine($"Started {chosen.DisplayName}: {started.StartInfo.Arguments}");
        }
    }
}
