using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Reflection;


namespace Selleno.LordeRio
{
    /// <summary>
    /// Stores the result of a single lowlevel calculation of the coil model. Structure of this
    /// object is the same as that of structure GetOut_type in the spreadsheet.
    /// </summary>
    [Serializable]
    [Guid("313DF217-55E0-4D6C-B34C-9BF2004E872A"),  ComVisible(true), ClassInterface(ClassInterfaceType.None), Obfuscation(Exclude=true)]
    public class CoilOutputNEW : CoilOutput_Interface
    {
        /// <summary>
        /// Return a copy of this object.
        /// </summary>
        public CoilOutputNEW Copy()
        {
            // MemberwiseClone makes a shallow copy. Every member here is a double, an int or a
            // string, and strings are immutable, so the copy can be changed without affecting the
            // source. If a mutable reference-type member is added, the copy and the source would
            // share that one instance.
            return (CoilOutputNEW)this.MemberwiseClone();
        }

        /// <summary>
        /// Altitude [m]
        /// </summary>
        public double AirAltitude { get; set; }

        /// <summary>
        /// Atmospheric pressure in Pa
        /// </summary>
        public double AirAtmosphericPressure { get; set; }

        /// <summary>
        /// Air density at inlet in kg/m³
        /// </summary>
        public double AirDensityInlet { get; set; }

        /// <summary>
        /// Air density at outlet in kg/m³
        /// </summary>
        public double AirDensityOutlet { get; set; }

        /// <summary>
        /// Air enthalpy at inlet in J/kg
        /// </summary>
        public double AirEnthalpyInlet { get; set; }

        /// <summary>
        /// Enthalpy of air at oulet in J/kg
        /// </summary>
        public double AirEnthalpyOutlet { get; set; }

        /// <summary>
        /// Relative humidity of air at inlet in %
        /// </summary>
        public double AirHumidityInlet { get; set; }

        /// <summary>
        /// Degree of humidity of air at outlet in %
        /// </summary>
        public double AirHumidityOutlet { get; set; }

        /// <summary>
        /// Air mass flow at inlet in kg/s
        /// </summary>
        public double AirMassFlowInlet { get; set; }

        /// <summary>
        /// Moisture content of air at inlet in kgWater / kgDryAir
        /// </summary>
        public double AirMoistureContentInlet { get; set; }

        /// <summary>
        /// Moisture content of air at outlet in kgWater / kgDryAir
        /// </summary>
        public double AirMoistureContentOutlet { get; set; }

        /// <summary>
        /// Prandtl number of air
        /// </summary>
        public double AirPrandtlNumberInlet { get; set; }

        /// <summary>
        /// Airside pressure drop in Pa
        /// </summary>
        public double AirPressureDrop { get; set; }

        /// <summary>
        /// Airside pressure drop dry in Pa
        /// </summary>
        public double AirPressureDropDry { get; set; }

        /// <summary>
        /// Reynolds number of air
        /// </summary>
        public double AirReynoldNumberInlet { get; set; }

        /// <summary>
        /// Air specific heat at inlet in J/kgK
        /// </summary>
        public double AirSpecificHeatInlet { get; set; }

        /// <summary>
        /// Temperature of air at outlet in °C
        /// </summary>
        public double AirTemperatureOutlet { get; set; }

        /// <summary>
        /// Wetbulb temperature of air at inlet in °C
        /// </summary>
        public double AirTemperatureWetbulbInlet { get; set; }

        /// <summary>
        /// Wetbulb temperature of air at outlet in °C
        /// </summary>
        public double AirTemperatureWetbulbOutlet { get; set; }

        /// <summary>
        /// Air thermal conductivity in J/smK
        /// </summary>
        public double AirThermalConductivityInlet { get; set; }

        /// <summary>
        /// Air velocity at inlet in m/s
        /// </summary>
        public double AirVelocity { get; set; }

        /// <summary>
        /// Air velocity at outlet in m/s
        /// </summary>
        public double AirVelocityOutlet { get; set; }

        /// <summary>
        /// Dynamic viscosity of air in Pa*s
        /// </summary>
        public double AirViscosityInlet { get; set; }

        /// <summary>
        /// Air volumetric flow at inlet in m³/h
        /// </summary>
        public double AirVolumetricFlowInlet { get; set; }

        /// <summary>
        /// Air volumetric flow at outlet in m³/h
        /// </summary>
        public double AirVolumetricFlowOutlet { get; set; }

