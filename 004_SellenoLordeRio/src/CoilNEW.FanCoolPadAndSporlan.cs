using System;
using Selleno;

namespace Selleno.LordeRio
{
    /// <summary>
    /// Interface class for the Heat Exchanger design tool.
    /// </summary>
    public partial class CoilNEW : Coil_Interface
    {
        #region Fan

        /// <summary>
        /// Settings for a single fan.
        /// </summary>
        [Serializable]
        private class Fan
        {
            #region Variables

            private double _DiameterA;
            private double _DiameterB;
            private double _DiameterC;
            /// <summary>
            /// Count is a double even though it describes whole fans. Fractional values are not
            /// rejected here.
            /// </summary>
            private double _Count;
            private double _d;
            private double _dP;
            private double _dPcoil;
            private double _mf;
            private double _vf;
            private double _Vmax;
            private double _Vmin;
            private double _LossRatio;
            /// <summary>
            /// This is held as a raw int and not an enum, so the property accepts any value without
            /// checking it against the blow-through, draw-through and flooded modes.
            /// </summary>
            private int _ModeFanDirection;
            private double _FanRowCount;
            private double _FanCountPerRow;
            private double _FanReferenceDensity;
            private int _ModeFanVolFlowRangeExtension;

            #endregion

            #region Exposed Properties

            /// <summary>
            /// Fan curve coefficient (constant term)
            /// </summary>
            public double a
            {
                get { return _DiameterA; }
                set { _DiameterA = value; }
            }

            /// <summary>
            /// Fan curve coefficient (linear term)
            /// </summary>
            public double b
            {
                get { return _DiameterB; }
                set { _DiameterB = value; }
            }

            /// <summary>
            /// Fan curve coefficient (quadratic term)
            /// </summary>
            public double c
            {
                get { return _DiameterC; }
                set { _DiameterC = value; }
            }

            /// <summary>
            /// The fan count.
            /// </summary>
            public double Count
            {
                get { return _Count; }
                set { _Count = value; }
            }

            /// <summary>
            /// Fan curve coefficient (cubic term)
            /// </summary>
            public double d
            {
                get { return _d; }
                set { _d = value; }
            }

            /// <summary>
            /// Pressure difference across the fan.
            /// </summary>
            public double dP
            {
                get { return _dP; }
                set { _dP = value; }
            }

            /// <summary>
            /// Pressure difference across the coil.
            /// </summary>
            public double dPcoil
            {
                get { return _dPcoil; }
                set { _dPcoil = value; }
            }

            /// <summary>
            /// Fan Mass Flow
            /// </summary>
            public double mf
            {
                get { return _mf; }
                set { _mf = value; }
            }

            /// <summary>
            /// Fan volume flow.
            /// </summary>
            public double vf
            {
                get { return _vf; }
                set { _vf = value; }
            }

            /// <summary>
            /// Maximum velocity at the coil face area.
            /// </summary>
            public double Vmax
            {
                get { return _Vmax; }
                set { _Vmax = value; }
            }

            /// <summary>
            /// Minimum velocity at the coil face area.
            /// </summary>
            public double Vmin
            {
                get { return _Vmin; }
                set { _Vmin = value; }
            }

            /// <summary>
            /// Loss ratio for the fan: hp * mechanical efficiency as a decimal percent.
            /// p = hp * 745.7 W/hp
            /// </summary>
            public double LossRatio
            {
                get { return _LossRatio; }
                set { _LossRatio = value; }
            }

            /// <summary>
            /// Determines the fan direction as blowthrough, draw through, or flooded.
            /// </summary>
            public int ModeFanDirection
            {
                get { return _ModeFanDirection; }
                set { _ModeFanDirection = value; }
            }

            /// <summary>
            /// The number of fan rows.
            /// </summary>
            public double FanRowCount
            {
                get { return _FanRowCount; }
                set { _FanRowCount = value; }
            }

            /// <summary>
            /// The number of fans per row.
            /// </summary>
            public double FanCountPerRow
            {
                get { return _FanCountPerRow; }
                set { _FanCountPerRow = value; }
            }

            /// <summary>
            /// The reference fan airflow density used to determine the minimum volume flow rate.
            /// </summary>
            public double FanReferenceDensity
            {
                get { return _FanReferenceDensity; }
                set { _FanReferenceDensity = value; }
            }

