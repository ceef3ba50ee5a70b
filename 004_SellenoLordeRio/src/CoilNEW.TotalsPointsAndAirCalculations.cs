/*
 * Holds the coil model's data records and a static set of moist-air property routines. The record
 * classes carry totals, mixture and refrigerant state, fluid properties and per-point results, and
 * their Copy methods clone nested state so a copy can be changed apart from its source.
 * AirCalculations works in kelvin and pascals. It chains saturation vapour pressure to vapour
 * pressure to humidity ratio, and builds relative humidity, dew point, wet-bulb temperature,
 * enthalpy and altitude on top of those steps. Its static coefficient sets are only read, so its
 * methods keep no state between calls.
 */
using System;
using System.Security;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 1591, 1587

namespace Selleno.LordeRio
{
    #region COM_INTERFACE

    /// <summary>
    /// The interface for COM
    /// </summary>
    public partial class CoilNEW : Coil_Interface
    {

        #region DATA_STRUCTURE

        /// <summary>
        /// Result record made up only of double properties, which is why the member-wise Copy below
        /// yields a fully independent snapshot.
        /// </summary>
        public class TotalData
        {
            /// <summary>
            /// Контрольный объемный/массовый расход,кг/с (в рассчетах не участвует,только для контроля при теплоотдаче+нагрев) 
            /// </summary>
            public double q { get; set; }

            /// <summary>
            /// О скрытой теплоте - сколько конденсируется, френку, рфа, рад. 2015
            /// </summary>
            public double qlatent { get; set; }
            public double qsensible { get; set; }

            /// <summary>
            /// Расход конденсата 
            /// </summary>
            public double condensingFlow { get; set; }


            /// <summary>
            /// Удельный тепловой поток с воздуха на единице площади 
            /// </summary>
            public double hAir { get; set; }

            /// <summary>
            /// Удельная мощность теплообмена
            /// </summary>
            public double hAirArea { get; set; }

            /// <summary>
            /// Удельный тепловой поток с жидкости на единице площади 
            /// </summary>
            public double hFluid { get; set; }

            /// <summary>
            /// Удельная мощность теплообмена
            /// </summary>
            public double hFluidArea { get; set; }

            /// <summary>
            /// Средний логарифмический температурный напор
            /// </summary>
            public double LMTD { get; set; }

            /// <summary>
            /// Средний логарифмический температурный напор
            /// </summary>
            public double LMTDArea { get; set; }

            /// <summary>
            /// Коэффициент теплоотдачи
            /// </summary>
            public double U { get; set; }

            /// <summary>
            /// Коэффициент теплоотдачи
            /// </summary>
            public double UArea { get; set; }

            /// <summary>
            /// Требуемая поверхность (для случая, когда q и kd - фиксированные)
            /// </summary>
            public double requiredSurface { get; set; }

            /// <summary>
            /// Коэффициент теплоотдачи с воздуха
            /// </summary>
            public double kgeTotal { get; set; }

            /// <summary>
            /// Коэффициент теплоотдачи с воздуха
            /// </summary>
            public double kgeTotalArea { get; set; }

            /// <summary>
            /// Полное давление, потерянное на трубах
            /// </summary>
            public double dPAirTubeArea { get; set; }

            /// <summary>
            /// Полное давление, потерянное на ребрах
            /// </summary>
            public double dPAirFinArea { get; set; }
            /// <summary>
            /// Полное давление, потерянное на воздухе
            /// </summary>
            public double dPAirArea { get; set; }

            /// <summary>
            /// Полное давление, потерянное на трубах
            /// </summary>
            public double dPTubeArea { get; set; }


            /// <summary>
            /// Полное давление, потерянное на воздухе
            /// </summary>
            public double dPAirDryArea { get; set; }


            /// <summary>
            /// Полное давление, потерянное на воздухе
            /// </summary>
            public double dPAirDry { get; set; }


            /// <summary>
            /// Теплота намерзания
            /// </summary>
            public double qFrost { get; set; }

            /// <summary>
            /// Масса намерзания
            /// </summary>
            public double mFrost { get; set; }