        /// <summary>
        /// The reference air values through ModeAirReferenceMassFlow have no stated units. Like
        /// every property here, they read as 0 until the calculation assigns them, so a 0 does not
        /// prove the value was computed.
        /// </summary>
        public double ReferenceAirTemperature { get; set; }

        public double ReferenceAirHumidity { get; set; }

        public double ReferenceAirDensity { get; set; }

        public double ReferenceAirMoistureContent { get; set; }

        public double ReferenceAirMassFlow { get; set; }

        public double ReferenceAirVolumetricFlow { get; set; }

        public double ReferenceAirVelocity { get; set; }

        /// <summary>
        /// This is an int mode value, not a flow. Which mass-flow basis each number selects is not
        /// defined in this class.
        /// </summary>
        public int ModeAirReferenceMassFlow { get; set; }

        /// <summary>
        /// Density of fld at inlet in kg/m³
        /// </summary>
        public double FldDensityInlet { get; set; }

        /// <summary>
        /// Enthalpy of fld at inlet in J/kg
        /// </summary>
        public double FldEnthalpyInlet { get; set; }

        /// <summary>
        /// Enthalpy of fld at outlet in J/kg
        /// </summary>
        public double FldEnthalpyOutlet { get; set; }

        /// <summary>
        /// Freezing temperature of the antifreeze solution in °C
        /// </summary>
        public double FldFreezingTemperature { get; set; }

        /// <summary>
        /// Mass flow rate of fld in kg/s
        /// </summary>
        public double FldMassFlow { get; set; }

        /// <summary>
        /// Prandtl number of fld
        /// </summary>
        public double FldPrandtlNumberInlet { get; set; }

        /// <summary>
        /// Fld pressure drop in Pa
        /// </summary>
        public double FldPressureDrop { get; set; }

        /// <summary>
        /// Waterside pressure drop in kelvin in Pa
        /// </summary>
        public double FldPressureDropKelvin { get; set; }

        /// <summary>
        /// Waterside pressure drop in manifolds in Pa
        /// </summary>
        public double FldPressureDropManifold { get; set; }

        /// <summary>
        /// Reynolds number of fld
        /// </summary>
        public double FldReynoldNumberInlet { get; set; }

        /// <summary>
        /// Specific heat of fld at inlet in J/kgK
        /// </summary>
        public double FldSpecificHeatInlet { get; set; }

        /// <summary>
        /// Temperature of fld at inlet in °C
        /// </summary>
        public double FldTemperatureInlet { get; set; }

        /// <summary>
        /// Temperature of fld at outlet in °C
        /// </summary>
        public double FldTemperatureOutlet { get; set; }

        /// <summary>
        /// Thermal conductivity of fld in J/smK
        /// </summary>
        public double FldThermalConductivityInlet { get; set; }

        /// <summary>
        /// Water velocity in a heat exchanger tube for liquid water in m/s
        /// </summary>
        public double FldVelocityTubeLiquid { get; set; }

        /// <summary>
        /// Water velocity in a heat exchanger tube in m/s for steam
        /// </summary>
        public double FldVelocityTubeVapor { get; set; }

        /// <summary>
        /// Velocity manifold inlet
        /// </summary>
        public double FldVelocityManifoldInlet { get; set; }

        /// <summary>
        /// Velocity manifold outlet
        /// </summary>
        public double FldVelocityManifoldOutlet { get; set; }

        /// <summary>
        /// Dynamic viscosity of fld in Pa*s
        /// </summary>
        public double FldViscosityInlet { get; set; }

        /// <summary>
        /// Volumetric flow rate of fld at inlet in m³/h
        /// </summary>
        public double FldVolumetricFlowInlet { get; set; }

        /// <summary>
        /// Number of circuits
        /// </summary>
        public double CircuitCount { get; set; }

        /// <summary>
        /// Capacity in W
        /// </summary>
        public double Capacity { get; set; }

        /// <summary>
        /// Latent capacity in W
        /// </summary>
        public double CapacityLatent { get; set; }

        /// <summary>
        /// Capacity ratio
        /// </summary>
        public double CapacityRatio { get; set; }

        /// <summary>
        /// Sensible capacity in W
        /// </summary>
        public double CapacitySensible { get; set; }

        /// <summary>
        /// Condensation water flow rate in kg/s
        /// </summary>
        public double CondensatedFlow { get; set; }

        /// <summary>
        /// Coil depth in m
        /// </summary>
        public double Depth { get; set; }

        /// <summary>
        /// Inner diameter of the distributor connection in m
        /// </summary>
        public double DistributorInletDiameter { get; set; }

        /// <summary>
        /// Number of nozzels of the inlet distributor
        /// </summary>
        public double DistributorNozzleNumber { get; set; }

