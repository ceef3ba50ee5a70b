/*
 * Declares the nested record types and enums for coil database entries (tube grooves, geometries,
 * manifolds, tube diameters, materials, fins, TR and E tables), and loads refrigerant property
 * tables from XML resources embedded in the assembly. Most record types just keep their
 * constructor arguments, but Geometry and GeometryType divide their length inputs by 1000, and
 * ManifoldProperty derives an inner diameter. RefpropInterpolation's static constructor sizes a
 * shared array with one slot per Fluid value. LoadRefrigerant fills a slot on first request: it
 * reads the general table-info resource, finds the fluid's row, opens the fluid's own resource,
 * and builds bubble and dew point lists, a pressure-temperature grid and critical point data. The
 * grid builder places each row of each isobar table at an index computed from its temperature, and
 * rejects rows that do not fall on the grid.
 */
namespace Selleno.LordeRio
{
	using System;
	using System.Linq;
	using System.Data;
	using System.IO;
	using System.Reflection;
	using System.Globalization;
	using System.Windows.Forms;

	public partial class CoilNEW : Coil_Interface
	{
		#region class Database
		private partial class Database
		{
			#region sub-class
			public partial class TubeGrooved
			{
				public int GrooveCount
				{
					get { return this._GrooveCount; }
					private set { this._GrooveCount = value; }
				}
				public double GrooveHeight
				{
					get { return this._GrooveHeight; }
					private set { this._GrooveHeight = value; }
				}
				public int TubeDiameter
				{
					get { return this._TubeDiameter; }
					private set { this._TubeDiameter = value; }
				}
				public double Apex
				{
					get { return this._Apex; }
					private set { this._Apex = value; }
				}
				public double Helix
				{
					get { return this._Helix; }
					private set { this._Helix = value; }
				}
				public double WeightPerMeter
				{
					get { return this._WeightPerMeter; }
					private set { this._WeightPerMeter = value; }
				}
				/// <summary>
				/// MemberwiseClone makes a shallow copy. The properties above are all int or
				/// double, so changing the copy does not change the original.
				/// </summary>
				public TubeGrooved Copy()
				{
					return (TubeGrooved)this.MemberwiseClone();
				}
			}
			
			/// <summary>
			/// Pairs a table type with its data rows. The array is stored as passed, not copied, so
			/// later changes made by the caller show up here.
			/// </summary>
			public class TRandETableGroup
			{
				public TRandETableType TRandETableType;
				public TRandEData[] TRandE;
				public TRandETableGroup(TRandETableType TRandETableType, TRandEData[] TRandE)
				{
					this.TRandETableType = TRandETableType;
					this.TRandE = TRandE;
				}
			}
			
			/// <summary>
			/// Fields are public and set once by the constructor. TRByRow keeps the caller's array
			/// by reference.
			/// </summary>
			public class TRandEData
			{
				public double[] TRByRow;
				public double E;			// [W]
				public int ManifoldDiameterID;
				public TRandEData(double[] TRByRow, double E, int ManifoldDiameterID)
				{
					this.TRByRow = TRByRow;
					this.E = E;
					this.ManifoldDiameterID = ManifoldDiameterID;
				}
			}
			
			public class Geometry
			{
				private int Item_ID;
				private string Item_Name;
				private bool Item_IsStandard;						// Relates to ARI Circuitry tables
				private int Item_GeometryTypeID;
				private int Item_TubeDiameterID;					// [Database.TubeDiameter.ID]
				private TubePatternType Item_TubePattern;
				private int Item_FinID;								// [Database.Fin.ID]
				private int Item_TubeGroovedIDCondenser;			// [-]; -1 == No tubegroove
				private int Item_TubeGroovedIDEvaporator;			// [-]; -1 == No tubegroove
				private int Item_TubeGroovedIDEvaporatorCO2;		// [-]; -1 == No tubegroove
				private double Item_LR;								// [m]
				private double Item_HR;								// [m]
				private bool Item_IsEuroventCertified;
				