            public double dPFluid { get; set; }
            public double ksimax { get; set; }

            public double dtm { get; set; }

            /// <summary>
            /// Shallow clone; because every member is a double, the copy shares nothing with the
            /// original.
            /// </summary>
            public TotalData Copy()
            { return (TotalData)this.MemberwiseClone(); }
        }


        private partial class Mixture
        {
            /// <summary>
            ///   Число Рейнольдса 
            /// </summary>
            public double Re { get; set; }
            public double Tfreezing { get; set; }
            /// <summary>
            /// Kelvin view of Tfreezing: the getter converts the stored Celsius value and the
            /// setter converts back, so only the Celsius value is stored.
            /// </summary>
            public double Tfreezing_K { get { return ConvertUnits.CelsiusToKelvin(this.Tfreezing); } set { Tfreezing = ConvertUnits.KelvinToCelsius(value); } }

            public FluidCalculationMode CalculationMode { get; set; }

            public bool IsOil { get; set; }

            /// <summary>
            /// Inlet (i) and outlet (o) fluid states; Copy clones each one so a copied Mixture
            /// never edits the original's states.
            /// </summary>
            public FluidProperties i = new FluidProperties();
            public FluidProperties o = new FluidProperties();

            public Mixture Copy()
            {
                // MemberwiseClone copies the scalars; the non-null state objects are then replaced
                // with their own copies, and a null one stays null in the copy.
                var a = (Mixture)this.MemberwiseClone();
                if (this.i != null) a.i = this.i.Copy();
                if (this.o != null) a.o = this.o.Copy();
                return a;
            }
        }



        /// <summary>
        /// Refrigerant record whose Celsius temperatures also have kelvin wrappers; the four
        /// RefrigerantData members (i, o, b, d) are cloned on Copy.
        /// </summary>
        [Serializable]
        private class Refrigerant
        {
            /// <summary>
            ///  Изменение температуры хладагента
            /// </summary>
            public double dP_K { get; set; }

            /// <summary>
            ///   Число Рейнольдса 
            /// </summary>
            public double Re { get; set; }


            /// <summary>
            /// Идентификатор фреона
            /// </summary>
            public int ID { get; set; }
            public double vf { get; set; }
            public double mf { get; set; }
            public double dP { get; set; }

            public double MassMolar { get; set; }


            public double Pcondensation { get; set; }
            public double Pevaporation { get; set; }
            public double Tcondensation { get; set; }
            /// <summary>
            /// Setting Tcondensation_K stores the value as Celsius in Tcondensation, so both
            /// properties always agree.
            /// </summary>
            public double Tcondensation_K { get { return ConvertUnits.CelsiusToKelvin(this.Tcondensation); } set { Tcondensation = ConvertUnits.KelvinToCelsius(value); } }

            public double Tevaporation { get; set; }
            public double Tevaporation_K { get { return ConvertUnits.CelsiusToKelvin(this.Tevaporation); } set { Tevaporation = ConvertUnits.KelvinToCelsius(value); } }




            public double Tsubcooling { get; set; }

            public double Tsuperheating { get; set; }

            public double tubeSubCoolingRatio { get; set; }
            public double tubeSuperHeatingRatio { get; set; }
            public double tubeTwoPhaseRatio { get; set; }



            public double X { get; set; }
            public double Tcritical { get; set; }
            public double Tcritical_K { get { return ConvertUnits.CelsiusToKelvin(this.Tcritical); } set { Tcritical = ConvertUnits.KelvinToCelsius(value); } }
            public double Pcritical { get; set; }

            public double rhoCritical { get; set; }

            public RefpropInterpolation.Fluid Name { get; set; }

            /// <summary>
            /// Deep-copies each non-null RefrigerantData member after the member-wise clone, so
            /// copies can be changed apart from the source.
            /// </summary>
            public Refrigerant Copy()
            {
                var a = (Refrigerant)this.MemberwiseClone();
                if (this.i != null) a.i = this.i.Copy();
                if (this.o != null) a.o = this.o.Copy();
                if (this.b != null) a.b = this.b.Copy();
                if (this.d != null) a.d = this.d.Copy();
                return a;
            }
            public double CirculationRate { get; set; }

