/*
 * Holds two nested parts of CoilNEW: a lookup for localized messages and data holders for the air
 * side of a coil. Language loads its data lazily. The first call builds the table of languages.
 * The first request for a language then loads that language's string array. After that, each
 * Message value's numeric position selects its string. Air keeps air-side inputs and results in
 * the units its field comments give, plus two AirProperties instances. AirProperties adds
 * humidity, dew point and wet-bulb values on top of RefpropInterpolation.RefrigerantData. Both
 * classes have Copy methods that return clones the caller can change without affecting the
 * original.
 */
using System;

using System.Windows.Forms;

using System.Xml.Serialization;

using System.Globalization;
using System.Runtime.CompilerServices;
using System.Resources;




namespace Selleno.LordeRio
{
	public partial class CoilNEW : Coil_Interface
	{
		#region Language
		private partial class Language
		{
			#region Language: Message
			/// <summary>
			/// GetMessage turns a member into an int and uses it as the index into a language's
			/// string array, so numbering runs without gaps from 0. Inserting, removing or
			/// reordering a member shifts every later index and pairs members with the wrong
			/// strings, so new members belong at the end.
			/// </summary>
			public enum Message
			{
				AirInletHigherThanFluidInlet,
				AirInletHigherThanFluidOutlet,
				AirInletLowerThanFluidInlet,
				AirInletLowerThanFluidOutlet,
				AirTempOutOfBoundForPartload,
				FluidInletHigherThanOutlet,
				FluidInletLowerThanOutlet,
				FluidInletOutOfRange,
				FluidInletShouldBeHigherThan_XX,
				FluidInletShouldBeLowerThan_XX,
				AirConditionsOutOfRange,
				K65onlyWith5_16,
				LordeRioDLLexpired,
				PartloadOnlyForHeaterCooler,
				SurfaceTempParamOutOfRange,
				/// <summary>
				/// The explicit 15 equals the value this member would get anyway, because the
				/// fifteen members above are 0 to 14, so the run has no gap here.
				/// </summary>
				FinThicknessNotFoundForDistance = 15,
				FinThicknessNotFoundForMaterial,
				FinDistanceNotSupported_X,
				FluidNotSupported_X,
				GeometryNotSupported,
				GeometryNotSupportedForCondensers,
				GeometryNotSupportedForCoolers,
				GeometryNotSupportedForEvap,
				GeometryNotSupportedForHeaters,
				TubeThicknessNotSupportedForCondensers,
				TubeThicknessNotSupportedForEvap,
				InputDecimalError_XXX,
				InputInvalidValue_XXX,
				InputShouldBeHigherThan_XXXXX,
				InputShouldBeLowerThan_XXXXX,
				FanLossRatioNotZero,
				ManiFoldInDiameterNotSupported,
				ManifoldOutDiameterNotSupported,
				AirWetbulbHigherThanDrybulb,
				AirRelativeHumidityInvalid,
				RefpropFluidOutOfRange,
				RefpropFluidInternalError,
				RefpropInvalidFunctionCall,
				RefpropInvalidPhase_X,
				RefpropFluidNotCalculated,
				RefpropFluidNotCalculatedTwoPhase,
				RefpropFluidNotCalculated_X,
				RefpropFluidAtCritical_XX,
				AirPressureDropNotCalculated,
				CoolersFullCondensationOutRange,
				CoolersPartialCondensationOutRange,
				CoolersNoCondensationOutRange,
				CondensersOutRange,
				HeatersOutRange,
				CoolersMaxCapacityOutRange,
				CoolersFullyWetNoFlowOutRange,
				CoolersPartialWetNoFlowOutRange,
				ShuntCalculationOutRange,
				FanOutOfRange,
				FanOutOfRangeVmin,
				FanOutOfRangeVmax,
				FanCouldntCalculate,
				EvaporatorDryNoShOutRange,
				EvaporatorDryShOutRange,
				EvaporatorWetNoShOutRange,
				EvaporatorWetShOutRange,
				AirsidePressureDropErrorAtDry,
				CondenserOutletInTwoPhase,
				SubcoolingTempTooLow,
				SuperHeatingTempTooHigh,
				CoilSurfaceAreaTooSmall,
				CoilSurfaceAreaTooLarge,
				CalculationNotConverged,
				ValidationCoiType,
				ValidationModeShunt,
				ValidationModeFluidFlow,
				ValidationModeManifold,
				ValidationModeAtmosphericPressure,
				ValidationModePassOrCircuit,
				ValidationModeAirFlow,
				ValidationModeAirMoistureInlet,
				ValidationModeLoad,
				ValidationGeometryID,
				ValidationTubeMeterial,
				ValidationTubeThickness,
				ValidationFinMaterial,
				ValidationFinThickness,
				ValidationFinDistance,
				ValidationFinnedLength,
				ValidationNumberOfTubes,
				ValidationNumberOfRows,
				ValidationNumberOfCircuits,
				ValidationNumberOfPasses,
				ValidationManifoldSetCount,
				ValidationManifoldMaterial,
				ValidationInletManifoldDiameter,
				ValidationOutletManifoldDiameter,
				ValidationAtmosphericPressure,
				ValidationDensity,
				ValidationAltitude,
				ValidationAirVolumetricFlow,
				ValidationAirVelocity,
				ValidationAirMassFlow,
				ValidationAirOutletTemperature,
				ValidationAirInletTemperature,
				ValidationRelativeHumidity,
				ValidationWetbulbInletTemperature,
				ValidationModeCalculateAirPressureDropDry,
				ValidationNumberOfFans,
				ValidationOfFanRowCount,
				ValidationOfFanCountPerRow,
				ValidationFanFirstPolyFactorForPressure,
				ValidationFanSecondPolyFactorForPressure,
				ValidationFanThirdPolyFactorForPressure,
				ValidationFanFourthPolyFactorForPressure,
				ValidationFanMinimalVolumetricFlow,
				ValidationFanMaximalVolumetricFlow,
				ValidationPartloadAirOutletTemperature,
				ValidationFldID,
				ValidationMixtureRatio,
				ValidationFluidTemperatureAtInletSide,
				ValidationFluidTemperatureAtOutletSide,
				ValidationFluidVolumetricFlow,
				ValidationFluidMassFlow,
				ValidationCondensationTemperature,
				ValidationSuperHeatingTemperature,
				ValidationSubCoolingTemperature,
				ValidationAirOutletRelativeHumidity,
				ValidationManifoldConnectionPipeCount,
				ValidationEvaporatorSuperHeatAirInlet,
				ValidationCondenserSubCoolingAirInlet,
				ValidationMaterialControlForAmmonia,
				ValidationForCirculationRateForPumpEvap,
				WarningLaminarFlow,
				WarningTubeVelocity,
				WarningTubeLowerVelocity,
				WarningManifoldVelocity,
				WarningAirVelocity,
				WarningDropletEliminator,
				WarningAirVelocityCondensation,
				WarningRowPasses,
				WarningFinThickness,
				WarningFinDistance,
				WarningFanRange,
				WarningDistributorCircuits,
				WarningGeometryNotProduced_XX,
				WarningCorrugationBenefit,
				WarningSurfaceReserveOutsideOf5Percent,
				WarningOfUspmode,
				PasswordIncorrect,
				FluidPressureDropTooMuch,
				UnexpectedLicenseNotInPath,
				TubeThicknessNotFound,
				TubeMaterialNotSupported,
				FinMaterialNotSupported,
				ManifoldMaterialNotSupported,
				DatabaseFinGeometryTypeNotSupported,
				DatabaseFinTypeNotSupported,
				DatabaseGeometryIDFinIDNotSupported,
				DatabaseGeometryIDFinIDNotValid,
				DatabaseGeometryIDGeometryTypeNotSupported,
				DatabaseGeometryIDTubeDiameterNotSupported,
				DatabaseGeometryIDTubeGroovedNotSupported,
				DatabaseGeometryTypeNotSupported,
				DatabaseLoadingErrorGeometryType,
				DatabaseMaterialNotSupported,
				DatabaseTblDistributorNotLoaded,
				DatabaseTblFinNotLoaded,
				DatabaseTblGeometryTypeNotLoaded,
				DatabaseTblManifoldNotLoaded,
				TubeGroovedNotSupported,
				TubeDiameterNotSupported,
				TRandENotFound,
				ManifoldDiameterNotFound,
				GeometryTypeNotSupported,
				FinNotSupported,
				DistributorNotFound,
				DatabaseTubeGroovedDiameterNotSupported,
				DatabaseTubeDiameterTypeNotSupported,
				DatabaseTblTubeGroovedNotLoaded,
				DatabaseTblTubeDiameterNotLoaded,
				DatabaseTblTRandENotLoaded,
				DatabaseTblMaterialNotLoaded,
				TubeThicknessNotSupportedForGrooved,
				ValidationReferenceDensity,
				NoFluidDataError,
				FinThicknessNotFoundForGeometry,
				GroovedTubeNotSupportedForCO2,
				MaterialNotSupportForCO2,
				TubeDiaNotSupportForCO2,
				/// <summary>
				/// The trailing numbers are the members' numeric values, counted from
				/// AirInletHigherThanFluidInlet as 0. They stay true only while no member above is
				/// added or removed.
				/// </summary>
				MaterialNotSupportForDiameter,				// 185
				GroovedTubeNotSupportedForTubeMaterial,		// 186
				TubeDiaNotSupportedForCondenser,			// 187
				MaterialNotSupportForCondenser,				// 188
				WireMatrixReynolds,							// 189
				CoolPadVelocityLimit,                       // 190
                TurbulatorDiameterError,                    // 191
                OptimumCircuitWarning,                      // 192
                CoolPadAirOutletHigherThanFluidInlet,       // 193
                CoolPadAirOutletHigherThanFluidOutlet,      // 194
                ValidationCondenserSubCoolingCoolPadAirOutlet, // 195
                ValidationOfFreezingTemp,                    // 196
                /// <summary>
                /// Members from here to the end have no trailing number but continue the same run,
                /// 197 through 206.
                /// </summary>
                ValidationNotDecimal,
                ValidationMinimumParameter,
                ValidationMaximumParameter,
                ValidationParameterSet,
                ER_FORCER_UNKNOWNMEDIUM,
                DatabaseGeometryIDGeoTypeNotFound,
                DatabaseGeometryIDTubeDiameterNotFound,
                DatabaseGeometryIDTubeGeoFinMismatch,
                DatabaseGeometryIDFinNotFound,
                DatabaseGeometryIDTubeGroovedNotFound,
			}
			#endregion Language: Message

