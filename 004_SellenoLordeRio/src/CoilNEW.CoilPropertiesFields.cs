/*
 * Declares the private state holder nested inside CoilNEW. Its public fields hold records of
 * Database types: geometry, materials, distributor, fin, TRandE group, tube and manifolds. Its
 * auto-properties hold the numeric, flag and text parameters. The class has no methods or checks
 * of its own. Each member therefore starts at its type's default (0, false or null) until other
 * code assigns it. Because the class is marked Serializable, its fields and the backing fields of
 * its auto-properties all form its serialized state. Every referenced Database type must itself be
 * serializable for an instance to serialize.
 */
using System;
using System.Windows.Forms;

namespace Selleno.LordeRio
{
    /// <summary>
    /// Трубчато-ребристый воздухоохладитель (воздухонагревательный) \ конденсатор и etc
    /// </summary>
    public partial class CoilNEW : Coil_Interface
    {
        #region Nested classes
        [Serializable]
        private partial class CoilProperties
        {
            #region variables
            //--------------------------------------------
            public Database.Geometry geometry;
            /// <summary>
            /// This field and the geometryTypeID property further down both describe geometry type.
            /// Nothing in this class keeps them consistent, so code that sets one has to set the
            /// other itself.
            /// </summary>
            public Database.GeometryType geometryType;
            /// <summary>
            /// Four members share the Database.Material type: material, manifoldMaterial,
            /// finMaterial and tubeMaterial. They are independent references, and assigning one
            /// leaves the others null or unchanged.
            /// </summary>
            public Database.Material material;
            public Database.DistributorDimension distributorDimensions;
            public Database.Fin fin;
            public Database.TRandETableGroup TRandE;
            public Database.TubeDiameter tubeDiameter;
            public Database.TubeGrooved tubeGrooved;
            public Database.Material manifoldMaterial;
            /// <summary>
            /// Inlet and outlet manifolds use the same ManifoldProperty type as two separate
            /// fields. Each reads null until assigned.
            /// </summary>
            public Database.ManifoldProperty inletManifold;
            public Database.ManifoldProperty outletManifold;
            public Database.Material finMaterial;
            public Database.Material tubeMaterial;
            //--------------------------------------------

            public int stepCount { get; set; }

            /// <summary>
            /// Test1 through Test16 are sixteen plain double auto-properties with no logic in this
            /// class. Each reads 0 until assigned.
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
            public double Test15 { get; set; }
            public double Test16 { get; set; }

            /// <summary>
            /// Defaults to false, so a new instance reports this ratio as not given until a caller
            /// sets it.
            /// </summary>
            public bool givenVDIratio { get; set; }
            public double c1 { get; set; }
            public double c2 { get; set; }
            public int modeDistributor { get; set; }
            /// <summary>
            /// The distributor nozzle and tube values are held as strings rather than numbers. Any
            /// arithmetic on them needs a parse, and a reader must handle null, which is the
            /// default.
            /// </summary>
            public string distributorNozzleOrificeNumber { get; set; }
            public string distributorTubeOuterDiameter { get; set; }
            public double bps { get; set; }
            public double circuitCoefficient { get; set; }
            public int finCreaseCount { get; set; }
            public double circuitCount { get; set; }
            public double circuitLength { get; set; }
            public double Cmin { get; set; }
            public Condensation Condensation { get; set; }
            public double depth { get; set; }
            public double E { get; set; }
            public double LB { get; set; }
            public double FrameBackWidthBendLength { get; set; }
            public double CoverTopWidthBendLength { get; set; }
            public double CoverBottomWidthBendLength { get; set; }
            /// <summary>
            /// IsE_Standard is typed int, while the three Is..._Standard properties after it are
            /// double, so the four cannot be assigned interchangeably without conversion.
            /// </summary>
            public int IsE_Standard { get; set; }
            public double IsFrameBackWidthBendLength_Standard { get; set; }
            public double IsCoverTopWidthBendLength_Standard { get; set; }
            public double IsCoverBottomWidthBendLength_Standard { get; set; }
            public double faceAreaTotal { get; set; }
            public double faceAreaMinimal { get; set; }
            public double finCount { get; set; }
            public double finPitch { get; set; }
            public double finFactor { get; set; }
            public double finK { get; set; }
            public double finSurfaceTotal { get; set; }
            public double finSurfaceWithoutReserve { get; set; }
            public double finThickness { get; set; }
            public Database.FinType finType { get; set; }
            public double foulingFactorInside { get; set; }
            public double foulingFactorOutside { get; set; }
            public double geometryBIYFactor { get; set; }
            public double geometryBIYFactorTwoPhase { get; set; }
            public string geometryCode { get; set; }
            public string geometryDiameter { get; set; }
            public int geometryID { get; set; }
            /// <summary>
            /// Holds a Database.GeometryTypeID value. This is separate from the int geometryID
            /// above and from the geometryType field.
            /// </summary>
            public Database.GeometryTypeID geometryTypeID { get; set; }
            public string geometryName { get; set; }
            public double globalExchangeCoefficient { get; set; }
            public double heatTransferCoefficientID { get; set; }
            public double height { get; set; }
            public double HR { get; set; }
            public bool EuroventCertified { get; set; }
            public double LDMax { get; set; }
            public double LDMaxDxTrOne { get; set; }
            public double LDMaxDxTrTwo { get; set; }
            public double LDMaxDxTrThree { get; set; }
            public double length { get; set; }
            public double LH { get; set; }
            public double LR { get; set; }
            public double manifoldInletFluidSpeed { get; set; }
            public double manifoldOutletFluidSpeed { get; set; }
            public int manifoldMaterialID { get; set; }
            public double manifoldPressureDrop { get; set; }
            public int manifoldSetCount { get; set; }
            public int ManifoldConnectionPipeCount { get; set; }
            public ManifoldPosition manifoldPosition { get; set; }
            public int modeManifold { get; set; }
            public double manifoldInletMaxVelocity { get; set; }
            public double manifoldOutletMaxVelocity { get; set; }
            public double NTU { get; set; }
            public int IsHide { get; set; }
            public double mFrost { get; set; }
            public int modelID { get; set; }
            public double coolingAverageCmpaCs { get; set; }
            /// <summary>
            /// passCount is a double, like circuitCount, so its type does not rule out fractional
            /// values.
            /// </summary>
            public double passCount { get; set; }
            #endregion
        }
        #endregion
    }
}