				/// <summary>
				/// Callers must pass arguments in this order: TubeGroovedIDEvaporatorCO2 comes
				/// last, after IsEuroventCertified, which differs from the field order. LR and HR
				/// are divided by 1000 so they are stored in metres, as the field comments mark;
				/// for example, LR = 25 becomes 0.025.
				/// </summary>
				public Geometry(int ID, string Name, bool IsStandard, int GeometryTypeID, int TubeDiameterID, TubePatternType TubePattern, int FinID, int TubeGroovedIDCondenser, int TubeGroovedIDEvaporator, double LR, double HR, bool IsEuroventCertified, int TubeGroovedIDEvaporatorCO2)
				{
					this.ID = ID;
					this.Name = Name;
					this.IsStandard = IsStandard;
					this.GeometryTypeID = GeometryTypeID;
					this.TubeDiameterID = TubeDiameterID;
					this.TubePattern = TubePattern;
					this.FinID = FinID;
					this.TubeGroovedIDCondenser = TubeGroovedIDCondenser;
					this.TubeGroovedIDEvaporator = TubeGroovedIDEvaporator;
					this.TubeGroovedIDEvaporatorCO2 = TubeGroovedIDEvaporatorCO2;
					this.LR = LR / 1000;
					this.HR = HR / 1000;
					this.IsEuroventCertified = IsEuroventCertified;
				}
				public int ID
				{
					get { return this.Item_ID; }
					private set { this.Item_ID = value; }
				}
				public string Name
				{
					get { return this.Item_Name; }
					private set { this.Item_Name = value; }
				}
				public bool IsStandard
				{
					get { return this.Item_IsStandard; }
					private set { this.Item_IsStandard = value; }
				}
				public int GeometryTypeID
				{
					get { return this.Item_GeometryTypeID; }
					private set { this.Item_GeometryTypeID = value; }
				}
				public int TubeDiameterID
				{
					get { return this.Item_TubeDiameterID; }
					private set { this.Item_TubeDiameterID = value; }
				}
				public TubePatternType TubePattern
				{
					get { return this.Item_TubePattern; }
					private set { this.Item_TubePattern = value; }
				}
				public int FinID
				{
					get { return this.Item_FinID; }
					private set { this.Item_FinID = value; }
				}
				public int TubeGroovedIDCondenser
				{
					get { return this.Item_TubeGroovedIDCondenser; }
					private set { this.Item_TubeGroovedIDCondenser = value; }
				}
				public int TubeGroovedIDEvaporator
				{
					get { return this.Item_TubeGroovedIDEvaporator; }
					private set { this.Item_TubeGroovedIDEvaporator = value; }
				}
				public int TubeGroovedIDEvaporatorCO2
				{
					get { return this.Item_TubeGroovedIDEvaporatorCO2; }
					private set { this.Item_TubeGroovedIDEvaporatorCO2 = value; }
				}
				public double LR
				{
					get { return this.Item_LR; }
					private set { this.Item_LR = value; }
				}
				public double HR
				{
					get { return this.Item_HR; }
					// Unlike the other properties, this setter is public, so HR can change after
					// construction. Values assigned here are stored as given, without the division
					// by 1000 the constructor applies, so they must already be in metres.
					set { this.Item_HR = value; }
				}
				public bool IsEuroventCertified
				{
					get { return this.Item_IsEuroventCertified; }
					private set{ this.Item_IsEuroventCertified = value; }
				}
			}
			
			/// <summary>
			/// Groups the manifold sizes available for one material. The array is kept by
			/// reference.
			/// </summary>
			public class ManifoldGroup
			{
				private MaterialType Item_MaterialType;
				private ManifoldProperty[] Item_ManifoldArray;
				public ManifoldGroup(MaterialType MaterialType, ManifoldProperty[] ManifoldArray)
				{
					this.MaterialType = MaterialType;
					this.ManifoldArray = ManifoldArray;
				}
				public MaterialType MaterialType
				{
					get { return this.Item_MaterialType; }
					private set { this.Item_MaterialType = value; }
				}
				public ManifoldProperty[] ManifoldArray
				{
					get { return this.Item_ManifoldArray; }
					private set { this.Item_ManifoldArray = value; }
				}
			}
			