            /// <summary>
            /// The mode that determines how the volume flow range of the fan is extended.
            /// </summary>
            public int ModeFanVolFlowRangeExtension
            {
                get { return _ModeFanVolFlowRangeExtension; }
                set { _ModeFanVolFlowRangeExtension = value; }
            }

            #endregion

            /// <summary>
            /// Returns a copy of the fan.
            /// </summary>
            internal Fan Copy()
            {
                // MemberwiseClone gives an independent copy here because every field is a value
                // type.
                return (Fan)this.MemberwiseClone();
            }
        }

        #endregion

        #region Cool Pad

        /// <summary>
        /// Settings for a single cool pad.
        /// </summary>
        private class CoolPad
        {
            #region Variables

            /// <summary>
            /// All model constants start at zero. Results computed before they are set come from a
            /// model with zero coefficients.
            /// </summary>
            private double _CoolPadEffA = 0;
            private double _CoolPadEffB = 0;
            private double _CoolPadEffC = 0;
            private double _CoolPadEffD = 0;
            private double _CoolPaddPA = 0;
            private double _CoolPaddPB = 0;
            private double _CoolPaddPC = 0;
            private double _CoolPaddPD = 0;
            private double _CoolPaddPDropletA = 0;
            private double _CoolPaddPDropletB = 0;
            private double _CoolPaddPDropletC = 0;
            private double _CoolPaddPDropletD = 0;
            private double _CoolPaddPDropletE = 0;
            private double _CoolPadEff = 0;
            private double _CoolPaddP = 0;
            private double _CoolPadDropletdP = 0;
            private double _CoolPadInletTemp = 0;
            private double _CoolPadOutletTemp = 0;
            private double _CoolPadInletSpecificHumidity = 0;
            private double _CoolPadOutletSpecificHumidity = 0;
            private double _CoolPadVelMax = 0;
            private double _CoolPadVelMin = 0;
            #endregion

            #region Exposed Properties
            /// <summary>
            /// Cool pad effectiveness model constant A
            /// </summary>
            public double CoolPadEffA
            {
                get { return _CoolPadEffA; }
                set { _CoolPadEffA = value; }
            }

            /// <summary>
            /// Cool pad effectiveness model constant B
            /// </summary>
            public double CoolPadEffB
            {
                get { return _CoolPadEffB; }
                set { _CoolPadEffB = value; }
            }

            /// <summary>
            /// Cool pad effectiveness model constant C
            /// </summary>
            public double CoolPadEffC
            {
                get { return _CoolPadEffC; }
                set { _CoolPadEffC = value; }
            }

            /// <summary>
            /// Cool pad effectiveness model constant D
            /// </summary>
            public double CoolPadEffD
            {
                get { return _CoolPadEffD; }
                set { _CoolPadEffD = value; }
            }

            /// <summary>
            /// Cool pad air side pressure drop model constant A
            /// </summary>
            public double CoolPaddPA
            {
                get { return _CoolPaddPA; }
                set { _CoolPaddPA = value; }
            }

            /// <summary>
            /// Cool pad air side pressure drop model constant B
            /// </summary>
            public double CoolPaddPB
            {
                get { return _CoolPaddPB; }
                set { _CoolPaddPB = value; }
            }

            /// <summary>
            /// Cool pad air side pressure drop model constant C
            /// </summary>
            public double CoolPaddPC
            {
                get { return _CoolPaddPC; }
                set { _CoolPaddPC = value; }
            }

            /// <summary>
            /// Cool pad air side pressure drop model constant D
            /// </summary>
            public double CoolPaddPD
            {
                get { return _CoolPaddPD; }
                set { _CoolPaddPD = value; }
            }

            /// <summary>
            /// Defines the pressure drop associated with water droplets introduced to the circulating air A
            /// </summary>
            public double CoolPaddPDropletA
            {
                get { return _CoolPaddPDropletA; }
                set { _CoolPaddPDropletA = value; }
            }

            /// <summary>
            /// Defines the pressure drop associated with water droplets introduced to the circulating air B
            /// </summary>
            public double CoolPaddPDropletB
            {
                get { return _CoolPaddPDropletB; }
                set { _CoolPaddPDropletB = value; }
            }

            /// <summary>
            /// Defines the pressure drop associated with water droplets introduced to the circulating air C
            /// </summary>
            public double CoolPaddPDropletC
            {
                get { return _CoolPaddPDropletC; }
                set { _CoolPaddPDropletC = value; }
            }