        /// <summary>
        /// Pressure drop inlet distributor in Pa
        /// </summary>
        public double DistributorPressureDrop { get; set; }

        /// <summary>
        /// Inner diameter of the distributor tube in m
        /// </summary>
        public double DistributorTubeDiameter { get; set; }

        /// <summary>
        /// Efficiency of heat transfer
        /// </summary>
        public double E { get; set; }

        /// <summary>
        /// This is stored as an int rather than a bool, so COM clients see a numeric value. Only 0
        /// is guaranteed as the value when it is never assigned.
        /// </summary>
        public int EuroventCertified { get; set; }

        /// <summary>
        /// Exchange surface without coil geometry type depending factor in m²
        /// </summary>
        public double ExchangeSurface { get; set; }

        /// <summary>
        /// ExchangeSurfaceWithoutReserve dividet by ExchangeSurface
        /// </summary>
        public double ExchangeSurfaceRatio { get; set; }

        /// <summary>
        /// Exchange surface without any reserve
        /// </summary>
        public double ExchangeSurfaceWithoutReserve { get; set; }

        /// <summary>
        /// Fin thermal conductivity in W/m*K
        /// </summary>
        public double FinThermalConductivity { get; set; }

        /// <summary>
        /// Aluminium fin thickness ib m
        /// </summary>
        public double FinThickness { get; set; }

        /// <summary>
        /// Frost capacity in kg/h
        /// </summary>
        public double FrostCapacity { get; set; }

        /// <summary>
        /// Frost Mass after defrost in kg
        /// </summary>
        public double FrostMass { get; set; }

        /// <summary>
        /// Code of coil geometry
        /// </summary>
        public string GeometryCode { get; set; }

        /// <summary>
        /// Tube diameter used depending on inner and/or outer diameter selection
        /// </summary>
        public string GeometryDiameter { get; set; }

        /// <summary>
        /// The name of coil geometry. 'cross flow', 'counter flow' or 'single flow
        /// </summary>
        public string GeometryName { get; set; }

        /// <summary>
        /// Coil code for selection
        /// </summary>
        public string CoilCode { get; set; }

        /// <summary>
        /// Heat transfer resistance over tube inner and outside surface in W/m²K
        /// </summary>
        public double HeatTransferCoefficientOverall { get; set; }

        /// <summary>
        /// Height of fins of geometry in m
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Pitch of heat exchanger rows in m
        /// </summary>
        public double HR { get; set; }

        /// <summary>
        /// Fld volumetric flow rate divided by tubes count divided by passcount divided by vmax in m³/h
        /// </summary>
        public double LDmax { get; set; }

        /// <summary>
        /// L*dmax fitting for drx1
        /// </summary>
        public double LDmaxDxTrOne { get; set; }

        /// <summary>
        /// L*dmax fitting for drx2
        /// </summary>
        public double LDmaxDxTrTwo { get; set; }

        /// <summary>
        /// L*dmax fitting for drx3
        /// </summary>
        public double LDmaxDxTrThree { get; set; }

        /// <summary>
        /// Heat exchanger row height in m
        /// </summary>
        public double LH { get; set; }

        /// <summary>
        /// TubePassFactor ^2 * xl * hr in m³*s/m
        /// </summary>
        public double LR { get; set; }

        /// <summary>
        /// Log mean temperature difference [k]
        /// </summary>
        public double LogMeanTemperatureDifference { get; set; }

        /// <summary>
        /// Number of manifold set
        /// </summary>
        public int ManifoldSetCount { get; set; }

        /// <summary>
        /// Manifold inner diameter for inlet in m
        /// </summary>
        public double ManifoldDiameterInlet { get; set; }

        /// <summary>
        /// Manifold inner diameter for outlet in m
        /// </summary>
        public double ManifoldDiameterOutlet { get; set; }

        /// <summary>
        /// Maximim allowable inlet velocity in m/s
        /// </summary>
        public double ManifoldMaxVelocityInlet { get; set; }

        /// <summary>
        /// Max velocity outlwet manifold in m/s
        /// </summary>
        public double ManifoldMaxVelocityOutlet { get; set; }

        /// <summary>
        /// Material of the Manifolds
        /// </summary>
        public int ManifoldMaterialID { get; set; }

        /// <summary>
        /// Number of passes
        /// </summary>
        public double PassCount { get; set; }

        /// <summary>
        /// 1.25 by factor of TubePassFactor
        /// </summary>
        public double TH { get; set; }

        /// <summary>
        /// For correction of the number of rows with the ratio final tube / tube diameter
        /// </summary>
        public double TR { get; set; }