			public class ManifoldProperty
			{
				private int Item_ID;
				private string Item_Name;
				private double Item_InnerDiameter;
				private double Item_OuterDiameter;
				private double Item_Thickness;
				
				/// <summary>
				/// Inner diameter is derived as the outer diameter minus twice the wall thickness,
				/// in the same units as the inputs. For example, OuterDiameter 28 and Thickness 1
				/// give 26. No range check is made, so a thick wall can produce a zero or negative
				/// value.
				/// </summary>
				public ManifoldProperty(int ID, string Name, double OuterDiameter, double Thickness)
				{
					this.ID = ID;
					this.Name = Name;
					this.InnerDiameter = OuterDiameter - 2 * Thickness;
					this.OuterDiameter = OuterDiameter;
					this.Thickness = Thickness;
				}
				public int ID
				{
					get { return this.Item_ID; }
					private set { this.Item_ID = value; }
				}
				public string Name
				{
					get { return this.Item_Name; }
					private set { this.Item_Name = value; }
				}
				public double InnerDiameter
				{
					get { return this.Item_InnerDiameter; }
					private set { this.Item_InnerDiameter = value; }
				}
				public double OuterDiameter
				{
					get { return this.Item_OuterDiameter; }
					private set { this.Item_OuterDiameter = value; }
				}
				public double Thickness
				{
					get { return this.Item_Thickness; }
					private set { this.Item_Thickness = value; }
				}
			}
			
			/// <summary>
			/// XT and XL are the two pitch values, marked [m] on their fields. TRandEGroup selects
			/// which TR and E table applies to this geometry type.
			/// </summary>
			public class GeometryType
			{
				int Item_ID;
				string Item_name;
				double Item_XT;										// [m]
				double Item_XL;										// [m]
				private TRandETableType Item_TRandEGroup;
				private GeometryTypeID Item_geometryTypeID;
				
				public GeometryType(int ID, string name, double XT, double XL, TRandETableType TRandEGroupID, GeometryTypeID geometryTypeID)
				{
					this.ID = ID;
					this.name = name;
					// Division by 1000 converts the constructor inputs to the metres stored in the
					// fields; for example, XT = 25 is stored as 0.025.
					this.XT = XT / 1000;
					this.XL = XL / 1000;
					this.TRandEGroup = TRandEGroupID;
					this.geometryTypeID = geometryTypeID;
				}
				public int ID
				{
					get { return this.Item_ID; }
					private set { this.Item_ID = value; }
				}
				public string name
				{
					get { return this.Item_name; }
					private set { this.Item_name = value; }
				}
				public double XT
				{
					get { return this.Item_XT; }
					private set { this.Item_XT = value; }
				}
				public double XL
				{
					get { return this.Item_XL; }
					private set { this.Item_XL = value; }
				}
				public TRandETableType TRandEGroup
				{
					get { return this.Item_TRandEGroup; }
					private set { this.Item_TRandEGroup = value; }
				}
				public GeometryTypeID geometryTypeID
				{
					get { return this.Item_geometryTypeID; }
					private set { this.Item_geometryTypeID = value; }
				}
			}
			
			/// <summary>
			/// Unlike Geometry and GeometryType, this constructor stores its lengths without any
			/// conversion. Callers must therefore already pass metres, as the field comments mark.
			/// </summary>
			public class TubeDiameter
			{
				public int ID;
				public string name;
				public double OuterDiameter;						// [m]		Do
				public double Dimension_b;							// [m]
				public double Dimension_Dlmax;						// [m]
				public TubeDiameterType TubeDiameterType;
				public double NominalDiameter;						// [m]
				
