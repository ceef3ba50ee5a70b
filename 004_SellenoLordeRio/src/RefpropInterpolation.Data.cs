using System;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        private partial class RefpropInterpolation
        {
            /// <summary>
            /// Fluids of the property tables. The values are the numeric fluid codes of the coil
            /// input; the data file of a fluid is named after its member.
            /// </summary>
            public enum Fluid
            {
                Water = 0,
                Air = 1,
                CO2 = 6,
                Ammonia = 7,
                Propane = 8,
                Propylene = 9,
                R124 = 16,
                R125 = 17,
                R134A = 19,
                R22 = 20,
                R227EA = 21,
                R23 = 22,
                R401A = 23,
                R402A = 25,
                R404A = 28,
                R407A = 29,
                R407C = 30,
                R408A = 31,
                R409A = 32,
                R410A = 34,
                R417A = 41,
                R422A = 44,
                R422D = 47,
                R502 = 53,
                R507A = 56,
                R508B = 58,
                R245fa = 60,
                Butane = 64,
                R407F = 65,
                R32 = 66,
                WaterSteam = 67,
            }

            public enum Variable
            {
                T,
                P,
                rho,
                mu,
                Cp,
                k,
                H,
                SurfaceTension,
            }

            /// <summary>
            /// Phase of a point of the temperature-pressure tables (column f of the data files).
            /// </summary>
            public enum Phase
            {
                unknown = 0,
                Liquid = 1,
                Vapor = 2,
                TwoPhase = 3,
            }

            public enum PhaseType
            {
                BubblePoint,
                DewPoint,
            }

            public enum InputType
            {
                Pressure,
                Temperature,
            }

            /// <summary>
            /// One state of a fluid. T holds °C for the callers; the tables store kelvin in T.
            /// P in Pa, rho kg/m³, mu Pa·s, Cp J/(kg·K), k W/(m·K), H J/kg, ST N/m.
            /// </summary>
            [Serializable]
            public class RefrigerantData
            {
                public double T { get; set; }
                public double T_K { get { return ConvertUnits.CelsiusToKelvin(this.T); } set { this.T = ConvertUnits.KelvinToCelsius(value); } }
                public double P { get; set; }
                public double rho { get; set; }
                public double mu { get; set; }
                public double Cp { get; set; }
                public double k { get; set; }
                public double H { get; set; }
                public double Pr { get; set; }
                public double ST { get; set; }
                public Phase phase { get; set; }

                public RefrigerantData Copy()
                {
                    return (RefrigerantData)this.MemberwiseClone();
                }
            }

            public class RangeInfo
            {
                public double min;
                public double max;
                public double stepSize;
                public int stepCount;
            }

            public class BubblePointOrDewPointData
            {
                public PhaseType dataType;
                public InputType dataInputType;
                public RangeInfo rangeInfo = new RangeInfo();
                public RefrigerantData[] data;
            }

            public class TemperaturePressureData
            {
                public RangeInfo rangeInfoPressure = new RangeInfo();
                public RangeInfo rangeInfoTemperature = new RangeInfo();
                public RefrigerantData[][] data;
            }

            public class CriticalPointData
            {
                public bool UseDataAboveCriticalPoint;
                public double Pressure;
                public double Temperature;
                public double DeadAreaPressureStart;
                public double DeadAreaPressureEnd;
                public double DeadAreaEnthalpyStart;
                public double DeadAreaEnthalpyEnd;
            }

            /// <summary>
            /// Critical temperature (°C), critical pressure (Pa), critical density (kg/m³) and
            /// molar mass (kg/kmol) of a fluid.
            /// </summary>
            public class MolarMassAndCriticalPoint
            {
                public double CriticalPointTemperature { get; private set; }
                public double CriticalPointPressure { get; private set; }
                public double CriticalPointDensity { get; private set; }
                public double MolarMass { get; private set; }

                public MolarMassAndCriticalPoint(double criticalPointTemperature, double criticalPointPressure, double criticalPointDensity, double molarMass)
                {
                    this.CriticalPointTemperature = criticalPointTemperature;
                    this.CriticalPointPressure = criticalPointPressure;
                    this.CriticalPointDensity = criticalPointDensity;
                    this.MolarMass = molarMass;
                }
            }

            /// <summary>
            /// The loaded tables of one fluid.
            /// </summary>
            private class Refrigerant
            {
                public Fluid name;
                public BubblePointOrDewPointData bubblePointP;
                public BubblePointOrDewPointData bubblePointT;
                public BubblePointOrDewPointData dewPointP;
                public BubblePointOrDewPointData dewPointT;
                public TemperaturePressureData tp;
                public CriticalPointData criticalPoint;
            }

            /// <summary>
            /// Linear interpolation: fraction 0 gives the first value, 1 the second.
            /// </summary>
            private static double InterpolateTwoPoints(double fraction, double value1, double value2)
            {
                return value1 + fraction * (value2 - value1);
            }

            /// <summary>
            /// Bilinear interpolation in a cell. value11 and value12 lie on the lower isobar (at the
            /// lower and upper temperature), value21 and value22 on the upper one.
            /// </summary>
            private static double InterpolateFourPoints(double fractionTemperature, double fractionPressure, double value11, double value12, double value21, double value22)
            {
                double lower = InterpolateTwoPoints(fractionTemperature, value11, value12);
                double upper = InterpolateTwoPoints(fractionTemperature, value21, value22);
                return InterpolateTwoPoints(fractionPressure, lower, upper);
            }

            /// <summary>
            /// One property at T_K (kelvin) and P (Pa) from the temperature-pressure tables.
            /// </summary>
            public double TemperaturePressure(int fluidID, double T_K, double P, Variable variable)
            {
                RefrigerantData refrigerantData = new RefrigerantData();
                refrigerantData.T_K = T_K;
                refrigerantData.P = P;
                TemperaturePressure(fluidID, refrigerantData);
                switch (variable)
                {
                    case Variable.T: return refrigerantData.T_K;
                    case Variable.P: return refrigerantData.P;
                    case Variable.rho: return refrigerantData.rho;
                    case Variable.mu: return refrigerantData.mu;
                    case Variable.Cp: return refrigerantData.Cp;
                    case Variable.k: return refrigerantData.k;
                    case Variable.H: return refrigerantData.H;
                    default: return -1;
                }
            }

            /// <summary>
            /// A cell whose corners lie in different phases (it straddles the saturation line).
            /// The phase of the point follows from the saturation temperatures at its pressure.
            /// On each of the two isobars the point is interpolated between the corner of its own
            /// phase and the saturated state of that phase on the isobar; the two isobars are then
            /// interpolated by pressure.
            /// </summary>
            private void TemperaturePressureDetermineUnCommonPoints(int fluidID, RefrigerantData refrigerantData, TemperaturePressureData tpd, double PercentageBetweenPointPressure, int refIndexTemperature, int refIndexPlusOneTemperature, int refIndexPressure, int refIndexPlusOnePressure, RefrigerantData REF11, RefrigerantData REF12, RefrigerantData REF21, RefrigerantData REF22)
            {
                double bubbleTemperature = PressurePhase(fluidID, refrigerantData.P, 1, Variable.T);
                double dewTemperature = PressurePhase(fluidID, refrigerantData.P, 2, Variable.T);
                Phase phase;
                if (refrigerantData.T_K <= bubbleTemperature) phase = Phase.Liquid;
                else if (refrigerantData.T_K >= dewTemperature) phase = Phase.Vapor;
                else throw new Exception("Two phase region not implemented");

                RefrigerantData lower = StateOnIsobar(fluidID, refrigerantData.T_K, phase, REF11, REF12, tpd.rangeInfoPressure.min + tpd.rangeInfoPressure.stepSize * refIndexPressure);
                RefrigerantData upper = StateOnIsobar(fluidID, refrigerantData.T_K, phase, REF21, REF22, tpd.rangeInfoPressure.min + tpd.rangeInfoPressure.stepSize * refIndexPlusOnePressure);

                refrigerantData.rho = InterpolateTwoPoints(PercentageBetweenPointPressure, lower.rho, upper.rho);
                refrigerantData.mu = InterpolateTwoPoints(PercentageBetweenPointPressure, lower.mu, upper.mu);
                refrigerantData.Cp = InterpolateTwoPoints(PercentageBetweenPointPressure, lower.Cp, upper.Cp);
                refrigerantData.k = InterpolateTwoPoints(PercentageBetweenPointPressure, lower.k, upper.k);
                refrigerantData.H = InterpolateTwoPoints(PercentageBetweenPointPressure, lower.H, upper.H);
                refrigerantData.Pr = refrigerantData.Cp * refrigerantData.mu / refrigerantData.k;
                refrigerantData.phase = phase;
            }

            /// <summary>
            /// The state at T_K on one isobar in the given phase, from the cell corners at the lower
            /// and upper temperature and the saturated state of that phase at the isobar pressure.
            /// </summary>
            private RefrigerantData StateOnIsobar(int fluidID, double T_K, Phase phase, RefrigerantData lowerCorner, RefrigerantData upperCorner, double pressure)
            {
                bool lowerFits = lowerCorner.phase == phase;
                bool upperFits = upperCorner.phase == phase;
                if (lowerFits && upperFits)
                    return Between(T_K, lowerCorner, upperCorner);

                RefrigerantData saturated = new RefrigerantData();
                saturated.P = pressure;
                PressurePhase(fluidID, saturated, phase == Phase.Liquid ? 1 : 2);
                if (lowerFits)
                    return Between(T_K, lowerCorner, saturated);
                if (upperFits)
                    return Between(T_K, saturated, upperCorner);
                return saturated;
            }

            /// <summary>
            /// Linear interpolation by temperature between two states whose T holds kelvin; the
            /// fraction is kept within the two states.
            /// </summary>
            private static RefrigerantData Between(double T_K, RefrigerantData first, RefrigerantData second)
            {
                double fraction = second.T == first.T ? 0 : (T_K - first.T) / (second.T - first.T);
                fraction = Math.Max(0, Math.Min(1, fraction));
                RefrigerantData result = new RefrigerantData();
                result.rho = InterpolateTwoPoints(fraction, first.rho, second.rho);
                result.mu = InterpolateTwoPoints(fraction, first.mu, second.mu);
                result.Cp = InterpolateTwoPoints(fraction, first.Cp, second.Cp);
                result.k = InterpolateTwoPoints(fraction, first.k, second.k);
                result.H = InterpolateTwoPoints(fraction, first.H, second.H);
                return result;
            }
        }
    }
}
