using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using SharedObjects.Protocol;

namespace DynamicApiLoading.Api.Dynamic.J2534
{
    /// <summary>
    /// A J2534 pass-thru adapter installed on this machine, as registered the J2534 way: one key
    /// under HKLM\SOFTWARE\PassThruSupport.04.04 for each adapter, with its Vendor, Name and
    /// FunctionLibrary, and a DWORD value for each protocol it supports (non-zero: supported).
    /// </summary>
    public class DynamicAdapter
    {
        public const string REGISTRY_KEY = @"SOFTWARE\PassThruSupport.04.04";

        private static readonly string[] notProtocols = { "Vendor", "Name", "FunctionLibrary", "ConfigApplication" };

        public string Vendor { get; private set; }
        public string Name { get; private set; }
        public string FunctionLibrary { get; private set; }
        /// <summary>
        /// The program's names of the protocols the adapter supports, such as ISO15765. The registry
        /// has the J2534 names, the first word of the program's ("ISO14230" for "ISO14230 (KWP2000)").
        /// </summary>
        public IList<string> protocols { get; private set; }

        public DynamicAdapter(string vendor, string name, string functionLibrary, IList<string> protocols)
        {
            Vendor = vendor;
            Name = name;
            FunctionLibrary = functionLibrary;
            this.protocols = protocols;
        }

        /// <summary>The adapters registered on this machine; keys without a FunctionLibrary are skipped.</summary>
        public static IList<DynamicAdapter> findAdapters()
        {
            List<DynamicAdapter> adapters = new List<DynamicAdapter>();
            using (RegistryKey root = Registry.LocalMachine.OpenSubKey(REGISTRY_KEY))
            {
                if (root == null)
                    return adapters;
                foreach (string keyName in root.GetSubKeyNames())
                {
                    using (RegistryKey key = root.OpenSubKey(keyName))
                    {
                        string library = key.GetValue("FunctionLibrary") as string;
                        if (string.IsNullOrEmpty(library))
                            continue;
                        List<string> protocols = new List<string>();
                        foreach (string valueName in key.GetValueNames())
                        {
                            if (System.Array.IndexOf(notProtocols, valueName) < 0 && key.GetValue(valueName) is int && (int)key.GetValue(valueName) != 0)
                            {
                                Protocols known = Protocols.protocols.FirstOrDefault(p => p.name.Split(' ')[0] == valueName);
                                protocols.Add(known != null ? known.name : valueName);
                            }
                        }
                        adapters.Add(new DynamicAdapter(key.GetValue("Vendor") as string, key.GetValue("Name") as string ?? keyName, library, protocols));
                    }
                }
            }
            return adapters;
        }
    }
}
