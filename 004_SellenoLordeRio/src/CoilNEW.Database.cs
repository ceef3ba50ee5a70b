/*
 * Loads the coil design tables from an XML data set, read either from an embedded assembly
 * resource or from a DES-encrypted file, into static arrays shared by the whole process. Both
 * public LoadDatabase overloads build a DataSet and pass it to the private overload. Under a lock,
 * that overload checks the password and then fills each table in dependency order: geometry types
 * and tube diameters come first, because fins and geometries resolve their names and IDs against
 * them. Geometry types, tube diameters, fins and geometries are stored in arrays indexed by their
 * ID, and materials and manifold groups by material ID, with null in unused slots. Any failure
 * clears every table and surfaces as a CalterexException.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Data;
using System.Reflection;
#endregion

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        #region Database
        private partial class Database
        {
            #region Properties
            // XML tables (static fields)
            public static bool DatabaseLoaded { get; private set; }
            /// <summary>
            /// Like the other static tables, this is null until a load has succeeded and is reset
            /// to null by FlushDatabase. Consumers should check DatabaseLoaded before indexing into
            /// it.
            /// </summary>
            public static GeometryType[] GeometryTypes { get; private set; }
            public static Material[] Materials { get; private set; }
            public static ManifoldGroup[] Manifolds { get; private set; }
            public static TubeDiameter[] TubeDiameters { get; private set; }
            public static TubeGrooved[] GroovedTubes { get; private set; }
            public static TRandETableGroup[] TRandE { get; private set; }
            public static DistributorDimension[] DistributorDimensions { get; private set; }
            /// <summary>
            /// Indexed directly by geometry ID. Slots for IDs that do not occur in the table stay
            /// null.
            /// </summary>
            public static Geometry[] Geometries { get; private set; }
            public static Fin[] Fins { get; private set; }
            /// <summary>
            /// Holds the value returned by CheckPassword for the last successful load. It is -1
            /// whenever the tables are flushed or not yet loaded.
            /// </summary>
            public static int CustomerID { get; private set; }
            #endregion Properties

            /// <summary>
            /// Runs FlushDatabase once before any member is used, so every table starts null,
            /// CustomerID starts at -1 and DatabaseLoaded starts false.
            /// </summary>
            static Database()
            {
                FlushDatabase();
            }

            /// <summary>
            /// Loads from the copy embedded in the assembly, so no file path is needed.
            /// </summary>
            public static void LoadDatabase(string password)
            {
                string resource = typeof(CoilProperties).Namespace + ".lorderioxml.xml";

                // This is a cheap early exit that avoids reading the resource again. The private
                // overload repeats the check inside its lock, which covers two callers passing
                // this test at the same moment.
                if (!DatabaseLoaded)
                {
                    // Reads the manifest resource named after CoilProperties' namespace plus
                    // ".lorderioxml.xml" from CoilProperties' assembly as plain text. Unlike the
                    // file overload, no decryption step is applied, and the XML is parsed into
                    // dataSet.
                    dataSet.ReadXml(new StringReader(new StreamReader(System.Reflection.Assembly.GetAssembly(typeof(CoilProperties)).GetManifestResourceStream(typeof(CoilProperties).Namespace + ".lorderioxml.xml")).ReadToEnd()));

                    LoadDatabase(password, dataSet);
                    
                }
            }

            /// <summary>
            /// Loads from an encrypted file on disk. The existence check gives a CalterexException
            /// with code 2000 instead of the FileNotFoundException that FileStream would raise.
            /// </summary>
            public static void LoadDatabase(string password, string path)
            {
                // Check existence
                if (!File.Exists(path))
                {
                    throw new CalterexException(Language.Message.UnexpectedLicenseNotInPath, 2000);
                }

                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    if (stream == null) throw new CalterexException(Language.Message.UnexpectedLicenseNotInPath, 2000);

                    DataSet dataSet = new DataSet();
                    // The file bytes are decrypted into XML text first, because ReadXml needs
                    // readable markup rather than the encrypted bytes.
                    dataSet.ReadXml(new StringReader(DatabaseDecrypt(stream)));

                    // The stream stays open until the tables are built, because the using block
                    // only disposes it after this call returns.
                    LoadDatabase(password, dataSet);
                }
            }

            /// <summary>
            /// Shared by both public overloads. If the tables are already loaded it returns at
            /// once, so a later call with another password or another file changes nothing.
            /// Otherwise it fills every table from the DataSet in the order the lookups require.
            /// </summary>
            private static void LoadDatabase(string password, DataSet dataSet)
            {
                // Serializes concurrent loads, so only one thread at a time runs the
                // check-and-fill sequence below.
                lock ("LoadDatabaseLock")
                {
                    try
                    {
                        // This second check inside the lock stops a thread that waited on the lock
                        // from reloading tables that another thread has just filled.
                        if (DatabaseLoaded) return;

                        DatabaseLoaded = false;
                        // Clears the tables before filling them, so that a failure part-way leaves
                        // nothing half-filled. The password is checked before any table is parsed.
                        // Grooved tubes and fins receive the TubeDiameters array that was already
                        // built, and geometries receive all the earlier arrays, so the assignments
                        // below cannot be reordered without breaking those lookups.
                        FlushDatabase();


                        // Check the password.
                        CustomerID = CheckPassword(dataSet.Tables["tblPassword"], password);

                        // Parse geometries
                        GeometryTypes = LoadGeometryType(dataSet.Tables["tblGeometryType"]);

                        // Load materials
                        Materials = LoadMaterial(dataSet.Tables["tblMaterial"]);

                        // Load manifolds
                        Manifolds = LoadManifolds(dataSet.Tables["tblManifold"]);

                        // Load tubeDiameters
                        TubeDiameters = LoadTubeDiameter(dataSet.Tables["tblTubeDiameter"]);

                        // Load grooved tubes
                        GroovedTubes = LoadGroovedTubes(dataSet.Tables["tblTubeGrooved"], TubeDiameters);

                        // Load TRandE groups
                        TRandE = LoadTRandE(dataSet.Tables["tblTRandE"]);

                        // Load distributor dimensions
                        DistributorDimensions = LoadDistributorDimensions(dataSet.Tables["tblDistributor"]);


                        // Load fins
                        Fins = LoadFin(dataSet.Tables["tblFin"], GeometryTypes, TubeDiameters);

                        // Load geometry
                        Geometries = LoadGeometry(dataSet.Tables["tblGeometryID"], TubeDiameters, GeometryTypes, Fins, GroovedTubes);



                        // Set only after the last table has been assigned. Every exception path
                        // above reaches FlushDatabase instead, so this flag never reports a
                        // partial load.
                        DatabaseLoaded = true;
                    }
                    catch (CalterexException)
                    {
                        // Clears whatever was filled before the error and rethrows the
                        // CalterexException unchanged, keeping its specific message and code.
                        FlushDatabase();
                        throw;
                    }
                    catch (Exception)
                    {
                        // Any other exception, such as a missing table or column, is discarded and
                        // replaced by a CalterexException with code 123.
                        FlushDatabase();
                        throw new CalterexException(Language.Message.DatabaseLoadingErrorGeometryType, 123);
                    }
                }
            }

            /// <summary>
            /// Resets every table to null, CustomerID to -1 and DatabaseLoaded to false. It is used
            /// by the static constructor, at the start of a load and on every load failure.
            /// </summary>
            private static void FlushDatabase()
            {
                CustomerID = -1;
                GeometryTypes = null;
                Materials = null;
                Manifolds = null;
                TubeDiameters = null;
                GroovedTubes = null;
                TRandE = null;
                DistributorDimensions = null;
                Fins = null;
                Geometries = null;

                DatabaseLoaded = false;
            }

            /// <summary>
            /// Wraps the file stream in a DES decrypting CryptoStream and reads the result as text.
            /// It then swaps the leading XML declaration for a fixed one before the text is handed
            /// to ReadXml.
            /// </summary>
            private static string DatabaseDecrypt(Stream stream)
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                // Decryption yields readable XML only if the file was encrypted with this same
                // key.
                des.Key = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
                ICryptoTransform decryptor = des.CreateDecryptor();
                CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read);

                // UnicodeEncoding(false, true, false) reads the decrypted bytes as little-endian
                // UTF-16. Because throwOnInvalidBytes is false, invalid byte sequences become
                // replacement characters instead of raising an exception.
                string xml = new StreamReader(cryptoStream, new UnicodeEncoding(false, true, false)).ReadToEnd();

                // Replace the header of the decrypted document
                xml = xml.Remove(0, 38);
                // The declaration inserted here is exactly 38 characters long, the same count as
                // the removal above, so the text keeps its length and the document always starts
                // with this declaration. Text shorter than 38 characters makes Remove throw, which
                // the caller turns into error code 123.
                xml = xml.Insert(0, "<?xml version=\"1.0\" standalone=\"yes\"?>");

                return xml;
            }

            #region Load functions
            /// <summary>
            /// Builds one Geometry per row of tblGeometryID. Each row's geometry type and tube
            /// diameter are resolved by name, its fin by ID, and its optional grooved tubes by ID,
            /// all against the arrays loaded earlier. Any reference that cannot be resolved throws
            /// code 2007 with the geometry ID as the message parameter.
            /// </summary>
            public static Geometry[] LoadGeometry(DataTable tblGeometryID, TubeDiameter[] TubeDiameters, GeometryType[] GeometryTypes, Fin[] Fins, TubeGrooved[] TubeGrooved)
            {
                List<Geometry> tmpGeos = new List<Geometry>();

                for (int i = 0; i < tblGeometryID.Rows.Count; i++) //Kies de geometry
                {

                    int fff = Convert.ToInt32(tblGeometryID.Rows[i]["GeometryID"]);
                    string nam = tblGeometryID.Rows[i]["GeometryName"].ToString();
                    bool stan = Convert.ToBoolean(tblGeometryID.Rows[i]["IsStandard"]);
                    // Math.Round without a digit count rounds to a whole number using banker's
                    // rounding. An LR of 2.5 becomes 2, and 3.5 becomes 4. HR below is rounded the
                    // same way.
                    double lrat = Math.Round(Convert.ToDouble(tblGeometryID.Rows[i]["LR"]));
                    double hrat = Math.Round(Convert.ToDouble(tblGeometryID.Rows[i]["HR"]));
                    bool euro = Convert.ToBoolean(tblGeometryID.Rows[i]["IsEurovent"]);
                    TubePatternType pattern = TubePatternType.Unknown;

                    // Only "ST" and "IL" are recognised. Any other text, including an empty cell,
                    // leaves the pattern as Unknown without raising an error.
                    string patternstypes = tblGeometryID.Rows[i]["TubePattern"].ToString();
                    if (patternstypes == "ST") pattern = TubePatternType.Staggered;
                    else if (patternstypes == "IL") pattern = TubePatternType.Inline;

                    // A value of 0 means no match was found yet. The name comparison is exact and
                    // case-sensitive.
                    int gt = 0;
                    for (int j = 0; j < GeometryTypes.Length; j++)
                    {
                        if (GeometryTypes[j] != null && GeometryTypes[j].name == tblGeometryID.Rows[i]["GeometryTypeName"].ToString())
                        {
                            gt = GeometryTypes[j].ID;
                            break;
                        }
                    }
                    if (gt == 0)
                    {
                        List<string> p = new List<string>();
                        p.Add(fff.ToString());
                        throw new CalterexException(Language.Message.DatabaseGeometryIDGeoTypeNotFound, p, 2007);
                    }


                    int tubeDiameter = 0;
                    for (int j = 0; j < TubeDiameters.Length; j++)
                    {
                        if (TubeDiameters[j] != null && TubeDiameters[j].name == tblGeometryID.Rows[i]["TubeDiameterName"].ToString())
                        {
                            tubeDiameter = TubeDiameters[j].ID;
                            break;
                        }
                    }
                    if (tubeDiameter == 0)
                    {
                        List<string> p = new List<string>();
                        p.Add(fff.ToString());
                        throw new CalterexException(Language.Message.DatabaseGeometryIDTubeDiameterNotFound, p, 2007);
                    }

                    // A FinID of 0 means the geometry has no fin, and fin then stays -1. A
                    // non-zero FinID must exist in Fins and must agree with this geometry's type
                    // and tube diameter.
                    int fin = -1;
                    if (Convert.ToInt32(tblGeometryID.Rows[i]["FinID"]) != 0)
                    {
                        for (int j = 0; j < Fins.Length; j++)
                        {
                            if (Fins[j] != null && Fins[j].ID ==
                                Convert.ToInt32(tblGeometryID.Rows[i]["FinID"]))
                            {
                                fin = Fins[j].ID;
                                // LoadFin stores each fin at the index equal to its ID, so
                                // indexing Fins by the ID just matched returns the same object as
                                // Fins[j].
                                Fin tmpFin = Fins[fin];
                                // A fin carries its own geometry type and tube diameter. If either
                                // differs from the ones resolved for this geometry row, the
                                // combination is rejected with the mismatch message.
                                if (tmpFin.tubeDiameter.ID != tubeDiameter ||
                                tmpFin.geometryType.ID != gt)
                                {
                                    List<string> p = new List<string>();
                                    p.Add(fff.ToString());
                                    throw new CalterexException(Language.Message.DatabaseGeometryIDTubeGeoFinMismatch, p, 2007);
                                }
                                break;
                            }
                        }
                        if (fin == -1)
                        {
                            List<string> p = new List<string>();
                            p.Add(fff.ToString());
                            throw new CalterexException(Language.Message.DatabaseGeometryIDFinNotFound, p, 2007);
                        }
                    }


                    // An empty (DBNull) cell leaves 0, meaning no condenser grooved tube. A filled
                    // cell must match an ID in TubeGrooved or the load fails. The evaporator and
                    // CO2 evaporator columns below follow the same rule.
                    int tubeGroovedID_Condenser = 0;
                    if (tblGeometryID.Rows[i]["TubeGroovedID_Condenser"] != DBNull.Value)
                    {
                        for (int j = 0; j < TubeGrooved.Length; j++)
                        {
                            if (TubeGrooved[j] != null && TubeGrooved[j].ID ==
                                Convert.ToInt32(tblGeometryID.Rows[i]["TubeGroovedID_Condenser"]))
                            {
                                tubeGroovedID_Condenser = TubeGrooved[j].ID;
                                break;
                            }
                        }
                        if (tubeGroovedID_Condenser == 0)
                        {
                            List<string> p = new List<string>();
                            p.Add(fff.ToString());
                            throw new CalterexException(Language.Message.DatabaseGeometryIDTubeGroovedNotFound, p, 2007);
                        }
                    }

                    int tubeGroovedID_Evap = 0;
                    if (tblGeometryID.Rows[i]["TubeGroovedID_Evaporator"] != DBNull.Value)
                    {
                        for (int j = 0; j < TubeGrooved.Length; j++)
                        {
                            if (TubeGrooved[j] != null && TubeGrooved[j].ID ==
                                Convert.ToInt32(tblGeometryID.Rows[i]["TubeGroovedID_Evaporator"]))
                            {
                                tubeGroovedID_Evap = TubeGrooved[j].ID;
                                break;
                            }
                        }
                        if (tubeGroovedID_Evap == 0)
                        {
                            List<string> p = new List<string>();
                            p.Add(fff.ToString());
                            throw new CalterexException(Language.Message.DatabaseGeometryIDTubeGroovedNotFound, p, 2007);
                        }
                    }

                    int tubeGroovedID_EvapCO2 = 0;
                    if (tblGeometryID.Rows[i]["TubeGroovedID_Evaporator_CO2"] != DBNull.Value)
                    {
                        for (int j = 0; j < TubeGrooved.Length; j++)
                        {
                            if (TubeGrooved[j] != null && TubeGrooved[j].ID ==
                                Convert.ToInt32(tblGeometryID.Rows[i]["TubeGroovedID_Evaporator_CO2"]))
                            {
                                tubeGroovedID_EvapCO2 = TubeGrooved[j].ID;
                                break;
                            }
                        }
                        if (tubeGroovedID_EvapCO2 == 0)
                        {
                            List<string> p = new List<string>();
                            p.Add(fff.ToString());
                            throw new CalterexException(Language.Message.DatabaseGeometryIDTubeGroovedNotFound, p, 2007);
                        }
                    }



                    // Geometry receives the resolved IDs rather than the objects. The fin argument
                    // is -1 when there is no fin, and each grooved-tube argument is 0 when its
                    // column is empty.
                    tmpGeos.Add(new Geometry(fff, nam, stan, gt, tubeDiameter, pattern, fin, tubeGroovedID_Condenser, tubeGroovedID_Evap,
                                             lrat, hrat, euro, tubeGroovedID_EvapCO2));
                }


                // Array length is the largest ID plus one. For example, IDs 3 and 7 give an array
                // of 8 with only slots 3 and 7 filled. If two rows share an ID, the later row
                // overwrites the earlier one.
                int mxID = 0;
                for (int i = 0; i < tmpGeos.Count; i++)
                {
                    if (tmpGeos[i].ID > mxID) mxID = tmpGeos[i].ID;
                }
                Geometry[] geometry = new Geometry[mxID + 1];
                for (int i = 0; i < tmpGeos.Count; i++)
                {
                    geometry[tmpGeos[i].ID] = tmpGeos[i];
                }

                return geometry;
            }

            /// <summary>
            /// Groups manifold rows by MaterialID into one ManifoldGroup per material. Each group
            /// holds its manifolds sorted by ManifoldID and is stored at the index equal to its
            /// material ID.
            /// </summary>
            private static ManifoldGroup[] LoadManifolds(DataTable tblManifold)
            {
                try
                {
                    tblManifold.DefaultView.Sort = "MaterialID asc";

                    int prevMatID = -1;
                    int matID = -1;
                    int maxMatID = -1;
                    List<int> matIDsDistinct = new List<int>();

                    // Collects each material ID once as it changes from the previous row, and
                    // tracks the largest ID. For rows with material IDs 1, 1 and 2, this gives the
                    // list [1, 2] and a maximum of 2.
                    for (int i = 0; i < tblManifold.Rows.Count; i++) //Alle manifolds met dezelfde materiaalgroep invoeren
                    {
                        matID = Convert.ToInt32(tblManifold.Rows[i]["MaterialID"]);
                        if (matID != prevMatID)
                        {
                            matIDsDistinct.Add(matID);
                        }

                        if (matID > maxMatID)
                        {
                            maxMatID = matID;
                        }
                        prevMatID = matID;
                    }

                    // An empty table leaves maxMatID at -1, so the result is an empty array.
                    // Material IDs that have no manifold rows keep a null slot.
                    ManifoldGroup[] manifoldGroups = new ManifoldGroup[maxMatID + 1];

                    for (int i = 0; i < matIDsDistinct.Count; i++)
                    {
                        List<ManifoldProperty> manifoldProps = new List<ManifoldProperty>();

                        // DataTable.Select picks every row of one material, ordered by ManifoldID,
                        // independently of the row order used in the loop above.
                        DataRow[] mfoldsDistinct =
                            tblManifold.Select("MaterialID=" + matIDsDistinct[i].ToString(), "ManifoldID ASC"); //manifold

                        for (int j = 0; j < mfoldsDistinct.Length; j++)
                        {
                            int ID = Convert.ToInt32(mfoldsDistinct[j]["ManifoldID"]);
                            string name = mfoldsDistinct[j]["ManifoldName"].ToString();
                            // Outer diameter and thickness are rounded to 6 decimals as read, with
                            // no unit scaling, unlike tube diameters.
                            double outerDiameter = Math.Round(Convert.ToDouble(mfoldsDistinct[j]["OuterDiameter"]), 6);
                            double thickness = Math.Round(Convert.ToDouble(mfoldsDistinct[j]["Thickness"]), 6);

                            manifoldProps.Add(new ManifoldProperty(ID, name, outerDiameter, thickness));
                        }

                        // The material ID is cast straight to MaterialType with no check that the
                        // enum defines it.
                        manifoldGroups[matIDsDistinct[i]] = new ManifoldGroup((MaterialType)matIDsDistinct[i],
                                                                              manifoldProps.ToArray());
                    }
                    return manifoldGroups;
                }
                catch (CalterexException)
                {
                    throw;
                }
                catch (Exception)
                {
                    // Non-Calterex failures while reading the table, such as a missing column or
                    // an unconvertible value, are reported as code 2004.
                    throw new CalterexException(Language.Message.DatabaseTblManifoldNotLoaded, 2004);
                }
            }

            /// <summary>
            /// Reads each geometry type and maps its ID onto the GeometryTypeID enum. An ID that
            /// the enum does not define must name a defined enum value in
            /// BehavesLikeGeometryTypeID; otherwise the load fails with code 2001.
            /// </summary>
            private static GeometryType[] LoadGeometryType(DataTable tblGeometryType)
            {
                List<GeometryType> tmpTypes = new List<GeometryType>();

                try
                {
                    for (int i = 0; i < tblGeometryType.Rows.Count; i++) //geometry
                    {
                        int ID = Convert.ToInt32(tblGeometryType.Rows[i]["GeometryTypeID"]);
                        string geoName = tblGeometryType.Rows[i]["Geometry"].ToString();
                        double BST = Math.Round(Convert.ToDouble(tblGeometryType.Rows[i]["BST"]), 6);
                        double BSL = Math.Round(Convert.ToDouble(tblGeometryType.Rows[i]["BSL"]), 6);
                        TRandETableType TRandETableType = TRandETableType.unknown;
                        // An empty TRandEGroupID leaves the table type as unknown. A filled one is
                        // cast to TRandETableType without checking that the enum defines it.
                        if (tblGeometryType.Rows[i]["TRandEGroupID"] != DBNull.Value)
                        {
                            TRandETableType = (TRandETableType)Convert.ToInt32(tblGeometryType.Rows[i]["TRandEGroupID"]);
                        }

                        GeometryTypeID geometryTypeID = GeometryTypeID.Unknown;

                        // For example, if the enum defines 1 and 2 but a row has ID 9 with
                        // BehavesLikeGeometryTypeID 2, that row is stored under ID 9 but behaves
                        // as type 2.
                        if (Enum.IsDefined(typeof(GeometryTypeID), ID))
                        {
                            geometryTypeID = (GeometryTypeID)ID;
                        }
                        else
                        {
                            int behavesLikeGeoTypeID = Convert.ToInt32(tblGeometryType.Rows[i]["BehavesLikeGeometryTypeID"]);
                            if (!Enum.IsDefined(typeof(GeometryTypeID), behavesLikeGeoTypeID))
                            {
                                throw new CalterexException(Language.Message.DatabaseGeometryTypeNotSupported, 2001);
                            }
                            geometryTypeID = (GeometryTypeID)behavesLikeGeoTypeID;
                        }

                        tmpTypes.Add(new GeometryType(ID, geoName, BST, BSL, TRandETableType, geometryTypeID));
                    }

                    //Load them into an array.
                    int mxID = 0;
                    for (int i = 0; i < tmpTypes.Count; i++)
                    {
                        if (tmpTypes[i].ID > mxID) mxID = tmpTypes[i].ID;
                    }
                    // mxID starts at 0, so even an empty table yields a one-slot array holding
                    // null. Types are placed at the index equal to their ID.
                    GeometryType[] geometryTypes = new GeometryType[mxID + 1];
                    for (int i = 0; i < tmpTypes.Count; i++)
                    {
                        geometryTypes[tmpTypes[i].ID] = tmpTypes[i];
                    }

                    return geometryTypes;
                }
                catch (CalterexException)
                {
                    throw;
                }
                catch (Exception)
                {
                    throw new CalterexException(Language.Message.DatabaseTblGeometryTypeNotLoaded, 2002);
                }
            }

            /// <summary>
            /// Reads tube diameters and converts the outer diameter by dividing it by 1000. It
            /// assigns each diameter an equivalent diameter from a fixed list. Like geometry types,
            /// each entry's ID maps onto the TubeDiameterType enum, either directly or through
            /// BehavesLikeTubeDiameterID.
            /// </summary>
            private static TubeDiameter[] LoadTubeDiameter(DataTable tblTubeDiameter)
            {
                List<TubeDiameter> tubeList = new List<TubeDiameter>();
                try
                {
                    for (int i = 0; i < tblTubeDiameter.Rows.Count; i++) //Buisdiameters
                    {
                        int ID = Convert.ToInt32(tblTubeDiameter.Rows[i]["Id"]);
                        string name = tblTubeDiameter.Rows[i]["DiameterName"].ToString();
                        double outerDiameter = Convert.ToDouble(tblTubeDiameter.Rows[i]["DiameterOuter"]) / 1000.0;
                        double equivalentDiameter = -1.0;

                        double dimension_b = 0.0, dimension_Dlmax = 0.0;
                        if (tblTubeDiameter.Rows[i]["Dimension_b"] != DBNull.Value
                            || tblTubeDiameter.Rows[i]["Dimension_Dlmax"] != DBNull.Value)
                        {
                            dimension_b = Convert.ToDouble(tblTubeDiameter.Rows[i]["Dimension_b"]);
                            dimension_Dlmax = Convert.ToDouble(tblTubeDiameter.Rows[i]["Dimension_Dlmax"]);
                        }

                        TubeDiameterType tubeType = TubeDiameterType.Unknown;
                        if (Enum.IsDefined(typeof(TubeDiameterType), ID))
                        {
                            tubeType = (TubeDiameterType)ID;
                        }
                        else
                        {
                            int behavesLikeDiameterID = Convert.ToInt32(tblTubeDiameter.Rows[i]["BehavesLikeTubeDiameterID"]);
                            if (!Enum.IsDefined(typeof(TubeDiameterType), behavesLikeDiameterID))
                            {
                                throw new CalterexException(Language.Message.DatabaseTubeDiameterTypeNotSupported, 2005);
                            }
                            tubeType = (TubeDiameterType)behavesLikeDiameterID;
                        }

                        // The outer diameter is matched against known values with a tolerance of
                        // 0.00001. For example, DiameterOuter 13.1 gives 0.0131 and an equivalent
                        // of 0.0127, and 12.5 gives 0.0125 and an equivalent of 0.012. Any value
                        // not listed keeps -1.
                        if (Math.Abs(outerDiameter - 0.0131) < 0.00001) equivalentDiameter = 0.0127;
                        else if (Math.Abs(outerDiameter - 0.0132) < 0.00001) equivalentDiameter = 0.0127;
                        else if (Math.Abs(outerDiameter - 0.0165) < 0.00001) equivalentDiameter = 0.015875;
                        else if (Math.Abs(outerDiameter - 0.01002) < 0.00001) equivalentDiameter = 0.009525;
                        else if (Math.Abs(outerDiameter - 0.00838) < 0.00001) equivalentDiameter = 0.0079375;
                        else if (Math.Abs(outerDiameter - 0.0124) < 0.00001) equivalentDiameter = 0.012;
                        else if (Math.Abs(outerDiameter - 0.0125) < 0.00001) equivalentDiameter = 0.012;
                        else if (Math.Abs(outerDiameter - 0.0155) < 0.00001) equivalentDiameter = 0.015;
                        else if (Math.Abs(outerDiameter - 0.0205) < 0.00001) equivalentDiameter = 0.02;


                        tubeList.Add(new TubeDiameter(ID, name, outerDiameter, dimension_b, dimension_Dlmax, tubeType, equivalentDiameter));
                        // An outer diameter missing from the list above aborts the whole load. The
                        // catch below turns this plain Exception into a CalterexException with
                        // code 2006.
                        if (equivalentDiameter == -1.0) throw new Exception();
                    }

                    //Load them into an array.
                    int mxID = 0;
                    for (int i = 0; i < tubeList.Count; i++)
                    {
                        if (tubeList[i].ID > mxID) mxID = tubeList[i].ID;
                    }
                    // The result is indexed by ID, so LoadGeometry and LoadFin, which match by
                    // name, still get each entry's ID back from its slot.
                    TubeDiameter[] tubediams = new TubeDiameter[mxID + 1];
                    for (int i = 0; i < tubeList.Count; i++)
                    {
                        tubediams[tubeList[i].ID] = tubeList[i];
                    }

                    return tubediams;
                }
                catch (CalterexException)
                {
                    throw;
                }
                catch (Exception)
                {
                    throw new CalterexException(Language.Message.DatabaseTblTubeDiameterNotLoaded, 2006);
                }
            }

            public partial class TubeGrooved
            {
                #region Properties

                /// <summary>
                /// This is the key that LoadGeometry compares against the grooved-tube ID columns.
                /// Because 0 means no match there, a grooved tube with ID 0 cannot be referenced.
                /// </summary>
                public int ID { get; private set; }
                public string name { get; private set; }
                public double TubeThickness { get; private set; }
                public double TubeThicknessBig { get; private set; }
                #endregion Properties

                #region Constructor

                /// <summary>
                /// Stores each argument unchanged in the property of the same name. TubeDiameter is
                /// passed in as an integer.
                /// </summary>
                public TubeGrooved(int ID, string name, double TubeThickness, int GrooveCount, double GrooveHeight, int TubeDiameter, double Apex, double Helix, double WeightPerMeter, double TubeThicknessBig)
                {
                    this.ID = ID;
                    this.name = name;
                    this.TubeThickness = TubeThickness;
                    this.GrooveCount = GrooveCount;
                    this.GrooveHeight = GrooveHeight;
                    this.TubeDiameter = TubeDiameter;
                    this.Apex = Apex;
                    this.Helix = Helix;
                    this.WeightPerMeter = WeightPerMeter;
                    this.TubeThicknessBig = TubeThicknessBig;
                }
                #endregion
            }

            /// <summary>
            /// Reads materials and stores each one at the index equal to its MaterialType value.
            /// Every MaterialID must be defined in the MaterialType enum; any other ID fails the
            /// whole load with code 111.
            /// </summary>
            private static Material[] LoadMaterial(DataTable tblMaterial)
            {
                List<Material> tmpMaterial = new List<Material>();

                try
                {
                    for (int i = 0; i < tblMaterial.Rows.Count; i++)
                    {
                        int ID = Convert.ToInt32(tblMaterial.Rows[i]["MaterialID"]);
                        MaterialType type = MaterialType.Unknown;
                        if (Enum.IsDefined(typeof(MaterialType), ID))
                        {
                            type = (MaterialType)ID;
                        }
                        else
                        {
                            throw new CalterexException(Language.Message.DatabaseMaterialNotSupported, 111);
                        }
                        string name = tblMaterial.Rows[i]["MaterialName"].ToString();
                        // Thermal conductivity and density are rounded to 6 decimals, the same
                        // precision used for manifold and geometry-type values.
                        double thermalConductivity = Math.Round(Convert.ToDouble(tblMaterial.Rows[i]["ThermalConductivity"]), 6);
                        double density = Math.Round(Convert.ToDouble(tblMaterial.Rows[i]["Density"]), 6);

                        tmpMaterial.Add(new Material(type, name, thermalConductivity, density));
                    }

                    //Load them into an array.
                    int mxID = 0;
                    for (int i = 0; i < tmpMaterial.Count; i++)
                    {
                        // The array is sized by the largest enum value, not by the row count. Rows
                        // with types 1 and 4 give an array of 5 with null at 0, 2 and 3.
                        if ((int)tmpMaterial[i].Type > mxID) mxID = (int)tmpMaterial[i].Type;
                    }
                    Material[] materials = new Material[mxID + 1];
                    for (int i = 0; i < tmpMaterial.Count; i++)
                    {
                        materials[(int)tmpMaterial[i].Type] = tmpMaterial[i];
                    }

                    return materials;
                }
                catch (CalterexException)
                {
                    throw;
                }
                catch (Exception)
                {
                    throw new CalterexException(Language.Message.DatabaseTblMaterialNotLoaded, 2003);
                }
            }

            /// <summary>
            /// Builds fins from tblFin. Each fin's type code is mapped to FinType, and for every
            /// fin except ID 0 its geometry type and tube diameter are resolved by name. Fins are
            /// stored at the index equal to their ID.
            /// </summary>
            private static Fin[] LoadFin(DataTable tblFin, GeometryType[] GeometryTypes, TubeDiameter[] TubeDiameters)
            {
                try
                {
                    List<Fin> tmpFins = new List<Fin>();

                    for (int i = 0; i < tblFin.Rows.Count; i++)
                    {
                        int ID = Convert.ToInt32(tblFin.Rows[i]["FinID"]);

                        int finCreaseCount = 0;
                        // An empty CreaseCount becomes 0 and an empty FinHeight becomes 0.0.
                        // FinHeight is rounded to 10 decimals rather than the 6 used elsewhere.
                        if (tblFin.Rows[i]["CreaseCount"] != DBNull.Value)
                        {
                            finCreaseCount = Convert.ToInt32(tblFin.Rows[i]["CreaseCount"]);
                        }

                        double finHeight = 0.0;
                        if (tblFin.Rows[i]["FinHeight"] != DBNull.Value)
                        {
                            finHeight = Math.Round(Convert.ToDouble(tblFin.Rows[i]["FinHeight"]), 10);
                        }

                        string finType = tblFin.Rows[i]["Type"].ToString();
                        FinType type = FinType.Unknown;
                        // The codes are exact and case-sensitive: "C", "TES", "L" and "F". Any
                        // other code, including an empty one, fails with code 2007.
                        if (finType == "C") type = FinType.Corrugated;
                        else if (finType == "TES") type = FinType.TES;
                        else if (finType == "L") type = FinType.Louvred;
                        else if (finType == "F") type = FinType.Flat;
                        else throw new CalterexException(Language.Message.DatabaseFinTypeNotSupported, 2007);


                        GeometryType geometryType = null;
                        TubeDiameter tubeDiameter = null;


                        // The fin with ID 0 is kept with a null geometry type and null tube
                        // diameter. LoadGeometry treats a FinID of 0 as no fin, so these nulls are
                        // never dereferenced there.
                        if (ID != 0)
                        {
                            for (int j = 0; j < GeometryTypes.Length; j++)
                            {
                                if (GeometryTypes[j] != null &&
                                    tblFin.Rows[i]["GeometryTypeName"].ToString() == GeometryTypes[j].name)
                                {
                                    geometryType = GeometryTypes[j];
                                    break;
                                }
                            }
                            if (geometryType == null)
                            {
                                throw new CalterexException(Language.Message.DatabaseFinGeometryTypeNotSupported, 2007);
                            }

                            for (int j = 0; j < TubeDiameters.Length; j++)
                            {
                                if (TubeDiameters[j] != null &&
                                    tblFin.Rows[i]["TubeDiameterName"].ToString() == TubeDiameters[j].name)
                                {
                                    tubeDiameter = TubeDiameters[j];
                                    break;
                                }
                            }
                            if (tubeDiameter == null)
                            {
                                // An unknown tube diameter name reports the same geometry-type
                                // message as an unknown geometry type name, so the message alone
                                // does not say which lookup failed.
                                throw new CalterexException(Language.Message.DatabaseFinGeometryTypeNotSupported, 2007);
                            }
                        }

                        tmpFins.Add(new Fin(ID, geometryType, tubeDiameter, type, finCreaseCount, finHeight));
                    }

                    int mxID = 0;
                    for (int i = 0; i < tmpFins.Count; i++)
                    {
                        if (tmpFins[i].ID > mxID) mxID = tmpFins[i].ID;
                    }
                    // The fin with ID 0, if present, sits in slot 0. LoadGeometry's search can
                    // still find it by ID, but FinID 0 in a geometry row skips the search
                    // entirely.
                    Fin[] fins = new Fin[mxID + 1];
                    for (int i = 0; i < tmpFins.Count; i++)
                    {
                        fins[tmpFins[i].ID] = tmpFins[i];
                    }

                    return fins;
                }
                catch (CalterexException)
                {
                    throw;
                }
                catch (Exception)
                {
                    // Unexpected errors here use code 2006, the same code used for tube diameter
                    // failures, but with the fin message.
                    throw new CalterexException(Language.Message.DatabaseTblFinNotLoaded, 2006);
                }
            }
            #endregion Load functions

            #region -- Classes for storing data found in the database
            /// <summary>
            /// Holds one distributor entry: a circuit count and three diameter values, all set once
            /// in the constructor and read-only afterwards.
            /// </summary>
            public class DistributorDimension
            {
                public int circuitCount { get; private set; }
                public double Diameter3_16 { get; private set; }
                public double Diameter1_4 { get; private set; }
                public double Diameter5_16 { get; private set; }

                public DistributorDimension(int circuitCount, double Diameter3_16, double Diameter1_4, double Diameter5_16)
                {
                    this.circuitCount = circuitCount;
                    this.Diameter3_16 = Diameter3_16;
                    this.Diameter1_4 = Diameter1_4;
                    this.Diameter5_16 = Diameter5_16;
                }
            }
            #endregion
        }
        #endregion
    }
}
