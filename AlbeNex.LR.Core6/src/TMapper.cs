using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using System.Xml;
using System.IO;
using System.Globalization;

#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
{
    /// <summary>
    /// Holds every compensation coefficient as a public double field. Each field passes through
    /// several routes: Reset, Valid, CopyFrom, the two configuration mappings, the lookup table,
    /// the text parameter file and the XML attributes. A new coefficient must be added to every one
    /// of these routes, or it will silently keep its old value on that route.
    /// </summary>
    class TMapper : ITMapper
    {
        /// <summary>
        /// Written as the XML "Version" attribute through the Version property. XmlDeserialize
        /// reads this attribute but does not branch on it. Older data is recognised by which
        /// attributes are present, not by this number.
        /// </summary>
        const int c_nVerNum= 1;
        /// <summary>
        /// Only ReadEmbParamFile sets this to true, and only after the whole file has parsed. Reset
        /// clears it, and CopyFrom copies it from the source. The configuration, lookup-table and
        /// XML loaders never touch it. After one of those loads it still holds whatever it held
        /// before.
        /// </summary>
        public bool Loaded;

        /// <summary>
        /// Harmonic groups follow a common naming pattern. A base term such as dA1 is followed by
        /// pairs _aN/_bN for orders N = 1..9. Fields ending in _s are companion terms kept next to
        /// their base term. Orders 7 to 9 are the newer terms: the file and XML readers set them to
        /// zero when older data lacks them.
        /// </summary>
        public double dA1;              // TMapper Data Items
        public double dA1_a1;           // ----------------
        public double dA1_b1;
        public double dA1_a2;
        public double dA1_b2;
        public double dA1_a3;
        public double dA1_b3;
        public double dA1_a4;
        public double dA1_b4;
        public double dA1_a5;
        public double dA1_b5;
        public double dA1_a6;
        public double dA1_b6;
        public double dA1_a7;
        public double dA1_b7;
        public double dA1_a8;
        public double dA1_b8;
        public double dA1_a9;
        public double dA1_b9;
 
        /// <summary>
        /// Only the odd orders 3, 5, 7 and 9 exist for this group. Every mapping in this class uses
        /// exactly these pairs.
        /// </summary>
        public double dA2;
        public double dA2_a3;
        public double dA2_b3;
        public double dA2_a5;
        public double dA2_b5;
        public double dA2_a7;
        public double dA2_b7;
        public double dA2_a9;
        public double dA2_b9;

        public double dA3;
        public double dA3_a1;
        public double dA3_b1;
        public double dA3_a2;
        public double dA3_b2;
        public double dA3_a3;
        public double dA3_b3;
        public double dA3_a4;
        public double dA3_b4;
        public double dA3_a5;
        public double dA3_b5;
        public double dA3_a6;
        public double dA3_b6;
        public double dA3_a7;
        public double dA3_b7;
        public double dA3_a8;
        public double dA3_b8;
        public double dA3_a9;
        public double dA3_b9;

        public double dAx;
        public double dAy;

        /// <summary>
        /// dD2 carries a first-order pair, _a1 and _b1, and a companion _s term.
        /// </summary>
        public double dD1;
        public double dD2;
        public double dD2_a1;
        public double dD2_b1;

        public double dX0;
        public double dY0;

        /// <summary>
        /// Cosine/sine pairs in multiples of the azimuth angle, from 1 to 9. Orders 7 to 9 default
        /// to zero when older data lacks them.
        /// </summary>
        public double dAz_AzC;
        public double dAz_AzS;
        public double dAz_2AzC;
        public double dAz_2AzS;
        public double dAz_3AzC;
        public double dAz_3AzS;
        public double dAz_4AzC;
        public double dAz_4AzS;
        public double dAz_5AzC;
        public double dAz_5AzS;
        public double dAz_6AzC;
        public double dAz_6AzS;
        public double dAz_7AzC;
        public double dAz_7AzS;
        public double dAz_8AzC;
        public double dAz_8AzS;
        public double dAz_9AzC;
        public double dAz_9AzS;

        /// <summary>
        /// Only even multiples 2, 4, 6 and 8 are kept, plus the ElS/ElC terms declared further
        /// down. Order 8 defaults to zero when older data lacks it.
        /// </summary>
        public double dEl_2AzC;
        public double dEl_2AzS;
        public double dEl_4AzC;
        public double dEl_4AzS;
        public double dEl_6AzC;
        public double dEl_6AzS;
        public double dEl_8AzC;
        public double dEl_8AzS;
        public double dEl_ElS;

        /// <summary>
        /// The plus side has A, B and D terms. The minus side also has a C term, so the two sides
        /// are not symmetric. Every mapping must keep dC_minus.
        /// </summary>
        public double dB_plus;          // Plus/Minus Mapping (El)
        public double dA_plus;
        public double dD_plus;
        public double dB_minus;
        public double dA_minus;
        public double dC_minus;
        public double dD_minus;

        public double dTc;

        public double dAy_s;
        public double dAx_s;
        public double dD2_s;

        public double dAz_AzC_s;
        public double dAz_AzS_s;
        public double dEl_ElC_s;
        public double dEl_ElS_s;

        /// <summary>
        /// This field is declared apart from dEl_ElS, but the text file writes and reads the two
        /// one after the other.
        /// </summary>
        public double dEl_ElC;
        public double dA3_b2_s;
        public double dA3_a2_s;
        public double dEl_2AzC_s;
        public double dEl_2AzS_s;
 
        public double dA3_s;
        public double dA2_s;
        public double dA1_b2_s;
        public double dA1_a2_s;
        public double dA1_s;

        /// <summary>
        /// Leaves every field at the CLR default of 0 and Loaded false. This is the same state that
        /// Reset produces.
        /// </summary>
        public TMapper() 
        {
        }

        /// <summary>
        /// The argument must be a TMapper. The "as" cast makes any other ITMapper null, and
        /// CopyFrom then fails on its first field access.
        /// </summary>
        public TMapper(ITMapper from) 
        {
            CopyFrom(from as TMapper);
        }

        /// <summary>
        /// Zeroes every coefficient and clears Loaded. A zeroed mapper passes Valid, because 0 is
        /// not NaN. A caller that needs to know whether data was actually loaded must test Loaded,
        /// not Valid.
        /// </summary>
        public void Reset()
        {
            Loaded = false;
            dA1= 0;
            dA1_a1 = 0;
            dA1_b1= 0;
            dA1_a2= 0;
            dA1_b2= 0;
            dA1_a3= 0;
            dA1_b3= 0;
            dA1_a4= 0;
            dA1_b4= 0;
            dA1_a5= 0;
            dA1_b5= 0;
            dA1_a6= 0;
            dA1_b6= 0;
            dA1_a7= 0;
            dA1_b7= 0;
            dA1_a8= 0;
            dA1_b8= 0;
            dA1_a9= 0;
            dA1_b9 = 0;

            dA2= 0;
            dA2_a3= 0;
            dA2_b3= 0;
            dA2_a5= 0;
            dA2_b5= 0;
            dA2_a7= 0;
            dA2_b7= 0;
            dA2_a9= 0;
            dA2_b9 = 0;

            dA3= 0;
            dA3_a1= 0;
            dA3_b1= 0;
            dA3_a2= 0;
            dA3_b2= 0;
            dA3_a3= 0;
            dA3_b3= 0;
            dA3_a4= 0;
            dA3_b4= 0;
            dA3_a5= 0;
            dA3_b5= 0;
            dA3_a6= 0;
            dA3_b6= 0;
            dA3_a7= 0;
            dA3_b7= 0;
            dA3_a8= 0;
            dA3_b8= 0;
            dA3_a9= 0;
            dA3_b9 = 0;

            dAx= 0;
            dAy = 0;

            dD1= 0;
            dD2= 0;
            dD2_a1= 0;
            dD2_b1 = 0;

            dX0= 0;
            dY0 = 0;

            dAz_AzC= 0;
            dAz_AzS= 0;
            dAz_2AzC= 0;
            dAz_2AzS= 0;
            dAz_3AzC= 0;
            dAz_3AzS= 0;
            dAz_4AzC= 0;
            dAz_4AzS= 0;
            dAz_5AzC= 0;
            dAz_5AzS= 0;
            dAz_6AzC= 0;
            dAz_6AzS= 0;
            dAz_7AzC= 0;
            dAz_7AzS= 0;
            dAz_8AzC= 0;
            dAz_8AzS= 0;
            dAz_9AzC= 0;
            dAz_9AzS = 0;

            dEl_2AzC= 0;
            dEl_2AzS= 0;
            dEl_4AzC= 0;
            dEl_4AzS= 0;
            dEl_6AzC= 0;
            dEl_6AzS= 0;
            dEl_8AzC= 0;
            dEl_8AzS= 0;
            dEl_ElS = 0;

            dB_plus= 0;          
            dA_plus= 0;
            dD_plus= 0;
            dB_minus= 0;
            dA_minus= 0;
            dC_minus= 0;
            dD_minus = 0;

            dTc = 0;

            dAy_s= 0;
            dAx_s= 0;
            dD2_s= 0;

            dAz_AzC_s= 0;
            dAz_AzS_s= 0;
            dEl_ElC_s= 0;
            dEl_ElS_s = 0;

            dEl_ElC= 0;
            dA3_b2_s= 0;
            dA3_a2_s= 0;
            dEl_2AzC_s= 0;
            dEl_2AzS_s = 0;
 
            dA3_s= 0;
            dA2_s= 0;
            dA1_b2_s= 0;
            dA1_a2_s= 0;
            dA1_s = 0;
        }

        /// <summary>
        /// Rejects only NaN. Positive and negative infinity, and values of any size, pass. Checks
        /// stop at the first NaN found, so the result says nothing about which field was bad.
        /// </summary>
        public bool Valid()
        {
            if(double.IsNaN(dA1))return false;
            if(double.IsNaN(dA1_a1))return false;
            if(double.IsNaN(dA1_b1))return false;
            if(double.IsNaN(dA1_a2))return false;
            if(double.IsNaN(dA1_b2))return false;
            if(double.IsNaN(dA1_a3))return false;
            if(double.IsNaN(dA1_b3))return false;
            if(double.IsNaN(dA1_a4))return false;
            if(double.IsNaN(dA1_b4))return false;
            if(double.IsNaN(dA1_a5))return false;
            if(double.IsNaN(dA1_b5))return false;
            if(double.IsNaN(dA1_a6))return false;
            if(double.IsNaN(dA1_b6))return false;
            if(double.IsNaN(dA1_a7))return false;
            if(double.IsNaN(dA1_b7))return false;
            if(double.IsNaN(dA1_a8))return false;
            if(double.IsNaN(dA1_b8))return false;
            if(double.IsNaN(dA1_a9))return false;
            if(double.IsNaN(dA1_b9))return false;
 
            if(double.IsNaN(dA2))return false;
            if(double.IsNaN(dA2_a3))return false;
            if(double.IsNaN(dA2_b3))return false;
            if(double.IsNaN(dA2_a5))return false;
            if(double.IsNaN(dA2_b5))return false;
            if(double.IsNaN(dA2_a7))return false;
            if(double.IsNaN(dA2_b7))return false;
            if(double.IsNaN(dA2_a9))return false;
            if(double.IsNaN(dA2_b9))return false;

            if(double.IsNaN(dA3))return false;
            if(double.IsNaN(dA3_a1))return false;
            if(double.IsNaN(dA3_b1))return false;
            if(double.IsNaN(dA3_a2))return false;
            if(double.IsNaN(dA3_b2))return false;
            if(double.IsNaN(dA3_a3))return false;
            if(double.IsNaN(dA3_b3))return false;
            if(double.IsNaN(dA3_a4))return false;
            if(double.IsNaN(dA3_b4))return false;
            if(double.IsNaN(dA3_a5))return false;
            if(double.IsNaN(dA3_b5))return false;
            if(double.IsNaN(dA3_a6))return false;
            if(double.IsNaN(dA3_b6))return false;
            if(double.IsNaN(dA3_a7))return false;
            if(double.IsNaN(dA3_b7))return false;
            if(double.IsNaN(dA3_a8))return false;
            if(double.IsNaN(dA3_b8))return false;
            if(double.IsNaN(dA3_a9))return false;
            if(double.IsNaN(dA3_b9))return false;

            if(double.IsNaN(dAx))return false;
            if(double.IsNaN(dAy))return false;

            if(double.IsNaN(dD1))return false;
            if(double.IsNaN(dD2))return false;
            if(double.IsNaN(dD2_a1))return false;
            if(double.IsNaN(dD2_b1))return false;

            if(double.IsNaN(dX0))return false;
            if(double.IsNaN(dY0))return false;

            if(double.IsNaN(dAz_AzC))return false;
            if(double.IsNaN(dAz_AzS))return false;
            if(double.IsNaN(dAz_2AzC))return false;
            if(double.IsNaN(dAz_2AzS))return false;
            if(double.IsNaN(dAz_3AzC))return false;
            if(double.IsNaN(dAz_3AzS))return false;
            if(double.IsNaN(dAz_4AzC))return false;
            if(double.IsNaN(dAz_4AzS))return false;
            if(double.IsNaN(dAz_5AzC))return false;
            if(double.IsNaN(dAz_5AzS))return false;
            if(double.IsNaN(dAz_6AzC))return false;
            if(double.IsNaN(dAz_6AzS))return false;
            if(double.IsNaN(dAz_7AzC))return false;
            if(double.IsNaN(dAz_7AzS))return false;
            if(double.IsNaN(dAz_8AzC))return false;
            if(double.IsNaN(dAz_8AzS))return false;
            if(double.IsNaN(dAz_9AzC))return false;
            if(double.IsNaN(dAz_9AzS))return false;

            if(double.IsNaN(dEl_2AzC))return false;
            if(double.IsNaN(dEl_2AzS))return false;
            if(double.IsNaN(dEl_4AzC))return false;
            if(double.IsNaN(dEl_4AzS))return false;
            if(double.IsNaN(dEl_6AzC))return false;
            if(double.IsNaN(dEl_6AzS))return false;
            if(double.IsNaN(dEl_8AzC))return false;
            if(double.IsNaN(dEl_8AzS))return false;
            if(double.IsNaN(dEl_ElS))return false;

            if(double.IsNaN(dB_plus))return false;          
            if(double.IsNaN(dA_plus))return false;
            if(double.IsNaN(dD_plus))return false;
            if(double.IsNaN(dB_minus))return false;
            if(double.IsNaN(dA_minus))return false;
            if(double.IsNaN(dC_minus))return false;
            if(double.IsNaN(dD_minus))return false;

            if(double.IsNaN(dTc))return false;

            if(double.IsNaN(dAy_s))return false;
            if(double.IsNaN(dAx_s))return false;
            if(double.IsNaN(dD2_s))return false;

            if(double.IsNaN(dAz_AzC_s))return false;
            if(double.IsNaN(dAz_AzS_s))return false;
            if(double.IsNaN(dEl_ElC_s))return false;
            if(double.IsNaN(dEl_ElS_s))return false;

            if(double.IsNaN(dEl_ElC))return false;
            if(double.IsNaN(dA3_b2_s))return false;
            if(double.IsNaN(dA3_a2_s))return false;
            if(double.IsNaN(dEl_2AzC_s))return false;
            if(double.IsNaN(dEl_2AzS_s))return false;
 
            if(double.IsNaN(dA3_s))return false;
            if(double.IsNaN(dA2_s))return false;
            if(double.IsNaN(dA1_b2_s))return false;
            if(double.IsNaN(dA1_a2_s))return false;
            if(double.IsNaN(dA1_s))return false;

            // Reached only when none of the coefficient fields is NaN. Loaded is not part of the
            // check.
            return true;
        }

        /// <summary>
        /// Copies field by field, including Loaded, so the two instances share no state afterwards.
        /// If ifrom is not a TMapper, the cast yields null and the first read of from.Loaded
        /// throws. No fields change in that case.
        /// </summary>
        public void CopyFrom(ITMapper ifrom)
        {
            TMapper from = ifrom as TMapper;
            this.Loaded = from.Loaded;

            dA1 = from.dA1;
            dA1_a1 = from.dA1_a1;
            dA1_b1 = from.dA1_b1;
            dA1_a2 = from.dA1_a2;
            dA1_b2 = from.dA1_b2;
            dA1_a3 = from.dA1_a3;
            dA1_b3 = from.dA1_b3;
            dA1_a4 = from.dA1_a4;
            dA1_b4 = from.dA1_b4;
            dA1_a5 = from.dA1_a5;
            dA1_b5 = from.dA1_b5;
            dA1_a6 = from.dA1_a6;
            dA1_b6 = from.dA1_b6;
            dA1_a7 = from.dA1_a7;
            dA1_b7 = from.dA1_b7;
            dA1_a8 = from.dA1_a8;
            dA1_b8 = from.dA1_b8;
            dA1_a9 = from.dA1_a9;
            dA1_b9 = from.dA1_b9;
 
            dA2 = from.dA2;
            dA2_a3 = from.dA2_a3;
            dA2_b3 = from.dA2_b3;
            dA2_a5 = from.dA2_a5;
            dA2_b5 = from.dA2_b5;
            dA2_a7 = from.dA2_a7;
            dA2_b7 = from.dA2_b7;
            dA2_a9 = from.dA2_a9;
            dA2_b9 = from.dA2_b9;

            dA3 = from.dA3;
            dA3_a1 = from.dA3_a1;
            dA3_b1 = from.dA3_b1;
            dA3_a2 = from.dA3_a2;
            dA3_b2 = from.dA3_b2;
            dA3_a3 = from.dA3_a3;
            dA3_b3 = from.dA3_b3;
            dA3_a4 = from.dA3_a4;
            dA3_b4 = from.dA3_b4;
            dA3_a5 = from.dA3_a5;
            dA3_b5 = from.dA3_b5;
            dA3_a6 = from.dA3_a6;
            dA3_b6 = from.dA3_b6;
            dA3_a7 = from.dA3_a7;
            dA3_b7 = from.dA3_b7;
            dA3_a8 = from.dA3_a8;
            dA3_b8 = from.dA3_b8;
            dA3_a9 = from.dA3_a9;
            dA3_b9 = from.dA3_b9;

            dAx = from.dAx;
            dAy = from.dAy;

            dD1 = from.dD1;
            dD2 = from.dD2;
            dD2_a1 = from.dD2_a1;
            dD2_b1 = from.dD2_b1;

            dX0 = from.dX0;
            dY0 = from.dY0;

            dAz_AzC = from.dAz_AzC;
            dAz_AzS = from.dAz_AzS;
            dAz_2AzC = from.dAz_2AzC;
            dAz_2AzS = from.dAz_2AzS;
            dAz_3AzC = from.dAz_3AzC;
            dAz_3AzS = from.dAz_3AzS;
            dAz_4AzC = from.dAz_4AzC;
            dAz_4AzS = from.dAz_4AzS;
            dAz_5AzC = from.dAz_5AzC;
            dAz_5AzS = from.dAz_5AzS;
            dAz_6AzC = from.dAz_6AzC;
            dAz_6AzS = from.dAz_6AzS;
            dAz_7AzC = from.dAz_7AzC;
            dAz_7AzS = from.dAz_7AzS;
            dAz_8AzC = from.dAz_8AzC;
            dAz_8AzS = from.dAz_8AzS;
            dAz_9AzC = from.dAz_9AzC;
            dAz_9AzS = from.dAz_9AzS;

            dEl_2AzC = from.dEl_2AzC;
            dEl_2AzS = from.dEl_2AzS;
            dEl_4AzC = from.dEl_4AzC;
            dEl_4AzS = from.dEl_4AzS;
            dEl_6AzC = from.dEl_6AzC;
            dEl_6AzS = from.dEl_6AzS;
            dEl_8AzC = from.dEl_8AzC;
            dEl_8AzS = from.dEl_8AzS;
            dEl_ElS = from.dEl_ElS;

            dB_plus = from.dB_plus;          
            dA_plus = from.dA_plus;
            dD_plus = from.dD_plus;
            dB_minus = from.dB_minus;
            dA_minus = from.dA_minus;
            dC_minus = from.dC_minus;
            dD_minus = from.dD_minus;

            dTc = from.dTc;

            dAy_s = from.dAy_s;
            dAx_s = from.dAx_s;
            dD2_s = from.dD2_s;

            dAz_AzC_s = from.dAz_AzC_s;
            dAz_AzS_s = from.dAz_AzS_s;
            dEl_ElC_s = from.dEl_ElC_s;
            dEl_ElS_s = from.dEl_ElS_s;

            dEl_ElC = from.dEl_ElC;
            dA3_b2_s = from.dA3_b2_s;
            dA3_a2_s = from.dA3_a2_s;
            dEl_2AzC_s = from.dEl_2AzC_s;
            dEl_2AzS_s = from.dEl_2AzS_s;
 
            dA3_s = from.dA3_s;
            dA2_s = from.dA2_s;
            dA1_b2_s = from.dA1_b2_s;
            dA1_a2_s = from.dA1_a2_s;
            dA1_s = from.dA1_s;

        }

        /// <summary>
        /// Interface entry point. It narrows the argument to CfgCompensation and rejects anything
        /// else through MError.Throw before any field is touched. A null argument takes the same
        /// path.
        /// </summary>
        public void FromCfgCompensation(ICfgGeneric cfg)
        {
            CfgCompensation ccfg = cfg as CfgCompensation;
            if (ccfg == null)
                MError.Throw("Invalid Input");
            FromCfgCompensation(ccfg);
        }

        /// <summary>
        /// Overwrites every coefficient from the configuration object but leaves Loaded unchanged.
        /// Field names map one to one: lower-case a/b suffixes here become upper-case A/B on the
        /// configuration side.
        /// </summary>
        public void FromCfgCompensation(CfgCompensation cfg)
        {
            dA1 = cfg.A1;
            dA1_a1 = cfg.A1_A1;
            dA1_b1 = cfg.A1_B1;
            dA1_a2 = cfg.A1_A2;
            dA1_b2 = cfg.A1_B2;
            dA1_a3 = cfg.A1_A3;
            dA1_b3 = cfg.A1_B3;
            dA1_a4 = cfg.A1_A4;
            dA1_b4 = cfg.A1_B4;
            dA1_a5 = cfg.A1_A5;
            dA1_b5 = cfg.A1_B5;
            dA1_a6 = cfg.A1_A6;
            dA1_b6 = cfg.A1_B6;
            dA1_a7 = cfg.A1_A7;
            dA1_b7 = cfg.A1_B7;
            dA1_a8 = cfg.A1_A8;
            dA1_b8 = cfg.A1_B8;
            dA1_a9 = cfg.A1_A9;
            dA1_b9 = cfg.A1_B9;
 
            dA2 = cfg.A2;
            dA2_a3 = cfg.A2_A3;
            dA2_b3 = cfg.A2_B3;
            dA2_a5 = cfg.A2_A5;
            dA2_b5 = cfg.A2_B5;
            dA2_a7 = cfg.A2_A7;
            dA2_b7 = cfg.A2_B7;
            dA2_a9 = cfg.A2_A9;
            dA2_b9 = cfg.A2_B9;

            dA3 = cfg.A3;
            dA3_a1 = cfg.A3_A1;
            dA3_b1 = cfg.A3_B1;
            dA3_a2 = cfg.A3_A2;
            dA3_b2 = cfg.A3_B2;
            dA3_a3 = cfg.A3_A3;
            dA3_b3 = cfg.A3_B3;
            dA3_a4 = cfg.A3_A4;
            dA3_b4 = cfg.A3_B4;
            dA3_a5 = cfg.A3_A5;
            dA3_b5 = cfg.A3_B5;
            dA3_a6 = cfg.A3_A6;
            dA3_b6 = cfg.A3_B6;
            dA3_a7 = cfg.A3_A7;
            dA3_b7 = cfg.A3_B7;
            dA3_a8 = cfg.A3_A8;
            dA3_b8 = cfg.A3_B8;
            dA3_a9 = cfg.A3_A9;
            dA3_b9 = cfg.A3_B9;

            dAx = cfg.Ax;
            dAy = cfg.Ay;

            dD1 = cfg.D1;
            dD2 = cfg.D2;
            dD2_a1 = cfg.D2_A1;
            dD2_b1 = cfg.D2_B1;

            dX0 = cfg.X0;
            dY0 = cfg.Y0;

            dAz_AzC = cfg.Az_AzC;
            dAz_AzS = cfg.Az_AzS;
            dAz_2AzC = cfg.Az_2AzC;
            dAz_2AzS = cfg.Az_2AzS;
            dAz_3AzC = cfg.Az_3AzC;
            dAz_3AzS = cfg.Az_3AzS;
            dAz_4AzC = cfg.Az_4AzC;
            dAz_4AzS = cfg.Az_4AzS;
            dAz_5AzC = cfg.Az_5AzC;
            dAz_5AzS = cfg.Az_5AzS;
            dAz_6AzC = cfg.Az_6AzC;
            dAz_6AzS = cfg.Az_6AzS;
            dAz_7AzC = cfg.Az_7AzC;
            dAz_7AzS = cfg.Az_7AzS;
            dAz_8AzC = cfg.Az_8AzC;
            dAz_8AzS = cfg.Az_8AzS;
            dAz_9AzC = cfg.Az_9AzC;
            dAz_9AzS = cfg.Az_9AzS;

            dEl_2AzC = cfg.El_2AzC;
            dEl_2AzS = cfg.El_2AzS;
            dEl_4AzC = cfg.El_4AzC;
            dEl_4AzS = cfg.El_4AzS;
            dEl_6AzC = cfg.El_6AzC;
            dEl_6AzS = cfg.El_6AzS;
            dEl_8AzC = cfg.El_8AzC;
            dEl_8AzS = cfg.El_8AzS;
            dEl_ElS = cfg.El_ElS;

            dB_plus = cfg.B_Plus;          
            dA_plus = cfg.A_Plus;
            dD_plus = cfg.D_Plus;
            dB_minus = cfg.B_Minus;
            dA_minus = cfg.A_Minus;
            dC_minus = cfg.C_Minus;
            dD_minus = cfg.D_Minus;

            dTc = cfg.Tc;

            dAy_s = cfg.Ay_s;
            dAx_s = cfg.Ax_s;
            dD2_s = cfg.D2_s;

            dAz_AzC_s = cfg.Az_AzC_s;
            dAz_AzS_s = cfg.Az_AzS_s;
            dEl_ElC_s = cfg.El_ElC_s;
            dEl_ElS_s = cfg.El_ElS_s;

            dEl_ElC = cfg.El_ElC;
            dA3_b2_s = cfg.A3_B2_s;
            dA3_a2_s = cfg.A3_A2_s;
            dEl_2AzC_s = cfg.El_2AzC_s;
            dEl_2AzS_s = cfg.El_2AzS_s;
 
            dA3_s = cfg.A3_s;
            dA2_s = cfg.A2_s;
            dA1_b2_s = cfg.A1_B2_s;
            dA1_a2_s = cfg.A1_A2_s;
            dA1_s = cfg.A1_s;

        }

        /// <summary>
        /// Mirror of FromCfgCompensation. The target is checked first, so a wrong type or null
        /// writes nothing.
        /// </summary>
        public void ToCfgCompensation(ICfgGeneric cfg)
        {
            CfgCompensation ccfg = cfg as CfgCompensation;
            if (ccfg == null)
                MError.Throw("Invalid Input");
            ToCfgCompensation(ccfg);
        }

        /// <summary>
        /// Writes every coefficient into the configuration object. A round trip through
        /// FromCfgCompensation therefore reproduces every field except Loaded.
        /// </summary>
        public void ToCfgCompensation(CfgCompensation cfg)
        {
            cfg.A1 = dA1;
            cfg.A1_A1 = dA1_a1;
            cfg.A1_B1 = dA1_b1;
            cfg.A1_A2 = dA1_a2;
            cfg.A1_B2 = dA1_b2;
            cfg.A1_A3 = dA1_a3;
            cfg.A1_B3 = dA1_b3;
            cfg.A1_A4 = dA1_a4;
            cfg.A1_B4 = dA1_b4;
            cfg.A1_A5 = dA1_a5;
            cfg.A1_B5 = dA1_b5;
            cfg.A1_A6 = dA1_a6;
            cfg.A1_B6 = dA1_b6;
            cfg.A1_A7 = dA1_a7;
            cfg.A1_B7 = dA1_b7;
            cfg.A1_A8 = dA1_a8;
            cfg.A1_B8 = dA1_b8;
            cfg.A1_A9 = dA1_a9;
            cfg.A1_B9 = dA1_b9;
 
            cfg.A2 = dA2;
            cfg.A2_A3 = dA2_a3;
            cfg.A2_B3 = dA2_b3;
            cfg.A2_A5 = dA2_a5;
            cfg.A2_B5 = dA2_b5;
            cfg.A2_A7 = dA2_a7;
            cfg.A2_B7 = dA2_b7;
            cfg.A2_A9 = dA2_a9;
            cfg.A2_B9 = dA2_b9;

            cfg.A3 = dA3;
            cfg.A3_A1 = dA3_a1;
            cfg.A3_B1 = dA3_b1;
            cfg.A3_A2 = dA3_a2;
            cfg.A3_B2 = dA3_b2;
            cfg.A3_A3 = dA3_a3;
            cfg.A3_B3 = dA3_b3;
            cfg.A3_A4 = dA3_a4;
            cfg.A3_B4 = dA3_b4;
            cfg.A3_A5 = dA3_a5;
            cfg.A3_B5 = dA3_b5;
            cfg.A3_A6 = dA3_a6;
            cfg.A3_B6 = dA3_b6;
            cfg.A3_A7 = dA3_a7;
            cfg.A3_B7 = dA3_b7;
            cfg.A3_A8 = dA3_a8;
            cfg.A3_B8 = dA3_b8;
            cfg.A3_A9 = dA3_a9;
            cfg.A3_B9 = dA3_b9;

            cfg.Ax = dAx;
            cfg.Ay = dAy;

            cfg.D1 = dD1;
            cfg.D2 = dD2;
            cfg.D2_A1 = dD2_a1;
            cfg.D2_B1 = dD2_b1;

            cfg.X0 = dX0;
            cfg.Y0 = dY0;

            cfg.Az_AzC = dAz_AzC;
            cfg.Az_AzS = dAz_AzS;
            cfg.Az_2AzC = dAz_2AzC;
            cfg.Az_2AzS = dAz_2AzS;
            cfg.Az_3AzC = dAz_3AzC;
            cfg.Az_3AzS = dAz_3AzS;
            cfg.Az_4AzC = dAz_4AzC;
            cfg.Az_4AzS = dAz_4AzS;
            cfg.Az_5AzC = dAz_5AzC;
            cfg.Az_5AzS = dAz_5AzS;
            cfg.Az_6AzC = dAz_6AzC;
            cfg.Az_6AzS = dAz_6AzS;
            cfg.Az_7AzC = dAz_7AzC;
            cfg.Az_7AzS = dAz_7AzS;
            cfg.Az_8AzC = dAz_8AzC;
            cfg.Az_8AzS = dAz_8AzS;
            cfg.Az_9AzC = dAz_9AzC;
            cfg.Az_9AzS = dAz_9AzS;

            cfg.El_2AzC = dEl_2AzC;
            cfg.El_2AzS = dEl_2AzS;
            cfg.El_4AzC = dEl_4AzC;
            cfg.El_4AzS = dEl_4AzS;
            cfg.El_6AzC = dEl_6AzC;
            cfg.El_6AzS = dEl_6AzS;
            cfg.El_8AzC = dEl_8AzC;
            cfg.El_8AzS = dEl_8AzS;
            cfg.El_ElS = dEl_ElS;

            cfg.B_Plus = dB_plus;          
            cfg.A_Plus = dA_plus;
            cfg.D_Plus = dD_plus;
            cfg.B_Minus = dB_minus;
            cfg.A_Minus = dA_minus;
            cfg.C_Minus = dC_minus;
            cfg.D_Minus = dD_minus;

            cfg.Tc = dTc;

            cfg.Ay_s = dAy_s;
            cfg.Ax_s = dAx_s;
            cfg.D2_s = dD2_s;

            cfg.Az_AzC_s = dAz_AzC_s;
            cfg.Az_AzS_s = dAz_AzS_s;
            cfg.El_ElC_s = dEl_ElC_s;
            cfg.El_ElS_s = dEl_ElS_s;

            cfg.El_ElC = dEl_ElC;
            cfg.A3_B2_s = dA3_b2_s;
            cfg.A3_A2_s = dA3_a2_s;
            cfg.El_2AzC_s = dEl_2AzC_s;
            cfg.El_2AzS_s = dEl_2AzS_s;
 
            cfg.A3_s = dA3_s;
            cfg.A2_s = dA2_s;
            cfg.A1_B2_s = dA1_b2_s;
            cfg.A1_A2_s = dA1_a2_s;
            cfg.A1_s = dA1_s;
        }

        /// <summary>
        /// Every field is assigned, and any key absent from the table gives 0.0 through
        /// SafeDictLookup. An empty table zeroes all coefficients without error. Loaded is not
        /// changed. The keys are lower-cased before lookup, so a table built with mixed-case keys
        /// will match only if its comparer ignores case.
        /// </summary>
        public void FillFromRawDataDictionary(Dictionary<string, double> dict)
        {
            // Calling ToLower on a literal that is already lower case has no effect. It is kept so
            // every line follows the same form as the mixed-case keys below, such as "A3_a3",
            // which become "a3_a3".
            dA1 = SafeDictLookup(dict, "a1".ToLower());
            dA1_s = SafeDictLookup(dict, "a1_s".ToLower());
            dA1_a1 = SafeDictLookup(dict, "a1_a1".ToLower());
            dA1_b1 = SafeDictLookup(dict, "a1_b1".ToLower());
            dA1_a2 = SafeDictLookup(dict, "a1_a2".ToLower());
            dA1_b2 = SafeDictLookup(dict, "a1_b2".ToLower());
            dA1_a2_s = SafeDictLookup(dict, "a1_a2_s".ToLower());
            dA1_b2_s = SafeDictLookup(dict, "a1_b2_s".ToLower());
            dA1_a3 = SafeDictLookup(dict, "a1_a3".ToLower());
            dA1_b3 = SafeDictLookup(dict, "a1_b3".ToLower());
            dA1_a4 = SafeDictLookup(dict, "a1_a4".ToLower());
            dA1_b4 = SafeDictLookup(dict, "a1_b4".ToLower());
            dA1_a5 = SafeDictLookup(dict, "a1_a5".ToLower());
            dA1_b5 = SafeDictLookup(dict, "a1_b5".ToLower());
            dA1_a6 = SafeDictLookup(dict, "a1_a6".ToLower());
            dA1_b6 = SafeDictLookup(dict, "a1_b6".ToLower());
            dA1_a7 = SafeDictLookup(dict, "a1_a7".ToLower());
            dA1_b7 = SafeDictLookup(dict, "a1_b7".ToLower());
            dA1_a8 = SafeDictLookup(dict, "a1_a8".ToLower());
            dA1_b8 = SafeDictLookup(dict, "a1_b8".ToLower());
            dA1_a9 = SafeDictLookup(dict, "a1_a9".ToLower());
            dA1_b9 = SafeDictLookup(dict, "a1_b9".ToLower());

            dA2_a3 = SafeDictLookup(dict, "a2_a3".ToLower());
            dA2_b3 = SafeDictLookup(dict, "a2_b3".ToLower());
            dA2_a5 = SafeDictLookup(dict, "a2_a5".ToLower());
            dA2_b5 = SafeDictLookup(dict, "a2_b5".ToLower());
            dA2_a7 = SafeDictLookup(dict, "a2_a7".ToLower());
            dA2_b7 = SafeDictLookup(dict, "a2_b7".ToLower());
            dA2_a9 = SafeDictLookup(dict, "a2_a9".ToLower());
            dA2_b9 = SafeDictLookup(dict, "a2_b9".ToLower());
            dA2 = SafeDictLookup(dict, "a2".ToLower());
            dA2_s = SafeDictLookup(dict, "a2_s".ToLower());

            dA3 = SafeDictLookup(dict, "a3".ToLower());
            dA3_s = SafeDictLookup(dict, "a3_s".ToLower());
            dA3_a1 = SafeDictLookup(dict, "a3_a1".ToLower());
            dA3_b1 = SafeDictLookup(dict, "a3_b1".ToLower());
            dA3_a2 = SafeDictLookup(dict, "a3_a2".ToLower());
            dA3_b2 = SafeDictLookup(dict, "a3_b2".ToLower());
            dA3_a2_s = SafeDictLookup(dict, "a3_a2_s".ToLower());
            dA3_b2_s = SafeDictLookup(dict, "a3_b2_s".ToLower());
            // The literal is mixed case but is looked up as "a3_a3". It is the same key spelling
            // the text file uses.
            dA3_a3 = SafeDictLookup(dict, "A3_a3".ToLower());
            dA3_b3 = SafeDictLookup(dict, "A3_b3".ToLower());
            dA3_a4 = SafeDictLookup(dict, "A3_a4".ToLower());
            dA3_b4 = SafeDictLookup(dict, "A3_b4".ToLower());
            dA3_a5 = SafeDictLookup(dict, "A3_a5".ToLower());
            dA3_b5 = SafeDictLookup(dict, "A3_b5".ToLower());
            dA3_a6 = SafeDictLookup(dict, "A3_a6".ToLower());
            dA3_b6 = SafeDictLookup(dict, "A3_b6".ToLower());
            dA3_a7 = SafeDictLookup(dict, "A3_a7".ToLower());
            dA3_b7 = SafeDictLookup(dict, "A3_b7".ToLower());
            dA3_a8 = SafeDictLookup(dict, "A3_a8".ToLower());
            dA3_b8 = SafeDictLookup(dict, "A3_b8".ToLower());
            dA3_a9 = SafeDictLookup(dict, "A3_a9".ToLower());
            dA3_b9 = SafeDictLookup(dict, "A3_b9".ToLower());

            dAx = SafeDictLookup(dict, "ax".ToLower());
            dAy = SafeDictLookup(dict, "ay".ToLower());
            dAx_s = SafeDictLookup(dict, "ax_s".ToLower());
            dAy_s = SafeDictLookup(dict, "ay_s".ToLower());

            dD1 = SafeDictLookup(dict, "d1".ToLower());
            dD2 = SafeDictLookup(dict, "d2".ToLower());
            dD2_s = SafeDictLookup(dict, "d2_s".ToLower());
            // Looked up as "d2_a1". The text file writes this name in lower case, so the file keys
            // and the table keys agree.
            dD2_a1 = SafeDictLookup(dict, "D2_a1".ToLower());
            dD2_b1 = SafeDictLookup(dict, "D2_b1".ToLower());

            dX0 = SafeDictLookup(dict, "x0".ToLower());
            dY0 = SafeDictLookup(dict, "y0".ToLower());

            // Looked up as "az_azc". The text file writes "Az_AzC", so a table filled from that
            // file must have had its keys lower-cased to match.
            dAz_AzC = SafeDictLookup(dict, "Az_AzC".ToLower());
            dAz_AzS = SafeDictLookup(dict, "Az_AzS".ToLower());
            dAz_AzC_s = SafeDictLookup(dict, "Az_AzC_s".ToLower());
            dAz_AzS_s = SafeDictLookup(dict, "Az_AzS_s".ToLower());
            dAz_2AzC = SafeDictLookup(dict, "Az_2AzC".ToLower());
            dAz_2AzS = SafeDictLookup(dict, "Az_2AzS".ToLower());
            dAz_3AzC = SafeDictLookup(dict, "Az_3AzC".ToLower());
            dAz_3AzS = SafeDictLookup(dict, "Az_3AzS".ToLower());
            dAz_4AzC = SafeDictLookup(dict, "Az_4AzC".ToLower());
            dAz_4AzS = SafeDictLookup(dict, "Az_4AzS".ToLower());
            dAz_5AzC = SafeDictLookup(dict, "Az_5AzC".ToLower());
            dAz_5AzS = SafeDictLookup(dict, "Az_5AzS".ToLower());
            dAz_6AzC = SafeDictLookup(dict, "Az_6AzC".ToLower());
            dAz_6AzS = SafeDictLookup(dict, "Az_6AzS".ToLower());
            dAz_7AzC = SafeDictLookup(dict, "Az_7AzC".ToLower());
            dAz_7AzS = SafeDictLookup(dict, "Az_7AzS".ToLower());
            dAz_8AzC = SafeDictLookup(dict, "Az_8AzC".ToLower());
            dAz_8AzS = SafeDictLookup(dict, "Az_8AzS".ToLower());
            dAz_9AzC = SafeDictLookup(dict, "Az_9AzC".ToLower());
            dAz_9AzS = SafeDictLookup(dict, "Az_9AzS".ToLower());

            dEl_2AzC = SafeDictLookup(dict, "El_2AzC".ToLower());
            dEl_2AzS = SafeDictLookup(dict, "El_2AzS".ToLower());
            dEl_2AzC_s = SafeDictLookup(dict, "El_2AzC_s".ToLower());
            dEl_2AzS_s = SafeDictLookup(dict, "El_2AzS_s".ToLower());
            dEl_4AzC = SafeDictLookup(dict, "El_4AzC".ToLower());
            dEl_4AzS = SafeDictLookup(dict, "El_4AzS".ToLower());
            dEl_6AzC = SafeDictLookup(dict, "El_6AzC".ToLower());
            dEl_6AzS = SafeDictLookup(dict, "El_6AzS".ToLower());
            dEl_8AzC = SafeDictLookup(dict, "El_8AzC".ToLower());
            dEl_8AzS = SafeDictLookup(dict, "El_8AzS".ToLower());
            dEl_ElS = SafeDictLookup(dict, "El_ElS".ToLower());
            dEl_ElC = SafeDictLookup(dict, "El_ElC".ToLower());
            dEl_ElS_s = SafeDictLookup(dict, "El_ElS_s".ToLower());
            dEl_ElC_s = SafeDictLookup(dict, "El_ElC_s".ToLower());

            dB_plus = SafeDictLookup(dict, "b_plus".ToLower());          
            dA_plus = SafeDictLookup(dict, "a_plus".ToLower());
            dD_plus = SafeDictLookup(dict, "d_plus".ToLower());
            dB_minus = SafeDictLookup(dict, "b_minus".ToLower());
            dA_minus = SafeDictLookup(dict, "a_minus".ToLower());
            dC_minus = SafeDictLookup(dict, "c_minus".ToLower());
            dD_minus = SafeDictLookup(dict, "d_minus".ToLower());
            // Looked up as "tc". It is the last coefficient, and the text file also ends with it.
            dTc = SafeDictLookup(dict, "Tc".ToLower());
            
        }

        /// <summary>
        /// Writes one line per coefficient in the form " name: value". The leading space, the colon
        /// and the exact line order are all relied on by ReadEmbParamFile. Any change here must be
        /// repeated there in the same position.
        /// </summary>
        public void WriteEmbParamFile(string strFileName)
        {
            // Every exception, from opening the file to the last write, is passed on to the
            // caller, so a missing or partly written file is reported.
            try
            {
                // -------------------------
                // Open Output Text File
                // -------------------------
                StreamWriter sw = new StreamWriter(strFileName);
                // Each value uses invariant culture and "F16", meaning fixed point with 16
                // decimals, so the decimal separator is always '.'. For example, 0.5 is written as
                // "0.5000000000000000". The line then becomes " a1: 0.5000000000000000".
                string str = "";

                // This leading space is the prefix ReadEmbParamFile checks for; compare the "
                // a1_a7" test there. Removing the space breaks detection of the newer format.
                str = string.Format(CultureInfo.InvariantCulture, " a1: {0:F16}", dA1); sw.WriteLine(str);
                // In this file, each _s companion follows its base term directly. This order
                // differs from the field declaration order and from the XML attribute order.
                str = string.Format(CultureInfo.InvariantCulture, " a1_s: {0:F16}", dA1_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_a1: {0:F16}", dA1_a1); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_b1: {0:F16}", dA1_b1); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_a2: {0:F16}", dA1_a2); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_b2: {0:F16}", dA1_b2); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_a2_s: {0:F16}", dA1_a2_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_b2_s: {0:F16}", dA1_b2_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_a3: {0:F16}", dA1_a3); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_b3: {0:F16}", dA1_b3); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_a4: {0:F16}", dA1_a4); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_b4: {0:F16}", dA1_b4); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_a5: {0:F16}", dA1_a5); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_b5: {0:F16}", dA1_b5); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_a6: {0:F16}", dA1_a6); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_b6: {0:F16}", dA1_b6); sw.WriteLine(str);
                // The order-7 to order-9 lines for this group come straight after a1_b6. A reader
                // that finds something other than " a1_a7" at this position treats the file as the
                // older layout.
                str = string.Format(CultureInfo.InvariantCulture, " a1_a7: {0:F16}", dA1_a7); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_b7: {0:F16}", dA1_b7); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_a8: {0:F16}", dA1_a8); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_b8: {0:F16}", dA1_b8); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_a9: {0:F16}", dA1_a9); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a1_b9: {0:F16}", dA1_b9); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a2: {0:F16}", dA2); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a2_s: {0:F16}", dA2_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a2_a3: {0:F16}", dA2_a3); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a2_b3: {0:F16}", dA2_b3); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a2_a5: {0:F16}", dA2_a5); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a2_b5: {0:F16}", dA2_b5); sw.WriteLine(str);
                // Orders 7 and 9 for the a2 group come straight after a2_b5. The reader skips
                // these lines for older files.
                str = string.Format(CultureInfo.InvariantCulture, " a2_a7: {0:F16}", dA2_a7); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a2_b7: {0:F16}", dA2_b7); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a2_a9: {0:F16}", dA2_a9); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a2_b9: {0:F16}", dA2_b9); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3: {0:F16}", dA3); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_s: {0:F16}", dA3_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_a1: {0:F16}", dA3_a1); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_b1: {0:F16}", dA3_b1); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_a2: {0:F16}", dA3_a2); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_b2: {0:F16}", dA3_b2); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_a2_s: {0:F16}", dA3_a2_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_b2_s: {0:F16}", dA3_b2_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_a3: {0:F16}", dA3_a3); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_b3: {0:F16}", dA3_b3); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_a4: {0:F16}", dA3_a4); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_b4: {0:F16}", dA3_b4); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_a5: {0:F16}", dA3_a5); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_b5: {0:F16}", dA3_b5); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_a6: {0:F16}", dA3_a6); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_b6: {0:F16}", dA3_b6); sw.WriteLine(str);
                // Orders 7 to 9 for the a3 group come straight after a3_b6.
                str = string.Format(CultureInfo.InvariantCulture, " a3_a7: {0:F16}", dA3_a7); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_b7: {0:F16}", dA3_b7); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_a8: {0:F16}", dA3_a8); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_b8: {0:F16}", dA3_b8); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_a9: {0:F16}", dA3_a9); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a3_b9: {0:F16}", dA3_b9); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " ax: {0:F16}", dAx); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " ay: {0:F16}", dAy); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " ax_s: {0:F16}", dAx_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " ay_s: {0:F16}", dAy_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " d1: {0:F16}", dD1); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " d2: {0:F16}", dD2); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " d2_s: {0:F16}", dD2_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " d2_a1: {0:F16}", dD2_a1); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " d2_b1: {0:F16}", dD2_b1); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " x0: {0:F16}", dX0); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " y0: {0:F16}", dY0); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_AzC: {0:F16}", dAz_AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_AzS: {0:F16}", dAz_AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_AzC_s: {0:F16}", dAz_AzC_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_AzS_s: {0:F16}", dAz_AzS_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_2AzC: {0:F16}", dAz_2AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_2AzS: {0:F16}", dAz_2AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_3AzC: {0:F16}", dAz_3AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_3AzS: {0:F16}", dAz_3AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_4AzC: {0:F16}", dAz_4AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_4AzS: {0:F16}", dAz_4AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_5AzC: {0:F16}", dAz_5AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_5AzS: {0:F16}", dAz_5AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_6AzC: {0:F16}", dAz_6AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_6AzS: {0:F16}", dAz_6AzS); sw.WriteLine(str);
                // Orders 7 to 9 for the azimuth group come straight after Az_6AzS.
                str = string.Format(CultureInfo.InvariantCulture, " Az_7AzC: {0:F16}", dAz_7AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_7AzS: {0:F16}", dAz_7AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_8AzC: {0:F16}", dAz_8AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_8AzS: {0:F16}", dAz_8AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_9AzC: {0:F16}", dAz_9AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " Az_9AzS: {0:F16}", dAz_9AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_2AzC: {0:F16}", dEl_2AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_2AzS: {0:F16}", dEl_2AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_2AzC_s: {0:F16}", dEl_2AzC_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_2AzS_s: {0:F16}", dEl_2AzS_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_4AzC: {0:F16}", dEl_4AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_4AzS: {0:F16}", dEl_4AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_6AzC: {0:F16}", dEl_6AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_6AzS: {0:F16}", dEl_6AzS); sw.WriteLine(str);
                // Order 8 for the elevation group comes straight after El_6AzS.
                str = string.Format(CultureInfo.InvariantCulture, " El_8AzC: {0:F16}", dEl_8AzC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_8AzS: {0:F16}", dEl_8AzS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_ElS: {0:F16}", dEl_ElS); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_ElC: {0:F16}", dEl_ElC); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_ElS_s: {0:F16}", dEl_ElS_s); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " El_ElC_s: {0:F16}", dEl_ElC_s); sw.WriteLine(str);
                // In the file, a_plus comes before b_plus, which is the reverse of the XML order.
                // The reader follows the file order.
                str = string.Format(CultureInfo.InvariantCulture, " a_plus: {0:F16}", dA_plus); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " b_plus: {0:F16}", dB_plus); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " d_plus: {0:F16}", dD_plus); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " a_minus: {0:F16}", dA_minus); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " b_minus: {0:F16}", dB_minus); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " c_minus: {0:F16}", dC_minus); sw.WriteLine(str);
                str = string.Format(CultureInfo.InvariantCulture, " d_minus: {0:F16}", dD_minus); sw.WriteLine(str);
                // Tc is the last line. The reader expects nothing after it.
                str = string.Format(CultureInfo.InvariantCulture, " Tc: {0:F16}", dTc); sw.WriteLine(str);

                // -------------
                // Close File
                // -------------
                sw.Close();
            }
            catch (Exception)
            {
                // -------------------------
                // Error Writing File
                // -------------------------
                throw;
            }

        }

        /// <summary>
        /// Parses the file strictly by line position, not by the names before the colon. Only the
        /// text after the first ':' is used. The one exception is the single prefix test that tells
        /// the older layout from the newer one. Loaded becomes true only when every expected line
        /// has parsed.
        /// </summary>
        public void ReadEmbParamFile(string strFileName)
        {
            // Cleared first, so any failure below leaves Loaded false. Fields already assigned
            // before the failure keep their new values, while the rest keep their old ones.
            Loaded = false;
            // A missing file, a short file (where ReadLine returns null) or a bad number all end
            // in the empty catch below, with Loaded still false.
            try
            {
                using (StreamReader sr = new StreamReader(strFileName))
                {
                    string line = "";

                    line = sr.ReadLine();
                    // The value is the text after the first colon. double.Parse accepts the
                    // leading space there, and invariant culture matches the '.' written by
                    // WriteEmbParamFile. A line with no colon gives IndexOf = -1, so the whole
                    // line is parsed and fails unless it is a bare number.
                    dA1 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_a1 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_b1 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_a2 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_b2 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_a2_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_b2_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_a3 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_b3 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_a4 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_b4 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_a5 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_b5 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_a6 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA1_b6 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    // This line tells the two layouts apart. Newer files have " a1_a7" here. Older
                    // files already have the a2 line at this position. Only this first group is
                    // tested, and every later group uses the same flag.
                    bool b7 = line.StartsWith(" a1_a7");
                    if(b7)
                    {
                        // Newer layout: six lines, a7 to b9. The final ReadLine leaves the a2 line
                        // in "line", so both branches reach the a2 parse holding the same line.
                        dA1_a7 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA1_b7 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA1_a8 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA1_b8 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA1_a9 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA1_b9 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                    }
                    else
                    {
                        // Older layout: the line just read is already the a2 line and must not be
                        // read again. The missing orders are set to zero.
                        dA1_a7 = dA1_b7 = dA1_a8 = dA1_b8 = dA1_a9 = dA1_b9 = 0;
                    }
                    // Parses the line left in place by either branch above. No ReadLine is needed
                    // here.
                    dA2 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA2_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA2_a3 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA2_b3 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA2_a5 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA2_b5 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    // Unlike the a1 group, this block reads before each parse. That is why the a3
                    // ReadLine below sits outside both branches.
                    if(b7)
                    {
                        line = sr.ReadLine();
                        dA2_a7 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA2_b7 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA2_a9 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA2_b9 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    }
                    else
                        dA2_a7 = dA2_b7 = dA2_a9 = dA2_b9 = 0;

                    // Needed in both layouts, because neither branch above leaves a pending line.
                    line = sr.ReadLine();
                    dA3 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_a1 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_b1 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_a2 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_b2 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_a2_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_b2_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_a3 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_b3 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_a4 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_b4 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_a5 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_b5 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_a6 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA3_b6 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    if(b7)
                    {
                        line = sr.ReadLine();
                        dA3_a7 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA3_b7 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA3_a8 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA3_b8 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA3_a9 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dA3_b9 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    }
                    else
                        dA3_a7 = dA3_b7 = dA3_a8 = dA3_b8 = dA3_a9 = dA3_b9 = 0;

                    // The ax, ay, ax_s, ay_s order matches the writer, not the field order, where
                    // dAy_s is declared before dAx_s.
                    line = sr.ReadLine();
                    dAx = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAy = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAx_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAy_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dD1 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dD2 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dD2_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dD2_a1 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dD2_b1 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dX0 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dY0 = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_AzC_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_AzS_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_2AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_2AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_3AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_3AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_4AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_4AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_5AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_5AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_6AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dAz_6AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    // The same flag from the a1 test decides this block. A file that has the a1
                    // newer lines but not these would read the wrong lines into every later field.
                    if(b7)
                    {
                        line = sr.ReadLine();
                        dAz_7AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dAz_7AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dAz_8AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dAz_8AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dAz_9AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dAz_9AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    }
                    else
                        dAz_7AzC = dAz_7AzS = dAz_8AzC = dAz_8AzS = dAz_9AzC = dAz_9AzS = 0;

                    line = sr.ReadLine();
                    dEl_2AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dEl_2AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dEl_2AzC_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dEl_2AzS_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dEl_4AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dEl_4AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dEl_6AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dEl_6AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);

                    // Only order 8 exists for the elevation group, so the newer layout adds just
                    // two lines here.
                    if(b7)
                    {
                        line = sr.ReadLine();
                        dEl_8AzC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                        line = sr.ReadLine();
                        dEl_8AzS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    }
                    else
                        dEl_8AzC = dEl_8AzS = 0;

                    line = sr.ReadLine();
                    dEl_ElS = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);

                    // dEl_ElC, dEl_ElS_s and dEl_ElC_s are read in every layout. Only the harmonic
                    // orders above depend on b7.
                    line = sr.ReadLine();
                    dEl_ElC = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);

                    line = sr.ReadLine();
                    dEl_ElS_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);

                    line = sr.ReadLine();
                    dEl_ElC_s = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);

                    // The file holds a_plus before b_plus, so the reads follow that order even
                    // though the fields are declared B first.
                    line = sr.ReadLine();
                    dA_plus = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dB_plus = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dD_plus = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dA_minus = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dB_minus = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dC_minus = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dD_minus = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    line = sr.ReadLine();
                    dTc = double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);

                    // The using block would also close the reader, so this explicit Close is
                    // harmless to repeat.
                    sr.Close();

                    // Reached only when every expected line has parsed. Extra lines after Tc are
                    // ignored.
                    Loaded = true;
                }
            }
            catch (Exception)
            {
                // -------------------------
                // Error Loading File
                // -------------------------
            }
        }

        /// <summary>
        /// Writes the start element and its attributes only. The element is left open, so the
        /// caller must write the end element. Attribute names are the field names, and
        /// XmlDeserialize looks them up by name, so their order does not matter.
        /// </summary>
        public void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrTMapper");
            // Writes c_nVerNum through the Version property.
            xw.WriteAttributeString("Version", Version.ToString());
            // "R" (round-trip) with invariant culture writes each double so that double.Parse
            // gives back the same value. This is unlike the 16-decimal fixed format of the text
            // file.
            xw.WriteAttributeString("dA1", this.dA1.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_a1", this.dA1_a1.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_b1", this.dA1_b1.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_a2", this.dA1_a2.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_b2", this.dA1_b2.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_a3", this.dA1_a3.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_b3", this.dA1_b3.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_a4", this.dA1_a4.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_b4", this.dA1_b4.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_a5", this.dA1_a5.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_b5", this.dA1_b5.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_a6", this.dA1_a6.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_b6", this.dA1_b6.ToString("R", CultureInfo.InvariantCulture));
            // The order-7 to order-9 attributes are optional on read. XML from before these terms
            // existed loads them as zero.
            xw.WriteAttributeString("dA1_a7", this.dA1_a7.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_b7", this.dA1_b7.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_a8", this.dA1_a8.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_b8", this.dA1_b8.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_a9", this.dA1_a9.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_b9", this.dA1_b9.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA2", this.dA2.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA2_a3", this.dA2_a3.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA2_b3", this.dA2_b3.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA2_a5", this.dA2_a5.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA2_b5", this.dA2_b5.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA2_a7", this.dA2_a7.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA2_b7", this.dA2_b7.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA2_a9", this.dA2_a9.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA2_b9", this.dA2_b9.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3", this.dA3.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_a1", this.dA3_a1.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_b1", this.dA3_b1.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_a2", this.dA3_a2.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_b2", this.dA3_b2.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_a3", this.dA3_a3.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_b3", this.dA3_b3.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_a4", this.dA3_a4.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_b4", this.dA3_b4.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_a5", this.dA3_a5.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_b5", this.dA3_b5.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_a6", this.dA3_a6.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_b6", this.dA3_b6.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_a7", this.dA3_a7.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_b7", this.dA3_b7.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_a8", this.dA3_a8.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_b8", this.dA3_b8.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_a9", this.dA3_a9.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_b9", this.dA3_b9.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAx", this.dAx.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAy", this.dAy.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dD1", this.dD1.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dD2", this.dD2.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dD2_a1", this.dD2_a1.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dD2_b1", this.dD2_b1.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dX0", this.dX0.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dY0", this.dY0.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_AzC", this.dAz_AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_AzS", this.dAz_AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_2AzC", this.dAz_2AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_2AzS", this.dAz_2AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_3AzC", this.dAz_3AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_3AzS", this.dAz_3AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_4AzC", this.dAz_4AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_4AzS", this.dAz_4AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_5AzC", this.dAz_5AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_5AzS", this.dAz_5AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_6AzC", this.dAz_6AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_6AzS", this.dAz_6AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_7AzC", this.dAz_7AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_7AzS", this.dAz_7AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_8AzC", this.dAz_8AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_8AzS", this.dAz_8AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_9AzC", this.dAz_9AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_9AzS", this.dAz_9AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_2AzC", this.dEl_2AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_2AzS", this.dEl_2AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_4AzC", this.dEl_4AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_4AzS", this.dEl_4AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_6AzC", this.dEl_6AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_6AzS", this.dEl_6AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_8AzC", this.dEl_8AzC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_8AzS", this.dEl_8AzS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_ElS", this.dEl_ElS.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dB_plus", this.dB_plus.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA_plus", this.dA_plus.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dD_plus", this.dD_plus.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dB_minus", this.dB_minus.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA_minus", this.dA_minus.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dC_minus", this.dC_minus.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dD_minus", this.dD_minus.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dTc", this.dTc.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAy_s", this.dAy_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAx_s", this.dAx_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dD2_s", this.dD2_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_AzC_s", this.dAz_AzC_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dAz_AzS_s", this.dAz_AzS_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_ElC_s", this.dEl_ElC_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_ElS_s", this.dEl_ElS_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_ElC", this.dEl_ElC.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_b2_s", this.dA3_b2_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_a2_s", this.dA3_a2_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_2AzC_s", this.dEl_2AzC_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dEl_2AzS_s", this.dEl_2AzS_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA3_s", this.dA3_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA2_s", this.dA2_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_b2_s", this.dA1_b2_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_a2_s", this.dA1_a2_s.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("dA1_s", this.dA1_s.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The reader must be positioned on the ClrTMapper start element. Any other node type or
        /// name throws before any field changes. Fields are then overwritten one by one, so an
        /// exception partway through leaves some new and some old. Loaded is never set here.
        /// </summary>
        public void XmlDeserialize(XmlReader xr)
        {
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrTMapper")
                throw new Exception("Invalid XML Encountered in ClrTMapper");

            // MoveToAttribute leaves the reader on the attribute, so xr.Value is that attribute's
            // text. The parsed number is kept in nVersion but does not affect the parsing below.
            xr.MoveToAttribute("Version");
            int nVersion = int.Parse(xr.Value, CultureInfo.InvariantCulture);

            xr.MoveToAttribute("dA1");
            // Base attributes are expected to be present. Every value is parsed with invariant
            // culture, so the '.' written by XmlSerialize parses on any machine locale.
            this.dA1 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_a1");
            this.dA1_a1 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_b1");
            this.dA1_b1 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_a2");
            this.dA1_a2 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_b2");
            this.dA1_b2 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_a3");
            this.dA1_a3 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_b3");
            this.dA1_b3 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_a4");
            this.dA1_a4 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_b4");
            this.dA1_b4 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_a5");
            this.dA1_a5 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_b5");
            this.dA1_b5 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_a6");
            this.dA1_a6 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_b6");
            this.dA1_b6 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            // The newer orders are optional. MoveToAttribute returns false when the attribute is
            // absent, and the field becomes 0. This matches the text reader's default for older
            // files.
            this.dA1_a7 = xr.MoveToAttribute("dA1_a7") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
            this.dA1_b7 = xr.MoveToAttribute("dA1_b7") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
            this.dA1_a8 = xr.MoveToAttribute("dA1_a8") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dA1_b8 = xr.MoveToAttribute("dA1_b8") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dA1_a9 = xr.MoveToAttribute("dA1_a9") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dA1_b9 = xr.MoveToAttribute("dA1_b9") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
            xr.MoveToAttribute("dA2");
            this.dA2 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA2_a3");
            this.dA2_a3 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA2_b3");
            this.dA2_b3 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA2_a5");
            this.dA2_a5 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA2_b5");
            this.dA2_b5 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            // Same optional handling for a2 orders 7 and 9.
            this.dA2_a7 = xr.MoveToAttribute("dA2_a7") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
            this.dA2_b7 = xr.MoveToAttribute("dA2_b7") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dA2_a9 = xr.MoveToAttribute("dA2_a9") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dA2_b9 = xr.MoveToAttribute("dA2_b9") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
            xr.MoveToAttribute("dA3");
            this.dA3 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_a1");
            this.dA3_a1 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_b1");
            this.dA3_b1 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_a2");
            this.dA3_a2 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_b2");
            this.dA3_b2 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_a3");
            this.dA3_a3 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_b3");
            this.dA3_b3 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_a4");
            this.dA3_a4 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_b4");
            this.dA3_b4 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_a5");
            this.dA3_a5 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_b5");
            this.dA3_b5 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_a6");
            this.dA3_a6 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_b6");
            this.dA3_b6 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            // Same optional handling for a3 orders 7 to 9.
            this.dA3_a7 = xr.MoveToAttribute("dA3_a7") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
            this.dA3_b7 = xr.MoveToAttribute("dA3_b7") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dA3_a8 = xr.MoveToAttribute("dA3_a8") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dA3_b8 = xr.MoveToAttribute("dA3_b8") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
            this.dA3_a9 = xr.MoveToAttribute("dA3_a9") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
            this.dA3_b9 = xr.MoveToAttribute("dA3_b9") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
 
            xr.MoveToAttribute("dAx");
            this.dAx = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAy");
            this.dAy = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dD1");
            this.dD1 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dD2");
            this.dD2 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dD2_a1");
            this.dD2_a1 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dD2_b1");
            this.dD2_b1 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dX0");
            this.dX0 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dY0");
            this.dY0 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_AzC");
            this.dAz_AzC = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_AzS");
            this.dAz_AzS = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_2AzC");
            this.dAz_2AzC = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_2AzS");
            this.dAz_2AzS = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_3AzC");
            this.dAz_3AzC = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_3AzS");
            this.dAz_3AzS = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_4AzC");
            this.dAz_4AzC = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_4AzS");
            this.dAz_4AzS = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_5AzC");
            this.dAz_5AzC = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_5AzS");
            this.dAz_5AzS = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_6AzC");
            this.dAz_6AzC = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_6AzS");
            this.dAz_6AzS = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            // Same optional handling for azimuth orders 7 to 9.
            this.dAz_7AzC = xr.MoveToAttribute("dAz_7AzC") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
            this.dAz_7AzS = xr.MoveToAttribute("dAz_7AzS") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;
            this.dAz_8AzC = xr.MoveToAttribute("dAz_8AzC") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dAz_8AzS = xr.MoveToAttribute("dAz_8AzS") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dAz_9AzC = xr.MoveToAttribute("dAz_9AzC") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dAz_9AzS = xr.MoveToAttribute("dAz_9AzS") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 0;

            xr.MoveToAttribute("dEl_2AzC");
            this.dEl_2AzC = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dEl_2AzS");
            this.dEl_2AzS = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dEl_4AzC");
            this.dEl_4AzC = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dEl_4AzS");
            this.dEl_4AzS = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dEl_6AzC");
            this.dEl_6AzC = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dEl_6AzS");
            this.dEl_6AzS = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            // Same optional handling for elevation order 8.
            this.dEl_8AzC = xr.MoveToAttribute("dEl_8AzC") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            this.dEl_8AzS = xr.MoveToAttribute("dEl_8AzS") ? double.Parse(xr.Value, CultureInfo.InvariantCulture): 0;
            xr.MoveToAttribute("dEl_ElS");
            this.dEl_ElS = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dB_plus");
            this.dB_plus = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA_plus");
            this.dA_plus = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dD_plus");
            this.dD_plus = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dB_minus");
            this.dB_minus = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA_minus");
            this.dA_minus = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dC_minus");
            this.dC_minus = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dD_minus");
            this.dD_minus = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dTc");
            this.dTc = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAy_s");
            this.dAy_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAx_s");
            this.dAx_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dD2_s");
            this.dD2_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_AzC_s");
            this.dAz_AzC_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dAz_AzS_s");
            this.dAz_AzS_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dEl_ElC_s");
            this.dEl_ElC_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dEl_ElS_s");
            this.dEl_ElS_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dEl_ElC");
            this.dEl_ElC = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_b2_s");
            this.dA3_b2_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_a2_s");
            this.dA3_a2_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dEl_2AzC_s");
            this.dEl_2AzC_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dEl_2AzS_s");
            this.dEl_2AzS_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA3_s");
            this.dA3_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA2_s");
            this.dA2_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_b2_s");
            this.dA1_b2_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_a2_s");
            this.dA1_a2_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("dA1_s");
            this.dA1_s = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            // Moves the reader off the attribute to the node after the element's start tag.
            // Callers continue reading from that position.
            xr.Read();
        }

        /// <summary>
        /// Returns the constant 1. It is written into the XML "Version" attribute.
        /// </summary>
        public int Version { get { return c_nVerNum; } }

        /// <summary>
        /// Returns 0.0 for a missing key instead of throwing. A coefficient absent from the table
        /// cannot be told apart from one stored as zero. The match is exact, so it relies on the
        /// table's own comparer and on the lower-cased keys passed in.
        /// </summary>
        double SafeDictLookup(Dictionary<string, double> dict, string strKey)
        {
            if (dict.ContainsKey(strKey))
                return dict[strKey];
            return 0.0;
        }
    }
}