				public TubeDiameter(int ID, string name, double OuterDiameter, double Dimension_b, double Dimension_Dlmax, TubeDiameterType TubeDiameterType, double NominalDiameter)
				{
					this.ID = ID;
					this.name = name;
					this.OuterDiameter = OuterDiameter;
					this.Dimension_b = Dimension_b;
					this.Dimension_Dlmax = Dimension_Dlmax;
					this.TubeDiameterType = TubeDiameterType;
					this.NominalDiameter = NominalDiameter;
				}
			}

			/// <summary>
			/// Plain holder of a material's conductivity and density, set once through the
			/// constructor.
			/// </summary>
			public class Material
			{
				private MaterialType Item_Type;
				private string Item_Name;
				private double Item_ThermalConductivity;			// [W m^-1 K^-1]
				private double Item_Density;						// [kg m^-3]
				
				public Material(MaterialType Type, string Name, double ThermalConductivity, double Density)
				{
					this.Type = Type;
					this.Name = Name;
					this.ThermalConductivity = ThermalConductivity;
					this.Density = Density;
				}
				public MaterialType Type
				{
					get { return this.Item_Type; }
					private set { this.Item_Type = value; }
				}
				public string Name
				{
					get { return this.Item_Name; }
					private set { this.Item_Name = value; }
				}
				public double ThermalConductivity
				{
					get { return this.Item_ThermalConductivity; }
					private set { this.Item_ThermalConductivity = value; }
				}
				public double Density
				{
					get { return this.Item_Density; }
					private set { this.Item_Density = value; }
				}
			}

			/// <summary>
			/// Holds direct references to its GeometryType and TubeDiameter objects rather than
			/// their IDs, so a fin shares those objects with whatever else refers to them.
			/// </summary>
			public class Fin
			{
				private int Item_ID;
				private GeometryType Item_geometryType;
				private TubeDiameter Item_tubeDiameter;
				private FinType Item_type;
				private int Item_creaseCount;
				private double Item_FinHeight;
				
				public Fin(int ID, GeometryType geometryType, TubeDiameter tubeDiameter, FinType type, int creaseCount, double FinHeight)
				{
					this.ID = ID;
					this.geometryType = geometryType;
					this.tubeDiameter = tubeDiameter;
					this.type = type;
					this.creaseCount = creaseCount;
					this.FinHeight = FinHeight;
				}
				public int ID
				{
					get { return this.Item_ID; }
					private set { this.Item_ID = value; }
				}
				public GeometryType geometryType
				{
					get { return this.Item_geometryType; }
					private set { this.Item_geometryType = value; }
				}
				public TubeDiameter tubeDiameter
				{
					get { return this.Item_tubeDiameter; }
					private set { this.Item_tubeDiameter = value; }
				}
				public FinType type
				{
					get { return this.Item_type; }
					private set { this.Item_type = value; }
				}
				public int creaseCount
				{
					get { return this.Item_creaseCount; }
					private set { this.Item_creaseCount = value; }
				}
				public double FinHeight
				{
					get { return this.Item_FinHeight; }
					private set { this.Item_FinHeight = value; }
				}
			}
			#endregion

			#region enum
			public enum FinType
			{
				Unknown = 0,
				Corrugated = 1,
				Flat = 2,
				Louvred = 3,
				TES = 4
			}
			
			public enum GeometryTypeID
			{
				Unknown = 0,
				M25x12 = 1,
				M25x19 = 2,
				M25x22 = 3,
				M25x25 = 4,
				M35x35 = 5,
				M40x35 = 6,
				M50x50 = 7,
				F25x22 = 8,
				F32x28 = 9,
				F38x33 = 10,
				F38x66 = 11
			}
			
