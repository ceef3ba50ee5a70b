using System;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        /// <summary>
        /// Coil types by the fluid they carry (values of CoilInputNEW.CoilType).
        /// </summary>
        private enum CoilGroup
        {
            HotWaterAndWater = 1,
            GlycolWaterMixtureAndGlycol = 2,
            Cooling = 3,
            Condenser = 4,
            Steam = 5,
            PumpedEvaporator = 6,
            OilInWater = 7,
        }

        private enum ModeCircuit
        {
            Circuit = 0,
            Pass = 1,
            CalculateCircuit = 2,
        }

        private enum ModeAirFlow
        {
            VolumetricFlow = 0,
            Velocity = 1,
            MassFlow = 2,
            NaturalDraft = 3,
        }

        private enum ModeCircuitSingleOrDouble
        {
            Single = 0,
            Double = 1,
        }

        private enum ModeWidth
        {
            NotUsed = 0,
        }

        private enum ModeLength
        {
            NotUsed = 0,
        }

        private enum IsTurbulatorWireMatrix
        {
            No = 0,
            Yes = 1,
        }

        private enum IsTurbulatorTwistedTape
        {
            No = 0,
            Yes = 1,
        }

        private enum ErrorShowDialog
        {
            No = 0,
            Yes = 1,
        }

        private enum ErrorThrowException
        {
            No = 0,
            Yes = 1,
        }

        /// <summary>
        /// Values of CoilProperties.modeManifold (CoilInputNEW.ModeManifold): 0 sizes the
        /// manifolds automatically, 1 takes the diameters from the input, 2 sizes them for the
        /// given set count.
        /// </summary>
        private static class ModeManifold
        {
            public const int Automatic = 0;
            public const int MakeProgramSelectManifold = 0;
            public const int UserEntersOutletDiameter = 1;
            public const int MultipleSetManifold = 2;
            public const int AutomaticOldBug = 2;
        }

        /// <summary>
        /// The manifold modes that size the manifolds (0 and 2); mode 1 takes them from the input.
        /// </summary>
        private static class ManifoldMode
        {
            public const int No = 0;
            public const int Input = 2;
        }

        /// <summary>
        /// Values of Air.ModeLoad: 0 full load, 1 part load with a given outlet air temperature.
        /// </summary>
        private static class AirLoadType
        {
            public const int Full = 0;
            public const int Partial = 1;
        }

        /// <summary>
        /// Values of CoilProperties.SurfaceReserveErrorType; 0 is a converged calculation.
        /// </summary>
        private static class SurfaceReserveErrorType
        {
            public const int Zero = 0;
        }

        /// <summary>
        /// Fluid codes and saturation sides of the property look-ups that the air-side
        /// calculations make: water (fluid 0) for condensate and air (fluid 1) for moist air;
        /// side 1 is saturated liquid, 2 saturated vapour.
        /// </summary>
        private static class defines
        {
            public const int NH3 = 0;
            public const int EOSMIX = 1;
            public const int STEAM = 1;
            public const int SATL = 2;
        }

        private partial class Database
        {
            public enum RefrigerantName
            {
                CO2_Trans_Critical = 6,
            }
        }

        private partial class Language
        {
            /// <summary>
            /// Language IDs of GetLanguageDefinitions.
            /// </summary>
            public enum LanguageId
            {
                English = 1,
                Turkish = 2,
                Dutch = 3,
                German = 4,
            }
        }

        private partial class Mixture
        {
            public int ID { get; set; }
            public double mixtureRatio { get; set; }
            public double mf { get; set; }
            public double vf { get; set; }
            public double dP { get; set; }
        }
    }
}
