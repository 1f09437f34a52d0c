/*
 * Holds the ten stems and twelve branches as public static string arrays, in cycle order, for
 * lookup by index.
 */
namespace Common.TrueSolarTime
{
    public class GanZhi
    {
        /// <summary>
        /// 天干数组
        /// </summary>
        public static string[] Gan = new string[] { "甲", "乙", "丙", "丁", "戊", "己", "庚", "辛", "壬", "癸" };

        /// <summary>
        /// 地支数组
        /// </summary>
        public static string[] Zhi = new string[] { "子", "丑", "寅", "卯", "辰", "巳", "午", "未", "申", "酉", "戌", "亥" };
    }
}