        /// <summary>
        /// Tube thickness in m
        /// </summary>
        public double TubeThickness { get; set; }

        /// <summary>
        /// Inner tube diameter in m
        /// </summary>
        public double TubeInnerDiameter { get; set; }

        /// <summary>
        /// Inner tube fluid content in m³
        /// </summary>
        public double TubeInnerVolume { get; set; }

        /// <summary>
        /// Outside tube diameter in m
        /// </summary>
        public double TubeOuterDiameter { get; set; }

        /// <summary>
        /// The outer tube diameter in [inch]
        /// </summary>
        public double TubeNominalDiameter { get; set; }

        /// <summary>
        /// Thermal conductivity of tubes in W/m*K
        /// </summary>
        public double TubeThermalConductivity { get; set; }

        /// <summary>
        /// Weight in kg
        /// </summary>
        public double Weight { get; set; }

        /// <summary>
        /// Distance between rows of heat exchanger in m
        /// </summary>
        public double XL { get; set; }

        /// <summary>
        /// Heat exchanger spaciing in direction of the fins in m
        /// </summary>
        public double XT { get; set; }

        /// <summary>
        /// Surface temperature at inlet in °C
        /// </summary>
        public double SurfaceTemperatureInlet { get; set; }

        /// <summary>
        /// Surface temperature at outlet in °C
        /// </summary>
        public double SurfaceTemperatureOutlet { get; set; }

        /// <summary>
        /// Used spare rows in m²
        /// </summary>
        public double SurfaceReserve { get; set; }

        /// <summary>
        /// DxTr is an int while DxTrOne to DxTrThree are doubles. They are set independently, so
        /// nothing here keeps them consistent with each other or with LDmaxDxTrOne to
        /// LDmaxDxTrThree.
        /// </summary>
        public int DxTr { get; set; }

        public double DxTrOne { get; set; }

        public double DxTrTwo { get; set; }

        public double DxTrThree { get; set; }

        /// <summary>
        /// ErrorDescription is null, not an empty string, until something assigns it. Check it for
        /// null before using string members on it.
        /// </summary>
        public string ErrorDescription { get; set; }

        /// <summary>
        /// ErrorNumber reads as 0 when no error number was assigned.
        /// </summary>
        public int ErrorNumber { get; set; }

        /// <summary>
        /// WarningDescription is null until assigned, the same as ErrorDescription.
        /// </summary>
        public string WarningDescription { get; set; }

        /// <summary>
        /// WarningNumber is a string while ErrorNumber is an int. Callers reading both must handle
        /// the two types and the null default separately.
        /// </summary>
        public string WarningNumber { get; set; }

        /// <summary>
        /// Test1 to Test14 carry no units or meaning in this class. Each reads as 0 unless the
        /// calculation sets it.
        /// </summary>
        public double Test1 { get; set; }

        public double Test2 { get; set; }

        public double Test3 { get; set; }

        public double Test4 { get; set; }

        public double Test5 { get; set; }

        public double Test6 { get; set; }

        public double Test7 { get; set; }

        public double Test8 { get; set; }

        public double Test9 { get; set; }

        public double Test10 { get; set; }

        public double Test11 { get; set; }

        public double Test12 { get; set; }

        public double Test13 { get; set; }

        public double Test14 { get; set; }

        /// <summary>
        /// Humidity of air at outlet in partload
        /// </summary>
        public double PartloadAirHumidityOutlet { get; set; }

        /// <summary>
        /// Air moisture content at outlet in partload in kgWater / kgDryAir
        /// </summary>
        public double PartLoadAirMoistureContentOutlet { get; set; }

        /// <summary>
        /// Capacity in W
        /// </summary>
        public double PartloadCapacity { get; set; }

        /// <summary>
        /// Latent capacity in W
        /// </summary>
        public double PartloadCapacityLatent { get; set; }

        /// <summary>
        /// Sensible capacity in W
        /// </summary>
        public double PartloadCapacitySensible { get; set; }

        /// <summary>
        /// Used spare surface in m²
        /// </summary>
        public double PartloadCapacitySpare { get; set; }

        /// <summary>
        /// Fld preussre drop at partload in Pa
        /// </summary>
        public double PartloadFldPressureDrop { get; set; }

        /// <summary>
        /// Number of heat exchanger rows at partload
        /// </summary>
        public double PartloadRowCountTheoretical { get; set; }

        /// <summary>
        /// Surface spare at partload depending on air and fld massflow
        /// </summary>
        public double PartloadSurfaceSpare { get; set; }

