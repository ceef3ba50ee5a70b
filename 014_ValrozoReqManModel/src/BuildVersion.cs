/*
 * Holds the four parts of a System.Version as settable integers so they can be stored and
 * restored; Build and Revision are -1 when the Version lacks them.
 */
using System;

namespace Valrozo.ReqMan.Model
{
    public class BuildVersion
    {
        public BuildVersion()
        {
        }

        public BuildVersion(Version version)
        {
            Major = version.Major;
            Minor = version.Minor;
            Build = version.Build;
            Revision = version.Revision;
        }

        public int Build { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Revision { get; set; }
    }
}
