/*
 * Holds the stored inputs and results of a coil calculation in mutable value holders nested in
 * CoilNEW. CoilProperties exposes its numbers through pass-through accessors. It also owns a
 * twisted-tape and a wire-matrix turbulator object, a distributor result, a TubeFactors object and
 * a grooved-tube object. PartLoad keeps a second, independent set of air, fluid and capacity
 * values, and derives its Kelvin views from its stored Celsius temperatures. None of these types
 * validate or derive values on assignment, so whoever fills them must keep related values
 * consistent. The Copy methods produce member-wise clones, and only CoilProperties.Copy goes one
 * level deeper, for the grooved-tube object alone.
 */
using System;
using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {

        partial class CoilProperties
        {

            #region Undocumented Properties
            /// <summary>
            /// Created together with each CoilProperties instance, so its flags can be read without
            /// a null check unless the public field is later reassigned. Copy does not clone it, so
            /// a copy and its source share one TurbulatorTwistedTape, and a flag set through either
            /// one shows in both.
            /// </summary>
            public TurbulatorTwistedTape TurbulatorTwistedTape = new TurbulatorTwistedTape();
            /// <summary>
            /// Same lifetime as the twisted-tape field: created with the instance, replaceable
            /// because it is a public field, and shared between a CoilProperties and its Copy.
            /// </summary>
            public TurbulatorWireMatrix TurbulatorWireMatrix = new TurbulatorWireMatrix();
            

            #endregion
            /// <summary>
            /// Every accessor from here down reads and writes an underscore-prefixed field of the
            /// same name. None applies range checks, unit conversion or change tracking, so a
            /// negative value or NaN is stored exactly as given.
            /// </summary>
            public double Q { get { return _Q; } set { _Q = value; } }
            public double Qfrost { get { return _Qfrost; } set { _Qfrost = value; } }
            public double Ql { get { return _Ql; } set { _Ql = value; } }
            public double Qmax { get { return _Qmax; } set { _Qmax = value; } }
            public double Qs { get { return _Qs; } set { _Qs = value; } }
            /// <summary>
            /// rowCount and tubeCount are doubles, so a fractional value such as 3.4 rows is kept
            /// as it is; nothing here rounds it to whole rows or tubes.
            /// </summary>
            public double rowCount { get { return _rowCount; } set { _rowCount = value; } }
            public double surfaceAreaTotal { get { return _surfaceAreaTotal; } set { _surfaceAreaTotal = value; } }
            public double surfaceAreaWithoutReserve { get { return _surfaceAreaWithoutReserve; } set { _surfaceAreaWithoutReserve = value; } }
            public double surfaceExchange { get { return _surfaceExchange; } set { _surfaceExchange = value; } }
            public double surfaceRatio { get { return _surfaceRatio; } set { _surfaceRatio = value; } }
            public double surfaceReserve { get { return _surfaceReserve; } set { _surfaceReserve = value; } }
            public double TH { get { return _TH; } set { _TH = value; } }
            public double TR { get { return _TR; } set { _TR = value; } }
            public double tubeBendCoefficient { get { return _tubeBendCoefficient; } set { _tubeBendCoefficient = value; } }
            public double tubeCount { get { return _tubeCount; } set { _tubeCount = value; } }
            public double tubeDiameterHydraulicAirSide { get { return _tubeDiameterHydraulicAirSide; } set { _tubeDiameterHydraulicAirSide = value; } }
            public double tubeDiameterHydraulicFluidSide { get { return _tubeDiameterHydraulicFluidSide; } set { _tubeDiameterHydraulicFluidSide = value; } }
            public double tubeDiameterInternal { get { return _tubeDiameterInternal; } set { _tubeDiameterInternal = value; } }
            public double tubeFluidVelocityLiquid { get { return _tubeFluidVelocityLiquid; } set { _tubeFluidVelocityLiquid = value; } }
            public double tubeFluidVelocityVapor { get { return _tubeFluidVelocityVapor; } set { _tubeFluidVelocityVapor = value; } }
            public double tubeK { get { return _tubeK; } set { _tubeK = value; } }
            public double tubeLengthTotal { get { return _tubeLengthTotal; } set { _tubeLengthTotal = value; } }
            /// <summary>
            /// The material ID is stored as a plain int and is not looked up when set, so an ID
            /// with no matching material is not rejected here.
            /// </summary>
            public int tubeMaterialID { get { return _tubeMaterialID; } set { _tubeMaterialID = value; } }
            public double volumeFluid { get { return _volumeFluid; } set { _volumeFluid = value; } }
            public double tubeCoatingK { get { return _tubeCoatingK; } set { _tubeCoatingK = value; } }
            public double tubeCoatingThickness { get { return _tubeCoatingThickness; } set { _tubeCoatingThickness = value; } }
            public bool tubeIsGrooved { get { return _tubeIsGrooved; } set { _tubeIsGrooved = value; } }
            public double tubeMassFlux { get { return _tubeMassFlux; } set { _tubeMassFlux = value; } }
            public double tubePressureDrop { get { return _tubePressureDrop; } set { _tubePressureDrop = value; } }
            public double tubePressureDrop_K { get { return _tubePressureDrop_K; } set { _tubePressureDrop_K = value; } }
            public double tubeResistance { get { return _tubeResistance; } set { _tubeResistance = value; } }
            public double tubeSurfaceExternal { get { return _tubeSurfaceExternal; } set { _tubeSurfaceExternal = value; } }
            public double tubeThickness { get { return _tubeThickness; } set { _tubeThickness = value; } }
            /// <summary>
            /// Changing the coil type only replaces the stored value; areas, capacities and
            /// pressure drops computed for the previous type stay in their fields until something
            /// recalculates them.
            /// </summary>
            public CoilType type { get { return _type; } set { _type = value; } }
            public double weight { get { return _weight; } set { _weight = value; } }
            /// <summary>
            /// Plate corrugation heat transfer benefit factor
            /// </summary>
            public double corrugationBenefitFactor { get { return _corrugationBenefitFactor; } set { _corrugationBenefitFactor = value; } }
            /// <summary>
            /// Height of corrugation waves [m]
            /// </summary>
            public double finWaveHeight { get { return _finWaveHeight; } set { _finWaveHeight = value; } }
            /// <summary>
            /// The length of wave projection          Ltu
            /// </summary>
            public double finWaveProjectedLength { get { return _finWaveProjectedLength; } set { _finWaveProjectedLength = value; } }

            /// <summary>
            /// Builds the clone in two steps: a member-wise copy of every field, then a separate
            /// copy of the grooved-tube object. Afterwards the numeric, boolean and CoilCode string
            /// values of the clone are independent of the source, because strings are immutable.
            /// The two turbulator objects and tubeFactors still refer to the same instances as in
            /// the source.
            /// </summary>
            internal CoilProperties Copy()
            {
                // The cast is needed because MemberwiseClone returns object. The clone is made
                // without running constructors or field initialisers, which is why the turbulator
                // fields are not re-created.
                CoilProperties result = (CoilProperties)this.MemberwiseClone();
                // Gives the clone its own grooved-tube data, so editing groove geometry on one
                // instance leaves the other unchanged. When no grooved-tube data is set, this step
                // is skipped and the clone's field stays null as well.
                if (tubeGrooved != null) result.tubeGrooved = this.tubeGrooved.Copy();
                return result;
            }
            
            /// <summary>
            /// externalAreaTotal and areaRatio are stored separately; areaRatio is not recomputed
            /// when an area changes, so the caller must update both together.
            /// </summary>
            public double externalAreaTotal { get { return _externalAreaTotal; } set { _externalAreaTotal = value; } }
            public double areaRatio { get { return _areaRatio; } set { _areaRatio = value; } }
            public double tubeResistanceZeller { get { return _tubeResistanceZeller; } set { _tubeResistanceZeller = value; } }
            public double finCoatingThickness { get { return _finCoatingThickness; } set { _finCoatingThickness = value; } }
            public double finCoatingK { get { return _finCoatingK; } set { _finCoatingK = value; } }
            public double mCondensate { get { return _mCondensate; } set { _mCondensate = value; } }
            /// <summary>
            /// number of discretization intervals in the condensing coil design
            /// </summary>
            public int NrOfIntervals { get { return _NrOfIntervals; } set { _NrOfIntervals = value; } }
            /// <summary>
            /// the vapor surface temperature at the inlet (summer)
            /// </summary>
            public double TSurfaceIn { get { return _TSurfaceIn; } set { _TSurfaceIn = value; } }
            /// <summary>
            /// the vapor surface temperature at the outlet (summer)
            /// </summary>
            public double TSurfaceOut { get { return _TSurfaceOut; } set { _TSurfaceOut = value; } }
            /// <summary>
            /// Heattransfer in W/m2 (summer)
            /// </summary>
            public double Qflux { get { return _Qflux; } set { _Qflux = value; } }
            /// <summary>
            /// indicates how the problem of choosing a design with insufficient surface reserve was resolved, defaults to NOERROR
            /// </summary>
            public int SurfaceReserveErrorType { get { return _SurfaceReserveErrorType; } set { _SurfaceReserveErrorType = value; } }
            
            /// <summary>
            /// Outer or inner diameter property (defaults to OUTERDIAMETER)
            /// </summary>
            public Database.TubeDiameterType TubeDiameterType { get { return _TubeDiameterType; } set { _TubeDiameterType = value; } }
            /// <summary>
            ///     FinMaterialType property (for cross-flow Fins)
            /// </summary>
            public Database.MaterialType finMaterialType { get { return _finMaterialType; } set { _finMaterialType = value; } }
            

            #region Sporlan Dx, Customer


            /// <summary>
            /// Outer diameter, inner diameter and wall thickness are three independent values. For
            /// example, setting 0.028 and 0.001 does not turn the inner diameter into 0.026; the
            /// caller must set that too.
            /// </summary>
            public double manifoldInletDiameter { get { return _manifoldInletDiameter; } set { _manifoldInletDiameter = value; } }
            public double manifoldInletInnerDiameter { get { return _manifoldInletInnerDiameter; } set { _manifoldInletInnerDiameter = value; } }
            public double manifoldInletThickness { get { return _manifoldInletThickness; } set { _manifoldInletThickness = value; } }
            public double manifoldOutletDiameter { get { return _manifoldOutletDiameter; } set { _manifoldOutletDiameter = value; } }
            public double manifoldOutletInnerDiameter { get { return _manifoldOutletInnerDiameter; } set { _manifoldOutletInnerDiameter = value; } }
            public double manifoldOutletThickness { get { return _manifoldOutletThickness; } set { _manifoldOutletThickness = value; } }
            public double connectionOutletDiameter { get { return _connectionOutletDiameter; } set { _connectionOutletDiameter = value; } }
            public double connectionInletDiameter { get { return _connectionInletDiameter; } set { _connectionInletDiameter = value; } }
            /// <summary>
            /// Unlike its neighbours this is a public field, and it starts as null. Code that reads
            /// it must handle the case where no distributor result has been assigned.
            /// </summary>
            public Sporlan.Result distributor = null;
            public double Manifold_k { get { return _Manifold_k; } set { _Manifold_k = value; } }
            #endregion


            #region Fr, Fi, fk

            /// <summary>
            /// Holds a TubeFactors instance by reference, and Copy passes that same instance to the
            /// clone. Changing a factor through a copy therefore also changes it for the source.
            /// </summary>
            public TubeFactors tubeFactors { get { return _tubeFactors; } set { _tubeFactors = value; } }
            public double fk { get { return _fk; } set { _fk = value; } }
            public double fi { get { return _fi; } set { _fi = value; } }
            public double l { get { return _l; } set { _l = value; } }
            #endregion

            #region Wavefins fhd

            

            /// <summary>
            /// correction with TEWA-T being the air temperature at the tube wall towards which the heat flux is directed
            /// AreaCorrection property
            /// </summary>
            public double areaCorrection { get { return _areaCorrection; } set { _areaCorrection = value; } }

            #endregion
            
            /// <summary>
            /// Both factors are stored unclamped, so a value of 0 passes through unchanged to
            /// whatever multiplies by it.
            /// </summary>
            public double factorHeatTransfer { get { return _factorHeatTransfer; } set { _factorHeatTransfer = value; } }
            public double factorPressureDrop { get { return _factorPressureDrop; } set { _factorPressureDrop = value; } }

            /// <summary>
            /// Shows if the processed data are from SPS
            /// </summary>
            public bool Uspmode { get { return _Uspmode; } set { _Uspmode = value; } }

            /// <summary>
            /// Expansion Valve Tr type
            /// </summary>
            public int DxTr { get { return _DxTr; } set { _DxTr = value; } }
            /// <summary>
            /// Expansion Valve tr [K] max., type Tr = Tsubcool - Tvalve.
            /// </summary>
            public double DxTrOne { get { return _DxTrOne; } set { _DxTrOne = value; } }
            /// <summary>
            /// Expansion Valve tr [K] min., type Tr = Tsubcool - Tvalve. 
            /// </summary>
            public double DxTrTwo { get { return _DxTrTwo; } set { _DxTrTwo = value; } }
            /// <summary>
            /// Expansion Valve tr [K] max., type tr = Tin - Tout.
            /// </summary>
            public double DxTrThree { get { return _DxTrThree; } set { _DxTrThree = value; } }

            /// <summary>
            /// Maximum possible Rows Count. Used by DX selection.
            /// </summary>
            public int MaxNRForSelection { get { return _MaxNRForSelection; } set { _MaxNRForSelection = value; } }
            /// <summary>
            /// Maximum possible Temperature Difference. Used by DX selection.
            /// </summary>
            public double TRMaxForSelection { get { return _TRMaxForSelection; } set { _TRMaxForSelection = value; } }
            /// <summary>
            /// Minimum possible Temperature Difference. Used by DX selection. Lower values are not typical for TPP and are not stored in the Valve-data table.
            /// </summary>
            public double TRMinForSelection { get { return _TRMinForSelection; } set { _TRMinForSelection = value; } }
            /// <summary>
            /// Set TR value. Used by customer selection strategy of DX's
            /// </summary>
            public int CustomerTR { get { return _CustomerTR; } set { _CustomerTR = value; } }
            /// <summary>
            /// The contructor code of the coil in the form XXYZZZZZZ
            /// </summary>
            public string CoilCode { get { return _CoilCode; } set { _CoilCode = value; } }
            /// <summary>
            /// Temporary type of a coil (heat pipe)
            /// </summary>
            public int CoilHeatPipe { get { return _CoilHeatPipe; } set { _CoilHeatPipe = value; } }

            
        }
        /// <summary>
        /// Contains auto-properties only. The relations written beside them are not computed here,
        /// so the caller must fill each value consistently with the others.
        /// </summary>
        [Serializable]
        class TubeFactors
        {
            // Ri and Ro are inside and outside radius of tube;  Rm is mean radius
            public double dr { get; set; }	// dr = r1/r0
            public double dm { get; set; }	// dm = rm/r0
            /// <summary>
            /// Must be derived from dr by the caller. For example, dr = 0.64 should be paired with
            /// ds = 0.8, but nothing stops a mismatched pair.
            /// </summary>
            public double ds { get; set; } // ds = sqrt(dr)
            /// <summary>
            /// Following the stated relation, dm = 0.9 and ds = 0.8 give df = 0.9 / 0.8 = 1.125.
            /// The class stores df as given and does not check it against dm and ds.
            /// </summary>
            public double df { get; set; }		// df = dm/ds  -  bezrozmerna hodnota ulozna v tabulkach kvuli rychlejsimu vypoctu   rm/ro/sqrt(ri/ro) = ro/ri/ro/sqrt(ri/ro) = 1/sqrt(ri/ro)/ri
            public double Ai { get; set; }
            public double Fr { get; set; }
            public double Fi { get; set; }
            public double dh { get; set; }
            public double fic { get; set; }
            /// <summary>
            /// Using the relation noted beside it, k = 2 and v = 3 give dp = 2 × 3² = 18. This
            /// class only holds k.
            /// </summary>
            public double k { get; set; }       // data = k*E24, dp = k*v^2
        }
        /// <summary>
        /// Every member is a double auto-property, so the member-wise clone in Copy is a fully
        /// independent copy. Its tubeThickness and tubeDiameterHydraulicFluidSide are separate from
        /// the same-named CoilProperties values, and setting one does not update the other.
        /// </summary>
        [Serializable]
        class GroovedTubes
        {
            public double flowArea { get; set; }
            public double actualPerimeter { get; set; }
            public double helix { get; set; }
            /// <summary>
            /// helixSecant, helixCos, apexSin and apexCos are stored, not derived from one another.
            /// A cosine of 0.5 implies a secant of 2 only if the caller sets both.
            /// </summary>
            public double helixSecant { get; set; }
            public double helixCos { get; set; }
            public double apexSin { get; set; }
            public double apexCos { get; set; }
            public double grooveDistance { get; set; }
            public double grooveHeight { get; set; }
            public double grooveCount { get; set; }
            public double TipDiameter { get; set; }
            public double tubeThickness { get; set; }
            public double tubeDiameterHydraulicFluidSide { get; set; }

            /// <summary>
            /// Because the class holds only doubles, this shallow clone already shares nothing with
            /// its source, and CoilProperties.Copy depends on that.
            /// </summary>
            internal GroovedTubes Copy()
            {
                return (GroovedTubes)this.MemberwiseClone();
            }
        }

        /// <summary>
        /// The flag is backed by a private field, while Pitch and Thickness are public fields read
        /// and written directly. They keep their values when IsTwistedTape is false, so readers
        /// should test the flag before trusting them.
        /// </summary>
        [Serializable]
        public class TurbulatorTwistedTape
        {
            private bool _is;
            public bool IsTwistedTape
            {
                get { return _is; }
                set { _is = value; }
            }
            public double Pitch;
            public double Thickness;            
        }

        /// <summary>
        /// IsWireMatrix, TD2, TD4 and TD6 are four independent booleans. Nothing stops several TD
        /// flags from being true at once, or a TD flag from being set while IsWireMatrix is false.
        /// </summary>
        public class TurbulatorWireMatrix
        {
            private bool _is;
            public bool IsWireMatrix
            {
                get { return _is; }
                set { _is = value; }
            }
            private bool _td2;
            public bool TD2
            {
                get { return _td2; }
                set { _td2 = value; }
            }
            private bool _td4;
            public bool TD4
            {
                get { return _td4; }
                set { _td4 = value; }
            }
            private bool _td6;
            public bool TD6
            {
                get { return _td6; }
                set { _td6 = value; }
            }
        }

        /// <summary>
        /// Holds air outlet, fluid and capacity values in fields of its own, separate from the
        /// same-named CoilProperties values. Each property reads or writes one private double,
        /// except the two Kelvin views, which have no storage of their own.
        /// </summary>
        [Serializable]
        class PartLoad
        {
            
            private double _air_o_phi;
            public double air_o_phi
            {
                get { return _air_o_phi; }
                set { _air_o_phi = value; }
            }
            private double _air_o_T;
            public double air_o_T
            {
                get { return _air_o_T; }
                set { _air_o_T = value; }
            }
            /// <summary>
            /// Stores nothing itself. A read converts the stored Celsius value through
            /// ConvertUnits, and a write converts back and overwrites _air_o_T, so air_o_T changes
            /// as well and the two views cannot disagree.
            /// </summary>
            public double air_o_T_K
            {
                get { return ConvertUnits.CelsiusToKelvin(_air_o_T); }
                set { _air_o_T = ConvertUnits.KelvinToCelsius(value); }
            }
            private double _air_o_w;
            public double air_o_w
            {
                get { return _air_o_w; }
                set { _air_o_w = value; }
            }
            private double _fluid_dP;
            public double fluid_dP
            {
                get { return _fluid_dP; }
                set { _fluid_dP = value; }
            }
            private double _fluid_dP_K;
            public double fluid_dP_K
            {
                get { return _fluid_dP_K; }
                set { _fluid_dP_K = value; }
            }
            private double _fluid_mf;
            public double fluid_mf
            {
                get { return _fluid_mf; }
                set { _fluid_mf = value; }
            }
            private double _fluid_v;
            public double fluid_v
            {
                get { return _fluid_v; }
                set { _fluid_v = value; }
            }
            private double _fluid_o_T;
            public double fluid_o_T
            {
                get { return _fluid_o_T; }
                set { _fluid_o_T = value; }
            }
            /// <summary>
            /// Works the same way as air_o_T_K, using _fluid_o_T as the only storage for both the
            /// Celsius and the Kelvin view.
            /// </summary>
            public double fluid_o_T_K
            {
                get { return ConvertUnits.CelsiusToKelvin(_fluid_o_T); }
                set { _fluid_o_T = ConvertUnits.KelvinToCelsius(value); }
            }
            /// <summary>
            /// Q, Qs and Ql here are independent of the CoilProperties properties with the same
            /// names; setting one does not update the other.
            /// </summary>
            private double _Q;
            public double Q
            {
                get { return _Q; }
                set { _Q = value; }
            }
            private double _fluid_vf;
            public double fluid_vf
            {
                get { return _fluid_vf; }
                set { _fluid_vf = value; }
            }
            private double _Qs;
            public double Qs
            {
                get { return _Qs; }
                set { _Qs = value; }
            }
            private double _Qspare;
            public double Qspare
            {
                get { return _Qspare; }
                set { _Qspare = value; }
            }
            private double _Ql;
            public double Ql
            {
                get { return _Ql; }
                set { _Ql = value; }
            }
            private double _rowCountTheoretical;
            public double rowCountTheoretical
            {
                get { return _rowCountTheoretical; }
                set { _rowCountTheoretical = value; }
            }
            private double _surfaceSpare;
            public double surfaceSpare
            {
                get { return _surfaceSpare; }
                set { _surfaceSpare = value; }
            }
            private double _surfaceTheoretical;
            public double surfaceTheoretical
            {
                get { return _surfaceTheoretical; }
                set { _surfaceTheoretical = value; }
            }
            /// <summary>
            /// Every field is a double, so this member-wise clone is a fully independent copy of
            /// the part-load values.
            /// </summary>
            internal PartLoad Copy()
            {
                return (PartLoad)this.MemberwiseClone();
            }
            private double _LMTD;
            /// <summary>
            /// Backed by a field named _LMTD, not _air_LMTD, so searching by the property name will
            /// not find its storage.
            /// </summary>
            public double air_LMTD
            {
                get { return _LMTD; }
                set { _LMTD = value; }
            }
            /// <summary>
            /// Stored as given, not computed from Q and air_LMTD, so a caller that changes those
            /// must update this value too.
            /// </summary>
            private double _GlobalExchangeCoefficient;
            public double GlobalExchangeCoefficient
            {
                get { return _GlobalExchangeCoefficient; }
                set { _GlobalExchangeCoefficient = value; }
            }


        }
    }
}