            /// <summary>
            /// Defines the pressure drop associated with water droplets introduced to the circulating air D
            /// </summary>
            public double CoolPaddPDropletD
            {
                get { return _CoolPaddPDropletD; }
                set { _CoolPaddPDropletD = value; }
            }

            /// <summary>
            /// Defines the pressure drop associated with water droplets introduced to the circulating air E
            /// </summary>
            public double CoolPaddPDropletE
            {
                get { return _CoolPaddPDropletE; }
                set { _CoolPaddPDropletE = value; }
            }

            /// <summary>
            /// The calculated cool pad effectiveness.
            /// </summary>
            public double CoolPadEff
            {
                get { return _CoolPadEff; }
                set { _CoolPadEff = value; }
            }

            /// <summary>
            /// The calculated cool pad air side pressure drop.
            /// </summary>
            public double CoolPaddP
            {
                get { return _CoolPaddP; }
                set { _CoolPaddP = value; }
            }

            /// <summary>
            /// The supplied or calculated droplet pressure drop.
            /// </summary>
            public double CoolPadDropletdP
            {
                get { return _CoolPadDropletdP; }
                set { _CoolPadDropletdP = value; }
            }

            /// <summary>
            /// The cool pad inlet temperature.
            /// </summary>
            public double CoolPadInletTemp
            {
                get { return _CoolPadInletTemp; }
                set { _CoolPadInletTemp = value; }
            }

            /// <summary>
            /// The cool pad outlet temperature.
            /// </summary>
            public double CoolPadOutletTemp
            {
                get { return _CoolPadOutletTemp; }
                set { _CoolPadOutletTemp = value; }
            }

            /// <summary>
            /// The cool pad inlet humidity ratio.
            /// </summary>
            public double CoolPadInletSpecificHumidity
            {
                get { return _CoolPadInletSpecificHumidity; }
                set { _CoolPadInletSpecificHumidity = value; }
            }

            /// <summary>
            /// The cool pad outlet humidity ratio.
            /// </summary>
            public double CoolPadOutletSpecificHumidity
            {
                get { return _CoolPadOutletSpecificHumidity; }
                set { _CoolPadOutletSpecificHumidity = value; }
            }

            /// <summary>
            /// The maximum allowed cool pad velocity.
            /// </summary>
            public double CoolPadVelMax
            {
                get { return _CoolPadVelMax; }
                set { _CoolPadVelMax = value; }
            }

            /// <summary>
            /// The minimum allowed cool pad velocity.
            /// </summary>
            public double CoolPadVelMin
            {
                get { return _CoolPadVelMin; }
                set { _CoolPadVelMin = value; }
            }
            #endregion

            /// <summary>
            /// Returns a copy of the cool pad.
            /// </summary>
            internal CoolPad Copy()
            {
                // Every field is a double, so this shallow copy shares no state with the original.
                return (CoolPad)this.MemberwiseClone();
            }
        }

        #endregion

        #region Enumerations
        /// <summary>
        /// Air side flow calculation mode.
        /// </summary>
        public enum AirCalculationMode
        {
            /// <summary>
            /// The numeric values do not follow the declaration order, since VolumetricFlow is 0
            /// and MassFlow is 2. Any code that stores or compares the raw integers relies on these
            /// exact values.
            /// </summary>
            Unknown = -1,
            MassFlow = 2,
            VolumetricFlow = 0,
            Velocity = 1,
        }

        /// <summary>
        /// Coil function enumeration.
        /// </summary>
        public enum CoilType
        {
            /// <summary>
            /// Zero is Unknown, so a CoilType field that was never assigned reads as Unknown and
            /// not as a real coil function.
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// A heater with no humidity removal.
            /// </summary>
            Heater = 1,
            /// <summary>
            /// A cooler with no humidity removal.
            /// </summary>
            Cooler = 2,
            /// <summary>
            /// Evaporator coil with optional humidity removal on the process side.
            /// </summary>
            Evaporator = 3,
            /// <summary>
            /// A condenser.
            /// </summary>
            Condenser = 4,
            /// <summary>
            /// A steam coil.
            /// </summary>
            SteamCoil = 5,
            /// <summary>
            /// Evaporator coil with no expansion device.
            /// </summary>
            PumpedEvaporator = 6,
            /// <summary>
            /// Oil cooler.
            /// </summary>
            OilCooler = 7,
            Absorber = 8,
        }