			/// <summary>
			/// The numbering is not continuous. Stainless_Steel_304 and Galvanized_Steel take the
			/// implicit values 6 and 7 after Steel = 5, Titanium is 8 and Cupronickel is 10, and 9
			/// and 11 are unused. Integers cast to this enum must match these numbers.
			/// </summary>
			public enum MaterialType
			{
				Unknown = 0,
				Aluminium = 1,
				Copper = 2,
				Epoxy_Coated_Al = 3,
				Hydrophilic_Coated_Al = 4,
				Steel = 5,
				Stainless_Steel_304,
				Galvanized_Steel,
				Cupronickel = 10,
				Titanium = 8,
				AlMg3 = 12,
				AlMg2Dot5 = 13
			}
			
			public enum TRandETableType
			{
				unknown = 0,
				TableF2522 = 1,
				TableF3228 = 2,
				TableM4035 = 3
			}
			
			/// <summary>
			/// Members after Unknown take implicit values from 1 to 7, so Inch5_16 is 1 and
			/// Metric20 is 7.
			/// </summary>
			public enum TubeDiameterType
			{
				Unknown = 0,
				Inch5_16,
				Inch3_8,
				Inch1_2,
				Inch5_8,
				Metric12,
				Metric15,
				Metric20
			}
			
			/// <summary>
			/// Implicit numbering gives Staggered = 1 and Inline = 2.
			/// </summary>
			public enum TubePatternType
			{
				Unknown = 0,
				Staggered,
				Inline
			}
			#endregion
		}
		
		/// <summary>
		/// Public fields with an empty constructor. A new instance starts with zeros and a null
		/// geometryDiameter until the caller fills it.
		/// </summary>
		private class ManifoldPropertiesCache
		{
			public double manifoldInletDiameter;
			public string geometryDiameter;
			public double circuitCoefficient;
			public int manifoldMaterialID;
			public ManifoldPropertiesCache(){}
		}
		#endregion
		
		#region class RefpropInterpolation
		private partial class RefpropInterpolation
		{
			private const string TableInformationXMLFileName = "TableInfo.xml";		// Contains the table information to open a fluid file
			
			private const int LiquidPhasePressureTableID = 0;						// Indices of tables not always starting at
			private const int VaporPhasePressureTableID = 1;						// 0, hence ID
			private const int LiquidPhaseTemperatureTableID = 2;
			private const int VaporPhaseTemperatureTableID = 3;
			private const int FirstTemperaturePressureTableID = 4;

			/// <summary>
			/// Prefix of the manifest resource names: the assembly name followed by
			/// ".Fluid.Refrigerant.Data.". A file name is appended to it to open a resource.
			/// </summary>
			private static string DataFolderLocation;
			/// <summary>
			/// Shared by all instances and indexed by the int value of Fluid. A null slot means
			/// that fluid has not been loaded yet.
			/// </summary>
			private static Refrigerant[] refrigerants;								// contain parameters of the included refrigerants

			#region class constructor
			static RefpropInterpolation()
			{
				// Set the fluids folder location as full resource name
				DataFolderLocation = Assembly.GetAssembly(typeof(RefpropInterpolation)).GetName().Name + ".Fluid.Refrigerant.Data.";
				
				refrigerants = null;
				
				// refrigerants loaded on demand for speed
				if (refrigerants == null)
				{
					// The array length is the largest Fluid value plus one, so any Fluid value can
					// index it directly even when the values have gaps. For example, values 0, 1
					// and 5 give a length of 6. If the enum had no members, max would stay -1 and
					// the array would be empty.
					int max = -1;
					Fluid[] fluidVector = (Fluid[])Enum.GetValues(typeof(Fluid));
					for (int i = 0; i < fluidVector.Length; i++)
					{
						int index = (int)fluidVector[i];
						if (max < index)
							max = index;
					}
					refrigerants = new Refrigerant[max + 1];
				}
			}
			#endregion class constructor

