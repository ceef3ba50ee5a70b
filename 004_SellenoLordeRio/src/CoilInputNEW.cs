/*
 * Holds the inputs of one coil calculation as public read-write properties, exposed to COM through
 * an automatically generated dual interface and marked serializable. Integer members carry mode
 * selectors, 0/1 switches, counts and database IDs, and several of these take their values from
 * enums and constant classes of CoilNEW. Doubles carry the physical quantities and coefficients.
 * No property checks or derives anything, so a value outside its expected range reaches the
 * calculation exactly as written. A member the host leaves unset keeps its default of 0, false or
 * null.
 */
using System;
using System.Runtime.InteropServices;

namespace Selleno.LordeRio
{
    /// <summary>
    /// Input of a single coil calculation, filled by the host and handed to CoilNEW.Compute.
    /// Temperatures in °C, flows per hour, lengths in mm unless the member says otherwise.
    /// </summary>
    [Serializable]
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class CoilInputNEW
    {
        public int AddCoolPad { get; set; }
        public int CircuitCount { get; set; }
        public int CoilHeatPipe { get; set; }
        /// <summary>
        /// Takes the values of the CoilGroup enum, 1 for hot water and water through 7 for oil in
        /// water, so the default 0 matches no group.
        /// </summary>
        public int CoilType { get; set; }
        public int CustomerTR { get; set; }
        public int DxTr { get; set; }
        /// <summary>
        /// ErrorShowDialog and ErrorThrowException are int switches, and their enums define 0 as no
        /// and 1 as yes.
        /// </summary>
        public int ErrorShowDialog { get; set; }
        public int ErrorThrowException { get; set; }
        public int FanCount { get; set; }
        public int FanCountPerRow { get; set; }
        public int FanRowCount { get; set; }
        public int FinMaterialID { get; set; }
        /// <summary>
        /// RefpropInterpolation.Fluid lists the numeric fluid codes of the coil input, for example
        /// 0 for water, 19 for R134A and 67 for water-steam.
        /// </summary>
        public int FldID { get; set; }
        public int GeometryID { get; set; }
        public int IsFrameBackWidthBendLength_Standard { get; set; }
        public int IsHide { get; set; }
        public int IsLB { get; set; }
        public int IsLB_Standard { get; set; }
        /// <summary>
        /// Both turbulator switches follow enums that define 0 as no and 1 as yes.
        /// </summary>
        public int IsTurbulatorTwistedTape { get; set; }
        public int IsTurbulatorWireMatrix { get; set; }
        public int LanguageID { get; set; }
        public int ManifoldConnectionPipeCount { get; set; }
        public int ManifoldMaterialID { get; set; }
        public int ManifoldSetCount { get; set; }
        /// <summary>
        /// Follows the ModeAirFlow enum: 0 volumetric flow, 1 velocity, 2 mass flow, 3 natural
        /// draft. The first three name the quantities held in AirVolumetricFlowInlet, AirVelocity
        /// and AirMassFlowInlet.
        /// </summary>
        public int ModeAirFlow { get; set; }
        public int ModeAirMoistureInlet { get; set; }
        public int ModeAirReferenceMassFlow { get; set; }
        public int ModeAtmosphericPressure { get; set; }
        public int ModeCalculateAirPressureDropDry { get; set; }
        /// <summary>
        /// Follows ModeCircuitSingleOrDouble, with 0 for single and 1 for double.
        /// </summary>
        public int ModeCircuitSingleOrDouble { get; set; }
        public int ModeFanDirection { get; set; }
        public int ModeFanVolFlowRangeExtension { get; set; }
        public int ModeFluidFlow { get; set; }
        public int ModeHeight { get; set; }
        /// <summary>
        /// ModeLength, like ModeWidth, has an enum with the single value 0, named NotUsed.
        /// </summary>
        public int ModeLength { get; set; }
        public int ModeLoad { get; set; }
        /// <summary>
        /// Under 1 the manifold diameters come from ManifoldInletDiameter and
        /// ManifoldOutletDiameter, and under 2 the manifolds are sized for ManifoldSetCount sets.
        /// The ModeManifold constants give 0 and 2 two names each.
        /// </summary>
        public int ModeManifold { get; set; }
        public int ModePassOrCircuit { get; set; }
        public int ModeWidth { get; set; }
        public int PassCount { get; set; }
        /// <summary>
        /// CoilProperties keeps its row count in a double field, so this int converts to it without
        /// loss.
        /// </summary>
        public int RowCount { get; set; }
        public int TubeMaterialID { get; set; }

        /// <summary>
        /// IsGrooved and Uspmode are the only bool inputs. CoilProperties holds bools named
        /// _tubeIsGrooved and _Uspmode.
        /// </summary>
        public bool IsGrooved { get; set; }
        public bool Uspmode { get; set; }

        public string Password { get; set; }

        public double AirAltitude { get; set; }
        public double AirAtmosphericPressure { get; set; }
        public double AirDensityInlet { get; set; }
        public double AirFoulingFactor { get; set; }
        public double AirHumidityInlet { get; set; }
        public double AirMassFlowInlet { get; set; }
        public double AirReferenceDensity { get; set; }
        public double AirReferenceHumidity { get; set; }
        public double AirReferenceTemperature { get; set; }
        public double AirTemperatureInlet { get; set; }
        public double AirTemperatureOutlet { get; set; }
        public double AirTemperatureWetbulbInlet { get; set; }
        public double AirVelocity { get; set; }
        public double AirVolumetricFlowInlet { get; set; }
        public double CoolPadEffA { get; set; }
        public double CoolPadEffB { get; set; }
        public double CoolPadEffC { get; set; }
        public double CoolPadEffD { get; set; }
        public double CoolPadVelMax { get; set; }
        public double CoolPadVelMin { get; set; }
        public double CoolPaddPA { get; set; }
        public double CoolPaddPB { get; set; }
        public double CoolPaddPC { get; set; }
        public double CoolPaddPD { get; set; }
        public double CoolPaddPDropletA { get; set; }
        public double CoolPaddPDropletB { get; set; }
        public double CoolPaddPDropletC { get; set; }
        public double CoolPaddPDropletD { get; set; }
        public double CoolPaddPDropletE { get; set; }
        public double CoverBottomWidthBendLength { get; set; }
        public double CoverTopWidthBendLength { get; set; }
        public double FanA { get; set; }
        public double FanB { get; set; }
        public double FanC { get; set; }
        public double FanD { get; set; }
        public double FanLossRatio { get; set; }
        public double FanReferenceDensity { get; set; }
        public double FanVolumetricFlowMax { get; set; }
        public double FanVolumetricFlowMin { get; set; }
        public double FinPitch { get; set; }
        public double FinThickness { get; set; }
        public double FldFoulingFactor { get; set; }
        public double FldMassFlow { get; set; }
        public double FldMixtureRatio { get; set; }
        public double FldTemperatureCondensation { get; set; }
        public double FldTemperatureEvaporation { get; set; }
        public double FldTemperatureInlet { get; set; }
        public double FldTemperatureOutlet { get; set; }
        public double FldTemperatureSubCooling { get; set; }
        public double FldTemperatureSuperHeating { get; set; }
        public double FldVolumetricFlowInlet { get; set; }
        public double FrameBackWidthBendLength { get; set; }
        public double HR { get; set; }
        public double LB { get; set; }
        public double LDMax { get; set; }
        public double Length { get; set; }
        public double ManifoldInletDiameter { get; set; }
        public double ManifoldOutletDiameter { get; set; }
        public double SurfaceReserve { get; set; }
        public double TR { get; set; }
        public double TRMaxForSelection { get; set; }
        public double TRMinForSelection { get; set; }
        public double TubeCount { get; set; }
        public double TubeThickness { get; set; }
        public double circulationRate { get; set; }

        /// <summary>
        /// Return a copy of this object.
        /// </summary>
        public CoilInputNEW Copy()
        {
            // MemberwiseClone copies every field into a new instance. The only reference-type
            // member is the immutable string Password, so setting a property on the copy never
            // changes the original.
            return (CoilInputNEW)this.MemberwiseClone();
        }
    }
}