        /// <summary>
        /// Condensation for dehumidiers.
        /// </summary>
        public enum Condensation
        {
            /// <summary>
            /// Zero is Unknown, so a Condensation field that was never assigned reads as Unknown
            /// and not as NoCondensation.
            /// </summary>
            Unknown = 0,
            NoCondensation = 1,
            Partial = 2,
            Full = 3,
        }

        /// <summary>
        /// Mass flow to volume flow or outlet temperature.
        /// </summary>
        public enum FluidCalculationMode
        {
            /// <summary>
            /// FluidCalculationMode numbers MassFlow as 0 while AirCalculationMode gives MassFlow
            /// 2. The two enums must not be cast into each other.
            /// </summary>
            Unknown = -1,
            MassFlow = 0,
            VolumetricFlow = 1,
            OutletTemperature = 2,
        }

        /// <summary>
        /// Manifold orientation for coils with manifolds (pass method bottom out).
        /// </summary>
        private enum ManifoldPosition
        {
            LL_RR = 0,
            LR_RL = 1,
        }

        /// <summary>
        /// Table to use for indirect Sporlan calculations.
        /// </summary>
        private enum TRandETableType
        {
            TableF2522 = 1,
            TableF3228 = 2,
            TableM4035 = 3,
        }

        #endregion

        #region Sporlan

        /// <summary>
        /// Sporlan selection.
        /// </summary>
        private class Sporlan
        {
            #region Functions

            /// <summary>
            /// Parses the Sporlan message and populates the Result class with the
            /// product code, tube diameter and nozzle number.
            /// </summary>
            /// <param name="result">The Result class to populate.</param>
            private void GetProductNameNozzleNumberAndTubeDiameter(Result result)
            {
                // Throws if SporlanMessage is null; callers must set it before parsing. Only the
                // text from here on is parsed, and the Result's own message is left unchanged.
                string message = result.SporlanMessage;

                // remove leading 'Error: ' if it exists
                if (!(message.IndexOf("Error: ") == -1))
                    message = message.Replace("Error: ", "");

                // The loop finds up to three dashes. On the first two passes lastIndex and index
                // end up equal, and on the third pass lastIndex keeps the second dash while index
                // moves to the third. For "ABC-2-3/8-1/4 x" lastIndex is 5 and index is 9, so the
                // diameter is "3/8" and the nozzle is "1/4".
                int index = -1;
                int lastIndex = -1;
                // find dash (-)
                for (int i = 0; i < 3; i++)
                {
                    // lastIndex stops moving after the second pass, so it always marks the dash
                    // before the one that index ends on.
                    if (i <= 1) lastIndex = message.IndexOf("-", index + 1);
                    index = message.IndexOf("-", index + 1);
                    // Stopping early leaves index at -1, which the check below treats as a message
                    // that cannot be parsed.
                    if (index == -1)
                    {
                        break;
                    }
                }

                // With fewer than three dashes the whole message (minus any "Error: " prefix)
                // becomes the error text. ProductCode, TubeDiameter and NozzleOrificeMumber are
                // then left with whatever values they already held.
                if (index == -1)
                {
                    result.ErrorDescription = message;
                    result.Error = true;
                    return;
                }

                // remove text after space
                if (!(message.IndexOf(" ", index) == -1))
                    message = message.Substring(0, message.IndexOf(" ", index));

                // store valve product code
                if (message.IndexOf("<no selection>") == -1)
                    result.ProductCode = message;

                // get diameter
                string str_d = message.Substring(lastIndex + 1, index - lastIndex - 1);
                // Only these four fractions are recognized. Any other diameter text, including a
                // decimal, leaves the tube diameter at 0 with no error raised.
                double d = 0;
                switch (str_d)
                {
                    case "3/16":
                        d = 0.1875;
                        break;
                    case "5/16":
                        d = 0.3125;
                        break;
                    case "1/4":
                        d = 0.25;
                        break;
                    case "3/8":
                        d = 0.375;
                        break;

                }

                // get nozzle number
                string str_n = message.Substring(index + 1);
                double n = 0;
                switch (str_n)
                {
                    case "1/9":
                        n = 1.0 / 9.0;
                        break;
                    case "1/6":
                        n = 1.0 / 6.0;
                        break;
                    case "1/4":
                        n = 1.0 / 4.0;
                        break;
                    case "1/3":
                        n = 1.0 / 3.0;
                        break;
                    case "1/2":
                        n = 1.0 / 2.0;
                        break;
                    case "3/4":
                        n = 3.0 / 4.0;
                        break;
                    // These cases only match when the nozzle text carries its own dash. That dash
                    // is then one of the three the loop counted, so the split falls one dash
                    // earlier than for a plain nozzle size.
                    case "1-1/2":
                        n = 3.0 / 2.0;
                        break;
                    case "2-1/2":
                        n = 5.0 / 2.0;
                        break;
                    default:
                        // The empty catch swallows format and overflow failures alike. A message
                        // ending in a dash therefore gives an empty nozzle string and n = 0.
                        try { n = Convert.ToDouble(str_n); }
                        catch { }
                        break;
                }

                // store values
                result.TubeDiameter = d;
                // Both values are written even when they stay at 0. A zero here means the text was
                // not recognized, not a real size.
                result.NozzleOrificeMumber = n;
            }