			/// <summary>
			/// Loads one fluid into the shared array at most once. The string literal used as the
			/// lock object is the same interned instance on every call, so loads are serialized.
			/// The null check inside the lock lets a caller that waited return without reloading.
			/// fluidID must be within the array bounds.
			/// </summary>
			private void LoadRefrigerant(int fluidID)
			{
				lock ("LoadRefrigerant")
				{
					if (refrigerants[fluidID] != null)
						return;
					
					// Get the fluid name of the fluid which should be loaded
					String fluidName = ((Fluid)fluidID).ToString();
					
					// Open the database with general information --> used to lookup details for fluidName
					DataTable dtFluidInformation = this.GetFluidGeneralDataTable();
					
					// Get the fluid properties for the fluidName
					DataRow[] fluidInformation = dtFluidInformation.Select("FldName='" + fluidName + "'");
					// Exactly one matching row is required: both a missing fluid and duplicate
					// rows stop the load.
					if (fluidInformation.Length != 1)
					{
						throw new Exception("The required fluid data could not be found");
					}
					
					// Open the fluid file file as DataSet and lookup the required table
					DataSet dsFluidData = this.GetFluidDataSet(fluidName);
					
					// Create an instance of a refrigerant with all isobars as dimension
					Refrigerant loadedRefrigerant = new Refrigerant();
					// The slot is assigned only after every part has loaded. If any step throws,
					// the slot stays null and a later call tries again.
					loadedRefrigerant.name = (Fluid)fluidID;
					
					// Get the bubble point pressure list
					loadedRefrigerant.bubblePointP = this.GetDataPointsBubblePointDewPoint(PhaseType.BubblePoint, InputType.Pressure, dsFluidData, fluidInformation[0]);
					
					// Get the bubble point temperature list
					loadedRefrigerant.bubblePointT = this.GetDataPointsBubblePointDewPoint(PhaseType.BubblePoint, InputType.Temperature, dsFluidData, fluidInformation[0]);
					
					// Get the dew point pressure list
					loadedRefrigerant.dewPointP = this.GetDataPointsBubblePointDewPoint(PhaseType.DewPoint, InputType.Pressure, dsFluidData, fluidInformation[0]);
					
					// Get the dew point temperature list
					loadedRefrigerant.dewPointT = this.GetDataPointsBubblePointDewPoint(PhaseType.DewPoint, InputType.Temperature, dsFluidData, fluidInformation[0]);
					
					// Get the temperature pressure data matrix
					loadedRefrigerant.tp = this.GetDataPointsTemperaturePressure(dsFluidData, fluidInformation[0]);
					
					// Get the critical data
					loadedRefrigerant.criticalPoint = this.GetCriticalPointData(fluidInformation[0]);
					
					// Store the information about fluid in array
					refrigerants[fluidID] = loadedRefrigerant;
				}
			}
			#region Fluid Database Loading
			/// <summary>
			/// This method loads the data given in the General information File associated with this library
			/// and returns it as DataTable.
			/// </summary>
			/// <returns></returns>
			private DataTable GetFluidGeneralDataTable()
			{
				// Reads the whole resource into a string and parses it as XML. If the resource
				// does not exist, GetManifestResourceStream returns null and the StreamReader
				// constructor throws. Every exception inside the try is replaced by the generic
				// message below, so the original cause is not passed on.
				DataSet dsGenData = new DataSet();
				try
				{
					// Open resource from resource stream and parse the file with XML
					using (Stream file = Assembly.GetAssembly(typeof(RefpropInterpolation)).GetManifestResourceStream(DataFolderLocation + TableInformationXMLFileName))
					{
						using (StreamReader sr = new StreamReader(file))
						{
							using (StringReader r = new StringReader(sr.ReadToEnd()))
							{
								dsGenData.ReadXml(r);
								r.Close();
							}
							sr.Close();
						}
						file.Close();
					}
					// Only the first table of the parsed data set is used.
					return dsGenData.Tables[0];
				}
				catch (Exception)
				{
					throw new Exception("The fluid information general database could not be loaded");
				}
			}
			