			#region Language: LanguageInformation
			/// <summary>
			/// Describes one language: the resource it reads from and its message strings, which
			/// are loaded lazily. The strings stay null and IsInitialized stays false until
			/// GetMessage first asks for this language.
			/// </summary>
			private class LanguageInformation
			{
				#region Language: LanguageInformation: Construction
				public LanguageInformation(string name, int ID)
				{
					this.name = name;
					this.ID = ID;
					// Starting as false makes the first GetMessage call for this language load its
					// strings.
					this.IsInitialized = false;
					// For example, name "de" with ID 3 gives
					// "Selleno.LordeRio.Language.03.de.Language". The ID is zero-padded to two
					// digits.
					resourceFile = "Selleno.LordeRio.Language." + ID.ToString("00") + "." + name + ".Language";
				}
				#endregion Language: LanguageInformation: Construction

				#region Language: LanguageInformation: Properties
				public string name { get; set; }
				public string resourceFile { get; set; }
				public int ID { get; set; }
				public bool IsInitialized { get; set; }
				#endregion Language: LanguageInformation: Properties

				#region Language: LanguageInformation: Attributes
				/// <summary>
				/// Filled by GetMessage from resourceFile and indexed by the numeric value of a
				/// Message member.
				/// </summary>
				public string[] messages = null;
				#endregion Language: LanguageInformation: Attributes
			}
			#endregion Language: LanguageInformation

