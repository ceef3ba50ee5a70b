using System;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        partial class CoilProperties
        {
            // Backing fields of the properties in CoilNEW.CoilPropertiesAccessors.cs, under the names they read.
            private double pc;
            private double pd;
            private double pe;
            private double pf;
            private double pg;
            private double ph;
            private double pj;
            private double pk;
            private double pl;
            private double pm;
            private double pn;
            private double po;
            private double pp;
            private double pq;
            private double pr;
            private double ps;
            private double pt;
            private double pu;
            private double pv;
            private double pw;
            private double px;
            private double py;
            private int pz;
            private double qa;
            private double qb;
            private double qc;
            private bool qd;
            private double qe;
            private double qf;
            private double qg;
            private double qh;
            private double qi;
            private double qj;
            private CoilType qk;
            private double ql;
            private double qm;
            private double qn;
            private double qo;
            private double qp;
            private double qq;
            private double qr;
            private double qs;
            private double qt;
            private double qu;
            private int qv;
            private double qw;
            private double qx;
            private double qy;
            private int qz;
            private Database.TubeDiameterType ra;
            private Database.MaterialType rb;
            private double rc;
            private double rd;
            private double re;
            private double rf;
            private double rg;
            private double rh;
            private double ri;
            private double rj;
            private double rk;
            private TubeFactors rl;
            private double rm;
            private double rn;
            private double ro;
            private double rp;
            private double rq;
            private double rr;
            private bool rs;
            private int rt;
            private double ru;
            private double rv;
            private double rw;
            private int rx;
            private double ry;
            private double rz;
            private int sa;
            private string sb;
            private int sc;
        }

        private partial class Database
        {
            public partial class TubeGrooved
            {
                // Backing fields of the properties in CoilNEW.DatabaseTypesAndRefpropLoading.cs, under the names they read.
                private int bl;
                private double bm;
                private int bn;
                private double bo;
                private double bp;
                private double bq;
            }
        }
    }
}