        /// <summary>
        /// Fld outlet temperature at partload in °C
        /// </summary>
        public double PartloadFldTemperatureOutlet { get; set; }

        /// <summary>
        /// Fld volumetric flow rate at partload in m³/s
        /// </summary>
        public double PartloadFldVolumetricFlowInlet { get; set; }

        /// <summary>
        /// Fld velocity in tube at liquid at partload in m/s
        /// </summary>
        public double PartloadFldVelocityTubeLiquid { get; set; }

        /// <summary>
        /// Fld massflow in kg/s
        /// </summary>
        public double PartloadFldMassFlow { get; set; }

        /// <summary>
        /// Surface at partload without reserve in m²
        /// </summary>
        public double PartloadSurfaceTheoretical { get; set; }

        /// <summary>
        /// Log mean temperature difference at partload in [k]
        /// </summary>
        public double PartloadLogMeanTemperatureDifference { get; set; }

        /// <summary>
        /// Heat transfer resistance over tube inner and outside surface for partload in W/m²*K
        /// </summary>
        public double PartloadHeatTransferCoefficientOverall { get; set; }

        /// <summary>
        /// Inner diameter of the distributor connection in connection with the distributor tube inner diameter in m
        /// </summary>
        public double ConnectionInletDiameter { get; set; }

        /// <summary>
        /// CoilCodes werden enumeriert, man kann 999, 9999 -> Maximaler Wert
        /// </summary>
        public int MaxNRForSelection { get; set; }

        /// <summary>
        /// Used for CoilCode creation as 1000 multiplied with TR value -> Maximaler TR Wert
        /// </summary>
        public double TRMaxForSelection { get; set; }

        /// <summary>
        /// Used for CoilCode creation as 1000 multiplied with TR value -> Minimaler TR Wert
        /// </summary>
        public double TRMinForSelection { get; set; }

        /// <summary>
        /// Used for CoilCode creation as 1000 multiplied with TR value -> Selektierter TR Wert
        /// </summary>
        public double TRMinSelected { get; set; }

        /// <summary>
        /// CustomerTR is an int, while TR and the TR selection limits are doubles. Compare them
        /// with care to the conversion between the two types.
        /// </summary>
        public int CustomerTR { get; set; }

        /// <summary>
        /// Coolpad air density at outlet in kg/m³
        /// </summary>
        public double CoolPadDensityOutlet { get; set; }

        /// <summary>
        /// Coolpad enthalpy of air at outlet in J/kg
        /// </summary>
        public double CoolPadEnthalpyOutlet { get; set; }

        /// <summary>
        /// Coolpad air humidity at outlet in J/kg
        /// </summary>
        public double CoolPadHumidityOutlet { get; set; }

        /// <summary>
        /// Coolpad air moisture content at outlet in kgWater / kgDryAir
        /// </summary>
        public double CoolPadMoistureContentOutlet { get; set; }

        /// <summary>
        /// Coolpad air presssure drop in Pa
        /// </summary>
        public double CoolPadPressureDrop { get; set; }

        /// <summary>
        /// Coolpad air specific heat depending on air outlet humidity in J/kgK
        /// </summary>
        public double CoolPadSpecificHeatOutlet { get; set; }

        /// <summary>
        /// Coolpad temperature of air at outlet in °C
        /// </summary>
        public double CoolPadTemperatureOutlet { get; set; }

        /// <summary>
        /// Coolpad wetbulb temperature of air at outlet in °C
        /// </summary>
        public double CoolPadTemperatureWetbulbOutlet { get; set; }

        /// <summary>
        /// Coolpad air thermal conductivity as function of LR and LH in W/m*K
        /// </summary>
        public double CoolPadThermalConductivityOutlet { get; set; }

        /// <summary>
        /// Coolpad air velocity at outlet in m/s
        /// </summary>
        public double CoolPadVelocityOutlet { get; set; }

        /// <summary>
        /// Unlike the neighbouring CoolPad members, this has no documented unit. The inlet and
        /// outlet volumetric flows are documented in m³/h, but PartloadFldVolumetricFlowInlet is
        /// documented in m³/s, so do not assume the unit here.
        /// </summary>
        public double CoolPadVolumetricFlowOutlet { get; set; }

        /// <summary>
        /// Dynamic viscosity of Coolpad air in Pa*s
        /// </summary>
        public double CoolPadViscosityOutlet { get; set; }

        /// <summary>
        /// Length of tubes in m
        /// </summary>
        public double Length { get; set; }

        /// <summary>
        /// Tube count
        /// </summary>
        public double TubeCount { get; set; }
    }
}