            public RefpropInterpolation.RefrigerantData i = new RefpropInterpolation.RefrigerantData();
            public RefpropInterpolation.RefrigerantData o = new RefpropInterpolation.RefrigerantData();

            public RefpropInterpolation.RefrigerantData b = new RefpropInterpolation.RefrigerantData();
            public RefpropInterpolation.RefrigerantData d = new RefpropInterpolation.RefrigerantData();


        }

        /// <summary>
        /// Позволяет хранить данные по параметрам рабочего тела
        /// </summary>
        [Serializable]
        private class FluidProperties : FluidMixtures.MixtureData 
        {

            /// <summary>
            /// Kelvin view over the Celsius T inherited from MixtureData; writing it stores the
            /// converted Celsius value.
            /// </summary>
            public double T_K { get { return ConvertUnits.CelsiusToKelvin(this.T); } set { T = ConvertUnits.KelvinToCelsius(value); } }


            public double H { get; set; }

            public double P { get; set; }

            public double ST { get; set; }

            /// <summary>
            /// Shallow MemberwiseClone: value members are copied, and any reference members would
            /// be shared with the source.
            /// </summary>
            internal FluidProperties Copy()
            {
                return (FluidProperties)MemberwiseClone();
            }
        }

        /// <summary>
        /// Per-point state record; besides its scalars it owns three nested objects (air,
        /// airWaterVapor, fluid) that Copy duplicates.
        /// </summary>
        private class PointData
        {
            /// <summary>
            ///  Температура гликоля,Tf,ºС
            /// </summary>
            public double tgx { get; set; }
            /// <summary>
            ///  Температура хладагента Te,ºС
            /// </summary>
            public double trx { get; set; }

            /// <summary>
            ///  Коэффициент теплоотдачи,Вт/(м2·К)
            /// </summary>
            public double Mkond { get; set; }

            /// <summary>
            /// Разность температур между гликолем и воздухом,Tf–T1,K,(-1 – если T1<Tf)
            /// </summary>
            public double dtx { get; set; }

            /// <summary>
            ///  Тепловая мощность,Вт/м
            /// </summary>
            public double tr { get; set; }


            /// <summary>
            /// Температура внутренней поверхности
            /// </summary>
            public double trx_humidityS { get; set; }

            /// <summary>
            /// Абсолютная температура инея,ºС (-73 – если нет инея)
            /// </summary>
            public double twx_abs { get; set; }

            /// <summary>
            /// X,%
            /// </summary>
            public double xv { get; set; }

            /// <summary>
            /// tЕ,ºС
            /// </summary>
            public double tax { get; set; }

            /// <summary>
            /// M1,кг/с
            /// </summary>
            public double mcondensation { get; set; }

            /// <summary>
            ///  Плотность сухого воздуха,кг/м3
            /// </summary>
            public double rhodry { get; set; }


            /// <summary>
            /// Энтальпия,кДж/кг (cухого воздуха)
            /// </summary>
            public double Hdry { get; set; }

            /// <summary>
            ///   Изобарная теплоемкость,Дж/(кг·К) (cухого воздуха)
            /// </summary>
            public double Cp { get; set; }

            /// <summary>
            ///   Число Прандтля
            /// </summary>
            public double Pr { get; set; }


            /// <summary>
            ///   W
            /// </summary>
            public double we { get; set; }

            /// <summary>
            /// λа
            /// </summary>
            public double kge { get; set; }


            public double hfg { get; set; }

            public double enthalpyOfFreezing { get; set; }



            public double CpMix { get; set; }

            public double kMix { get; set; }

            public double muMix { get; set; }

            public double rhoMix { get; set; }

            public double PrMix { get; set; }


            /// <summary>
            ///  Температура поверхности ребра (дпа)
            /// </summary>
            public double AO55 { get; set; }


            public double TfluidCorrected { get; set; }

            /// <summary>
            /// Температура на внешняей стенке
            /// </summary>
            public double Twinner { get; set; }

            public double vaporQuality { get; set; }


