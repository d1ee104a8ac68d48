using System;
using System.Collections.Generic;
using ZwStart.Cad;

namespace ZwStart.Models
{
    public class ZwProductConfig
    {
        public List<CadCondition> Conditions { get; set; } = new List<CadCondition>();
    }

    // A part left unset matches any install.
    public class CadCondition
    {
        public string Product { get; set; }
        public string Year { get; set; }
        public string Language { get; set; }
        public bool? X64 { get; set; }

        public bool Valid(ICad cad)
        {
            return Matches(Product, cad.Product) && Matches(Year, cad.Year) && Matches(Language, cad.Language)
                   && (X64 == null || X64 == cad.X64);
        }

        // Registry key names are case-insensitive, so the names are compared ignoring case.
        private static bool Matches(string condition, string value)
        {
            return condition == null || string.Equals(condition, value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