			#region Language: Attributes
			/// <summary>
			/// Built once on first use. GetMessage indexes it directly with a language ID, so an
			/// entry's position is its ID. GetDefaultLanguageID skips null entries, so positions
			/// with no language may be null.
			/// </summary>
			private static LanguageInformation[] AllLanguages = null;
			#endregion Language: Attributes

			#region Language: Methods
			/// <summary>
			/// Looks up the string for a message in a language and loads data on first use. The
			/// language list is built once, and a LanguageID of 0 resolves to the UI-culture
			/// default. The chosen language's strings are loaded once, then the message's enum
			/// value is the array index.
			/// </summary>
			public static string GetMessage(Message message, int LanguageID)
			{
				if (AllLanguages == null)
				{
					// This is double-checked locking. The string literal is interned, so every
					// caller locks the same object. The second null check stops a thread that
					// waited on the lock from building the list again after another thread already
					// did.
					lock ("LordeRioDLLLanguageReadAllResources")
					{
						if (AllLanguages == null)
							AllLanguages = GetAllLanguageInformation();
					}
				}

				// Zero is not a real language index here; it means "use the default", as
				// GetDefaultLanguageID picks it.
				if (LanguageID == 0)
					LanguageID = GetDefaultLanguageID();

				// Each language's strings are loaded only when first requested. The lock uses a
				// different literal from the list lock, so loading a language does not wait on
				// building the list.
				if (!AllLanguages[LanguageID].IsInitialized)
				{
					lock ("LordeRioDLLLanguageLoadSingleLanguage")
					{
						if (!AllLanguages[LanguageID].IsInitialized)
						{
							// The strings are assigned before IsInitialized becomes true. That way
							// a thread that sees true in the outer check finds the array already
							// filled.
							AllLanguages[LanguageID].messages = GetMessagesFromResource(AllLanguages[LanguageID].resourceFile);
							AllLanguages[LanguageID].IsInitialized = true;
						}
					}
				}

				// For example, FluidInletOutOfRange has value 7 and returns messages[7]. A
				// LanguageID past the end of AllLanguages throws IndexOutOfRangeException. A null
				// entry at that position throws NullReferenceException at the IsInitialized check.
				int MessageIdx = Convert.ToInt32(message);
				return AllLanguages[LanguageID].messages[MessageIdx];
			}
			/// <summary>
			/// Picks the ID of the language whose name matches the two-letter language code of the
			/// current UI culture, and returns 1 when none matches. It builds the language list the
			/// same way GetMessage does, because it can be called on its own before any message is
			/// requested.
			/// </summary>
			public static int GetDefaultLanguageID()
			{
				int defaultLanguage = -1;

				if (AllLanguages == null)
				{
					lock ("LordeRioDLLLanguageReadAllResources")
					{
						if (AllLanguages == null)
							AllLanguages = GetAllLanguageInformation();
					}
				}

				// With a UI culture of de-DE the code is "de", so the first non-null entry named
				// "de" gives its ID. The loop stops at the first match, so if several entries
				// share a name, the earliest wins.
				for (int i = 0; i < AllLanguages.Length; i++)
					if (AllLanguages[i] != null && System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == AllLanguages[i].name)
					{
						defaultLanguage = AllLanguages[i].ID;
						break;
					}

				// When no entry matches the culture, language 1 is the fallback.
				if (defaultLanguage == -1)
					defaultLanguage = 1;

				return defaultLanguage;
			}
			#endregion Language: Methods
		}
		#endregion Language