            /// <summary>
            /// Needs air, airWaterVapor and fluid to be non-null, because their Copy is called
            /// without a null check.
            /// </summary>
            public PointData Copy()
            {
                var a = new PointData();
                // The clone first shares the three nested objects, so the next lines replace each
                // one with its own copy.
                a = (PointData)this.MemberwiseClone();
                a.air = this.air.Copy();
                a.airWaterVapor = this.airWaterVapor.Copy();
                a.fluid = this.fluid.Copy();
                return a;
            }

            public AirData air = new AirData();
            public AirData airWaterVapor = new AirData();
            public FluidData fluid = new FluidData();
        }

        /// <summary>
        /// Moist-air routines taking temperature in kelvin, pressure in pascals, relative humidity
        /// in percent and humidity ratio in kg water per kg dry air.
        /// </summary>
        internal static class AirCalculations
        {

            /// <summary>
            /// Saturation-pressure coefficient sets: Pws uses the first one below 273.15 K and the
            /// second one at or above it.
            /// </summary>
            static CoefficientPws Pws1 = new CoefficientPws(-5674.5, 6.3925247, -0.0096778, 6.221499999999999e-07, 2.0747e-09, -9.484e-13, 4.1635019);
            static CoefficientPws Pws2 = new CoefficientPws(-5800.220600000001, 1.3914993, -0.048640239, 4.1764767999999996e-05, -1.4452093e-08, 0, 6.5459673);

            /// <summary>
            /// Dew-point coefficient sets; the second has zero cubic and power-term coefficients,
            /// so those terms drop out in its branch.
            /// </summary>
            static CoefficientTdew Tdew1 = new CoefficientTdew(6.54, 14.526, 0.7389, 0.09486, 0.4569);
            static CoefficientTdew Tdew2 = new CoefficientTdew(6.09, 12.608, 0.4984, 0.0, 0.0);

            /// <summary>
            /// Inverse of P(altitude): the exponent is 1/5.2559, so altitude(101325) returns 0 and
            /// altitude(P(h)) returns h.
            /// </summary>
            public static double altitude(double P)
            {
                return (1 - Power(P / 101325, 0.190262371810727)) / (2.25577 * Power(10, -5));
            }

            /// <summary>
            /// Moist-air enthalpy in J per kg dry air from T in kelvin; e.g. T = 293.15, w = 0.01
            /// gives (1.006·20 + 0.01·(2501 + 37.2))·1000 ≈ 45502.
            /// </summary>
            public static double H(double T, double w)//Eh 1,7
            {
                return (1.006 * (T - 273.15) + w * (2501 + 1.86 * (T - 273.15))) * 1000;
            }


            /// <summary>
            /// Pressure in Pa at an altitude in metres; P(0) = 101325, and the value falls as
            /// altitude rises.
            /// </summary>
            public static double P(double altitude)//Fl 2,6
            {
                return 101325 * Power(1 - 0.0000225577 * altitude, 5.2559);
            }

            /// <summary>
            /// Relative humidity from humidity ratio: vapour pressure is recovered by inverting
            /// w(Pw, P), then divided by saturation pressure at T.
            /// </summary>
            public static double phi1(double T, double w, double P)//Fl 2,6, EA 1,7
            {
                double result = -1;

                // Inverse of w(Pw, P); e.g. w = 0.01 at 101325 Pa gives Pw ≈ 1013.25 / 0.63198 ≈
                // 1603 Pa.
                double Pw = w * P / (w + 0.62198);//Пар давление
                result = Pw / Pws(T) * 100;
                // The result is clamped to 0–100, so supersaturated or negative inputs return the
                // nearest limit.
                if (result > 100)
                    result = 100;
                else if (result < 0)
                    result = 0;
                return result;
            }

