/*
 * Declares the private storage behind the properties of CoilProperties and Database.TubeGrooved
 * inside the partial CoilNEW class. The partial declarations merge these fields into the classes
 * that declare the matching properties. Until a setter runs, each numeric field holds 0, each bool
 * holds false and _CoilCode holds null.
 */
using System;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        partial class CoilProperties
        {
            // Backing fields of the properties in CoilNEW.CoilPropertiesAccessors.cs, each named after its property.
            private double _Q;
            private double _Qfrost;
            private double _Ql;
            private double _Qmax;
            private double _Qs;
            /// <summary>
            /// _rowCount and _tubeCount are doubles, which matches the double
            /// CoilInputNEW.TubeCount but not the int CoilInputNEW.RowCount. _tubeMaterialID stays
            /// an int, like its input.
            /// </summary>
            private double _rowCount;
            private double _surfaceAreaTotal;
            private double _surfaceAreaWithoutReserve;
            private double _surfaceExchange;
            private double _surfaceRatio;
            private double _surfaceReserve;
            private double _TH;
            private double _TR;
            private double _tubeBendCoefficient;
            private double _tubeCount;
            private double _tubeDiameterHydraulicAirSide;
            private double _tubeDiameterHydraulicFluidSide;
            private double _tubeDiameterInternal;
            private double _tubeFluidVelocityLiquid;
            private double _tubeFluidVelocityVapor;
            private double _tubeK;
            private double _tubeLengthTotal;
            private int _tubeMaterialID;
            private double _volumeFluid;
            private double _tubeCoatingK;
            private double _tubeCoatingThickness;
            private bool _tubeIsGrooved;
            private double _tubeMassFlux;
            private double _tubePressureDrop;
            private double _tubePressureDrop_K;
            private double _tubeResistance;
            private double _tubeSurfaceExternal;
            private double _tubeThickness;
            /// <summary>
            /// _type is declared with the CoilType type, not with the CoilGroup enum that lists the
            /// values of CoilInputNEW.CoilType.
            /// </summary>
            private CoilType _type;
            private double _weight;
            private double _corrugationBenefitFactor;
            private double _finWaveHeight;
            private double _finWaveProjectedLength;
            private double _externalAreaTotal;
            private double _areaRatio;
            private double _tubeResistanceZeller;
            private double _finCoatingThickness;
            private double _finCoatingK;
            private double _mCondensate;
            private int _NrOfIntervals;
            private double _TSurfaceIn;
            private double _TSurfaceOut;
            private double _Qflux;
            /// <summary>
            /// The default 0 equals SurfaceReserveErrorType.Zero, the converged case, so the field
            /// reads as converged until a calculation stores another value.
            /// </summary>
            private int _SurfaceReserveErrorType;
            private Database.TubeDiameterType _TubeDiameterType;
            private Database.MaterialType _finMaterialType;
            private double _manifoldInletDiameter;
            private double _manifoldInletInnerDiameter;
            private double _manifoldInletThickness;
            private double _manifoldOutletDiameter;
            private double _manifoldOutletInnerDiameter;
            private double _manifoldOutletThickness;
            private double _connectionOutletDiameter;
            private double _connectionInletDiameter;
            private double _Manifold_k;
            private TubeFactors _tubeFactors;
            private double _fk;
            private double _fi;
            private double _l;
            private double _areaCorrection;
            private double _factorHeatTransfer;
            private double _factorPressureDrop;
            /// <summary>
            /// _Uspmode, _DxTr, _CustomerTR, _CoilHeatPipe, _TRMaxForSelection and
            /// _TRMinForSelection have the names and types of CoilInputNEW members.
            /// _MaxNRForSelection has no input counterpart.
            /// </summary>
            private bool _Uspmode;
            private int _DxTr;
            private double _DxTrOne;
            private double _DxTrTwo;
            private double _DxTrThree;
            private int _MaxNRForSelection;
            private double _TRMaxForSelection;
            private double _TRMinForSelection;
            private int _CustomerTR;
            /// <summary>
            /// _CoilCode is the only string field and stays null until it is set.
            /// </summary>
            private string _CoilCode;
            private int _CoilHeatPipe;
        }

        private partial class Database
        {
            public partial class TubeGrooved
            {
                // Backing fields of the properties in CoilNEW.DatabaseTypesAndRefpropLoading.cs, each named after its property.
                private int _GrooveCount;
                private double _GrooveHeight;
                /// <summary>
                /// _TubeDiameter is an int while the other measures of the grooved tube are
                /// doubles, so it holds whole numbers only.
                /// </summary>
                private int _TubeDiameter;
                private double _Apex;
                private double _Helix;
                private double _WeightPerMeter;
            }
        }
    }
}
