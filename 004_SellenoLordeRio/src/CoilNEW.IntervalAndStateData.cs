/*
 * Declares the nested data holders that CoilNEW uses during a coil calculation: per-interval
 * results, air and fluid state, running totals, and snapshots of points, intervals and totals for
 * heater-cooler, condenser and evaporator runs. IntervalData, AirData and FluidData can each
 * produce a copy. IntervalData gives its copy a separate AirData, so later edits to one interval's
 * air do not reach the other. Smaller helpers hold estimation and temperature-control state,
 * convert between Celsius and Kelvin, and carry an exception with a Language.Message id, an error
 * number and message values. The Language part lists language codes with numeric IDs and loads one
 * string per Message enum value from a resource.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using System.Reflection;//Asamblinin icindeki typeleri ogrenmek veya invoke ile call yapabilmek icin eklendi
using System.Runtime.InteropServices;//COM integration icin
using System.Runtime.Serialization;
using System.Windows.Forms;
#endregion
namespace Selleno.LordeRio
{
    #region Coil Class
    public partial class CoilNEW : Coil_Interface
    {
        #region Class for the TotalData
        /// <summary>
        /// Adds three separate TotalData accumulators, TP, SH and SC, on top of the inherited
        /// TotalData fields. The constructor creates all three, so callers can write into them
        /// straight away without null checks.
        /// </summary>
        public class TotalDataCondenser : TotalData
        {
            public TotalDataCondenser()
            {
                TP = new TotalData();
                SH = new TotalData();
                SC = new TotalData();
            }
            public TotalData TP;
            public TotalData SH;
            public TotalData SC;
        }
        /// <summary>
        /// Built like the condenser total but with only the TP and SH sub-totals, plus flow-pattern
        /// values that are plain storage with no checks. flowtype and flowtypeID are separate
        /// fields, and nothing here keeps them in agreement.
        /// </summary>
        private class TotalDataEvaporator : TotalData
        {
            public TotalDataEvaporator()
            {
                TP = new TotalData();
                SH = new TotalData();
            }
            public TotalData TP;
            public TotalData SH;
            #region Properties for Condensing

            private String _flowtype;
            public String flowtype { get { return _flowtype; } set { _flowtype = value; } }
            private int _flowtypeID;
            public int flowtypeID { get { return _flowtypeID; } set { _flowtypeID = value; } }
            private Double _Gstrat;
            public Double Gstrat { get { return _Gstrat; } set { _Gstrat = value; } }
            private Double _Gwavy;
            public Double Gwavy { get { return _Gwavy; } set { _Gwavy = value; } }
            private Double _Gmist;
            public Double Gmist { get { return _Gmist; } set { _Gmist = value; } }
            private Double _xIA;
            public Double xIA { get { return _xIA; } set { _xIA = value; } }
            private Double _teta_stratwavy;
            public Double teta_stratwavy { get { return _teta_stratwavy; } set { _teta_stratwavy = value; } }
            #endregion


        }
        /// <summary>
        /// Holds the results for one interval of the coil: heat flows, coefficients, pressure drops
        /// and air state. Numeric fields start at 0, and condensation and frost start false, so a
        /// fresh instance reads as a dry, frost-free interval until a calculation sets them.
        /// </summary>
        private class IntervalData
        {
            #region Properties


            public IntervalData() { }
            private Double _qlatent;
            public Double qlatent { get { return _qlatent; } set { _qlatent = value; } }
            private Double _qsensible;
            public Double qsensible { get { return _qsensible; } set { _qsensible = value; } }
            private Double _qtotal;
            public Double qtotal { get { return _qtotal; } set { _qtotal = value; } }
            private Double _dh;
            public Double dh { get { return _dh; } set { _dh = value; } }
            private Double _U;
            public Double U { get { return _U; } set { _U = value; } }
            private Double _mcondensation;
            public Double mcondensation { get { return _mcondensation; } set { _mcondensation = value; } }
            private Double _mFrost;
            public Double mFrost { get { return _mFrost; } set { _mFrost = value; } }

            private Double _dtmx;
            public Double dtmx { get { return _dtmx; } set { _dtmx = value; } }
            private Double _area;
            public Double area { get { return _area; } set { _area = value; } }
            private Double _alfaAir;
            public Double alfaAir { get { return _alfaAir; } set { _alfaAir = value; } }
            private Double _alfaFluid;
            public Double alfaFluid { get { return _alfaFluid; } set { _alfaFluid = value; } }
            private Double _kge;
            public Double kge { get { return _kge; } set { _kge = value; } }
            private bool _condensation = false;
            public bool condensation { get { return _condensation; } set { _condensation = value; } }
            private bool _frost = false;
            public bool frost { get { return _frost; } set { _frost = value; } }
            private Double _dPTube;
            public Double dPTube { get { return _dPTube; } set { _dPTube = value; } }
            private Double _dPBend;
            public Double dPBend { get { return _dPBend; } set { _dPBend = value; } }
            private Double _hAir;
            public Double hAir { get { return _hAir; } set { _hAir = value; } }
            private Double _hFluid;
            public Double hFluid { get { return _hFluid; } set { _hFluid = value; } }
            private Double _dPAirTube;
            public Double dPAirTube { get { return _dPAirTube; } set { _dPAirTube = value; } }
            private Double _dPAirFin;
            public Double dPAirFin { get { return _dPAirFin; } set { _dPAirFin = value; } }
            private Double _dPair;
            public Double dPair { get { return _dPair; } set { _dPair = value; } }

            private Double _hFluidRefToArea;
            public Double hFluidRefToArea { get { return _hFluidRefToArea; } set { _hFluidRefToArea = value; } }
            private Double _hAirTotal;
            public Double hAirTotal { get { return _hAirTotal; } set { _hAirTotal = value; } }
            private Double _Cp;
            public Double Cp { get { return _Cp; } set { _Cp = value; } }
            private Double _qFrost;
            public Double qFrost { get { return _qFrost; } set { _qFrost = value; } }
            private Double _dPAirDry;
            public Double dPAirDry { get { return _dPAirDry; } set { _dPAirDry = value; } }
            private Double _hAir1;
            public Double hAir1 { get { return _hAir1; } set { _hAir1 = value; } }
            private Double _hAir2;
            public Double hAir2 { get { return _hAir2; } set { _hAir2 = value; } }

            private Double _Utubeair;
            public Double Utubeair { get { return _Utubeair; } set { _Utubeair = value; } }
           

            /// <summary>
            /// This is the only reference-type field in IntervalData, and the only one Copy
            /// replaces with a separate object. Every other field is a Double or bool, so
            /// MemberwiseClone already copies it by value.
            /// </summary>
            private AirData _air;
            public AirData air { get { return _air; } set { _air = value; } } //LMTD and Kern model variables

            private Double _p;
            public Double p { get { return _p; } set { _p = value; } }
            private Double _q;
            public Double q { get { return _q; } set { _q = value; } }
            private Double _r;
            public Double r { get { return _r; } set { _r = value; } }
            private Double _s;
            public Double s { get { return _s; } set { _s = value; } }
            private Double _dtm;
            public Double dtm { get { return _dtm; } set { _dtm = value; } }

            private Double _dPTubeZeller;
            public Double dPTubeZeller { get { return _dPTubeZeller; } set { _dPTubeZeller = value; } }

            #endregion
            #region Methods to Copy Object

            /// <summary>
            /// Returns an independent copy of this interval, so a caller can store or change it
            /// without touching the working interval.
            /// </summary>
            public IntervalData Copy()
            {
                IntervalData data = new IntervalData();
                // MemberwiseClone creates a new object and copies each field one by one. After
                // this line the copy still points at the same AirData as the original.
                data = (IntervalData)this.MemberwiseClone();
                // A null air is left as null in the copy. Otherwise the copy gets its own AirData,
                // so later writing to data.air.T does not change this interval. AirData.Copy is
                // itself a shallow clone, so reference fields inside AirData stay shared.
                if (air != null)
                {
                    data.air = new AirData();
                    data.air = air.Copy();
                }
                return data;
            }

    

            #endregion
        }
        /// <summary>
        /// Air state built on RefrigerantData, adding a pressure drop, Reynolds and Nusselt
        /// numbers, humidity values and velocities. Every added member is plain storage except T_K.
        /// </summary>
        private class AirData : RefpropInterpolation.RefrigerantData
        {
            #region propertiies
            private Double _dP;
            private Double _Re;
            private Double _phi;
            private Double _Pw;

            public Double dP
            {
                get { return _dP; }
                set
                {
                    _dP = value;
                }
            }
            public Double Re { get { return _Re; } set { _Re = value; } }
            public Double phi { get { return _phi; } set { _phi = value; } }
            public Double Pw { get { return _Pw; } set { _Pw = value; } }
            /// <summary>
            /// T_K has no field of its own; it reads and writes the inherited T, which holds
            /// Celsius. Example: T = 25 reads back as 298.15, and setting T_K = 273.15 stores T =
            /// 0.
            /// </summary>
            public Double T_K { get { return ConvertUnits.CelsiusToKelvin(this.T); } set { this.T = ConvertUnits.KelvinToCelsius(value); } }

            private Double _w;
            public Double w { get { return _w; } set { _w = value; } }

            private Double _vf;
            public Double vf { get { return _vf; } set { _vf = value; } }
            private Double _Nu;
            public Double Nu { get { return _Nu; } set { _Nu = value; } }

            private Double _CpVapor;
            public Double CpVapor { get { return _CpVapor; } set { _CpVapor = value; } }

            private Double _velocity;
            public Double velocity { get { return _velocity; } set { _velocity = value; } }
            #endregion propertiies

            #region Methods
            /// <summary>
            /// A shallow clone that copies every field, including those inherited from
            /// RefrigerantData. Any reference-type fields end up shared between the copy and the
            /// original.
            /// </summary>
            internal AirData Copy()
            {
                return (AirData)this.MemberwiseClone();
            }
            #endregion Methods

            private Double _v;
            public Double v { get { return _v; } set { _v = value; } }

        }
        /// <summary>
        /// Fluid-side state built on FluidProperties, with a tube pressure drop and flow numbers.
        /// Its Copy is a shallow MemberwiseClone, the same as in AirData.
        /// </summary>
        private class FluidData : FluidProperties
        {

            #region propertiies
            private Double _dPTube;
            private Double _vf;
            private Double _Re;
            private Double _Nu;

            public Double dPTube
            {
                get { return _dPTube; }
                set { _dPTube = value; }
            }
            public Double vf { get { return _vf; } set { _vf = value; } }
            public Double Re { get { return _Re; } set { _Re = value; } }
            public Double Nu { get { return _Nu; } set { _Nu = value; } }
            #endregion propertiies

            #region Methods
            internal FluidData Copy()
            {
                return (FluidData)this.MemberwiseClone();
            }
            #endregion Methods
        }
        #endregion
        #region Storing Coil Data Information for HeaterCooler 
        /// <summary>
        /// Keeps a full heater-cooler result together: every point and interval, the totals, and
        /// the air, fluid and coil objects they came from. Unlike the condenser and evaporator
        /// holders, its constructor allocates all arrays.
        /// </summary>
        private class PreviousDataHeaterCooler
        {
            public PointData[] point;
            public IntervalData[] interval;
            public TotalData totalInfo;
            #region Parameters
            private Double _minSurfaceReserve;
            public double minSurfaceReserve { get { return _minSurfaceReserve; } set { _minSurfaceReserve = value; } }
            private Air _air;
            public Air air { get { return _air; } set { _air = value; } }
            private Mixture _fluid;
            public Mixture fluid { get { return _fluid; } set { _fluid = value; } }
            private CoilProperties _coil;
            public CoilProperties coil { get { return _coil; } set { _coil = value; } }
            #endregion

            #region Methods
            /// <summary>
            /// Constructor is used in order to store coil in the object for Heater_Cooler
            /// </summary>

            public PreviousDataHeaterCooler()
            {
                totalInfo = new TotalData();
                // Points mark the boundaries between intervals, so there is one more point than
                // intervals. Example: NrOfIntervals = 10 gives 11 points (index 0 to 10) and 10
                // intervals (index 0 to 9). Both sizes are fixed when the object is built and
                // never grow.
                point = new PointData[NrOfIntervals + 1];
                interval = new IntervalData[NrOfIntervals];
                // The reserve starts at 100 until it is set.
                minSurfaceReserve = 100;
                // A single loop fills both arrays. The guard skips interval index NrOfIntervals,
                // which is past the end of interval, so no slot in either array is left null.
                for (int i = 0; i < NrOfIntervals + 1; i++)
                {
                    point[i] = new PointData();
                    if (i < NrOfIntervals) interval[i] = new IntervalData();
                }
            }
            #endregion
        }
        #endregion
        #region Storing Coil Data Information for Condenser  
        /// <summary>
        /// Has no constructor, so the point arrays, interval arrays and totalInfo stay null, and
        /// minSurfaceReserve stays 0, until a caller assigns them. The data is split into SH, 2P
        /// and SC sections, each with its own point and interval arrays.
        /// </summary>
        private class PreviousDataCondenser
        {
            public PointData[] pointSH;
            public PointData[] point2P;
            public PointData[] pointSC;
            public IntervalData[] intervalSH;
            public IntervalData[] interval2P;
            public IntervalData[] intervalSC;
            public TotalDataCondenser totalInfo;
            #region Parameters
            private Double _minSurfaceReserve;
            public double minSurfaceReserve { get { return _minSurfaceReserve; } set { _minSurfaceReserve = value; } }
            private Air _air;
            public Air air { get { return _air; } set { _air = value; } }
            private Refrigerant _fluid;
            public Refrigerant fluid { get { return _fluid; } set { _fluid = value; } }
            private CoilProperties _coil;
            public CoilProperties coil { get { return _coil; } set { _coil = value; } }
            #endregion
        }
        #endregion
        #region Storing Coil Data Information for Evaporator 
        /// <summary>
        /// Matches the condenser holder but has no SC section and uses TotalDataEvaporator for the
        /// totals. Nothing is allocated on construction, so every array and totalInfo start null.
        /// </summary>
        private class PreviousDataEvaporator
        {
            public PointData[] pointSH;
            public PointData[] point2P;
            public IntervalData[] intervalSH;
            public IntervalData[] interval2P;
            public TotalDataEvaporator totalInfo;
            #region Parameters
            private Double _minSurfaceReserve;
            public double minSurfaceReserve { get { return _minSurfaceReserve; } set { _minSurfaceReserve = value; } }
            private Air _air;
            public Air air { get { return _air; } set { _air = value; } }
            private Refrigerant _fluid;
            public Refrigerant fluid { get { return _fluid; } set { _fluid = value; } }
            private CoilProperties _coil;
            public CoilProperties coil { get { return _coil; } set { _coil = value; } }
            #endregion
        }
        #endregion
        #region Class for Estimating Fluid's Temperature (Otherwise inlet and outlet for 3 different fluids are required)

        /// <summary>
        /// Plain settable storage for the values used while estimating a fluid temperature. No
        /// property checks or links another; for example, Tmin is not kept below Tmax here.
        /// </summary>
        private class EstimationInformation
        {
            private double _T; private double _surfaceReserve; private double _Tmax; private double _Tmin;
            private double _kge; private double _TemperatureLoss;
            private double _massFlow; private double _hfluid; private double _U; private double _epsilon;
            private double _eps_atMinPozitiveSR; private double _eps_atMaxNegaticeSR;
            private double _MinPozitiveSR; private double _MaxNegaticeSR;

            public double T { get { return _T; } set { _T = value; } }
            public double surfaceReserve { get { return _surfaceReserve; } set { _surfaceReserve = value; } }
            public double Tmax { get { return _Tmax; } set { _Tmax = value; } }
            public double Tmin { get { return _Tmin; } set { _Tmin = value; } }
            public double kge { get { return _kge; } set { _kge = value; } }
            public double TemperatureLoss { get { return _TemperatureLoss; } set { _TemperatureLoss = value; } }
            public double massFlow { get { return _massFlow; } set { _massFlow = value; } }
            public double hfluid { get { return _hfluid; } set { _hfluid = value; } }
            public double U { get { return _U; } set { _U = value; } }
            public double epsilon { get { return _epsilon; } set { _epsilon = value; } }
            public double eps_atMinPozitiveSR { get { return _eps_atMinPozitiveSR; } set { _eps_atMinPozitiveSR = value; } }
            public double eps_atMaxNegaticeSR { get { return _eps_atMaxNegaticeSR; } set { _eps_atMaxNegaticeSR = value; } }
            public double MinPozitiveSR { get { return _MinPozitiveSR; } set { _MinPozitiveSR = value; } }
            public double MaxNegaticeSR { get { return _MaxNegaticeSR; } set { _MaxNegaticeSR = value; } }
        }
        /// <summary>
        /// Public fields with no constructor, so all four values start at 0 until set.
        /// </summary>
        private class EstimationInformationWithFlow
        {
            public double TfluidOutlet;
            public double massFlow;
            public double Tmax;
            public double Tmin;
        }
        /// <summary>
        /// Flags default to false and limits to 0, so a new instance reports no condition as set
        /// until a caller fills it in.
        /// </summary>
        private class TemperatureControl
        {
            public bool AirOutTempNearTheoMax;
            public bool AirOutTempNearTheoMin;
            public bool PositiveSR;
            public bool NegativeSR;
            public bool CheckForTheoMaxMin;
            public bool FldOutletTempOutsideLimits;
            public bool EpsilonNearTheoMax;

            public double MaxT_Theoretical;
            public double MinT_Theoretical;
            public double eps_max;
            public double eps_min;
        }

        #endregion Class for Estimating Fluid's Temperature
        #region Class for Converting Units
        /// <summary>
        /// Basic algebra for changing temperature units
        /// </summary>
        internal static class ConvertUnits
        {
            public static Double CelsiusToKelvin(Double Celcius)
            {
                // Rounding to 12 decimal places trims the tiny floating-point remainder that
                // adding 273.15 can leave, so 25 gives 298.15. KelvinToCelsius rounds the same
                // way, so a round trip returns the starting value to 12 decimals.
                return Math.Round(Celcius + 273.15, 12);
            }
            public static Double KelvinToCelsius(Double Kelvin)
            {
                return Math.Round(Kelvin - 273.15, 12);
            }
        }
        #endregion
        #region Exception Handling
        /// <summary>
        /// Marked serializable, but only the protected constructor below handles deserialization,
        /// and it restores base Exception data alone.
        /// </summary>
        [Serializable]
        class CalterexException : Exception
        {
            private int _errorNumber;
            public int ErrorNumber { get { return this._errorNumber; } private set { _errorNumber = value; } }
            /// <summary>
            /// Set through the constructors; an instance built with the parameterless constructor
            /// leaves this null.
            /// </summary>
            Language.Message _message;
            /// <summary>
            /// This hides Exception.Message rather than overriding it. Code holding the object as a
            /// plain Exception reads the base string, not this Language.Message, so catch
            /// CalterexException by its own type to get the message id.
            /// </summary>
            public new Language.Message Message { get { return this._message; } private set { _message = value; } }

            /// <summary>
            /// Leaves ErrorNumber at 0, and Message and MessageValues at null.
            /// </summary>
            public CalterexException()
            {
            }

            /// <summary>
            /// No text is passed to the base constructor, so the base Exception.Message holds the
            /// framework's default text. The Language.Message id is what identifies the error, and
            /// MessageValues stays null.
            /// </summary>
            public CalterexException(Language.Message message, int ErrorNumber)
            {
                this.Message = message;
                this.ErrorNumber = ErrorNumber;
            }

            /// <summary>
            /// Stores the given list reference as is, so later changes to the caller's list show up
            /// in MessageValues. A null list is accepted.
            /// </summary>
            public CalterexException(Language.Message message, List<string> messageValues, int ErrorNumber)
            {
                this.Message = message;
                this.ErrorNumber = ErrorNumber;
                this.MessageValues = messageValues;
            }

            /// <summary>
            /// Only passes info and context to the base Exception; this constructor sets none of
            /// ErrorNumber, Message or MessageValues.
            /// </summary>
            protected CalterexException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            private List<String> _messageValues;
            public List<string> MessageValues
            {
                get { return _messageValues; }
                set { _messageValues = value; }
            }

        }
        #endregion
        #region Language
        private partial class Language
        {
            /// <summary>
            /// Each entry pairs a culture code with a numeric ID. IDs need not be contiguous, but
            /// they must be non-negative, because GetAllLanguageInformation uses them as array
            /// indexes.
            /// </summary>
            private static List<LanguageInformation> GetLanguageDefinitions()
            {
                List<LanguageInformation> LIs = new List<LanguageInformation>();
                LIs.Add(new LanguageInformation("en", 1));//English
                LIs.Add(new LanguageInformation("tr", 2));//Turkish
                LIs.Add(new LanguageInformation("nl", 3));//Dutch
                LIs.Add(new LanguageInformation("de", 4));//German
                return LIs;
            }
            /// <summary>
            /// Builds a lookup array indexed directly by language ID. With IDs 1 to 4 the array has
            /// 5 slots, and slot 0 is null. Gaps in the IDs stay null, a duplicate ID keeps the
            /// entry that comes later in the list, and an empty list gives a single null slot.
            /// </summary>
            private static LanguageInformation[] GetAllLanguageInformation()
            {
                List<LanguageInformation> LIs = GetLanguageDefinitions();
                int MaxID = 0;
                Int32 i = 0; for (; i < LIs.Count; i++) { if (MaxID < LIs[i].ID) MaxID = LIs[i].ID; }
                LanguageInformation[] AllInfos = new LanguageInformation[MaxID + 1];
                i = 0; for (; i < LIs.Count; i++) { AllInfos[LIs[i].ID] = LIs[i]; }
                return AllInfos;
            }


            private static String[] GetMessagesFromResource(String LanguageResource)
            {
                // The array is sized by the number of Message values and indexed by each value's
                // integer, so the enum values must run from 0 to count minus 1. A larger value
                // throws IndexOutOfRangeException, which the catch below reports as missing text.
                String[] Messages = new String[Enum.GetValues(typeof(Message)).Length];
                String s = Assembly.GetAssembly(typeof(CoilNEW.Language)).ToString();
                // Looks up the base name LanguageResource in the assembly that contains Language.
                // GetString with no culture argument uses the current UI culture and falls back to
                // the neutral resources.
                ResourceManager rm = new ResourceManager(LanguageResource, Assembly.GetAssembly(typeof(Language)));
                foreach (Message message in Enum.GetValues(typeof(Message)))
                {
                    try
                    {
                        Messages[Convert.ToInt32(message)] = rm.GetString(message.ToString());
                        // An empty string is treated as missing text and thrown here, so the catch
                        // turns it into the same error as a failed lookup.
                        if (Messages[Convert.ToInt32(message)] == "") throw new Exception();
                    }
                    catch (Exception)
                    {
                        // Any failure, including a resource set that cannot be found, becomes a
                        // plain Exception naming the Message key. Loading stops at the first
                        // failing key, so no partly filled array is returned.
                        throw new Exception("The error text of " + message.ToString() + " is not found in the language resource");
                    }
                }
                return Messages;
            }


        }
        #endregion
    }
    #endregion
}