		#region Air
		/// <summary>
		/// Holds air-side inputs and results for a coil calculation, plus two AirProperties
		/// instances. The class is marked Serializable so it can be serialized together with those
		/// AirProperties instances.
		/// </summary>
		[Serializable]
		private class Air
		{
			#region Air: Attributes
			// Inputs
			private double _v; // feet/minute, Luftstromgeschwindigkeit
			private int _ModeLoad;
			private double _mf; // lb/h, Luftmassenstrom
			private double _dP; // psi
			private double _dP_Dry; // psi
			private double _LMTD; // °F
			private double _Patmosphere; // psi
			private double _altitude; // Elevation in feets;
			private CoilNEW.AirCalculationMode _CalculationMode;
            private double _partloadOutletTemperature;

			private int _ModeAirReferenceMassFlow; // 0 = off / 1 = aus Eingangsluft bestimmen / 2 = Inputs
			private double _referenceTemperature; // to be converted, depends on mode
			private double _referenceHumidity; // wb or rel or sp
			private double _referenceDensity; // to be converted, depends on mode
			private double _referenceMoistureContent; // to be converted, depends on mode
			private double _referenceMassFlow; // lb/h
			private double _referenceVolFlow; // cfm
			private double _referenceVelocity; // feet/minute

			#endregion Air: Attributes

