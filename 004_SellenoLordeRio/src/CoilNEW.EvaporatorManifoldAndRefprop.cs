/*
 * Sizes the evaporator outlet manifold for a coil and fills refrigerant state properties for
 * evaporator and condenser calculations, reusing cached results when the operating conditions
 * repeat. The manifold routine reads the coil's material and mode, then either searches the
 * database for the first tube whose outlet velocity is within a per-diameter limit, or looks up a
 * diameter the user already chose; it writes the result into the coil's outlet fields. The two
 * property routines fill the refrigerant's saturated-liquid (b), saturated-vapour (d), inlet (i)
 * and outlet (o) states through refpropObject. Each keeps one static cache entry holding the most
 * recent conditions and their results.
 */
using System;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        /// <summary>
        /// Writes the outlet manifold size into coil from the database table for its material. Only
        /// copper and stainless steel 304 are handled; for any other material nothing is written.
        /// fluid.mf and fluid.o.rho must already be set, so for an evaporator EvaporatorRefprop has
        /// to run first to fill the outlet density used in every velocity test.
        /// </summary>
        private void GetManifoldPropertiesEvaporator(Refrigerant fluid, CoilProperties coil)
        {
            // The material enum is cast to int and used as an index into Database.Manifolds, so
            // the enum values and the order of that array must match.
            Database.ManifoldProperty[] manifolds = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;
            double velocity;
            int manifoldCount = manifolds.Length;
            if (coil.manifoldMaterial.Type == Database.MaterialType.Copper)
            {
                // The two selection modes compute a velocity for each tube; the user-entered mode
                // only looks up the wall thickness for a diameter already stored in
                // coil.outletManifold.
                if (coil.modeManifold != ModeManifold.UserEntersOutletDiameter)
                {
                    velocity = 0;
                    // Single-set search: the set count already on the coil is used as given, and
                    // the first array entry that passes is taken, so the pick depends on the
                    // database order. If no entry passes, no outlet field is written.
                    if(coil.modeManifold == ModeManifold.MakeProgramSelectManifold)
                    {
                        for (int i = 0; i < manifoldCount; i++)    
                        {
                            // Rounding to five decimals before the exact comparisons below keeps
                            // small floating noise in a stored diameter from missing its table
                            // entry.
                            double outerDiarounded = Math.Round(manifolds[i].OuterDiameter, 5);
                            // Velocity is the mass flow per set divided by inner area times outlet
                            // density; diameters are divided by 1000, so they are held in
                            // millimetres and the area is in square metres. Example: OD 12.7 mm
                            // and wall 0.8 mm give an inner 0.0111 m and an area of about 9.68e-5;
                            // with mf 0.05 over one set and rho 20, velocity is about 25.8, above
                            // the 6.2 limit, so the next size is tried.
                            velocity = (fluid.mf / (coil.manifoldSetCount)) / (pi * (Power(manifolds[i].OuterDiameter / 1000.0 - 2 * manifolds[i].Thickness / 1000.0, 2) / 4) * fluid.o.rho);

                            // A copper diameter not in the list below keeps a limit of 1.0, so
                            // such a tube passes only at a very low velocity.
                            double resultOuterVelocity = 1.0;
                            if (outerDiarounded == 12.7)//OD 1/2" 
                                resultOuterVelocity = 6.2;
                            else if (outerDiarounded == 15.88)//OD 5/8" 
                                resultOuterVelocity = 7.1;
                            else if (outerDiarounded == 19.0)//OD 3/4" 
                                resultOuterVelocity = 8.0;
                            else if (outerDiarounded == 22.0)//OD 7/8" 
                                resultOuterVelocity = 8.9;
                            else if (outerDiarounded == 28.0)//OD 1-1/8"
                                resultOuterVelocity = 10.3;
                            else if (outerDiarounded == 35.0)//OD 1-3/8"
                                resultOuterVelocity = 12.1;
                            else if (outerDiarounded == 42.0)//OD 1-5/8"
                                resultOuterVelocity = 13.5;
                            else if (outerDiarounded == 54.0)//OD 2-1/8"
                                resultOuterVelocity = 13.5;
                            else if (outerDiarounded == 66.0)//OD 2-5/8"
                                resultOuterVelocity = 13.5;
                            else if (outerDiarounded == 80.0)//OD 3-1/8"
                                resultOuterVelocity = 13.5;
                            else if (outerDiarounded == 92.0)//OD 3-5/8"
                                resultOuterVelocity = 16.0;
                            else if (outerDiarounded == 105.0)//OD 4-1/8"
                                resultOuterVelocity = 16.0;
                            else if (outerDiarounded == 133.0)//OD 5-1/8"
                                resultOuterVelocity = 16.0;

                            // The first passing entry sets inner diameter, wall, outer diameter,
                            // the entry itself and its velocity limit; the break stops the search
                            // there.
                            if (velocity <= resultOuterVelocity)
                            {
                                coil.manifoldOutletInnerDiameter = manifolds[i].OuterDiameter - 2 * manifolds[i].Thickness;
                                coil.manifoldOutletThickness = manifolds[i].Thickness;
                                coil.manifoldOutletDiameter = manifolds[i].OuterDiameter;
                                coil.outletManifold = manifolds[i];
                                coil.manifoldOutletMaxVelocity = resultOuterVelocity;
                                break;
                            }
                        }
                    }
                    else if (coil.modeManifold == ModeManifold.MultipleSetManifold)
                    {
                        // Multiple-set search: the set count starts at 1 and grows until some tube
                        // passes, up to six sets. The count left on the coil is the one that
                        // succeeded, or 6.
                        coil.manifoldSetCount = 1;
                        double lastOuterVelocity = 1.0;
                        for (; coil.manifoldSetCount <= 6; )
                        {
                            for (int i = 0; i < manifoldCount; i++)
                            {
                                double outerDiarounded = Math.Round(manifolds[i].OuterDiameter, 5);
                                // Splitting the flow over more sets divides the velocity by the
                                // set count; a tube at 20 with one set is at 10 with two, so a
                                // limit of 10.3 that failed before now passes.
                                velocity = (fluid.mf / coil.manifoldSetCount) / (pi * (Power(manifolds[i].OuterDiameter / 1000.0 - 2 * manifolds[i].Thickness / 1000.0, 2) / 4) * fluid.o.rho);

                                double resultOuterVelocity = 1.0;
                                if (outerDiarounded == 12.7)//OD 1/2" 
                                    resultOuterVelocity = 6.2;
                                else if (outerDiarounded == 15.88)//OD 5/8" 
                                    resultOuterVelocity = 7.1;
                                else if (outerDiarounded == 19.0)//OD 3/4" 
                                    resultOuterVelocity = 8.0;
                                else if (outerDiarounded == 22.0)//OD 7/8" 
                                    resultOuterVelocity = 8.9;
                                else if (outerDiarounded == 28.0)//OD 1-1/8"
                                    resultOuterVelocity = 10.3;
                                else if (outerDiarounded == 35.0)//OD 1-3/8"
                                    resultOuterVelocity = 12.1;
                                else if (outerDiarounded == 42.0)//OD 1-5/8"
                                    resultOuterVelocity = 13.5;
                                else if (outerDiarounded == 54.0)//OD 2-1/8"
                                    resultOuterVelocity = 13.5;
                                else if (outerDiarounded == 66.0)//OD 2-5/8"
                                    resultOuterVelocity = 13.5;
                                else if (outerDiarounded == 80.0)//OD 3-1/8"
                                    resultOuterVelocity = 13.5;
                                else if (outerDiarounded == 92.0)//OD 3-5/8"
                                    resultOuterVelocity = 16.0;
                                else if (outerDiarounded == 105.0)//OD 4-1/8"
                                    resultOuterVelocity = 16.0;
                                else if (outerDiarounded == 133.0)//OD 5-1/8"
                                    resultOuterVelocity = 16.0;

                                // Updated on every entry, so after a full scan that found nothing
                                // it holds the limit of the last array entry, which is what the
                                // six-set fallback records.
                                lastOuterVelocity = resultOuterVelocity;
                                if (velocity <= resultOuterVelocity)
                                {
                                    coil.manifoldOutletInnerDiameter = manifolds[i].OuterDiameter - 2 * manifolds[i].Thickness;
                                    coil.manifoldOutletThickness = manifolds[i].Thickness;
                                    coil.manifoldOutletDiameter = manifolds[i].OuterDiameter;
                                    coil.outletManifold = manifolds[i];
                                    coil.manifoldOutletMaxVelocity = resultOuterVelocity;
                                    break;
                                }
                            }
                            // This test reads outletManifold, so it must be null on entry; a size
                            // left from an earlier call ends the loop after one set, whatever the
                            // velocity. When six sets still fail, the last array entry is taken
                            // and its diameter, thickness and velocity-limit fields are set.
                            if (coil.outletManifold == null && coil.manifoldSetCount == 6)
                            {
                                coil.outletManifold = manifolds[manifolds.Length - 1];
                                coil.manifoldOutletInnerDiameter = manifolds[manifolds.Length - 1].OuterDiameter - 2 * manifolds[manifolds.Length - 1].Thickness;
                                coil.manifoldOutletThickness = manifolds[manifolds.Length - 1].Thickness;
                                coil.manifoldOutletDiameter = manifolds[manifolds.Length - 1].OuterDiameter;
                                coil.manifoldOutletMaxVelocity = lastOuterVelocity;
                                break;
                            }
                            else if (coil.outletManifold != null)
                            {
                                break;
                            }
                            // Reached only when no tube passed at this count; the next pass
                            // retries every size with the flow split one way more.
                            coil.manifoldSetCount++;
                        }
                    }
                }
                else
                {
                    // User-entered mode: coil.outletManifold must already hold the chosen tube,
                    // and only its outer diameter is read to find the matching row. The velocity
                    // limit is not set in this branch.
                    for (int i = 0; i < manifolds.Length; i++)
                    {
                        // Diameters match within 1e-6 mm rather than exactly, so a value carried
                        // through arithmetic still finds its row.
                        if (Math.Abs(coil.outletManifold.OuterDiameter - manifolds[i].OuterDiameter) < 1e-6)
                        {
                            coil.manifoldOutletThickness = manifolds[i].Thickness;
                            coil.manifoldOutletInnerDiameter = manifolds[i].OuterDiameter - 2 * manifolds[i].Thickness;
                            coil.manifoldOutletDiameter = manifolds[i].OuterDiameter;
                            break;
                        }
                    }
                    // The test reads manifoldOutletInnerDiameter, so it must be zero on entry; a
                    // value left from an earlier call would hide an unmatched diameter and no
                    // exception would be thrown.
                    if (coil.manifoldOutletInnerDiameter == 0)
                        throw new CalterexException(Language.Message.ManifoldOutDiameterNotSupported, 10);
                }
            }
            else if (coil.manifoldMaterial.Type == Database.MaterialType.Stainless_Steel_304)
            {
                // Same structure as the copper branch, with the stainless table of nominal sizes
                // and their limits.
                if (coil.modeManifold != ModeManifold.UserEntersOutletDiameter)
                {
                    velocity = 0;
                   if (coil.modeManifold == ModeManifold.MakeProgramSelectManifold)
                    {
                        for (int i = 0; i < manifoldCount; i++)
                        {
                            double outerDiarounded = Math.Round(manifolds[i].OuterDiameter, 5);
                            // The wall is subtracted before converting to metres here, which gives
                            // the same inner diameter as the copper formula.
                            velocity = (fluid.mf / coil.manifoldSetCount) / (pi * (Power((manifolds[i].OuterDiameter - 2 * manifolds[i].Thickness) / 1000.0, 2) / 4) * fluid.o.rho);
                            // Unlike copper, any diameter not listed falls to the final else and
                            // gets a limit of 23.8, so larger stainless sizes are always given a
                            // limit.
                            double resultOuterVelocity = 1;
                            if (outerDiarounded == 21.3) // DN15
                                resultOuterVelocity = 12.7;
                            else if (outerDiarounded == 26.9) //DN20
                                resultOuterVelocity = 12;
                            else if (outerDiarounded == 33.7) //DN25
                                resultOuterVelocity = 13;
                            else if (outerDiarounded == 42.4) //DN32 
                                resultOuterVelocity = 14.7;
                            else if (outerDiarounded == 48.3) //DN40 
                                resultOuterVelocity = 17.1;
                            else if (outerDiarounded == 60.3) //DN50
                                resultOuterVelocity = 16.8;
                            else if (outerDiarounded == 76.1) //DN65
                                resultOuterVelocity = 17.8;
                            else if (outerDiarounded == 88.9) //DN80
                                resultOuterVelocity = 22.1;
                            else
                                resultOuterVelocity = 23.8;

                            if (velocity <= resultOuterVelocity)
                            {
                                coil.manifoldOutletInnerDiameter = manifolds[i].OuterDiameter - 2 * manifolds[i].Thickness;
                                coil.manifoldOutletThickness = manifolds[i].Thickness;
                                coil.manifoldOutletDiameter = manifolds[i].OuterDiameter;
                                coil.outletManifold = manifolds[i];
                                coil.manifoldOutletMaxVelocity = resultOuterVelocity;
                                break;
                            }
                        }
                    }
                    else if (coil.modeManifold == ModeManifold.MultipleSetManifold)
                    {
                        // Set count runs from 1 to 6 as in the copper branch; the result depends
                        // on the stainless limits above.
                        coil.manifoldSetCount = 1;
                        double lastOuterVelocity = 1.0;
                        for (; coil.manifoldSetCount <= 6; )
                        {
                            for (int i = 0; i < manifoldCount; i++)
                            {
                                double outerDiarounded = Math.Round(manifolds[i].OuterDiameter, 5);
                                velocity = (fluid.mf / coil.manifoldSetCount) / (pi * (Power((manifolds[i].OuterDiameter - 2 * manifolds[i].Thickness) / 1000.0, 2) / 4) * fluid.o.rho);
                                double resultOuterVelocity = 1;
                                if (outerDiarounded == 21.3) // DN15
                                    resultOuterVelocity = 12.7;
                                else if (outerDiarounded == 26.9) //DN20
                                    resultOuterVelocity = 12;
                                else if (outerDiarounded == 33.7) //DN25
                                    resultOuterVelocity = 13;
                                else if (outerDiarounded == 42.4) //DN32 
                                    resultOuterVelocity = 14.7;
                                else if (outerDiarounded == 48.3) //DN40 
                                    resultOuterVelocity = 17.1;
                                else if (outerDiarounded == 60.3) //DN50
                                    resultOuterVelocity = 16.8;
                                else if (outerDiarounded == 76.1) //DN65
                                    resultOuterVelocity = 17.8;
                                else if (outerDiarounded == 88.9) //DN80
                                    resultOuterVelocity = 22.1;
                                else
                                    resultOuterVelocity = 23.8;

                                // Holds the last entry's limit after a full failed scan, used by
                                // the fallback below.
                                lastOuterVelocity = resultOuterVelocity;
                                if (velocity <= resultOuterVelocity)
                                {
                                    coil.manifoldOutletInnerDiameter = manifolds[i].OuterDiameter - 2 * manifolds[i].Thickness;
                                    coil.manifoldOutletThickness = manifolds[i].Thickness;
                                    coil.manifoldOutletDiameter = manifolds[i].OuterDiameter;
                                    coil.outletManifold = manifolds[i];
                                    coil.manifoldOutletMaxVelocity = resultOuterVelocity;
                                    break;
                                }
                            }
                            // Needs outletManifold null on entry, as in the copper branch. At six
                            // sets with no size passing, the last array entry is taken and all
                            // the outlet fields are set from it.
                            if (coil.outletManifold == null && coil.manifoldSetCount == 6)
                            {
                                coil.outletManifold = manifolds[manifolds.Length - 1];
                                coil.manifoldOutletInnerDiameter = manifolds[manifolds.Length - 1].OuterDiameter - 2 * manifolds[manifolds.Length - 1].Thickness;
                                coil.manifoldOutletThickness = manifolds[manifolds.Length - 1].Thickness;
                                coil.manifoldOutletDiameter = manifolds[manifolds.Length - 1].OuterDiameter;
                                coil.manifoldOutletMaxVelocity = lastOuterVelocity;
                                break;
                            }
                            else if (coil.outletManifold != null)
                            {
                                break;
                            }
                            coil.manifoldSetCount++;
                        }
                    }
                }
                else
                {
                    // Same lookup as for copper: the user's chosen diameter must be in
                    // coil.outletManifold and must exist in the stainless table.
                    for (int i = 0; i < manifolds.Length; i++)
                    {
                        if (Math.Abs(coil.outletManifold.OuterDiameter - manifolds[i].OuterDiameter) < 1e-6)
                        {
                            coil.manifoldOutletThickness = manifolds[i].Thickness;
                            coil.manifoldOutletInnerDiameter = manifolds[i].OuterDiameter - 2 * manifolds[i].Thickness;
                            coil.manifoldOutletDiameter = manifolds[i].OuterDiameter;
                            break;
                        }
                    }
                    // As in the copper branch, the inner diameter must be zero on entry for a
                    // missing size to throw.
                    if (coil.manifoldOutletInnerDiameter == 0)
                        throw new CalterexException(Language.Message.ManifoldOutDiameterNotSupported, 10);
                }
            }
        }

        /// <summary>
        /// Fills the evaporator states on refrigerant: saturated liquid and vapour at Tevaporation,
        /// the inlet enthalpy from liquid at Tcondensation minus Tsubcooling, and the outlet vapour
        /// state. For coil type 6 the inlet and outlet steps are skipped. refrigerant.b and
        /// refrigerant.d must be allocated before the call, since this method, unlike
        /// CondenserRefprop, does not create them. Results go into the static
        /// RefPropCacheEvaporator shared by every call.
        /// </summary>
        private static void EvaporatorRefprop(Refrigerant refrigerant,int Coiltype)
        {
            // The key is the refrigerant ID and the four temperatures, compared exactly. A result
            // from coil type 6 is stored under a key that never matches, so it is not returned.
            // Only the latest set of conditions is held.
            bool Cached = (refrigerant.ID == RefPropCacheEvaporator.ID
                                        && refrigerant.Tevaporation == RefPropCacheEvaporator.Tevaporation
                                        && refrigerant.Tcondensation == RefPropCacheEvaporator.Tcondensation
                                        && refrigerant.Tsubcooling == RefPropCacheEvaporator.Tsubcooling
                                        && refrigerant.Tsuperheating == RefPropCacheEvaporator.Tsuperheating);
            // On a miss every property is computed from refpropObject; on a hit the stored values
            // are copied back instead.
            if (!Cached)
            {
                
                // Saturated liquid at the evaporation temperature; the call fills b's properties,
                // including its pressure, which later steps read.
                refrigerant.b.T = refrigerant.Tevaporation;
                refpropObject.TemperaturePhase(refrigerant.ID, refrigerant.b, 1); //liquid at saturation -> state[0]
               
                
                refrigerant.d.T = refrigerant.Tevaporation;
                refpropObject.TemperaturePhase(refrigerant.ID, refrigerant.d, 2); //vapour at saturation -> state[1]

                // For coil type 6 i.T is not set here, so the later pressure calls that read i.T_K
                // use whatever inlet temperature the caller left on refrigerant.
                if (Coiltype != 6)
                { 
                    // The inlet is liquid leaving the condenser, so its temperature is
                    // condensation minus subcooling: 45 with 5 of subcooling gives 40.
                    refrigerant.i.T = refrigerant.Tcondensation - refrigerant.Tsubcooling;
                    refrigerant.i.H = refpropObject.TemperaturePhase(refrigerant.ID, refrigerant.i.T_K, 1, RefpropInterpolation.Variable.H);
                }

                if ( Coiltype != 6)
                { 
                    // With no superheat the outlet is saturated vapour, so d's transport
                    // properties and enthalpy are copied instead of making another property call.
                    if (refrigerant.Tsuperheating == 0)
                    {
                        refrigerant.o.rho = refrigerant.d.rho;
                        refrigerant.o.Cp = refrigerant.d.Cp;
                        refrigerant.o.k = refrigerant.d.k;
                        refrigerant.o.mu = refrigerant.d.mu;
                        refrigerant.o.Pr = refrigerant.d.Pr;
                        refrigerant.o.H = refrigerant.d.H;
                    }
                    else
                    {
                        // PressurePhase returns the vapour temperature in kelvin at b.P; superheat
                        // is added and 273.15 taken off to get the temperature used by the T
                        // field. Example: 268.15 K with 5 of superheat gives 0.
                        refrigerant.o.T = refpropObject.PressurePhase(refrigerant.ID, refrigerant.b.P, 2, RefpropInterpolation.Variable.T) + refrigerant.Tsuperheating - 273.15;
                        refrigerant.o.P = refrigerant.b.P;
                        refpropObject.TemperaturePressure(refrigerant.ID, refrigerant.o);
                    }
                }

                //mean pressues for hp and lp side

                refrigerant.Pevaporation     = ((refrigerant.d.P + refrigerant.b.P) / 2); 
                // Pevaporation, set above, is the mean of the vapour and liquid pressures at
                // Tevaporation; for a blend these differ and the mean lies between them.
                // Pcondensation below uses this liquid pressure at the inlet temperature twice, so
                // its mean equals pressIn.
                double pressIn = refpropObject.TemperaturePhase(refrigerant.ID, refrigerant.i.T_K, 1, RefpropInterpolation.Variable.P);
                refrigerant.Pcondensation    = ((pressIn + refpropObject.TemperaturePhase(refrigerant.ID, refrigerant.i.T_K, 1, RefpropInterpolation.Variable.P)) / 2);

                //refrigerant quality
                refrigerant.X = 0.65;

                //Add to cache
                if (RefPropCacheEvaporator.b == null) RefPropCacheEvaporator.b = new RefpropInterpolation.RefrigerantData();
                // Only b and d of the cache are created here; its i and o are written without a
                // null check, so they must exist before the first call.
                if (RefPropCacheEvaporator.d == null) RefPropCacheEvaporator.d = new RefpropInterpolation.RefrigerantData();

                RefPropCacheEvaporator.ID = refrigerant.ID;
                RefPropCacheEvaporator.Tevaporation = refrigerant.Tevaporation;
                RefPropCacheEvaporator.Tcondensation = refrigerant.Tcondensation;
                RefPropCacheEvaporator.Tsubcooling = refrigerant.Tsubcooling;
                RefPropCacheEvaporator.Tsuperheating = Coiltype != 6 ? refrigerant.Tsuperheating : float.NaN;
                // Only the fields listed are stored and restored; temperatures and o.P are not
                // kept in the cache.
                RefPropCacheEvaporator.b.rho = refrigerant.b.rho;
                RefPropCacheEvaporator.b.Cp = refrigerant.b.Cp;
                RefPropCacheEvaporator.b.k = refrigerant.b.k;
                RefPropCacheEvaporator.b.mu = refrigerant.b.mu;
                RefPropCacheEvaporator.b.Pr = refrigerant.b.Pr;
                RefPropCacheEvaporator.b.H = refrigerant.b.H;
                RefPropCacheEvaporator.b.P = refrigerant.b.P;
                RefPropCacheEvaporator.b.ST = refrigerant.b.ST;
                RefPropCacheEvaporator.d.rho = refrigerant.d.rho;
                RefPropCacheEvaporator.d.Cp = refrigerant.d.Cp;
                RefPropCacheEvaporator.d.k = refrigerant.d.k;
                RefPropCacheEvaporator.d.mu = refrigerant.d.mu;
                RefPropCacheEvaporator.d.Pr = refrigerant.d.Pr;
                RefPropCacheEvaporator.d.H = refrigerant.d.H;
                RefPropCacheEvaporator.d.P = refrigerant.d.P;
                RefPropCacheEvaporator.d.ST = refrigerant.d.ST;
                RefPropCacheEvaporator.Pevaporation = refrigerant.Pevaporation;
                RefPropCacheEvaporator.Pcondensation = refrigerant.Pcondensation;
                RefPropCacheEvaporator.X = refrigerant.X;
                RefPropCacheEvaporator.i.H = refrigerant.i.H;
                RefPropCacheEvaporator.o.rho = refrigerant.o.rho;
                RefPropCacheEvaporator.o.Cp = refrigerant.o.Cp;
                RefPropCacheEvaporator.o.k = refrigerant.o.k;
                RefPropCacheEvaporator.o.mu = refrigerant.o.mu;
                RefPropCacheEvaporator.o.Pr = refrigerant.o.Pr;
                RefPropCacheEvaporator.o.H = refrigerant.o.H;

            }
            else // Is cached -> retrieve from cache
            {

                // A hit restores the same set of fields; the T fields of each state and o.P keep
                // whatever the refrigerant object already held.
                refrigerant.b.rho = RefPropCacheEvaporator.b.rho;
                refrigerant.b.Cp = RefPropCacheEvaporator.b.Cp;
                refrigerant.b.k = RefPropCacheEvaporator.b.k;
                refrigerant.b.mu = RefPropCacheEvaporator.b.mu;
                refrigerant.b.Pr = RefPropCacheEvaporator.b.Pr;
                refrigerant.b.H = RefPropCacheEvaporator.b.H;
                refrigerant.b.P = RefPropCacheEvaporator.b.P;
                refrigerant.b.ST = RefPropCacheEvaporator.b.ST;
                refrigerant.d.rho = RefPropCacheEvaporator.d.rho;
                refrigerant.d.Cp = RefPropCacheEvaporator.d.Cp;
                refrigerant.d.k = RefPropCacheEvaporator.d.k;
                refrigerant.d.mu = RefPropCacheEvaporator.d.mu;
                refrigerant.d.Pr = RefPropCacheEvaporator.d.Pr;
                refrigerant.d.H = RefPropCacheEvaporator.d.H;
                refrigerant.d.P = RefPropCacheEvaporator.d.P;
                refrigerant.d.ST = RefPropCacheEvaporator.d.ST;
                refrigerant.Pevaporation = RefPropCacheEvaporator.Pevaporation;
                refrigerant.Pcondensation = RefPropCacheEvaporator.Pcondensation;
                refrigerant.X = RefPropCacheEvaporator.X;
                refrigerant.i.H = RefPropCacheEvaporator.i.H;
                refrigerant.o.rho = RefPropCacheEvaporator.o.rho;
                refrigerant.o.Cp = RefPropCacheEvaporator.o.Cp;
                refrigerant.o.k = RefPropCacheEvaporator.o.k;
                refrigerant.o.mu = RefPropCacheEvaporator.o.mu;
                refrigerant.o.Pr = RefPropCacheEvaporator.o.Pr;
                refrigerant.o.H = RefPropCacheEvaporator.o.H;
            }
        }

        /// <summary>
        /// Fills the condenser states on refrigerant: saturated liquid and vapour at Tcondensation,
        /// the inlet vapour with superheat, the subcooled outlet liquid and the inlet quality.
        /// Results go into the static RefPropCacheCondenser, keyed like the evaporator cache but
        /// with no coil type.
        /// </summary>
        private static void CondenserRefprop(Refrigerant refrigerant)
        {
            
            // Creates the saturation states if absent; i and o are written without such a check,
            // so they must already exist.
            if (refrigerant.b == null) refrigerant.b = new RefpropInterpolation.RefrigerantData();
            if (refrigerant.d == null) refrigerant.d = new RefpropInterpolation.RefrigerantData();

            //Check Cache 
            bool Cached = (refrigerant.ID == RefPropCacheCondenser.ID
                                        && refrigerant.Tevaporation == RefPropCacheCondenser.Tevaporation
                                        && refrigerant.Tcondensation == RefPropCacheCondenser.Tcondensation
                                        && refrigerant.Tsubcooling == RefPropCacheCondenser.Tsubcooling
                                        && refrigerant.Tsuperheating == RefPropCacheCondenser.Tsuperheating);

            // The key is the refrigerant ID and the four temperatures, compared exactly, and only
            // the latest set of conditions is held.
            if (!Cached)
            {
                // Both saturation states are taken at the condensation temperature; their
                // pressures give the mean condensing pressure below.
                refrigerant.b.T = refrigerant.Tcondensation;
                refpropObject.TemperaturePhase(refrigerant.ID, refrigerant.b, 1); //liquid at saturation -> state[0]
                
                refrigerant.d.T = refrigerant.Tcondensation;
                refpropObject.TemperaturePhase(refrigerant.ID, refrigerant.d, 2); //vapour at saturation -> state[1]
                
                // Mean of dew and bubble pressures at Tcondensation; for a pure refrigerant the
                // two are equal.
                refrigerant.Pcondensation = (refrigerant.d.P + refrigerant.b.P)/2;

                // Zero superheat makes the inlet saturated vapour, so d's properties and pressure
                // are copied, including P, which the superheated path sets separately.
                if (refrigerant.Tsuperheating == 0)
                {
                    refrigerant.i.rho = refrigerant.d.rho;
                    refrigerant.i.Cp = refrigerant.d.Cp;
                    refrigerant.i.k = refrigerant.d.k;
                    refrigerant.i.mu = refrigerant.d.mu;
                    refrigerant.i.Pr = refrigerant.d.Pr;
                    refrigerant.i.H = refrigerant.d.H;
                    refrigerant.i.P = refrigerant.d.P;
                }
                else
                {
                    // Superheat is added straight to Tcondensation at the vapour pressure: 40 with
                    // 10 of superheat gives an inlet at 50 and d.P.
                    refrigerant.i.T = refrigerant.Tcondensation + refrigerant.Tsuperheating;
                    refrigerant.i.P = refrigerant.d.P;
                    refpropObject.TemperaturePressure(refrigerant.ID, refrigerant.i);

                }

                // Zero subcooling makes the outlet saturated liquid, so b's properties, including
                // surface tension, are copied.
                if (refrigerant.Tsubcooling == 0)
                {
                    refrigerant.o.rho = refrigerant.b.rho;
                    refrigerant.o.Cp = refrigerant.b.Cp;
                    refrigerant.o.k = refrigerant.b.k;
                    refrigerant.o.mu = refrigerant.b.mu;
                    refrigerant.o.Pr = refrigerant.b.Pr;
                    refrigerant.o.H = refrigerant.b.H;
                    refrigerant.o.ST = refrigerant.b.ST;
                }
                else
                {
                    // The outlet is set to Tcondensation minus subcooling at the bubble pressure;
                    // any exception from the property call is replaced by the two-phase outlet
                    // message with code 42, and the original exception is not kept.
                    try
                    {
                        refrigerant.o.T = refrigerant.Tcondensation - refrigerant.Tsubcooling;
                        refrigerant.o.P = refrigerant.b.P;
                        refpropObject.TemperaturePressure(refrigerant.ID, refrigerant.o);
                    }
                    catch
                    {
                        throw new CalterexException(Language.Message.CondenserOutletInTwoPhase, 42);
                    }

                }

                //Update the condenser inlet quality
                refrigerant.X = (refrigerant.i.H - refrigerant.b.H) / (refrigerant.d.H - refrigerant.b.H);

                //Add to cache
                if (RefPropCacheCondenser.b == null) RefPropCacheCondenser.b = new RefpropInterpolation.RefrigerantData();
                // X, set just above, is the inlet quality from enthalpies: with b.H 250, d.H 420
                // and i.H 440 it is 190/170, about 1.12, above 1 for superheated vapour; with zero
                // superheat i.H equals d.H and X is 1.
                if (RefPropCacheCondenser.d == null) RefPropCacheCondenser.d = new RefpropInterpolation.RefrigerantData();
                
                // Tevaporation is part of the key even though this method does not use it in its
                // calculation, so changing it alone forces a recompute.
                RefPropCacheCondenser.ID = refrigerant.ID;
                RefPropCacheCondenser.Tevaporation = refrigerant.Tevaporation;
                RefPropCacheCondenser.Tcondensation = refrigerant.Tcondensation;
                RefPropCacheCondenser.Tsubcooling = refrigerant.Tsubcooling;
                RefPropCacheCondenser.Tsuperheating = refrigerant.Tsuperheating;
                RefPropCacheCondenser.b.rho = refrigerant.b.rho;
                RefPropCacheCondenser.b.Cp = refrigerant.b.Cp;
                RefPropCacheCondenser.b.k = refrigerant.b.k;
                RefPropCacheCondenser.b.mu = refrigerant.b.mu;
                RefPropCacheCondenser.b.Pr = refrigerant.b.Pr;
                RefPropCacheCondenser.b.H = refrigerant.b.H;
                RefPropCacheCondenser.b.P = refrigerant.b.P;
                RefPropCacheCondenser.b.ST = refrigerant.b.ST;
                RefPropCacheCondenser.d.rho = refrigerant.d.rho;
                RefPropCacheCondenser.d.Cp = refrigerant.d.Cp;
                RefPropCacheCondenser.d.k = refrigerant.d.k;
                RefPropCacheCondenser.d.mu = refrigerant.d.mu;
                RefPropCacheCondenser.d.Pr = refrigerant.d.Pr;
                RefPropCacheCondenser.d.H = refrigerant.d.H;
                RefPropCacheCondenser.d.P = refrigerant.d.P;
                RefPropCacheCondenser.d.ST = refrigerant.d.ST;
                RefPropCacheCondenser.i.rho = refrigerant.i.rho;
                RefPropCacheCondenser.i.Cp = refrigerant.i.Cp;
                RefPropCacheCondenser.i.k = refrigerant.i.k;
                RefPropCacheCondenser.i.mu = refrigerant.i.mu;
                RefPropCacheCondenser.i.Pr = refrigerant.i.Pr;
                RefPropCacheCondenser.i.H = refrigerant.i.H;
                RefPropCacheCondenser.o.rho = refrigerant.o.rho;
                RefPropCacheCondenser.o.Cp = refrigerant.o.Cp;
                RefPropCacheCondenser.o.k = refrigerant.o.k;
                RefPropCacheCondenser.o.mu = refrigerant.o.mu;
                RefPropCacheCondenser.o.Pr = refrigerant.o.Pr;
                RefPropCacheCondenser.o.H = refrigerant.o.H;
                // Pevaporation is not computed here; the value already on refrigerant is stored,
                // and a later hit returns that stored value.
                RefPropCacheCondenser.Pevaporation = refrigerant.Pevaporation;
                RefPropCacheCondenser.Pcondensation = refrigerant.Pcondensation;
                RefPropCacheCondenser.X = refrigerant.X;
            }
            else //Is cached -> retreive from cache
            {
                // A hit restores the listed fields; i.P, o.ST and the T fields are not in the
                // cache and keep their current values.
                refrigerant.b.rho = RefPropCacheCondenser.b.rho;
                refrigerant.b.Cp = RefPropCacheCondenser.b.Cp;
                refrigerant.b.k = RefPropCacheCondenser.b.k;
                refrigerant.b.mu = RefPropCacheCondenser.b.mu;
                refrigerant.b.Pr = RefPropCacheCondenser.b.Pr;
                refrigerant.b.H = RefPropCacheCondenser.b.H;
                refrigerant.b.P = RefPropCacheCondenser.b.P;
                refrigerant.b.ST = RefPropCacheCondenser.b.ST;
                refrigerant.d.rho = RefPropCacheCondenser.d.rho;
                refrigerant.d.Cp = RefPropCacheCondenser.d.Cp;
                refrigerant.d.k = RefPropCacheCondenser.d.k;
                refrigerant.d.mu = RefPropCacheCondenser.d.mu;
                refrigerant.d.Pr = RefPropCacheCondenser.d.Pr;
                refrigerant.d.H = RefPropCacheCondenser.d.H;
                refrigerant.d.P = RefPropCacheCondenser.d.P;
                refrigerant.d.ST = RefPropCacheCondenser.d.ST;
                refrigerant.i.rho = RefPropCacheCondenser.i.rho;
                refrigerant.i.Cp = RefPropCacheCondenser.i.Cp;
                refrigerant.i.k = RefPropCacheCondenser.i.k;
                refrigerant.i.mu = RefPropCacheCondenser.i.mu;
                refrigerant.i.Pr = RefPropCacheCondenser.i.Pr;
                refrigerant.i.H = RefPropCacheCondenser.i.H;
                refrigerant.o.rho = RefPropCacheCondenser.o.rho;
                refrigerant.o.Cp = RefPropCacheCondenser.o.Cp;
                refrigerant.o.k = RefPropCacheCondenser.o.k;
                refrigerant.o.mu = RefPropCacheCondenser.o.mu;
                refrigerant.o.Pr = RefPropCacheCondenser.o.Pr;
                refrigerant.o.H = RefPropCacheCondenser.o.H;
                refrigerant.Pevaporation = RefPropCacheCondenser.Pevaporation;
                refrigerant.Pcondensation = RefPropCacheCondenser.Pcondensation;
                refrigerant.X = RefPropCacheCondenser.X;
            }
        }
        
    }
}