            /// <summary>
            /// Relative humidity from dry-bulb T and wet-bulb Twb (both in kelvin) at pressure P;
            /// the result is in percent.
            /// </summary>
            public static double phi2(double T, double Twb, double P)//Fl 2,6, EA 1,7
            {
                // Equal bulbs mean saturated air, so 100 is returned without further calculation.
                if (T == Twb)
                    return 100;

                // A wet-bulb above the dry-bulb is rejected with error code 40.
                if (T < Twb)
                    throw new CalterexException(Language.Message.AirWetbulbHigherThanDrybulb, 40);

                double Pws;
                double w;
                double result;
                double dataForW;

                // First finds the saturation humidity ratio at the wet-bulb temperature, which
                // feeds the energy balance below.
                Pws = AirCalculations.Pws(Twb);
                w = 0.62198 * Pws / (P - Pws);

                // The wet-bulb energy balance turns that saturated ratio into the actual humidity
                // ratio of the air at T.
                dataForW = ((2501 - 2.325 * (Twb - 273.15)) * w - 1.006 * (T - Twb)) / (2501 + 1.86 * (T - 273.15) - 4.186 * (Twb - 273.15));

                // The saturation humidity ratio is then recomputed at the dry-bulb temperature; it
                // reuses the same variables.
                Pws = AirCalculations.Pws(T);
                w = 0.62198 * Pws / (P - Pws);
                // dataForW / w is the degree of saturation μ, and φ = μ / (1 − (1 − μ)·Pws/P),
                // scaled to percent.
                result = (dataForW / w / (1 - (1 - dataForW / w) * Pws / P)) * 100;

                return result;
            }

            /// <summary>
            /// Saturation vapour pressure in Pa: exp(a/T + b + cT + dT² + eT³ + fT⁴ + g·ln T), with
            /// the coefficient set chosen by the 273.15 K split.
            /// </summary>
            public static double Pws(double T)//5.95 gr
            {
                // Exactly 273.15 K falls into the second branch.
                if (T < 273.15)
                {
                    return exp(Pws1.a / T + Pws1.b + Pws1.c * T + Pws1.d * (T * T) + Pws1.e * (T * T * T) + Pws1.f * (T * T * T * T) + Pws1.g * ln(T));
                }
                else
                {
                    return exp(Pws2.a / T + Pws2.b + Pws2.c * T + Pws2.d * (T * T) + Pws2.e * (T * T * T) + Pws2.f * (T * T * T * T) + Pws2.g * ln(T));
                }
            }

            /// <summary>
            /// Vapour pressure as a share of saturation pressure, with phi in percent; e.g. Pws =
            /// 2339, phi = 50 gives 1169.5.
            /// </summary>
            public static double Pw(double Pws, double phi)//3.4 gr
            {
                return Pws * (phi / 100.0);
            }

            /// <summary>
            /// Dew point in kelvin from dry-bulb T and relative humidity phi.
            /// </summary>
            public static double Tdew(double T, double phi)
            {
                double x;
                double Pw;

                Pw = AirCalculations.Pw(AirCalculations.Pws(T), phi);
                // The polynomial works in kPa, which is why Pw is divided by 1000 here and in the
                // power term.
                x = ln(Pw / 1000);

                // The branch is chosen by the dry-bulb T, not by the dew point, and 273.15 itself
                // takes the second set.
                if (T > 273.15)
                    return Tdew1.a + Tdew1.b * x + Tdew1.c * (x * x) + Tdew1.d * (x * x * x) + Tdew1.e * Power(Pw / 1000, 0.1984) + 273.15;
                else
                    return Tdew2.a + Tdew2.b * x + Tdew2.c * (x * x) + Tdew2.d * (x * x * x) + Tdew2.e * Power(Pw / 1000, 0.1984) + 273.15;

            }