            /// <summary>
            /// Converts Refprop fluid enumeration to a string readable by Sporlan.
            /// </summary>
            /// <param name="fluid">The refprop fluid to convert.</param>
            /// <returns>A string readable by Sporlan.</returns>
            private string ConvertRefpropFluid(RefpropInterpolation.Fluid fluid)
            {
                // Fluids with no case, or with an empty case, return an empty string. Callers need
                // to treat an empty result as "no supplier code" instead of sending it on.
                string str_fluid = "";
                switch (fluid)
                {
                    case RefpropInterpolation.Fluid.Air:
                        break;
                    case RefpropInterpolation.Fluid.Water:
                        break;
                    case RefpropInterpolation.Fluid.CO2:
                        // CO2 and ammonia use the refrigerant number form, and CO2 also carries
                        // its formula in the code string.
                        str_fluid = "744(CO2)";
                        break;
                    case RefpropInterpolation.Fluid.Ammonia:
                        str_fluid = "717";
                        break;
                    case RefpropInterpolation.Fluid.Propane:
                        break;
                    case RefpropInterpolation.Fluid.Propylene:
                        break;
                    case RefpropInterpolation.Fluid.R124:
                        str_fluid = "124";
                        break;
                    case RefpropInterpolation.Fluid.R125:
                        str_fluid = "125";
                        break;
                    case RefpropInterpolation.Fluid.R134A:
                        str_fluid = "134a";
                        break;
                    case RefpropInterpolation.Fluid.R22:
                        str_fluid = "22";
                        break;
                    case RefpropInterpolation.Fluid.R227EA:
                        break;
                    case RefpropInterpolation.Fluid.R23:
                        str_fluid = "23";
                        break;
                    case RefpropInterpolation.Fluid.R401A:
                        str_fluid = "401A";
                        break;
                    case RefpropInterpolation.Fluid.R402A:
                        str_fluid = "402A";
                        break;
                    case RefpropInterpolation.Fluid.R404A:
                        str_fluid = "404A";
                        break;
                    case RefpropInterpolation.Fluid.R407A:
                        str_fluid = "407A";
                        break;
                    case RefpropInterpolation.Fluid.R407C:
                        str_fluid = "407C";
                        break;
                    case RefpropInterpolation.Fluid.R408A:
                        str_fluid = "408A";
                        break;
                    case RefpropInterpolation.Fluid.R409A:
                        str_fluid = "409A";
                        break;
                    case RefpropInterpolation.Fluid.R410A:
                        str_fluid = "410A";
                        break;
                    case RefpropInterpolation.Fluid.R417A:
                        break;
                    case RefpropInterpolation.Fluid.R422A:
                        break;
                    case RefpropInterpolation.Fluid.R422D:
                        break;
                    case RefpropInterpolation.Fluid.R502:
                        str_fluid = "502";
                        break;
                    case RefpropInterpolation.Fluid.R507A:
                        // R507A maps to "507" without the "A" suffix, unlike the other blends.
                        str_fluid = "507";
                        break;
                    case RefpropInterpolation.Fluid.R407F:
                        str_fluid = "407F";
                        break;
                    case RefpropInterpolation.Fluid.R245fa:
                        str_fluid = "245fa";
                        break;
                }
                return str_fluid;
            }