			/// <summary>
			///  This method loads the data given in the fluid Information with the name fluidName
			///  associated with this library
			///  and returns it as DataSet.
			/// </summary>
			/// <param name="fluidName"></param>
			/// <returns></returns>
			private DataSet GetFluidDataSet(string fluidName)
			{
				// Same reading steps as the general table, but the resource name is the fluid name
				// plus ".xml", and the whole DataSet is returned because the grid builder looks up
				// tables by name.
				DataSet dsFluidData = new DataSet();
				try
				{
					// Open resource from resource stream and parse the file with XML
					using (Stream file = Assembly.GetAssembly(typeof(RefpropInterpolation)).GetManifestResourceStream(DataFolderLocation + fluidName + ".xml"))
					{
						using (StreamReader sr = new StreamReader(file))
						{
							using (StringReader r = new StringReader(sr.ReadToEnd()))
							{
								dsFluidData.ReadXml(r);
								r.Close();
							}
							sr.Close();
						}
						file.Close();
					}
					return dsFluidData;
				}
				catch (Exception)
				{
					throw new Exception("The fluid database for " + fluidName + " could not be loaded");
				}
			}
			
			private TemperaturePressureData GetDataPointsTemperaturePressure(DataSet dsFluidData, DataRow drFluidInformation)
			{
				TemperaturePressureData tp = new TemperaturePressureData();
				
				// Get the ranges from the information database
				tp.rangeInfoPressure.min		= Math.Round(Convert.ToDouble(drFluidInformation["TP_Pmin"], CultureInfo.InvariantCulture), 5);
				tp.rangeInfoPressure.max		= Math.Round(Convert.ToDouble(drFluidInformation["TP_Pmax"], CultureInfo.InvariantCulture), 5);
				tp.rangeInfoPressure.stepSize	= Math.Round(Convert.ToDouble(drFluidInformation["TP_Pst"], CultureInfo.InvariantCulture), 5);
				// The step count is the number of grid points including both ends. For example,
				// min 100000, max 500000 and step 100000 give 4 + 1 = 5. The inputs are first
				// rounded to 5 decimals. A zero step makes the division infinite or NaN, and
				// Convert.ToInt32 then throws. A max exactly one step below min gives a count of 0
				// and an empty grid rather than an error.
				tp.rangeInfoPressure.stepCount	= Convert.ToInt32(Math.Round((tp.rangeInfoPressure.max - tp.rangeInfoPressure.min) / tp.rangeInfoPressure.stepSize) + 1);
				
				// A Runtime exception may be thrown when the number of steps calculated is smaller than 0
				if (tp.rangeInfoPressure.stepCount < 0)
					throw new Exception("The number of steps calculated the given fluid cannot be smaller than 0");
				
				
				// Get the ranges from the information database
				tp.rangeInfoTemperature.min			= Math.Round(Convert.ToDouble(drFluidInformation["TP_Tmin"], CultureInfo.InvariantCulture), 5);
				tp.rangeInfoTemperature.max			= Math.Round(Convert.ToDouble(drFluidInformation["TP_Tmax"], CultureInfo.InvariantCulture), 5);
				tp.rangeInfoTemperature.stepSize	= Math.Round(Convert.ToDouble(drFluidInformation["TP_Tst"], CultureInfo.InvariantCulture), 5);
				// Same derivation for temperature. This count sets the length of every inner array
				// of the grid.
				tp.rangeInfoTemperature.stepCount	= Convert.ToInt32(Math.Round((tp.rangeInfoTemperature.max - tp.rangeInfoTemperature.min) / tp.rangeInfoTemperature.stepSize) + 1);
				
				// A Runtime exception may be thrown when the number of steps calculated is smaller than 0
				if (tp.rangeInfoTemperature.stepCount < 0)
					throw new Exception("The number of steps calculated the given fluid cannot be smaller than 0");

				// First dimension iterates from Pmin to Pmax
				tp.data = new RefrigerantData[tp.rangeInfoPressure.stepCount][];
				// Each isobar table is named "P" plus the grid pressure divided by 1000 and
				// rounded, using Math.Round's default round-half-to-even. For example, min 100000,
				// step 50000 and i = 1 give "P150". If a table is missing, the lookup returns null
				// and the Select call then throws.
				for (int i = 0; i < tp.rangeInfoPressure.stepCount; i++)
				{
					// Lookup table which fits to the current isobaric pressure
					DataTable dtIsobar = dsFluidData.Tables["P" + Math.Round((tp.rangeInfoPressure.min + tp.rangeInfoPressure.stepSize * i) / 1000)];
					
					// Get rows sorted by temperature
					DataRow[] dRIsobaric = dtIsobar.Select("", "T ASC");
					
					// An isobar with more rows than temperature slots cannot fit in the grid, so
					// the load is rejected.
					if (dRIsobaric.Length > tp.rangeInfoTemperature.stepCount)
						throw new Exception("Data inconsistant for the given refrigerant in the database");
					
					// Second dimension iterates from Tmin to Tmax
					tp.data[i] = new RefrigerantData[tp.rangeInfoTemperature.stepCount];
					// Only the rows present are placed. Slots with no matching temperature stay
					// null, so an inner array can have gaps.
					for (int j = 0; j < dRIsobaric.Length; j++)
					{
						// Get the current row
						RefrigerantData item = this.GetDataPointTemperaturePressureFromDataRow(dRIsobaric[j]);
						// P is taken from the grid position, rounded to 10 decimals, rather than
						// from the data row. This keeps it exactly on the grid.
						item.P = Math.Round(tp.rangeInfoPressure.min + tp.rangeInfoPressure.stepSize * i, 10);
						
						// Add this data point to the matrix at the current position
						double row = (item.T - tp.rangeInfoTemperature.min) / tp.rangeInfoTemperature.stepSize;
						// The temperature must land on a grid point within 1e-6 of a step. For
						// example, Tmin 200 and step 0.5 give row 3 for T = 201.5, while T = 201.3
						// gives 2.6 and is rejected.
						if (Math.Abs(row - Math.Round(row)) > 0.000001)
							throw new Exception("Data inconsistant for the given refrigerant in the database");
						
						int index = Convert.ToInt32(Math.Round(row));
						try
						{
							// A temperature below Tmin or past the last slot gives an out-of-range
							// index. That exception is caught and replaced below. Two rows with
							// the same temperature land on the same slot, and the later one
							// replaces the earlier.
							tp.data[i][index] = item;
						}
						catch (Exception)
						{
							throw new Exception("Data inconsistant for the given refrigerant in the database");
						}
					}
				}
				
				return tp;
			}
			