            /// <summary>
            /// Wet-bulb temperature in kelvin, solved by bracketing between T/10 and T until the
            /// energy balance matches the air's humidity ratio.
            /// </summary>
            public static double Twb(double T, double phi, double P)
            {
                // Relative humidity outside 0–100 is rejected with error code 41 before any
                // iteration.
                if (phi < 0 || phi > 100)
                    throw new CalterexException(Language.Message.AirRelativeHumidityInvalid, 41);

                double Twbi;
                double TwbHigh;
                double TwbLow;

                double wi, Yi, Ylo, Yhi;

                int NumberOfIterations;
                int i;

                // The guess starts at the lower bracket end, which makes the first pass take the
                // first branch below.
                Twbi = T / 10;
                TwbLow = Twbi;
                TwbHigh = T;

                // Target humidity ratio that the balance value Yi must reach.
                wi = w(T, phi, P);

                Ylo = 0;
                Yhi = 0;

                NumberOfIterations = 50;

                // At most 50 passes; if the tolerance is never met, the last estimate is returned
                // as it stands.
                for (i = 0; i < NumberOfIterations; i++)
                {
                    // Saturation humidity ratio at the current guess, fed into the same balance
                    // that phi2 uses.
                    double wsi = w(Pws(Twbi), P);
                    Yi = ((2501 - 2.325 * (Twbi - 273.15)) * wsi - 1.006 * (T - Twbi)) / (2501 + 1.86 * (T - 273.15) - 4.186 * (Twbi - 273.15));

                    // Only true on the first pass: it records Y at the low end as Ylo and moves
                    // the guess to the high end, T.
                    if (Twbi == TwbLow)
                    {
                        Twbi = TwbHigh;
                        Ylo = Yi;
                    }
                    else
                    {
                        // A balance below the target raises the lower bound, and one above it
                        // lowers the upper bound, keeping Ylo and Yhi paired with their bounds.
                        if (Yi < wi)
                        {
                            TwbLow = Twbi;
                            Ylo = Yi;
                        }
                        else if (Yi > wi)
                        {
                            TwbHigh = Twbi;
                            Yhi = Yi;
                        }
                        else break;

                        // Stops when the balance is within 1e-6 kg/kg of the target.
                        if (System.Math.Abs(Yi - wi) < 0.000001)
                        {
                            break;
                        }
                        else
                        {
                            //Считаем новое приблежение.
                            //Используем линейную формулу для поиска приближения, по которой ищется новое значение
                            double calc = (wi - Yi) / (Yhi - Ylo);
                            // Linear step: the target gap divided by the Y spread of the bracket,
                            // scaled by the bracket width, is added to the current guess.
                            Twbi = Twbi + (TwbHigh - TwbLow) * calc;
                        }

                    }

                }
                // Returns the last guess, whether the loop ended by convergence, an exact match or
                // the iteration limit.
                return Twbi;
            }

            /// <summary>
            /// расчитывает влагосодержание воздуха по давлению пара
            /// </summary>
            /// <param name="Pw">давление пара, Па</param>
            /// <param name="P">давление воздуха, Па</param>
            /// <returns>Влагосодержание, кгВ/кгС</returns>
            public static double w(double Pw, double P)//5.14 gr
            {
                // For example, Pw = 1603 Pa at P = 101325 Pa gives about 0.0100; when Pw equals P
                // the denominator is zero.
                return 0.62198 * Pw / (P - Pw);
            }

            /// <summary>
            /// Chains Pws(T) → Pw(…, phi) → w(Pw, P), so phi is in percent and T in kelvin.
            /// </summary>
            public static double w(double T, double phi, double P)
            {
                return w(Pw(Pws(T), phi), P);
            }

            /// <summary>
            /// Seven terms used by Pws in the order a/T, constant, T, T², T³, T⁴ and ln T.
            /// </summary>
            private class CoefficientPws
            {
                public double a;
                public double b;
                public double c;
                public double d;
                public double e;
                public double f;
                public double g;

                public CoefficientPws(double a, double b, double c, double d, double e, double f, double g)
                {
                    this.a = a;
                    this.b = b;
                    this.c = c;
                    this.d = d;
                    this.e = e;
                    this.f = f;
                    this.g = g;
                }
            }

            /// <summary>
            /// Five terms used by Tdew: constant, x, x², x³ and (Pw in kPa)^0.1984, where x = ln of
            /// Pw in kPa.
            /// </summary>
            private class CoefficientTdew
            {
                public double a;
                public double b;
                public double c;
                public double d;
                public double e;

                public CoefficientTdew(double a, double b, double c, double d, double e)
                {
                    this.a = a;
                    this.b = b;
                    this.c = c;
                    this.d = d;
                    this.e = e;
                }
            }


        }

        #endregion





    }

    #endregion
}
