/*
 * Declares the install status values and the ICad contract for one installed CAD product. It
 * covers the product's registry-derived identity, display data, profiles and install location,
 * plus a StartUp method that takes a profile name and returns a Process.
 */
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Media;

namespace ZwStart.Cad
{
    public enum CadInstallStatus{NotInstalled,Installed,NeedUpdate,Interrupt}

    public interface ICad
    {
        string Product { get; }
        string Year { get; }
        string Language { get; }
        string Manufacture { get; }
        bool X64 { get; }

        ImageSource Icon { get; }
        string DisplayName { get; }
        string DefaultProfile { get; }
        string RegPath { get; }
        string[] ProfileNames { get; }
        string Location { get; }
        RegistryKey LocalMachine { get; }
        Process StartUp(string profile);
    }
}
