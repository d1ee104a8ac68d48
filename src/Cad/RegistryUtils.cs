/*
 * Lists registry subkey paths exactly depth levels below a key, joined by backslashes, by
 * recursing one level at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace ZwStart.Cad
{
    public static class RegistryUtils
    {
        public static string[] GetSubKeys(this RegistryKey parentKey, int depth = 1)
        {
            // A depth below 1 returns an empty array instead of recursing.
            if (depth < 1)
            {
                return new string[0];
            }

            if (depth == 1)
            {
                return parentKey.GetSubKeyNames();
            }

            var list = new List<string>();
            var subKeyNames = parentKey.GetSubKeyNames();
            for (var i = 0; i < subKeyNames.Length; i++)
            {
                var curKeyName = subKeyNames[i];
                using (var curKey = parentKey.OpenSubKey(curKeyName))
                {
                    // Subkeys that cannot be opened are skipped.
                    if (curKey == null) continue;
                    var keys = curKey.GetSubKeys(depth - 1);
                    // Example: at depth 2, subkey A with children B and C gives "A\B" and "A\C"; a
                    // childless subkey contributes nothing.
                    list.AddRange(keys.Select(k => curKeyName + "\\" + k));
                }
            }
            return list.ToArray();
        }
    }
}