            #endregion

            #region Variables

            // the Sporlan object
            private Svc.SporlanObject SporlanObject = null;

            /// <summary>
            /// The hot gas bypass mode defaults to 0.
            /// </summary>
            private int _ModeHotgasBypass = 0;
            #endregion

            #region Structures

            /// <summary>
            /// Sporlan results.
            /// </summary>
            public class Result
            {
                private double _dP;
                private double _dPNozzle;
                private double _dPTube;
                private double _InletDiameter;
                /// <summary>
                /// This holds the nozzle size as a decimal fraction, so "1-1/2" is stored as 1.5.
                /// It is 0 when the size text is not recognized.
                /// </summary>
                private double _NozzleOrificeMumber;
                private double _NozzleLoading;
                private double _TubeLoading;
                /// <summary>
                /// This holds the raw selection text that GetProductNameNozzleNumberAndTubeDiameter
                /// parses, in the form code-diameter-nozzle with optional trailing text after a
                /// space.
                /// </summary>
                private string _SporlanMessage;
                /// <summary>
                /// This is set only when the parsed text contains no "&lt;no selection&gt;" marker,
                /// so it may keep a value from an earlier parse.
                /// </summary>
                private string _ProductCode;
                /// <summary>
                /// This is the tube diameter in the units of the fractions in the selection text,
                /// so "5/16" is stored as 0.3125. It is 0 when the text is not recognized.
                /// </summary>
                private double _TubeDiameter;
                private string _ErrorDescription;
                private bool _Error;

                public double dP
                {
                    get { return _dP; }
                    set { _dP = value; }
                }

                public double dPNozzle
                {
                    get { return _dPNozzle; }
                    set { _dPNozzle = value; }
                }

                public double dPTube
                {
                    get { return _dPTube; }
                    set { _dPTube = value; }
                }

                public double InletDiameter
                {
                    get { return _InletDiameter; }
                    set { _InletDiameter = value; }
                }

                public double NozzleOrificeMumber
                {
                    get { return _NozzleOrificeMumber; }
                    set { _NozzleOrificeMumber = value; }
                }

                public double NozzleLoading
                {
                    get { return _NozzleLoading; }
                    set { _NozzleLoading = value; }
                }

                public double TubeLoading
                {
                    get { return _TubeLoading; }
                    set { _TubeLoading = value; }
                }

                public string SporlanMessage
                {
                    get { return _SporlanMessage; }
                    set { _SporlanMessage = value; }
                }

                public string ProductCode
                {
                    get { return _ProductCode; }
                    set { _ProductCode = value; }
                }

                public double TubeDiameter
                {
                    get { return _TubeDiameter; }
                    set { _TubeDiameter = value; }
                }

                public string ErrorDescription
                {
                    get { return _ErrorDescription; }
                    set { _ErrorDescription = value; }
                }

                public bool Error
                {
                    get { return _Error; }
                    set { _Error = value; }
                }

                /// <summary>
                /// Returns a copy of the result.
                /// </summary>
                internal Result Copy()
                {
                    // The string fields are immutable, so the shallow copy shares nothing that can
                    // change under it.
                    return (Result)this.MemberwiseClone();
                }
            }

            #endregion

            #region Main
            /// <summary>
            /// This does no setup, so SporlanObject stays null until something else assigns it.
            /// </summary>
            public Sporlan() { }

            /// <summary>
            /// Asks the Sporlan component for the distributor of an evaporator with the given
            /// evaporating and liquid temperatures (K), circuit count, capacity (W) and line size,
            /// and parses its answer into a Result.
            /// </summary>
            public Result GetDistributorProperties(RefpropInterpolation.Fluid fluid, CoilProperties coil, double evaporationTemperature_K, double liquidTemperature_K, double circuitCount, double capacity, double height, string lineSize)
            {
                if (SporlanObject == null) SporlanObject = new Svc.SporlanObject();
                Result result = new Result();
                result.SporlanMessage = SporlanObject.Select(ConvertRefpropFluid(fluid), evaporationTemperature_K - 273.15, liquidTemperature_K - 273.15, (int)Math.Floor(circuitCount), capacity, lineSize, _ModeHotgasBypass);
                GetProductNameNozzleNumberAndTubeDiameter(result);
                return result;
            }
            #endregion
        }

        #endregion
    }
}
