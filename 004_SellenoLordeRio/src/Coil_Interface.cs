/*
 * Lets COM hosts call CoilNEW, which implements this interface. Hosts built against it rely on the
 * order and signatures of these members, so reordering or changing them can break those hosts.
 */
using System;
using System.Runtime.InteropServices;

namespace Selleno.LordeRio
{
    /// <summary>
    /// COM face of CoilNEW: the calls a host makes.
    /// </summary>
    [ComVisible(true)]
    public interface Coil_Interface
    {
        /// <summary>
        /// Returns nothing, so results reach the caller only through the supplied output object.
        /// </summary>
        void Compute(CoilInputNEW coilInput, CoilOutputNEW coilOutput);
        double GetXT(int geometryID, string password);
        double GetNumberOfTubes(int geometryID, double CoilTotalHeight, string password);
        string GetGeometryName(int geometryID, string Password);
        double GetFluidCp(int FldID, double FldTemp_C, double MixtureRatio);
        double GetFluidRho(int FldID, double FldTemp_C, double MixtureRatio);
        void LoadDataBase(string password);
        double[] GetTRList(CoilInputNEW input, CoilOutputNEW output);
        Version GetVersion();
        string GetVersionString();
        DateTime GetExpireDate();
        double ComputeAirPressureDrop(CoilInputNEW input);
    }
}
