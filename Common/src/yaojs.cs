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
            int result = 0;
            IsDy = false;
            Dy = 0;
            // Only '0' characters are counted. With four or more zeros, none of the branches
            // match, and the result is 0 with IsDy false and Dy 0.
            int zeroCount = Regex.Matches(yao, "0").Count;
            if (zeroCount == 0) { IsDy = true; Dy = 0; result = 1; }
            if (zeroCount == 1) { result = 0;  Dy = 0; }
            if (zeroCount == 2) { result = 1; Dy = 1; }
            if (zeroCount == 3) { IsDy = true; Dy = 1; result = 0; }
            return result;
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
            int ganIndex = GanStr.IndexOf(TianGan);
            int zhiIndex = ZhiStr.IndexOf(zhi);
            // Example: 甲 (1) with 子 (1) gives stemsToGui = 9 and lastZhi = 10, so the result is
            // ZhiStr[11] and ZhiStr[12], "戌亥". The largest possible lastZhi after wrapping is 9,
            // so lastZhi + 2 stays within the string.
            int stemsToGui = 10 - ganIndex;
            int lastZhi = zhiIndex + stemsToGui;
            if (lastZhi >= 12) { lastZhi = lastZhi - 12; }

            string kong1 = ZhiStr[lastZhi + 1].ToString();
            string kong2 = ZhiStr[lastZhi + 2].ToString();

            return kong1 + kong2;
        }


        public static char 转换数字(char x)
        {
            string chineseDigits ="零一二三四五六七八九";
            string digits = "0123456789";
            // A char outside '0'–'9' makes IndexOf return -1, and indexing chineseDigits
            // then throws IndexOutOfRangeException.
            return chineseDigits[digits.IndexOf(x)];
        }


    }
}
