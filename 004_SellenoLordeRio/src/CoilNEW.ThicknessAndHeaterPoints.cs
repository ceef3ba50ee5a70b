/*
 * Looks up fin and tube wall thicknesses for a coil, and prepares fluid and air state at the
 * calculation points of a heater-style coil. The two static lookups read the coil's geometry, tube
 * diameter, fin or tube material and coil type and return either a thickness or a negative code
 * when the combination has no entry. InitializeFluid fills either a refrigerant or a liquid
 * mixture from the input record, and for mixtures writes the fluid end temperatures into point[0]
 * and point[NrOfIntervals]. The heater routines read those end temperatures:
 * HeaterPointTemperature fills the temperature profile, HeaterPointAirAndFluidProperties then
 * evaluates properties at each point's temperature, and HeaterIntervalCapacityAndLMTD needs the
 * enthalpies that step set, so they must run in that order.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

using System.Data.OleDb;

//** For WaterCooler  stuff

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        /// <summary>
        /// Picks a fin thickness by cascading tests: the first block whose geometry and tube
        /// diameter (and, for F32x28, fin type) match is used, then a minimum pitch, then the fin
        /// material, then pitch bands checked from smallest upward so the first satisfied band
        /// wins. A positive result is the thickness; -1 means the pitch is outside the bands (or
        /// below the minimum), -2 means the material has no table for that geometry, and -3 means
        /// no geometry block matched at all.
        /// </summary>
        private static double GetFinThickness(CoilProperties coil)
        {
            // Held as a double and compared to 1 exactly; single-row coils get 0.12 in several
            // tables where multi-row coils get a thinner 0.1 or 0.11.
            double rows = coil.rowCount;
            // Scaled by 1000 so the stored pitch compares against the band limits below; a stored
            // 0.0025 becomes 2.5.
            double finPitch = coil.finPitch*1000;
            // The four keys are read once here; the rest of the method only compares them against
            // enum values and the pitch limits.
            Database.GeometryTypeID geometry = coil.geometryType.geometryTypeID;
            Database.MaterialType finMaterial = coil.finMaterial.Type;
            Database.FinType finType = coil.fin.type;
            Database.TubeDiameterType tubeSize = coil.tubeDiameter.TubeDiameterType;

            // Starts at -1 and is never set in the empty minimum-pitch branches, so a pitch under
            // a block's minimum returns -1, the same code as a pitch above the top band.
            double finThickness = -1;

            // Only the 3/8 inch tube is accepted with M25x19; other diameters fall through every
            // later test and end at -3.
            if (geometry == Database.GeometryTypeID.M25x19 && tubeSize == Database.TubeDiameterType.Inch3_8)
            {
                // Unlike most blocks, the material is tested before the minimum pitch here.
                // Example: aluminium at pitch 3.5 gives 0.12 for one row and 0.11 for two rows;
                // pitch 4.5 gives -1.
                if (finMaterial == Database.MaterialType.Aluminium)
                {
                    if (finPitch < 1.6)
                    {
                    }
                    else
                        if (rows == 1 && finPitch <= 4.0)
                            finThickness = 0.12;
                        else
                            if (finPitch <= 3.2)
                                finThickness = 0.1;
                            else
                                if (finPitch <= 4.0)
                                    finThickness = 0.11;
                                else
                                    finThickness = -1;
                }
                else
                    if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                    {
                        // The coated-fin minimum is 1.7 rather than 1.6, so a coated fin at pitch
                        // 1.65 returns -1 while plain aluminium at the same pitch gets a value.
                        if (finPitch < 1.7)
                        {
                        }
                        else
                            if (finPitch <= 4.2)
                                finThickness = 0.12;
                            else
                                finThickness = -1;
                    }
                    else
                        if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                        {
                            // Same bands and value as the epoxy-coated table just above.
                            if (finPitch < 1.7)
                            {
                            }
                            else
                                if (finPitch <= 4.2)
                                    finThickness = 0.12;
                                else
                                    finThickness = -1;
                        }
                        else
                            finThickness = -2;
            }
            else
                if (geometry == Database.GeometryTypeID.F25x22 && (tubeSize == Database.TubeDiameterType.Inch3_8 || tubeSize == Database.TubeDiameterType.Inch5_16))
                {
                    // Here the minimum of 1.2 is checked before the material, so an unlisted
                    // material with pitch below 1.2 returns -1 rather than -2.
                    if (finPitch < 1.2)
                    {
                    }
                    else
                        if (finMaterial == Database.MaterialType.Aluminium)
                        {
                            // The single-row case is tried first and covers up to 4.2. The last
                            // band applies only to 3/8 inch tube: at pitch 5.0 a 3/8 inch coil
                            // gets 0.2 while a 5/16 inch coil gets -1.
                            if (finPitch <= 4.2 && rows == 1)
                                finThickness = 0.12;
                            else
                                if (finPitch <= 3.6)
                                    finThickness = 0.1;
                                else
                                    if (finPitch <= 4.2)
                                        finThickness = 0.12;
                                    else
                                        if (finPitch <= 4.4)
                                            finThickness = 0.18;
                                        else
                                            if (finPitch <= 5.4 && tubeSize == Database.TubeDiameterType.Inch3_8)
                                                finThickness = 0.2;
                                            else
                                                finThickness = -1;
                        }
                        else
                            if (finMaterial == Database.MaterialType.Copper)
                            {
                                // Copper has no lower limit beyond the block's 1.2; pitch 2.1
                                // gives 0.1 and 2.2 gives 0.12.
                                if (finPitch <= 2.1)
                                    finThickness = 0.1;
                                else if (finPitch <= 3.6)
                                    finThickness = 0.12;
                                else
                                    finThickness = -1;
                            }
                            else
                                if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                                {
                                    // The first band is strict, so exactly 4.0 already falls into
                                    // the 0.18 band; the band up to 5.5 again requires 3/8 inch
                                    // tube.
                                    if (finPitch < 4.0)
                                        finThickness = 0.12;
                                    else if (finPitch <= 4.2)
                                        finThickness = 0.18;
                                    else if (finPitch <= 5.5 && tubeSize == Database.TubeDiameterType.Inch3_8)
                                        finThickness = 0.18;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                                    {
                                        // Unlike the epoxy table, the first band includes 4.0, so
                                        // pitch 4.0 gives 0.12 here but 0.18 for epoxy-coated
                                        // fins.
                                        if (finPitch <= 4.0)
                                            finThickness = 0.12;
                                        else if (finPitch <= 4.4)
                                            finThickness = 0.18;
                                        else if (finPitch <= 5.4 && tubeSize == Database.TubeDiameterType.Inch3_8)
                                            finThickness = 0.2;
                                        else
                                            finThickness = -1;
                                    }
                                    else
                                        finThickness = -2;
                }
                else
                    if (geometry == Database.GeometryTypeID.M25x22 && tubeSize == Database.TubeDiameterType.Inch3_8)
                    {
                        // M25x22 accepts only 3/8 inch tube; its minimum pitch is checked before
                        // the material.
                        if (finPitch < 1.6)
                        {
                        }
                        else
                            if (finMaterial == Database.MaterialType.Aluminium)
                            {
                                // Same ordering as the F25x22 aluminium table: single row up to
                                // 4.2 gets 0.12, multi-row gets 0.1 up to 3.6 and 0.12 up to 4.2.
                                if (finPitch <= 4.2 && rows == 1)
                                    finThickness = 0.12;
                                else if (finPitch <= 3.6)
                                    finThickness = 0.1;
                                else if (finPitch <= 4.2)
                                    finThickness = 0.12;
                                else
                                    finThickness = -1;
                            }
                            else
                                if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                                {
                                    // Coated fins on this geometry stop at 3.6, so pitch 4.0
                                    // returns -1 although aluminium at 4.0 is accepted.
                                    if (finPitch <= 3.6)
                                        finThickness = 0.12;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                                    {
                                        if (finPitch <= 3.6)
                                            finThickness = 0.12;
                                        else
                                            finThickness = -1;
                                    }
                                    else
                                        finThickness = -2;
                    }
                    else
                        if (geometry == Database.GeometryTypeID.M25x12 && (tubeSize == Database.TubeDiameterType.Inch3_8 || tubeSize == Database.TubeDiameterType.Inch5_16))
                        {
                            // M25x12 has an aluminium table only; any other material with pitch at
                            // or above 1.6 returns -2.
                            if (finPitch < 1.6)
                            {
                            }
                            else
                                if (finMaterial == Database.MaterialType.Aluminium)
                                {
                                    // The upper limit depends on tube size. Example: pitch 2.6
                                    // gives -1 for 3/8 inch tube but 0.12 for 5/16 inch tube.
                                    if (finPitch <= 2.5 && tubeSize == Database.TubeDiameterType.Inch3_8)
                                        finThickness = 0.12;
                                    else if (finPitch <= 2.7 && tubeSize == Database.TubeDiameterType.Inch5_16)
                                        finThickness = 0.12;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    finThickness = -2;
                        }
                        else if (geometry == Database.GeometryTypeID.M25x25 && (tubeSize == Database.TubeDiameterType.Inch3_8 || tubeSize == Database.TubeDiameterType.Inch5_16))
                        {
                            // M25x25 accepts both 3/8 and 5/16 inch tube with the same tables.
                            if (finPitch < 1.6)
                            {
                            }
                            else
                                if (finMaterial == Database.MaterialType.Aluminium)
                                {
                                    // Example: pitch 3.0 gives 0.12 for one row and, for more
                                    // rows, skips the 2.5 band and also lands on 0.12; pitch 2.0
                                    // with two rows gives 0.1.
                                    if (rows == 1 && finPitch <= 4)
                                        finThickness = 0.12;
                                    else if (finPitch <= 2.5)
                                        finThickness = 0.1;
                                    else if (finPitch <= 4)
                                        finThickness = 0.12;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                                    {
                                        // Both coated tables on this geometry end at 3.9, with
                                        // 0.12 for one row and 0.11 otherwise.
                                        if (rows == 1 && finPitch <= 3.9)
                                            finThickness = 0.12;
                                        else if (finPitch <= 3.9)
                                            finThickness = 0.11;
                                        else
                                            finThickness = -1;
                                    }
                                    else
                                        if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                                        {
                                            if (rows == 1 && finPitch <= 3.9)
                                                finThickness = 0.12;
                                            else if (finPitch <= 3.9)
                                                finThickness = 0.11;
                                            else
                                                finThickness = -1;
                                        }
                                        else
                                            finThickness = -2;
                        }
                        else if (geometry == Database.GeometryTypeID.F32x28 && (tubeSize == Database.TubeDiameterType.Inch1_2 || tubeSize == Database.TubeDiameterType.Inch3_8 || tubeSize == Database.TubeDiameterType.Metric12) && finType != Database.FinType.TES)
                        {
                            // Non-TES F32x28 fins accept 1/2 inch, 3/8 inch and Metric12 tube. A
                            // TES fin goes to the next block, which drops 3/8 inch, so a TES fin
                            // on 3/8 inch tube ends at -3.
                            if (finPitch < 1.6)
                            {
                            }
                            else
                                if (finMaterial == Database.MaterialType.Aluminium)
                                {
                                    // The widest aluminium range so far, up to pitch 8; e.g. pitch
                                    // 5 gives 0.15 and pitch 7 gives 0.16.
                                    if (rows == 1 && finPitch <= 4)
                                        finThickness = 0.12;
                                    else if (finPitch <= 3.6)
                                        finThickness = 0.1;
                                    else if (finPitch <= 4)
                                        finThickness = 0.12;
                                    else if (finPitch <= 6)
                                        finThickness = 0.15;
                                    else if (finPitch <= 8)
                                        finThickness = 0.16;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    if (finMaterial == Database.MaterialType.Copper)
                                    {
                                        // The 0.12 band is strict at 3.2 while the single-row test
                                        // includes it: at pitch 3.2 one row gives 0.12 and two
                                        // rows give 0.13.
                                        if (rows == 1 && finPitch <= 3.2)
                                            finThickness = 0.12;
                                        else if (finPitch <= 2.1)
                                            finThickness = 0.1;
                                        else if (finPitch < 3.2)
                                            finThickness = 0.12;
                                        else if (finPitch <= 3.6)
                                            finThickness = 0.13;
                                        else if (finPitch <= 4)
                                            finThickness = 0.15;
                                        else
                                            finThickness = -1;
                                    }
                                    else
                                        if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                                        {
                                            // Epoxy-coated fins follow the aluminium values above
                                            // pitch 4 but have no thinner multi-row band below it.
                                            if (finPitch <= 4)
                                                finThickness = 0.12;
                                            else if (finPitch <= 6)
                                                finThickness = 0.15;
                                            else if (finPitch <= 8)
                                                finThickness = 0.16;
                                            else
                                                finThickness = -1;
                                        }
                                        else
                                            if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                                            {
                                                // Matches the epoxy table except the 6 to 8 band,
                                                // which gives 0.18 here against 0.16 there.
                                                if (finPitch <= 4)
                                                    finThickness = 0.12;
                                                else if (finPitch <= 6)
                                                    finThickness = 0.15;
                                                else if (finPitch <= 8)
                                                    finThickness = 0.18;
                                                else
                                                    finThickness = -1;
                                            }
                                            else
                                                if (finMaterial == Database.MaterialType.AlMg3)
                                                {
                                                    // The two magnesium alloy fins share 0.2; AlMg3
                                                    // stops at 3.5 and AlMg2Dot5 at 4.
                                                    if (finPitch <= 3.5)
                                                        finThickness = 0.2;
                                                    else
                                                        finThickness = -1;
                                                }
                                                else
                                                    if (finMaterial == Database.MaterialType.AlMg2Dot5)
                                                    {
                                                        if (finPitch <= 4)
                                                            finThickness = 0.2;
                                                        else
                                                            finThickness = -1;
                                                    }
                                                    else
                                                        finThickness = -2;
                        }
                        else if (geometry == Database.GeometryTypeID.F32x28 && (tubeSize == Database.TubeDiameterType.Inch1_2 || tubeSize == Database.TubeDiameterType.Metric12) && finType == Database.FinType.TES)
                        {
                            // TES fins on this geometry accept only 1/2 inch and Metric12 tube and
                            // have tables for aluminium and the two coated aluminium types.
                            if (finPitch < 1.6)
                            {
                            }
                            else
                                if (finMaterial == Database.MaterialType.Aluminium)
                                {
                                    // Example: pitch 4.5 skips both bands up to 4 and gives 0.12;
                                    // pitch 3.0 gives 0.12 for one row and 0.1 otherwise.
                                    if (rows == 1 && finPitch <= 4)
                                        finThickness = 0.12;
                                    else if (finPitch <= 4)
                                        finThickness = 0.1;
                                    else if (finPitch <= 5)
                                        finThickness = 0.12;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                                    {
                                        // Coated TES fins step from 0.12 to 0.14 above 3.6 and end
                                        // at 4.
                                        if (finPitch <= 3.6)
                                            finThickness = 0.12;
                                        else if (finPitch <= 4)
                                            finThickness = 0.14;
                                        else
                                            finThickness = -1;
                                    }
                                    else
                                        if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                                        {
                                            if (finPitch <= 3.6)
                                                finThickness = 0.12;
                                            else if (finPitch <= 4)
                                                finThickness = 0.14;
                                            else
                                                finThickness = -1;
                                        }
                                        else
                                            finThickness = -2;
                        }
                        else if (geometry == Database.GeometryTypeID.F38x33 && (tubeSize == Database.TubeDiameterType.Inch5_8 || tubeSize == Database.TubeDiameterType.Inch1_2 || tubeSize == Database.TubeDiameterType.Metric12 || tubeSize == Database.TubeDiameterType.Metric15) && ((tubeSize == Database.TubeDiameterType.Inch5_8 || tubeSize == Database.TubeDiameterType.Metric15) && finMaterial == Database.MaterialType.Aluminium && finPitch > 8) == false)
                        {
                            // The last clause keeps aluminium fins above pitch 8 on 5/8 inch or
                            // Metric15 tube out of this block. Because no later block matches
                            // F38x33, such a coil returns -3, while the same fin on 1/2 inch tube
                            // enters and returns -1.
                            if (finPitch < 1.6)
                            {
                            }
                            else
                                if (finMaterial == Database.MaterialType.Aluminium)
                                {
                                    // Example: pitch 6 gives 0.15 for any row count; pitch 4 gives
                                    // 0.12 for any rows, while pitch 3 gives 0.1 unless there is a
                                    // single row.
                                    if (rows == 1 && finPitch <= 5)
                                        finThickness = 0.12;
                                    else if (finPitch <= 3.2)
                                        finThickness = 0.1;
                                    else if (finPitch <= 5)
                                        finThickness = 0.12;
                                    else if (finPitch <= 8)
                                        finThickness = 0.15;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    if (finMaterial == Database.MaterialType.Copper)
                                    {
                                        // Copper on this geometry stops at 4.2.
                                        if (finPitch <= 3.6)
                                            finThickness = 0.12;
                                        else if (finPitch <= 4.2)
                                            finThickness = 0.15;
                                        else
                                            finThickness = -1;
                                    }
                                    else
                                        if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                                        {
                                            // The epoxy and hydrophilic tables for F38x33 hold the
                                            // same bands and values.
                                            if (finPitch <= 3.2)
                                                finThickness = 0.12;
                                            else if (finPitch <= 4)
                                                finThickness = 0.14;
                                            else if (finPitch <= 6)
                                                finThickness = 0.15;
                                            else if (finPitch <= 8)
                                                finThickness = 0.18;
                                            else
                                                finThickness = -1;
                                        }
                                        else
                                            if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                                            {
                                                if (finPitch <= 3.2)
                                                    finThickness = 0.12;
                                                else if (finPitch <= 4)
                                                    finThickness = 0.14;
                                                else if (finPitch <= 6)
                                                    finThickness = 0.15;
                                                else if (finPitch <= 8)
                                                    finThickness = 0.18;
                                                else
                                                    finThickness = -1;
                                            }
                                            else
                                                if (finMaterial == Database.MaterialType.AlMg3)
                                                {
                                                    // Same magnesium alloy limits as on F32x28.
                                                    if (finPitch <= 3.5)
                                                        finThickness = 0.2;
                                                    else
                                                        finThickness = -1;
                                                }
                                                else
                                                    if (finMaterial == Database.MaterialType.AlMg2Dot5)
                                                    {
                                                        if (finPitch <= 4)
                                                            finThickness = 0.2;
                                                        else
                                                            finThickness = -1;
                                                    }
                                                    else
                                                        finThickness = -2;
                        }
                        else if (geometry == Database.GeometryTypeID.M40x35 && (tubeSize == Database.TubeDiameterType.Inch5_8 || tubeSize == Database.TubeDiameterType.Inch1_2 || tubeSize == Database.TubeDiameterType.Metric12 || tubeSize == Database.TubeDiameterType.Metric15))
                        {
                            // M40x35 accepts the same four tube sizes as F38x33 but without the
                            // aluminium pitch exclusion, so high pitches here return -1.
                            if (finPitch < 1.6)
                            {
                            }
                            else
                                if (finMaterial == Database.MaterialType.Aluminium)
                                {
                                    // Multi-row coils get 0.1 up to pitch 4, then 0.12 up to 5 and
                                    // 0.15 up to 8.
                                    if (rows == 1 && finPitch <= 4)
                                        finThickness = 0.12;
                                    else if (finPitch <= 4)
                                        finThickness = 0.1;
                                    else if (finPitch <= 5)
                                        finThickness = 0.12;
                                    else if (finPitch <= 8)
                                        finThickness = 0.15;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    if (finMaterial == Database.MaterialType.Copper)
                                    {
                                        // Same copper table as F38x33.
                                        if (finPitch <= 3.6)
                                            finThickness = 0.12;
                                        else if (finPitch <= 4.2)
                                            finThickness = 0.15;
                                        else
                                            finThickness = -1;
                                    }
                                    else
                                        if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                                        {
                                            // Row count only matters up to pitch 2.5, where one
                                            // row gets 0.12 and more rows 0.11.
                                            if (rows == 1 && finPitch <= 2.5)
                                                finThickness = 0.12;
                                            else if (finPitch <= 2.5)
                                                finThickness = 0.11;
                                            else if (finPitch <= 5)
                                                finThickness = 0.12;
                                            else if (finPitch <= 8)
                                                finThickness = 0.15;
                                            else
                                                finThickness = -1;
                                        }
                                        else
                                            if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                                            {
                                                // Both lower bands are strict, so pitch 5.0 gives
                                                // 0.15 and pitch 6.0 gives 0.18.
                                                if (finPitch < 5)
                                                    finThickness = 0.12;
                                                else if (finPitch < 6)
                                                    finThickness = 0.15;
                                                else if (finPitch <= 8)
                                                    finThickness = 0.18;
                                                else
                                                    finThickness = -1;
                                            }
                                            else if (finMaterial == Database.MaterialType.AlMg3)
                                            {
                                                // The magnesium alloy tables again end at 3.5 and 4
                                                // with 0.2.
                                                if (finPitch <= 3.5)
                                                    finThickness = 0.2;
                                                else
                                                    finThickness = -1;
                                            }
                                            else if (finMaterial == Database.MaterialType.AlMg2Dot5)
                                            {
                                                if (finPitch <= 4)
                                                    finThickness = 0.2;
                                                else
                                                    finThickness = -1;
                                            }
                                            else
                                                finThickness = -2;
                        }
                        else if (geometry == Database.GeometryTypeID.M35x35 && tubeSize == Database.TubeDiameterType.Metric12)
                        {
                            // M35x35 is matched only with Metric12 tube.
                            if (finPitch < 1.6)
                            {
                            }
                            else
                                if (finMaterial == Database.MaterialType.Aluminium)
                                {
                                    // All bands but the last two are strict; pitch 3.6 with two
                                    // rows gives 0.12 and pitch 10 gives 0.2. This is the only
                                    // table reaching pitch 12.
                                    if (rows == 1 && finPitch < 3.6)
                                        finThickness = 0.12;
                                    else if (finPitch < 3.6)
                                        finThickness = 0.1;
                                    else if (finPitch < 5.5)
                                        finThickness = 0.12;
                                    else if (finPitch < 6)
                                        finThickness = 0.15;
                                    else if (finPitch <= 8)
                                        finThickness = 0.18;
                                    else if (finPitch <= 12)
                                        finThickness = 0.2;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    if (finMaterial == Database.MaterialType.Copper)
                                    {
                                        // Copper here ends at 4 rather than the 4.2 of the two
                                        // previous geometries.
                                        if (finPitch <= 3.6)
                                            finThickness = 0.12;
                                        else if (finPitch <= 4)
                                            finThickness = 0.15;
                                        else
                                            finThickness = -1;
                                    }
                                    else
                                        if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                                        {
                                            // Compares the same row count that rows holds, read
                                            // straight from the coil.
                                            if (coil.rowCount == 1 && finPitch <= 2.5)
                                                finThickness = 0.12;
                                            else if (finPitch <= 2.5)
                                                finThickness = 0.11;
                                            else if (finPitch <= 5)
                                                finThickness = 0.12;
                                            else
                                                finThickness = -1;
                                        }
                                        else
                                            if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                                            {
                                                // Hydrophilic fins take a single band up to pitch 5.
                                                if (finPitch <= 5)
                                                    finThickness = 0.12;
                                                else
                                                    finThickness = -1;
                                            }
                                            else if (finMaterial == Database.MaterialType.AlMg3)
                                            {
                                                if (finPitch <= 3.5)
                                                    finThickness = 0.2;
                                                else
                                                    finThickness = -1;
                                            }
                                            else if (finMaterial == Database.MaterialType.AlMg2Dot5)
                                            {
                                                if (finPitch <= 4)
                                                    finThickness = 0.2;
                                                else
                                                    finThickness = -1;
                                            }
                                            else
                                                finThickness = -2;
                        }
                        else if (geometry == Database.GeometryTypeID.M50x50 && tubeSize == Database.TubeDiameterType.Metric15)
                        {
                            // Both M50x50 blocks use a minimum pitch of 2 instead of 1.6.
                            if (finPitch < 2)
                            {
                            }
                            else
                                if (finMaterial == Database.MaterialType.Aluminium)
                                {
                                    // Example: pitch 12 gives 0.2 and pitch 18 gives 0.25; above
                                    // 19.7 the result is -1.
                                    if (finPitch <= 5)
                                        finThickness = 0.12;
                                    else if (finPitch <= 10)
                                        finThickness = 0.15;
                                    else if (finPitch <= 14)
                                        finThickness = 0.2;
                                    else if (finPitch <= 19.7)
                                        finThickness = 0.25;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                                    {
                                        // Coated fins on M50x50 end at pitch 6 for both tube
                                        // sizes.
                                        if (finPitch <= 4)
                                            finThickness = 0.12;
                                        else if (finPitch <= 6)
                                            finThickness = 0.15;
                                        else
                                            finThickness = -1;
                                    }
                                    else
                                        if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                                        {
                                            if (finPitch <= 4)
                                                finThickness = 0.12;
                                            else if (finPitch <= 6)
                                                finThickness = 0.15;
                                            else
                                                finThickness = -1;
                                        }
                                        else
                                            finThickness = -2;
                        }
                        else if (geometry == Database.GeometryTypeID.M50x50 && tubeSize == Database.TubeDiameterType.Metric20)
                        {
                            // The Metric20 variant starts its aluminium table at 0.15, with no
                            // 0.12 band.
                            if (finPitch < 2)
                            {
                            }
                            else
                                if (finMaterial == Database.MaterialType.Aluminium)
                                {
                                    // Example: pitch 9 gives 0.15, pitch 10 gives 0.2, pitch 20
                                    // gives -1.
                                    if (finPitch <= 9)
                                        finThickness = 0.15;
                                    else if (finPitch <= 12)
                                        finThickness = 0.2;
                                    else if (finPitch <= 19)
                                        finThickness = 0.25;
                                    else
                                        finThickness = -1;
                                }
                                else
                                    if (finMaterial == Database.MaterialType.Epoxy_Coated_Al)
                                    {
                                        if (finPitch <= 4)
                                            finThickness = 0.12;
                                        else if (finPitch <= 6)
                                            finThickness = 0.15;
                                        else
                                            finThickness = -1;
                                    }
                                    else
                                        if (finMaterial == Database.MaterialType.Hydrophilic_Coated_Al)
                                        {
                                            if (finPitch <= 4)
                                                finThickness = 0.12;
                                            else if (finPitch <= 6)
                                                finThickness = 0.15;
                                            else
                                                finThickness = -1;
                                        }
                                        else
                                            finThickness = -2;
                        }
                        else
                            finThickness = -3;

            // Callers receive either a thickness or one of the codes -1, -2, -3 and have to tell
            // them apart by sign.
            return finThickness;
        }


        /// <summary>
        /// Picks a tube wall thickness from the coil type, whether the tube is grooved, the fluid
        /// id, the tube material id and the tube diameter, with coil length and turbulators
        /// adjusting some tables. Material ids are compared as numbers, the code's own comments
        /// marking 2 as copper, 1 as steel and 6 as aluminium, and fluid id 6 as water. Negative
        /// results are codes, -1 through -8, each set in the branches below.
        /// </summary>
        private static double GetTubeThickness(CoilProperties coil, int FldID, int TubeMaterialID)
        {
            // Stays -1 for coil types none of the branches below handle, and for tube sizes a
            // table lists without a final else.
            double tubeThickness = -1;

            // One flag per diameter; at most one is true, so each else-if chain picks at most one
            // entry.
            bool xt3_8 = (coil.tubeDiameter.TubeDiameterType == Database.TubeDiameterType.Inch3_8);
            bool xt5_16 = (coil.tubeDiameter.TubeDiameterType == Database.TubeDiameterType.Inch5_16);
            bool xt1_2 = (coil.tubeDiameter.TubeDiameterType == Database.TubeDiameterType.Inch1_2);
            bool xt5_8 = (coil.tubeDiameter.TubeDiameterType == Database.TubeDiameterType.Inch5_8);
            bool xt12 = (coil.tubeDiameter.TubeDiameterType == Database.TubeDiameterType.Metric12);
            bool xt15 = (coil.tubeDiameter.TubeDiameterType == Database.TubeDiameterType.Metric15);


            // Heaters, oil coolers and coolers share the smooth-tube tables; the grooved-tube
            // tables below treat heaters and coolers differently.
            if (coil.type == CoilType.Heater  || coil.type == CoilType.OilCooler || coil.type==CoilType.Cooler)
            {
                if (!coil.tubeIsGrooved)
                {
                    // Copper thickness depends on coil length in three bands: up to 4000, up to
                    // 6000 and above.
                    if (TubeMaterialID == 2)//copper 
                    {
                        //Copper
                        if (coil.length <= 4000.0)
                        {
                            if (xt5_16) tubeThickness = 0.28;
                            else if (xt3_8) tubeThickness = 0.3;
                            else if (xt12) tubeThickness = 0.32;
                            else if (xt1_2) tubeThickness = 0.35;
                            else if (xt15) tubeThickness = 0.40;
                            else if (xt5_8) tubeThickness = 0.40;

                        }
                        else if (coil.length <= 6000.0)
                        {
                            // This band repeats the values of the band up to 4000, so only coils
                            // over 6000 get thicker copper tube.
                            if (xt5_16) tubeThickness = 0.28;
                            else if (xt3_8) tubeThickness = 0.30;
                            else if (xt12) tubeThickness = 0.32;
                            else if (xt1_2) tubeThickness = 0.35;
                            else if (xt15) tubeThickness = 0.40;
                            else if (xt5_8) tubeThickness = 0.40;
                        }
                        else
                        {
                            // Example: a 3/8 inch copper tube gives 0.30 at length 5000 and 0.35
                            // at length 7000.
                            if (xt5_16) tubeThickness = 0.30;
                            else if (xt3_8) tubeThickness = 0.35;
                            else if (xt12) tubeThickness = 0.35;
                            else if (xt1_2) tubeThickness = 0.40;
                            else if (xt15) tubeThickness = 0.45;
                            else if (xt5_8) tubeThickness = 0.50;

                        }

                        // Applied after the length tables, so a twisted tape or wire matrix
                        // overrides them for Metric12 and Metric15 only. Example: Metric12 at
                        // length 7000 stays 0.35, and at length 5000 it is set to 0.32 again;
                        // other sizes keep their table value.
                        if (coil.TurbulatorTwistedTape.IsTwistedTape || coil.TurbulatorWireMatrix.IsWireMatrix)
                        {
                            if (xt12)
                            {
                                if (coil.length <= 6000.0)
                                    tubeThickness = 0.32;
                                else
                                    tubeThickness = 0.35;
                            }
                            else if (xt15)
                                tubeThickness = 0.40;
                        }

                    }
                    else if (TubeMaterialID == 1)//steel
                    {
                        //steel
                        if (xt5_16) tubeThickness = 0.50;
                        else if (xt3_8) tubeThickness = 0.6;
                        else if (xt12) tubeThickness = 1.0;
                        else if (xt1_2) tubeThickness = 1.0;
                        else if (xt5_8) tubeThickness = 1.0;
                        else tubeThickness = -2;

                        // Either turbulator type turns a steel result into -2 whatever the
                        // diameter.
                        if (coil.TurbulatorTwistedTape.IsTwistedTape)
                        {
                            tubeThickness = -2;
                        }
                        if (coil.TurbulatorWireMatrix.IsWireMatrix)
                        {
                            tubeThickness = -2;
                        }
                    }
                    else if (TubeMaterialID == 6)
                    {
                        // Material 6 is listed only for Metric12 and Metric15 tube, both 0.5.
                        if (xt12) tubeThickness = 0.5;
                        else if (xt15) tubeThickness = 0.5;
                        else
                        {
                            tubeThickness = -2;
                        }

                        // A turbulator sets 0.5 even where the size test above gave -2, so a 3/8
                        // inch tube of this material with a twisted tape returns 0.5.
                        if (coil.TurbulatorTwistedTape.IsTwistedTape)
                        {
                            tubeThickness =  0.5;
                        }
                        if (coil.TurbulatorWireMatrix.IsWireMatrix)
                        {
                            tubeThickness = 0.5;
                        }
                    }
                    else
                    {
                        // Any other material id on a smooth tube returns -2.
                        tubeThickness = -2;
                    }

                }
                else // Grooved tube
                {
                    // Grooved tubes have copper tables only; any other material gives -3.
                    if (TubeMaterialID == 2)   //Cu
                    {
                        // Only heaters and coolers are listed here; a grooved copper oil cooler
                        // matches neither and returns -1.
                        if (coil.type == CoilType.Heater)
                        {
                            if (xt5_16) tubeThickness = 0.26;
                            else if (xt3_8) tubeThickness = 0.3;
                            else if (xt12) tubeThickness = 0.35;
                            else if (xt1_2) tubeThickness = 0.40;
                            else if (xt15) tubeThickness = 0.40;
                            else if (xt5_8) tubeThickness = 0.40;
                        }
                        else if (coil.type == CoilType.Cooler)
                        {
                            // Coolers get 0.28 for both 3/8 and 5/16 inch, where heaters get 0.3
                            // and 0.26.
                            if (xt5_16) tubeThickness = 0.28;
                            else if (xt3_8) tubeThickness = 0.28;
                            else if (xt12) tubeThickness = 0.32;
                            else if (xt1_2) tubeThickness = 0.40;
                            else if (xt15) tubeThickness = 0.40;
                            else if (xt5_8) tubeThickness = 0.40;
                        }
                    }
                    else
                    {
                        tubeThickness = -3;
                    }
                }
            }
            else if (coil.type == CoilType.Evaporator || coil.type == CoilType.PumpedEvaporator)
            {
                // Evaporators and pumped evaporators are split first by grooved tube, then by
                // whether the fluid id is 6.
                if (coil.tubeIsGrooved)
                {
                    if (FldID != 6)  /// Water
                    {
                        if (TubeMaterialID == 2) //copper
                        {
                            // Non-water grooved copper uses the same values as the grooved cooler
                            // table.
                            if (xt5_16) tubeThickness = 0.28;
                            else if (xt3_8) tubeThickness = 0.28;
                            else if (xt12) tubeThickness = 0.32;
                            else if (xt1_2) tubeThickness = 0.40;
                            else if (xt15) tubeThickness = 0.40;
                            else if (xt5_8) tubeThickness = 0.40;
                        }
                        else
                        {
                            tubeThickness = -3;
                        }
                    }
                    else//water
                    {
                        if (TubeMaterialID == 2) //copper
                        {
                            // For fluid id 6 in grooved copper tube, 5/16, 1/2 and 5/8 inch return
                            // -8 and the other three sizes get thicker walls.
                            if (xt5_16) tubeThickness = -8;
                            else if (xt3_8) tubeThickness = 0.41;
                            else if (xt12) tubeThickness = 0.52;
                            else if (xt1_2) tubeThickness = -8;
                            else if (xt15) tubeThickness = 0.65;
                            else if (xt5_8) tubeThickness = -8;

                        }
                        else
                        {
                            tubeThickness = -3;
                        }
                    }
                }
                else
                {
                    // Smooth evaporator tubes with a fluid other than id 6 accept copper, steel
                    // and material 6, with the same steel and material 6 values as the smooth
                    // heater table but no turbulator adjustments.
                    if (FldID != 6)  //Water
                    {
                        if (TubeMaterialID == 2) //copper
                        {
                            if (xt5_16) tubeThickness = 0.28;
                            else if (xt3_8) tubeThickness = 0.3;
                            else if (xt12) tubeThickness = 0.32;
                            else if (xt1_2) tubeThickness = 0.35;
                            else if (xt15) tubeThickness = 0.40;
                            else if (xt5_8) tubeThickness = 0.40;

                        }
                        else if (TubeMaterialID == 1) //steel
                        {
                            if (xt5_16) tubeThickness = 0.50;
                            else if (xt3_8) tubeThickness = 0.6;
                            else if (xt12) tubeThickness = 1.0;
                            else if (xt1_2) tubeThickness = 1.0;
                            else if (xt5_8) tubeThickness = 1.0;
                            else tubeThickness = -2;
                        }
                        else if (TubeMaterialID == 6) //Aluminium
                        {
                            if (xt12) tubeThickness = 0.5;
                            else if (xt15) tubeThickness = 0.5;
                            else
                            {
                                tubeThickness = -2;
                            }
                        }
                        else
                        {
                            tubeThickness = -2;
                        }
                    }
                    else   //water
                    {
                        // Fluid id 6 in smooth copper tube has values for four sizes only;
                        // Metric15 and 5/8 inch give -8.
                        if (TubeMaterialID == 2) //copper
                        {
                            if (xt5_16) tubeThickness = 0.55;
                            else if (xt3_8) tubeThickness = 0.68;
                            else if (xt12) tubeThickness = 0.85;
                            else if (xt1_2) tubeThickness = 0.90;
                            else
                            {
                                tubeThickness = -8;
                            }
                        }
                        else if (TubeMaterialID == 6) //Aluminium
                        {
                            if (xt12) tubeThickness = 0.5;
                            else if (xt15) tubeThickness = 0.5;
                            else
                            {
                                tubeThickness = -2;
                            }
                        }
                        else
                        {
                            // Materials other than copper and 6 return -7 when the fluid id is 6.
                            tubeThickness = -7;
                        }
                    }
                }
            }
            else if (coil.type == CoilType.Condenser)
            {
                // Grooved condenser tube: copper lists four sizes, so Metric15 and 5/8 inch stay
                // -1; other materials give -3, and fluid id 6 gives -6 for any material.
                if (coil.tubeIsGrooved)
                {
                    if (FldID != 6)  /// Water
                    {
                        if (TubeMaterialID == 2) //copper
                        {
                            if (xt5_16) tubeThickness = 0.26;
                            else if (xt3_8) tubeThickness = 0.30;
                            else if (xt12) tubeThickness = 0.35;
                            else if (xt1_2) tubeThickness = 0.40;
                        }
                        else
                        {
                            tubeThickness = -3;
                        }
                    }
                    else    /// water
                    {
                        tubeThickness = -6;
                    }
                }
                else
                {
                    if (FldID != 6)  /// Water
                    {
                        // Fluid ids in this list take the thinner copper table below; every other
                        // non-water fluid id takes the thicker table in the else branch.
                        if (FldID == 19 || FldID == 20 || FldID == 28 || FldID == 29  || FldID == 30 || FldID == 32 || FldID == 56)
                        {
                            if (TubeMaterialID == 2) //copper
                            {
                                // Example for a listed fluid: 1/2 inch copper gives 0.35 up to
                                // length 4000 and 0.40 above; sizes not listed give -4.
                                if (coil.length <= 4000.0)
                                {
                                    if (xt5_16) tubeThickness = 0.28;
                                    else if (xt3_8) tubeThickness = 0.30;
                                    else if (xt12) tubeThickness = 0.35;
                                    else if (xt1_2) tubeThickness = 0.35;
                                    else tubeThickness = -4;
                                }
                                else
                                {
                                    if (xt5_16) tubeThickness = 0.28;
                                    else if (xt3_8) tubeThickness = 0.30;
                                    else if (xt12) tubeThickness = 0.35;
                                    else if (xt1_2) tubeThickness = 0.40;
                                    else tubeThickness = -4;
                                }
                            }
                            else if (TubeMaterialID == 6) //Aluminium
                            {
                                if (xt12) tubeThickness = 0.5;
                                else if (xt15) tubeThickness = 0.5;
                                else
                                {
                                    tubeThickness = -2;
                                }
                            }
                            else
                            {
                                // Materials other than copper and 6 return -5 for condensers with
                                // a non-water fluid.
                                tubeThickness = -5;
                            }
                        }
                        else
                        {
                            if (TubeMaterialID == 2) //copper
                            {
                                if (coil.length <= 4000.0)
                                {
                                    // Example for an unlisted fluid: 3/8 inch copper gives 0.40 at
                                    // any length, and 5/16 inch rises from 0.30 to 0.32 above
                                    // length 4000.
                                    if (xt5_16) tubeThickness = 0.30;
                                    else if (xt3_8) tubeThickness = 0.40;
                                    else if (xt12) tubeThickness = 0.50;
                                    else if (xt1_2) tubeThickness = 0.50;
                                    else tubeThickness = -4;
                                }
                                else
                                {
                                    if (xt5_16) tubeThickness = 0.32;
                                    else if (xt3_8) tubeThickness = 0.40;
                                    else if (xt12) tubeThickness = 0.50;
                                    else if (xt1_2) tubeThickness = 0.50;
                                    else tubeThickness = -4;
                                }
                            }
                            else if (TubeMaterialID == 6) //Aluminium
                            {
                                if (xt12) tubeThickness = 0.5;
                                else if (xt15) tubeThickness = 0.5;
                                else
                                {
                                    tubeThickness = -2;
                                }
                            }
                            else
                            {
                                tubeThickness = -5;
                            }
                        }
                    }
                    else
                    {
                        // Condensers with fluid id 6 reuse the smooth evaporator water values and
                        // codes.
                        if (TubeMaterialID == 2) //copper
                        {
                            if (xt5_16) tubeThickness = 0.55;
                            else if (xt3_8) tubeThickness = 0.68;
                            else if (xt12) tubeThickness = 0.85;
                            else if (xt1_2) tubeThickness = 0.90;
                            else
                            {
                                tubeThickness = -8;
                            }
                        }
                        else if (TubeMaterialID == 6) //Aluminium
                        {
                            if (xt12) tubeThickness = 0.5;
                            else if (xt15) tubeThickness = 0.5;
                            else
                            {
                                tubeThickness = -2;
                            }
                        }
                        else
                        {
                            tubeThickness = -7;
                        }
                    }
                }
            }
            // Returns the thickness or the negative code from whichever branch ran last.
            return tubeThickness;
        }

        /// <summary>
        /// Fills either the refrigerant or the mixture from the input record, depending on the
        /// input's numeric coil type. For the mixture path it also derives the flow pair and writes
        /// the fluid end temperatures into this instance's point array.
        /// </summary>
        private void InitializeFluid(CoilInputNEW coilInput, Mixture mixture, Refrigerant refrigerant, CoilProperties coil)
        {
            // Input coil types 3 to 6 take the refrigerant path; every other value is treated as a
            // liquid mixture.
            if (coilInput.CoilType == 3 || coilInput.CoilType == 4 || coilInput.CoilType == 5 || coilInput.CoilType == 6)
            {
                // The refrigerant name is looked up from the id before the property calls below
                // use it.
                refrigerant.ID = coilInput.FldID;
                refrigerant.Name = GetFluidName(refrigerant.ID);
                refrigerant.Tevaporation = coilInput.FldTemperatureEvaporation;
                refrigerant.Tcondensation = coilInput.FldTemperatureCondensation;
                refrigerant.Tsuperheating = coilInput.FldTemperatureSuperHeating;
                refrigerant.Tsubcooling = coilInput.FldTemperatureSubCooling;
                refrigerant.CirculationRate = coilInput.circulationRate;

                // The follow-up call depends on the coil's own type; other coil types on this path
                // go straight to the property lookup.
                if (coil.type==CoilType.Evaporator ||coil.type==CoilType.PumpedEvaporator)
                    EvaporatorRefprop(refrigerant, coilInput.CoilType);
                else if (coil.type==CoilType.Condenser)
                    CondenserRefprop(refrigerant);


                // Critical point and molar mass come from the property library by name; the else
                // branch would fetch them for water instead.
                RefpropInterpolation.MolarMassAndCriticalPoint refrigerantProperty = null;
                if (refrigerant != null)
                {
                    refrigerantProperty = RefpropInterpolation.GetFluidInfo(refrigerant.Name);
                    refrigerant.Tcritical = refrigerantProperty.CriticalPointTemperature;
                    refrigerant.Pcritical = refrigerantProperty.CriticalPointPressure;
                    refrigerant.rhoCritical = refrigerantProperty.CriticalPointDensity;
                }
                else
                    refrigerantProperty = RefpropInterpolation.GetFluidInfo(RefpropInterpolation.Fluid.Water);    //if refrigerant not exist, fill molarmass by Water Parameters for prevent error apperance

                // Set after both branches so the molar mass is filled whichever lookup ran.
                refrigerant.MassMolar = refrigerantProperty.MolarMass;
            }
            else
            {
                // Mixture path: id, inlet temperature and mixture ratio must be set before the
                // property call reads them.
                mixture.ID = coilInput.FldID;
                mixture.i.T = coilInput.FldTemperatureInlet;
                mixture.mixtureRatio = coilInput.FldMixtureRatio;
                // Fills the inlet state's properties, including Cp, rho and the oil flag used
                // below, at the inlet temperature and ratio.
                FluidMixtures.GetMixtureDataAllVariables(mixture.ID, mixture.mixtureRatio, mixture.i);
                // Enthalpy is taken as Cp times temperature; Cp 4.0 at 20 gives 80.
                mixture.i.H = mixture.i.Cp * mixture.i.T;
                mixture.IsOil = mixture.i.IsOil;
                // The numeric flow mode is cast straight to the calculation mode, so the input
                // value must match one of its members.
                mixture.CalculationMode = (FluidCalculationMode)coilInput.ModeFluidFlow;
                if (mixture.CalculationMode == FluidCalculationMode.MassFlow)
                {
                    // The input flow is divided by 3600, so 7200 becomes 2; the volume flow then
                    // uses the inlet density, e.g. 2 / 1000 = 0.002.
                    mixture.mf = coilInput.FldMassFlow / 3600.0;
                    mixture.vf = mixture.mf / mixture.i.rho;
                }
                else if (mixture.CalculationMode == FluidCalculationMode.VolumetricFlow)
                {
                    // Mirrors the mass-flow case: the volume flow is divided by 3600 and
                    // multiplied by inlet density to give the mass flow.
                    mixture.vf = coilInput.FldVolumetricFlowInlet / 3600.0;
                    mixture.mf = mixture.vf * mixture.i.rho;
                }
                // Only this mode sets the outlet temperature from the input; in the other modes
                // mixture.o.T keeps whatever value it already held when it is copied below.
                if (mixture.CalculationMode == FluidCalculationMode.OutletTemperature)
                {
                    mixture.o.T = coilInput.FldTemperatureOutlet;
                }
                int NrInt;
                // Heaters and oil coolers put the fluid inlet at point[0] and the outlet at the
                // last point; every other mixture coil reverses that, so the fluid runs the
                // opposite way along the points.
                if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler)
                {
                    // Only flow modes 0, 1 and 2 seed the end temperatures; any other mode leaves
                    // the point array untouched.
                    if (coilInput.ModeFluidFlow == 0 || coilInput.ModeFluidFlow == 1 || coilInput.ModeFluidFlow == 2)
                    {
                        NrInt = NrOfIntervals;
                        point[NrInt].fluid.T = mixture.o.T;
                        point[0].fluid.T = mixture.i.T;
                    }
                }
                else
                {
                    if (coilInput.ModeFluidFlow == 0 || coilInput.ModeFluidFlow == 1 || coilInput.ModeFluidFlow == 2)
                    {
                        NrInt = NrOfIntervals;
                        point[0].fluid.T = mixture.o.T;
                        point[NrInt].fluid.T = mixture.i.T;
                    }
                }
                // Runs the property call on the inlet state again after the flow and point
                // assignments.
                FluidMixtures.GetMixtureDataAllVariables(mixture.ID, mixture.mixtureRatio, mixture.i);
            }
        }

        /// <summary>
        /// Fills the air and fluid temperatures of points 1 to NrOfIntervals from the two end
        /// states, using an exponential profile scaled by the log mean temperature difference. The
        /// endpoint temperatures in point[0] and point[NrOfIntervals] must be set before the call;
        /// the loop rewrites the last point with the same values.
        /// </summary>
        private void HeaterPointTemperature(Air air, PointData[] point, IntervalData[] interval, int NrOfIntervals)
        {
            int NrInt = NrOfIntervals;
            // Temperature difference between fluid and air at the last point.
            double deltaTin = point[NrInt].fluid.T - point[NrInt].air.T;
            // Air temperature change across the coil, first point minus last point.
            double deltaTout = point[0].air.T - point[NrInt].air.T;
            // Fluid temperature change across the coil, first point minus last point.
            double deltaTfi = point[0].fluid.T - point[NrInt].fluid.T;
            // Temperature difference between fluid and air at the first point.
            double deltaTfo = point[0].fluid.T - point[0].air.T;
            double LMTD;
            // Near-equal end differences would make the logarithm form divide almost zero by
            // almost zero, so within 0.1 the first-point difference is used. Example: end
            // differences 30 and 50 give (30 - 50) / ln(30 / 50) = 39.2.
            if (Math.Abs(deltaTfo - deltaTin) > 0.1)
                LMTD = (deltaTfo - deltaTin) / Math.Log(deltaTfo / deltaTin);
            else
                LMTD = deltaTfo;
            double R;

            // Starts at 1 because point[0] is the reference both temperatures are measured from.
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // Fraction of the coil reached at point i, from 1/NrOfIntervals up to exactly 1 at
                // the last point.
                double DeltaH = i * 1.0 / NrOfIntervals;
                double deltaTa_i, deltaTf_i;
                if (Math.Abs(deltaTfo - deltaTin) > 0.1)
                {
                    // R is the log mean difference over the difference of the two temperature
                    // changes. With the example above, fluid change 10 and air change 30 give R =
                    // 39.2 / (10 - 30) = -1.96.
                    R = LMTD / (deltaTfi - deltaTout);
                    // Each scale divides a total change by 1 - exp(-1/R), so at fraction 1 the
                    // profile reproduces the full change and the last point keeps its end
                    // temperature.
                    double scaleOfDeltaTaAndDeltaTf = deltaTout / (1 - Math.Exp(-1 / R));
                    double scaleOfDeltaTa = deltaTfi / (1 - Math.Exp(-1 / R));
                    // Example: with R = -1.96 and fraction 0.5, 1 - exp(-0.5/R) is -0.291, and the
                    // air scale 30 / -0.667 = -45 gives an air drop of 13.1, so an air temperature
                    // of 50 at point[0] becomes 36.9 at mid-coil.
                    deltaTa_i = scaleOfDeltaTaAndDeltaTf * (1 - Math.Exp(-DeltaH / R));
                    deltaTf_i = scaleOfDeltaTa * (1 - Math.Exp(-DeltaH / R));
                }
                else
                {
                    // In the near-equal case both temperatures fall linearly; the same mid-coil
                    // point would give an air drop of 15.
                    deltaTa_i = DeltaH * deltaTout;
                    deltaTf_i = DeltaH * deltaTfi;
                }
                // Both temperatures are measured down from point[0]; the fluid in the example
                // falls by 4.4, from 80 to 75.6.
                point[i].air.T = point[0].air.T - deltaTa_i;
                point[i].fluid.T = point[0].fluid.T - deltaTf_i;
                // Copies the last point's humidity ratio to the point before the current one, so
                // after the loop points 0 to NrOfIntervals-1 all carry the last point's value.
                point[i - 1].air.w = point[NrInt].air.w;
            }
        }

        /// <summary>
        /// Evaluates air and fluid properties at every point, including both ends, from the
        /// temperatures already stored there. Air properties come from the property library at
        /// atmospheric pressure; fluid properties come from the mixture tables for the fluid's id
        /// and ratio.
        /// </summary>
        private void HeaterPointAirAndFluidProperties(Air air, Mixture fluid, PointData[] point, IntervalData[] interval, int NrOfIntervals, CoilProperties coil)
        {
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                // A new data object per point, so no state from the previous point carries into
                // the lookup.
                RefpropInterpolation.RefrigerantData d_data = new RefpropInterpolation.RefrigerantData();
                d_data.T = point[i].air.T;
                d_data.P = air.Patmosphere;
                // The air properties are evaluated at this point's temperature and
                // atmospheric pressure, using fluid index 1.
                refpropObject.TemperaturePressure(1, d_data);
                double Pws = AirCalculations.Pws(point[i].air.T_K);
                // The density from the lookup is multiplied by 1 + the inlet humidity ratio; 1.2
                // with a ratio of 0.01 gives 1.212.
                point[i].air.rho = d_data.rho * (1 + air.i.w);
                point[i].air.k = d_data.k;
                point[i].air.mu = d_data.mu;
                point[i].air.Cp = d_data.Cp;
                // Prandtl number from the three properties just stored; viscosity 1.8e-5, Cp 1006
                // and conductivity 0.026 give about 0.70.
                point[i].air.Pr = point[i].air.mu * point[i].air.Cp / point[i].air.k;
                // Enthalpy uses the point's Kelvin temperature but the inlet humidity ratio, so
                // points differ only by temperature; the interval capacity below is built from
                // these values.
                point[i].air.H = AirCalculations.H(point[i].air.T_K, air.i.w);
                // Face velocity uses the density straight from the lookup, without the humidity
                // factor. Example: mass flow 2, density 1.2 and face area 1.5 give 1.11.
                point[i].air.v = air.mf / d_data.rho / coil.faceAreaTotal;
                // Multiplying back by the face area gives mass flow over that density, 1.67 in the
                // example.
                point[i].air.vf = point[i].air.v * coil.faceAreaTotal;
                // Fluid properties are read at the fluid temperature already stored in the point.
                FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[i].fluid);
            }
        }

        /// <summary>
        /// Sets each interval's total capacity from the air mass flow and the air enthalpy drop
        /// between its two bounding points; the enthalpies must already be filled by
        /// HeaterPointAirAndFluidProperties.
        /// </summary>
        private void HeaterIntervalCapacityAndLMTD(Air air, Mixture fluid, PointData[] point, IntervalData[] interval, int NrOfIntervals)
        {
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // Interval i-1 lies between points i-1 and i, so the value is positive when air
                // enthalpy falls along the point order. Example: mass flow 2 with enthalpies 50
                // and 45 gives 10.
                interval[i - 1].qtotal = air.mf * (point[i - 1].air.H - point[i].air.H);
            }
        }
    }
}