			#region Air: Properties
			public double v
			{
				get
				{
					return this._v;
				}
				set
				{
					this._v = value;
				}
			}
			public int ModeLoad
			{
				get
				{
					return this._ModeLoad;
				}
				set
				{
					this._ModeLoad = value;
				}
			}
			public double mf
			{
				get
				{
					return this._mf;
				}
				set
				{
					this._mf = value;
				}
			}
			public double dP
			{
				get
				{
					return this._dP;
				}
				set
				{
					this._dP = value;
				}
			}
			public double dP_Dry
			{
				get
				{
					return this._dP_Dry;
				}
				set
				{
					this._dP_Dry = value;
				}
			}
			public double LMTD
			{
				get
				{
					return this._LMTD;
				}
				set
				{
					this._LMTD = value;
				}
			}
			public double Patmosphere
			{
				get
				{
					return this._Patmosphere;
				}
				set
				{
					this._Patmosphere = value;
				}
			}
			public double altitude
			{
				get
				{
					return this._altitude;
				}
				set
				{
					this._altitude = value;
				}
			}
			public CoilNEW.AirCalculationMode CalculationMode
			{
				get
				{
					return _CalculationMode;
				}
				set
				{
					_CalculationMode = value;
				}
			}
			/// <summary>
			/// Returns a clone whose i and o are separate from this object's. Changing the clone's
			/// properties then leaves the original untouched.
			/// </summary>
			internal Air Copy()
			{
				// MemberwiseClone copies the numeric fields by value but copies i and o as
				// references. Without the two replacements below, the original and the clone would
				// share the same AirProperties objects.
				Air tmp = (Air)this.MemberwiseClone();

				if (i != null)
					tmp.i = i.Copy();
				if (o != null)
					tmp.o = o.Copy();

				return tmp;
			}
			public int ModeAirReferenceMassFlow
			{
				get { return this._ModeAirReferenceMassFlow; }
				set { this._ModeAirReferenceMassFlow = value; }
			}
			public double referenceTemperature
			{
				get { return this._referenceTemperature; }
				set { this._referenceTemperature = value; }
			}
			public double referenceHumidity
			{
				get { return this._referenceHumidity; }
				set { this._referenceHumidity = value; }
			}
			public double referenceDensity
			{
				get { return this._referenceDensity; }
				set { this._referenceDensity = value; }
			}
			public double referenceMoistureContent
			{
				get { return this._referenceMoistureContent; }
				set { this._referenceMoistureContent = value; }
			}
			public double referenceMassFlow
			{
				get { return this._referenceMassFlow; }
				set { this._referenceMassFlow = value; }
			}
			public double referenceVolFlow
			{
				get { return this._referenceVolFlow; }
				set { this._referenceVolFlow = value; }
			}
			public double referenceVelocity
			{
				get { return this._referenceVelocity; }
				set { this._referenceVelocity = value; }
			}
            public double partloadOutletTemperature
            {
                get { return this._partloadOutletTemperature; }
                set { this._partloadOutletTemperature = value; }
            }
			#endregion Air: Properties

