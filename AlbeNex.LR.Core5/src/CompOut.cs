using System;
using System.Globalization;
using System.Xml;

#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
{
    /// <summary>
    /// The results CalCalc hands back to the calibration wizard: the standard deviations and model
    /// deltas of each compensation step, the confidence, the end-on view and the 1-based indices of
    /// the view pairs chosen for x0y0, axay, d2 and cm (0 = no pair chosen yet).
    /// </summary>
    internal class CompOut
    {
        public double m_dStdR_fb;
        public double m_dStdAz_fb;
        public double m_dStdEl_fb;
        public double m_dStdRFBB_fb;
        public double m_dStdAzFBB_fb;
        public double m_dStdElFBB_fb;
        public double m_dStdFBBIB;
        public double m_dStdaxay;
        public double m_dDaxay_model;
        public double m_dStdx0y0;
        public double m_dDx0y0;
        public double m_dDx0y0_model;
        public double m_dStd2;
        public double m_dDd2;
        public double m_dDd2_model;
        public double m_dStd_cm;
        public double m_dDcm;
        public double m_dStdOutside;
        public double m_dStdExtraOutside;
        public double m_dStdInside_f;
        public double m_dStdInside_b;
        public double m_dStdInside_f_out;
        public double m_dStdInside_b_out;
        public int m_nConf;
        public int m_nEndOnView;
        public int m_n1_axay;
        public int m_n2_axay;
        public int m_n1_x0y0;
        public int m_n2_x0y0;
        public int m_n1_d2;
        public int m_n2_d2;
        public int m_n1_cm;
        public int m_n2_cm;
        public int m_n_f;
        public int m_n_b;
        public int m_n_f_out;
        public int m_n_b_out;

        public CompOut()
        {
            Reset();
        }

        /// <summary>Clears every result and pair index.</summary>
        public void Reset()
        {
            m_dStdR_fb = 0.0;
            m_dStdAz_fb = 0.0;
            m_dStdEl_fb = 0.0;
            m_dStdRFBB_fb = 0.0;
            m_dStdAzFBB_fb = 0.0;
            m_dStdElFBB_fb = 0.0;
            m_dStdFBBIB = 0.0;
            m_dStdaxay = 0.0;
            m_dDaxay_model = 0.0;
            m_dStdx0y0 = 0.0;
            m_dDx0y0 = 0.0;
            m_dDx0y0_model = 0.0;
            m_dStd2 = 0.0;
            m_dDd2 = 0.0;
            m_dDd2_model = 0.0;
            m_dStd_cm = 0.0;
            m_dDcm = 0.0;
            m_dStdOutside = 0.0;
            m_dStdExtraOutside = 0.0;
            m_dStdInside_f = 0.0;
            m_dStdInside_b = 0.0;
            m_dStdInside_f_out = 0.0;
            m_dStdInside_b_out = 0.0;
            m_nConf = 0;
            m_nEndOnView = 0;
            m_n1_axay = 0;
            m_n2_axay = 0;
            m_n1_x0y0 = 0;
            m_n2_x0y0 = 0;
            m_n1_d2 = 0;
            m_n2_d2 = 0;
            m_n1_cm = 0;
            m_n2_cm = 0;
            m_n_f = 0;
            m_n_b = 0;
            m_n_f_out = 0;
            m_n_b_out = 0;
        }

        /// <summary>Writes one complete ClrCompOut element whose attributes are the field names.</summary>
        public void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCompOut");
            xw.WriteAttributeString("m_dStdR_fb", m_dStdR_fb.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdAz_fb", m_dStdAz_fb.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdEl_fb", m_dStdEl_fb.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdRFBB_fb", m_dStdRFBB_fb.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdAzFBB_fb", m_dStdAzFBB_fb.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdElFBB_fb", m_dStdElFBB_fb.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdFBBIB", m_dStdFBBIB.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdaxay", m_dStdaxay.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dDaxay_model", m_dDaxay_model.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdx0y0", m_dStdx0y0.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dDx0y0", m_dDx0y0.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dDx0y0_model", m_dDx0y0_model.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStd2", m_dStd2.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dDd2", m_dDd2.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dDd2_model", m_dDd2_model.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStd_cm", m_dStd_cm.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dDcm", m_dDcm.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdOutside", m_dStdOutside.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdExtraOutside", m_dStdExtraOutside.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdInside_f", m_dStdInside_f.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdInside_b", m_dStdInside_b.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdInside_f_out", m_dStdInside_f_out.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_dStdInside_b_out", m_dStdInside_b_out.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_nConf", m_nConf.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_nEndOnView", m_nEndOnView.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n1_axay", m_n1_axay.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n2_axay", m_n2_axay.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n1_x0y0", m_n1_x0y0.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n2_x0y0", m_n2_x0y0.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n1_d2", m_n1_d2.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n2_d2", m_n2_d2.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n1_cm", m_n1_cm.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n2_cm", m_n2_cm.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n_f", m_n_f.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n_b", m_n_b.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n_f_out", m_n_f_out.ToString(CultureInfo.InvariantCulture));
            xw.WriteAttributeString("m_n_b_out", m_n_b_out.ToString(CultureInfo.InvariantCulture));
            xw.WriteEndElement();
        }

        /// <summary>
        /// Reads the ClrCompOut element written by XmlSerialize and moves past it. A missing
        /// attribute leaves its field at zero.
        /// </summary>
        public void XmlDeserialize(XmlReader xr)
        {
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCompOut")
                throw new Exception("Invalid XML Encountered in ClrCompOut");
            Reset();
            if (xr.MoveToAttribute("m_dStdR_fb")) m_dStdR_fb = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdAz_fb")) m_dStdAz_fb = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdEl_fb")) m_dStdEl_fb = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdRFBB_fb")) m_dStdRFBB_fb = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdAzFBB_fb")) m_dStdAzFBB_fb = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdElFBB_fb")) m_dStdElFBB_fb = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdFBBIB")) m_dStdFBBIB = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdaxay")) m_dStdaxay = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dDaxay_model")) m_dDaxay_model = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdx0y0")) m_dStdx0y0 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dDx0y0")) m_dDx0y0 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dDx0y0_model")) m_dDx0y0_model = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStd2")) m_dStd2 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dDd2")) m_dDd2 = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dDd2_model")) m_dDd2_model = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStd_cm")) m_dStd_cm = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dDcm")) m_dDcm = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdOutside")) m_dStdOutside = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdExtraOutside")) m_dStdExtraOutside = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdInside_f")) m_dStdInside_f = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdInside_b")) m_dStdInside_b = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdInside_f_out")) m_dStdInside_f_out = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_dStdInside_b_out")) m_dStdInside_b_out = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_nConf")) m_nConf = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_nEndOnView")) m_nEndOnView = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n1_axay")) m_n1_axay = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n2_axay")) m_n2_axay = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n1_x0y0")) m_n1_x0y0 = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n2_x0y0")) m_n2_x0y0 = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n1_d2")) m_n1_d2 = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n2_d2")) m_n2_d2 = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n1_cm")) m_n1_cm = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n2_cm")) m_n2_cm = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n_f")) m_n_f = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n_b")) m_n_b = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n_f_out")) m_n_f_out = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            if (xr.MoveToAttribute("m_n_b_out")) m_n_b_out = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToElement();
            xr.Read();
        }
    }
}
