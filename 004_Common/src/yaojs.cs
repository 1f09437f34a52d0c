using System;
using System.Text.RegularExpressions;

namespace Common
{
   /// <summary>
   /// Static helpers for hexagram lines, void branches and numerals; the class holds no state.
   /// </summary>
   public class yaojs
    { 
        /// <summary>
       /// 是否动变爻，几变爻
       /// </summary>
       /// <param name="yao">爻字符串  111111，011111</param>
       /// <param name="IsDy">是否动变爻</param>
       /// <param name="Dy">几变爻</param>
       /// <returns></returns>
       public static  int yaoguajg(string yao,out bool IsDy,out int Dy)
        {
            int ygR = 0;
            IsDy = false;
            Dy = 0;
            // Only '0' characters are counted. With four or more zeros, none of the branches
            // match, and the result is 0 with IsDy false and Dy 0.
            int xn = Regex.Matches(yao, "0").Count;
            if (xn == 0) { IsDy = true; Dy = 0; ygR = 1; }
            if (xn == 1) { ygR = 0;  Dy = 0; }
            if (xn == 2) { ygR = 1; Dy = 1; }
            if (xn == 3) { IsDy = true; Dy = 1; ygR = 0; }
            return ygR;
        }
        /// <summary>
        /// 计算旬空。输入直甲和日地支，返回旬空（两个地支）
        /// </summary>
        /// <param name="TianGan">直甲。必须为天干名称单字</param>
        /// <param name="zhi">日地支</param>
        /// <returns>旬空</returns>
        public static string XunKongOperation(string TianGan, string zhi)
        {
            string GanStr = " 甲乙丙丁戊己庚辛壬癸";
            string ZhiStr = " 子丑寅卯辰巳午未申酉戌亥";
            // The leading space in both strings makes stems index 1–10 and branches 1–12. Input
            // that is not found gives -1.
            int x1 = GanStr.IndexOf(TianGan);
            int x2 = ZhiStr.IndexOf(zhi);
            // Example: 甲 (1) with 子 (1) gives x11 = 9 and x3 = 10, so the result is ZhiStr[11] and
            // ZhiStr[12], "戌亥". The largest possible x3 after wrapping is 9, so x3 + 2 stays
            // within the string.
            int x11 = 10 - x1;
            int x3 = x2 + x11;
            if (x3 >= 12) { x3 = x3 - 12; }

            string xk1 = ZhiStr[x3 + 1].ToString();
            string xk2 = ZhiStr[x3 + 2].ToString();

            return xk1 + xk2;
        }


        public static char 转换数字(char x)
        {
            string g ="零一二三四五六七八九";
            string k = "0123456789";
            // A char outside '0'–'9' makes IndexOf return -1, and indexing g then throws
            // IndexOutOfRangeException.
            return g[k.IndexOf(x)];
        }


    }
}