			#region Air: Instances
			/// <summary>
			/// Both fields start as their own new instances. Copy's null checks therefore matter
			/// only if a caller later sets one of them to null.
			/// </summary>
			public AirProperties i = new AirProperties();
			public AirProperties o = new AirProperties();
			#endregion Air: Instances
		}

		/// <summary>
		/// Adds psychrometric values to the refrigerant data it inherits. Those values include
		/// relative humidity, water vapour pressures, mixture density, dew point and wet-bulb
		/// temperature. Temperatures are stored in °C, and the _K properties convert on each
		/// access.
		/// </summary>
		[Serializable]
		private class AirProperties : RefpropInterpolation.RefrigerantData
		{
			#region AirProperties: Attributes
			private double _Re = 0.0; // (-) Reynoldszahl

			private double _phi = 0.0; // (-) rel. Feuchte
			private double _Pw = 0.0; // N/m²
			private double _Pws = 0.0; // N/m²
			private double _rhoMixture = 0.0; // Dichte der Wasser-Luft Mischung

			private double _Tdew = 0.0; // °C
			private double _Twb = 0.0; // °C
			private double _v = 0;
			private double _w = 0;
			private double _vf = 0; // Spezifisches Volumen der Wasser-Luft Mischung
			#endregion AirProperties: Attributes

			#region AirProperties: Properties
			public double Re
			{
				get
				{
					return this._Re;
				}
				set
				{
					this._Re = value;
				}
			}
			public double phi
			{
				get
				{
					return this._phi;
				}
				set
				{
					this._phi = value;
				}
			}
			public double Pw
			{
				get
				{
					return this._Pw;
				}
				set
				{
					this._Pw = value;
				}
			}
			public double Pws
			{
				get
				{
					return this._Pws;
				}
				set
				{
					this._Pws = value;
				}
			}
			public double rhoMixture
			{
				get
				{
					return this._rhoMixture;
				}
				set
				{
					this._rhoMixture = value;
				}
			}
			public double Tdew
			{
				get
				{
					return this._Tdew;
				}
				set
				{
					this._Tdew = value;
				}
			}
			/// <summary>
			/// Kelvin view of Tdew. It has no field of its own: the getter converts the stored
			/// Celsius value, and the setter converts back and stores the result in Tdew.
			/// </summary>
			public double Tdew_K
			{
				get
				{
					return ConvertUnits.CelsiusToKelvin(Tdew);
				}
				set
				{
					Tdew = ConvertUnits.KelvinToCelsius(value);
				}
			}
			public double Twb
			{
				get
				{
					return this._Twb;
				}
				set
				{
					this._Twb = value;
				}
			}
			/// <summary>
			/// Works like Tdew_K but for the wet-bulb temperature, so Twb remains the only stored
			/// copy.
			/// </summary>
			public double Twb_K
			{
				get
				{
					return ConvertUnits.CelsiusToKelvin(Twb);
				}
				set
				{
					Twb = ConvertUnits.KelvinToCelsius(value);
				}
			}
			public double v
			{
				get
				{
					return this._v;
				}
				set
				{
					this._v = value;
				}
			}
			public double w
			{
				get
				{
					return this._w;
				}
				set
				{
					this._w = value;
				}
			}
			public double vf
			{
				get
				{
					return this._vf;
				}
				set
				{
					this._vf = value;
				}
			}
			#endregion AirProperties: Properties

			#region AirProperties: Methods
			/// <summary>
			/// MemberwiseClone makes a shallow copy. The fields declared in this class are all
			/// doubles, so the clone gets its own values of them.
			/// </summary>
			internal AirProperties Copy()
			{
				return (AirProperties)this.MemberwiseClone();
			}
			#endregion AirProperties: Methods
		}
		#endregion Air
	}
}