			private RefrigerantData GetDataPointTemperaturePressureFromDataRow(DataRow dr)
			{
				// Maps the single-letter columns to fields, rounded to 12 decimals. The "u" column
				// is divided by 1e6 and "C" and "H" are multiplied by 1000; for example, u = 12.5
				// becomes 1.25e-5. The "f" column is cast to Phase as an integer. P is not read
				// here; the caller sets it.
				RefrigerantData item = new RefrigerantData();
				item.T   = Math.Round(Convert.ToDouble(dr["T"], CultureInfo.InvariantCulture), 12);
				item.rho = Math.Round(Convert.ToDouble(dr["r"], CultureInfo.InvariantCulture), 12);
				item.mu  = Math.Round(Convert.ToDouble(dr["u"], CultureInfo.InvariantCulture) / 1000000, 12);
				item.Cp  = Math.Round(Convert.ToDouble(dr["C"], CultureInfo.InvariantCulture) * 1000, 12);
				item.k   = Math.Round(Convert.ToDouble(dr["k"], CultureInfo.InvariantCulture), 12);
				item.H   = Math.Round(Convert.ToDouble(dr["H"], CultureInfo.InvariantCulture) * 1000, 12);
				item.phase = (Phase)Convert.ToInt32(dr["f"]);
				
				return item;
			}
			#endregion

			
		}	// class RefpropInterpolation
		#endregion
	}		// class CoilNEW
}			// namespace Selleno.LordeRio
