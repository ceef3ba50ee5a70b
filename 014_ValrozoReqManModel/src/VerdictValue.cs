/*
 * Defines the fixed set of verdict values as public static shared instances, each with a short
 * string id and a caption, and provides lookups over them. GetAllValues and GetUserValues find the
 * instances by reflecting over public static fields, so any public static field added here joins
 * both lists. TryParse maps a stored id back to the shared instance, so results can be compared by
 * reference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Valrozo.ReqMan.Model
{
    public class VerdictValue : ModelBase
    {
        /// <summary>
        /// Only Informative is hidden, so GetUserValues returns the other four of the five values.
        /// </summary>
        public static VerdictValue Informative = new VerdictValue { Caption = Source.Assessment.VerdictValue.Informative, Id = "I", HideForUser = true };
        public static VerdictValue NA = new VerdictValue { Caption = Source.Assessment.VerdictValue.NA, Id = "NA" };
        public static VerdictValue No = new VerdictValue { Caption = Source.Assessment.VerdictValue.No, Id = "N" };
        public static VerdictValue Open = new VerdictValue { Caption = Source.Assessment.VerdictValue.Open, Id = "O" };
        public static VerdictValue Yes = new VerdictValue { Caption = Source.Assessment.VerdictValue.Yes, Id = "Y" };

        /// <summary>
        /// Being protected, this constructor keeps outside code from creating new values except
        /// through subclasses.
        /// </summary>
        protected VerdictValue()
        {
        }

        public string Caption { get; private set; }
        public bool HideForUser { get; set; }

        public static IList<VerdictValue> GetAllValues()
        {
            return typeof(VerdictValue)
                .GetFields(BindingFlags.Static | BindingFlags.Public)
                .Select(x => x.GetValue(null) as VerdictValue)
                .ToList();
        }

        public static IList<VerdictValue> GetUserValues()
        {
            return typeof(VerdictValue)
                .GetFields(BindingFlags.Static | BindingFlags.Public)
                .Select(x => x.GetValue(null) as VerdictValue)
                .Where(x => !x.HideForUser)
                .ToList();
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "Y" gives Yes, but "y", null, empty or unknown ids
        /// give null.
        /// </summary>
        public static VerdictValue TryParse(string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;

            switch (value)
            {
                case "O":
                    return VerdictValue.Open;
                case "N":
                    return VerdictValue.No;
                case "Y":
                    return VerdictValue.Yes;
                case "NA":
                    return VerdictValue.NA;
                case "I":
                    return VerdictValue.Informative;
            }

            return null;
        }
    }
}
