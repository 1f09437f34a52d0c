using System;

namespace Common.TrueSolarTime
{
    public class MingLiBaZi
    {
        public static double dt_T(double jd)
        {
            return 0.0;
        }

        public static double pty_zty2(double t)
        {
            return 0.0;
        }

        public static int Int2(double value)
        {
            return (int)Math.Floor(value);
        }

        public static void MingLiBaZiCalc(double jd, double J, out string bz_jn, out string bz_jy, out string bz_jr, out string bz_js, out string bz_zty, out string bz_JS)
        {
            double jdtd = jd + DeltaT.dt_T(jd);
            int yn = Int2(((Astronomy.S_aLon(jdtd / 36525, -1) / (2 * Math.PI) * 360 + 45 + 5400) / 30));
            jd += Astronomy.pty_zty2(jdtd / 36525) + ((J / Math.PI) / 2);
            bz_zty = JD.TimeStr(jd);
            jd += 0.5416666666666666; 
            // d is the whole day after the shift, and h is the two-hour period index, 0 to 11.
            int d = Int2(jd);
            int h = Int2((jd - d) * 12.0);
            // yn / 12.0 is floored, so months before the epoch fall in the right year. Each added
            // constant is a multiple of 60. It keeps k non-negative so % gives a valid index, and
            // it leaves k % 10 and k % 12 unchanged.
            int k = Int2(yn / 12.0 + 6000000.0);
            bz_jn = GanZhi.Gan[k % 10] + GanZhi.Zhi[k % 12];
            k = yn + 2 + 60000000;
            bz_jy = GanZhi.Gan[k % 10] + GanZhi.Zhi[k % 12];
            k = d - 6 + 9000000;
            bz_jr = GanZhi.Gan[k % 10] + GanZhi.Zhi[k % 12];
            k = (d - 1) * 12 + 90000000 + h;
            bz_js = GanZhi.Gan[k % 10] + GanZhi.Zhi[k % 12];
            k -= h;
            bz_JS = "";  
            // Thirteen labels start from the first period of day d. Since h is at most 11, the
            // last label is never highlighted.
            for (int i = 0; i < 13; i++)
            {  
                string s = GanZhi.Gan[(k + i) % 10] + GanZhi.Zhi[(k + i) % 12];
                if (h == i) { bz_js = s; s = "<font color=red>" + s + "</font>"; }
                bz_JS += (i > 0 ? " " : "") + s;
            }
        }
    }
}
