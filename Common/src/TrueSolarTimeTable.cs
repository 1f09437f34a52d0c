/*
 * Converts a Beijing clock time to true solar time for a named place, using two table lookups, and
 * prints each stage to the console. The constructor fills the static tables LocalArray (a
 * per-place offset from the clock) and SunArray (a daily offset keyed by date text). CalTime scans
 * LocalArray for the area and shifts the clock time by that place's offset. It then scans SunArray
 * for the date and shifts the result again. GetLocalTimeArray splits each row into the static K,
 * which both scans overwrite in turn, and GetLocalTime turns an offset string into signed seconds.
 * CalculateTrueSolarTime stands apart and uses longitude alone.
 */
using System;

namespace Common
{
    /// <summary>
    /// LocalArray has 2277 slots, but LocalTime fills only slots 0–10. SunArray's 366 slots are all
    /// filled, one per day of a leap year. Both arrays and K are static, so every instance shares
    /// them and each constructor rewrites the same entries.
    /// </summary>
    public class TrueSolarTimeTable
    {

        #region 地方标时与所生节气天数分数

        /// <summary>
        /// 每小时对应的经度
        /// </summary>
        private const double DegreesPerHour = 15d;

        // 各地区地方时差数据
        public static String[] LocalArray = new String[2277];

        // 当前解析出的数据(K[0] 名称 K[2] 时差)
        public static String[] K = new String[5];

        // 每日真太阳时差数据
        public static String[] SunArray = new String[366];

        /// <summary>
        /// 根据北京时间和经度计算真太阳时
        /// </summary>
        /// <param name="beijingTime"></param>
        /// <param name="longitude"></param>
        /// <returns></returns>
        public static DateTime CalculateTrueSolarTime(DateTime beijingTime, double longitude)
        {
            // Beijing time is UTC+8, so subtracting 8 hours gives UTC, and each 15° of longitude
            // then adds one hour of mean local time. For example, 12:00 at 116.46° becomes 04:00
            // UTC plus 7.764 h (7:45:50), which is 11:45:50. No daily SunArray offset is applied
            // here.
            DateTime utcTime = beijingTime.AddHours(-8d);
            // West longitudes are negative, so they give a negative span and move the time
            // earlier.
            TimeSpan offset = TimeSpan.FromHours(longitude / DegreesPerHour);
            DateTime result = utcTime.Add(offset);

            if (result.Hour >= 24)
            {
                result = result.AddDays(-1d);
            }
            else if (result.Hour < 0)
            {
                result = result.AddDays(1d);
            }
            return result;
        }

        /// <summary>
        /// Runs the two-step conversion for the current clock time at 北京市区, which is LocalArray row
        /// 0. The result appears only on the console.
        /// </summary>
        public void test()
        {
            CalTime(DateTime.Now, "北京市区");
        }

        /// <summary>
        /// 程序准备计算真太阳时
        /// </summary>
        public TrueSolarTimeTable()
        {

            // 加载地方时间进行计算
            LocalTime();
            // 加载真太阳时差数据
            SunTime();
        }

        /// <summary>
        /// 将转换数组的值赋值到对象上
        /// </summary>
        /// <param name="inputString"></param>
        private void GetLocalTimeArray(String inputString)
        {
            // Rows are split on single spaces. K is static, so each call overwrites the values
            // left by the previous row, whichever table that row came from. A null row throws on
            // Split. A row without a space makes a[1] throw IndexOutOfRangeException.
            String[] a = inputString.Split(' ');
            if (4 == a.Length)
            {
                // A four-field row is a LocalArray place: name, longitude, offset, latitude.
                K[0] = a[0];
                K[1] = a[1];
                K[2] = a[2];
                K[3] = a[3];
            }
            else
            {
                // A two-field row is a SunArray date. Its offset goes to K[2] so that CalTime
                // reads the offset from the same slot for both tables. K[1] and K[3] keep the
                // values from the last four-field row.
                K[0] = a[0];
                K[2] = a[1];
            }
        }


        /// <summary>
        /// 根据时差字符串对时间进行换算
        /// </summary>
        /// <param name="paramString"></param>
        /// <param name="cal"></param>
        public DateTime GetLocalTime(String paramString, DateTime cal)
        {
            DateTime result = cal;
            // The first character is the sign and the rest is split on colons. An empty string
            // makes Substring throw, and a single part with no colon makes sp[1] throw.
            String s = paramString.Substring(0, 1);
            String[] sp = paramString.Substring(1).Split(':');
            int timeLength;

            if (3 == sp.Length)
            {
                // Three parts are read as h:m:s. For example, "-0:14:10" gives 0·3600 + 14·60 + 10
                // = 850 s. A part that is not a number makes int.Parse throw FormatException.
                timeLength = 3600 * int.Parse(sp[0]) + 60 * int.Parse(sp[1]) + int.Parse(sp[2]);
            }
            else
            {
                // Two parts are read as m:s, the form used by SunArray rows. "-5:1" gives 301 s.
                // Parts are not range-checked, so "+12:60" gives 780 s.
                timeLength = 60 * int.Parse(sp[0]) + int.Parse(sp[1]);
            }

            // Only a leading '+' adds. Any other first character subtracts the span.
            if (s.Equals("+"))
            {
                result = result.AddSeconds(timeLength);
            }
            else
            {
                result = result.AddSeconds(-timeLength);
            }
            return result;
        }

        /// <summary>
        /// 根据字符转换出年月日时分秒
        /// </summary>
        /// <param name="year"></param>
        public DateTime GetDateTimeFromString(String year, String dateFormat)
        {
            // The parameter named year carries the whole date text. ParseExact with the invariant
            // culture requires that text to match dateFormat exactly and throws FormatException
            // otherwise.
            return DateTime.ParseExact(year, dateFormat,
                System.Globalization.CultureInfo.InvariantCulture);
        }



         
        /// <summary>
        /// 输入出生地区和真实时间
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="area"></param>
        public void CalTime(DateTime dt, String area)
        {
            // 定义真太阳时间

            DateTime calendar = dt;
            // Holds MinValue until an area matches. After that it carries the place-adjusted time
            // into the second step.
            DateTime rtn = DateTime.MinValue;


            // Any exception from the lookups or the parsing is caught below and reported on the
            // console instead of propagating. Stages printed before the failure stay on the
            // console.
            try
            {

                // 钟表时+地方时差调整==地方时
                Console.WriteLine("当前输入时间");
                this.OutputCalendar(calendar);

                // Rows are scanned in order, and the first row whose name equals area wins. Only
                // slots 0–10 hold rows, so an area not found there reaches slot 11. Its null makes
                // Split throw, and the catch prints the message. A null area throws at the first
                // Equals.
                for (int i = 0; i < LocalArray.Length; i++)
                {
                    // 取出数组中的元素放到对象上
                    GetLocalTimeArray(LocalArray[i]);

                    // 判断地区是否符合

                    if (area.Equals(K[0]))
                    {
                        // 地方时间
                        String localtime = K[2];
                        Console.WriteLine("出生地方时间＝出生钟表时间—时间差" + localtime);
                        // Clock time plus the place offset gives local time. For 北京市区, 12:00:00 −
                        // 850 s = 11:45:50.
                        rtn = GetLocalTime(localtime, calendar);
                        break;
                    }
                }
                Console.WriteLine("出生地方时间");
                this.OutputCalendar(rtn);




                // 地方时+真太阳调整==真太阳
                String date;

                // 判断时间
                if (calendar.Day >= 10)
                {
                    // The key must match SunArray's date text exactly: the month unpadded, then 月,
                    // a two-digit day, then 日. It is built from the clock time calendar, not from
                    // rtn, so the original clock date is used even if the place offset moves rtn
                    // across midnight.
                    date = calendar.Month.ToString() + "月" + calendar.Day.ToString() + "日";
                }
                else
                {
                    // Days 1–9 get a leading zero, so 5 January gives "1月05日".
                    date = calendar.Month.ToString() + "月0" + calendar.Day.ToString() + "日";
                }


                Console.WriteLine("出生月日时");
                Console.WriteLine(date);
                // The first row whose date text equals the key wins. If none matched, rtn would
                // stay the place-adjusted local time from the first step.
                for (int i = 0; i < SunArray.Length; i++)
                {
                    // 取出每天的时间放到对象上
                    GetLocalTimeArray(SunArray[i]);

                    // After a two-field row, K[0] holds the date text. The values the area match
                    // left in K were already used when rtn was set.
                    if (K[0].Equals(date))
                    {
                        // 真太阳时间
                        string suntime = K[2];
                        Console.WriteLine("出生真太阳时＝出生地方时间—时间差" + suntime);
                        // 真太阳时间是根据地方时间计算而来
                        rtn = GetLocalTime(suntime, rtn);
                        break;
                    }
                }

                Console.WriteLine("出生真太阳时");
                this.OutputCalendar(rtn);

            }
            catch (Exception e)
            {
                // Only the exception message is printed. CalTime returns void, so the caller gets
                // nothing back on either path.
                Console.WriteLine("输入不正确" + e.Message);
            }




        }

        /// <summary>
        /// 在控制台输出日期时间
        /// </summary>
        /// <param name="c"></param>
        public void OutputCalendar(DateTime c)
        {
            // Fields are tab-separated and unpadded, so 09:05 prints as 9点 followed by 5分.
            Console.Write(c.Year.ToString() + "年\t");
            Console.Write(c.Month.ToString() + "月\t");
            Console.Write(c.Day.ToString() + "日\t");
            Console.Write(c.Hour.ToString() + "点\t");
            Console.Write(c.Minute.ToString() + "分\t");
            Console.Write(c.Second.ToString() + " 秒\t");
            Console.WriteLine("");
        }

        public static  void Main(String[] args)
        {
            
            
        }

        /// <summary>
        /// 将Unicode转义字符转换为中文
        /// </summary>
        /// <param name="unicodeString"></param>
        /// <returns></returns>
        public static string  ConvertUnicodeToChinese(string unicodeString)
        {
            return System.Text.RegularExpressions.Regex.Replace(unicodeString, @"\\u([0-9A-Fa-f]{4})", match => ((char)Convert.ToInt32(match.Groups[1].Value, 16)).ToString());
        }

        
        /// <summary>
        /// 地方时加载地方时间
        /// </summary>
        public void LocalTime()
        {
            // Each row holds name, longitude, offset from the Beijing clock as ±h:m:s, and
            // latitude. This offset is 4 minutes per degree from 120°, the meridian of UTC+8:
            // (116.46 − 120) × 4 = −14.16 min, which rounds to −0:14:10.
            LocalArray[0] = "北京市区 116.46 -0:14:10 39.92";
            LocalArray[1] = "北京平谷 117.10 -0:11:36 40.13";
            LocalArray[2] = "北京密云 116.85 -0:12:36 40.37";
            LocalArray[3] = "北京顺义 116.65 -0:13:24 40.13";
            LocalArray[4] = "北京通县 116.67 -0:13:19 39.92";
            LocalArray[5] = "北京怀柔 116.62 -0:13:31 40.32";
            LocalArray[6] = "北京大兴 116.33 -0:14:41 39.73";
            LocalArray[7] = "北京房山 115.98 -0:16:5 39.72";
            LocalArray[8] = "北京延庆 115.97 -0:16:7 40.47";
            LocalArray[9] = "北京昌平 116.20 -0:15:12 40.22";

            // A place east of 120° gets a positive offset: (121.48 − 120) × 4 = 5.92 min, which
            // rounds to +0:5:55. Slots from 11 on stay null.
            LocalArray[10] = "上海市区 121.48 +0:5:55 31.22";

        }


        /// <summary>
        /// 加载真太阳时
        /// </summary>
        public void SunTime()
        {

            // 各组时间信息
            SunArray[0] = "1月01日 -3:9";
            // Rows have the form "M月DD日 ±m:s", and their two-part offsets are read as minutes and
            // seconds, so "-3:38" subtracts 218 s. Entries follow the days of a leap year. CalTime
            // matches on the date text, not on the index.
            SunArray[1] = "1月02日 -3:38";
            SunArray[2] = "1月03日 -4:6";
            SunArray[3] = "1月04日 -4:33";
            SunArray[4] = "1月05日 -5:1";
            SunArray[5] = "1月06日 -5:27";
            SunArray[6] = "1月07日 -5:54";

            SunArray[7] = "1月08日 -6:20";
            SunArray[8] = "1月09日 -6:45";
            SunArray[9] = "1月10日 -7:10";
            SunArray[10] = "1月11日 -7:35";
            SunArray[11] = "1月12日 -7:59";
            SunArray[12] = "1月13日 -8:22";
            SunArray[13] = "1月14日 -8:45";
            SunArray[14] = "1月15日 -9:7";
            SunArray[15] = "1月16日 -9:28";
            SunArray[16] = "1月17日 -9:49";
            SunArray[17] = "1月18日 -10:9";
            SunArray[18] = "1月19日 -10:28";
            SunArray[19] = "1月20日 -10:47";
            SunArray[20] = "1月21日 -11:5";
            SunArray[21] = "1月22日 -11:22";
            SunArray[22] = "1月23日 -11:38";
            SunArray[23] = "1月24日 -11:54";
            SunArray[24] = "1月25日 -12:8";
            SunArray[25] = "1月26日 -12:22";
            SunArray[26] = "1月27日 -12:35";
            SunArray[27] = "1月28日 -12:59";
            SunArray[28] = "1月29日 -13:10";
            SunArray[29] = "1月30日 -13:19";
            SunArray[30] = "1月31日 -13:37";
            SunArray[31] = "2月01日 -13:44";
            SunArray[32] = "2月02日 -13:50";
            SunArray[33] = "2月03日 -13:56";
            SunArray[34] = "2月04日 -14:1";
            SunArray[35] = "2月05日 -14:5";
            SunArray[36] = "2月06日 -14:9";
            SunArray[37] = "2月07日 -14:11";
            SunArray[38] = "2月08日 -14:13";

            SunArray[39] = "2月09日 -14:14";
            SunArray[40] = "2月10日 -14:15";
            SunArray[41] = "2月11日 -14:14";
            SunArray[42] = "2月12日 -14:13";
            SunArray[43] = "2月13日 -14:11";
            SunArray[44] = "2月14日 -14:8";
            SunArray[45] = "2月15日 -14:5";
            SunArray[46] = "2月16日 -14:1";
            SunArray[47] = "2月17日 -13:56";
            SunArray[48] = "2月18日 -13:51";
            SunArray[49] = "2月19日 -13:44";
            SunArray[50] = "2月20日 -13:38";
            SunArray[51] = "2月21日 -13:30";
            SunArray[52] = "2月22日 -13:22";
            SunArray[53] = "2月23日 -13:13";
            SunArray[54] = "2月24日 -13:4";
            SunArray[55] = "2月25日 -12:54";
            SunArray[56] = "2月26日 -12:43";
            SunArray[57] = "2月27日 -12:32";
            SunArray[58] = "2月28日 -12:21";
            SunArray[59] = "2月29日 -12:8";
            // 3月01日 comes right after 2月29日. Because lookup is by text, a date in a common year
            // still finds its own row.
            SunArray[60] = "3月01日 -11:56";
            SunArray[61] = "3月02日 -11:43";
            SunArray[62] = "3月03日 -11:29";
            SunArray[63] = "3月04日 -11:15";
            SunArray[64] = "3月05日 -11:1";
            SunArray[65] = "3月06日 -10:47";
            SunArray[66] = "3月07日 -10:32";
            SunArray[67] = "3月08日 -10:16";
            SunArray[68] = "3月09日 -10:1";
            SunArray[69] = "3月10日 -9:45";
            SunArray[70] = "3月11日 -9:28";
            SunArray[71] = "3月12日 -9:12";
            SunArray[72] = "3月13日 -8:55";
            SunArray[73] = "3月14日 -8:38";
            SunArray[74] = "3月15日 -8:21";
            SunArray[75] = "3月16日 -8:4";
            SunArray[76] = "3月17日 -7:46";
            SunArray[77] = "3月18日 -7:29";
            SunArray[78] = "3月19日 -7:11";
            SunArray[79] = "3月20日 -6:53";
            SunArray[80] = "3月21日 -6:35";
            SunArray[81] = "3月22日 -6:17";
            SunArray[82] = "3月23日 -5:58";
            SunArray[83] = "3月24日 -5:40";
            SunArray[84] = "3月25日 -5:22";
            SunArray[85] = "3月26日 -5:4";
            SunArray[86] = "3月27日 -4:45";
            SunArray[87] = "3月28日 -4:27";
            SunArray[88] = "3月29日 -4:9";
            SunArray[89] = "3月30日 -3:51";
            SunArray[90] = "3月31日 -3:33";
            SunArray[91] = "4月01日 -3:16";
            SunArray[92] = "4月02日 -2:58";
            SunArray[93] = "4月03日 -2:41";
            SunArray[94] = "4月04日 -2:24";
            SunArray[95] = "4月05日 -2:7";
            SunArray[96] = "4月06日 -1:50";
            SunArray[97] = "4月07日 -1:33";
            SunArray[98] = "4月08日 -1:17";
            SunArray[99] = "4月09日 -1:1";
            SunArray[100] = "4月10日 -0:46";
            SunArray[101] = "4月11日 -0:30";
            SunArray[102] = "4月12日 -0:16";
            SunArray[103] = "4月13日 +0:1";
            SunArray[104] = "4月14日 +0:13";
            SunArray[105] = "4月15日 +0:27";
            SunArray[106] = "4月16日 +0:41";
            SunArray[107] = "4月17日 +0:54";
            SunArray[108] = "4月18日 +1:6";
            SunArray[109] = "4月19日 +1:19";
            SunArray[110] = "4月20日 +1:31";
            SunArray[111] = "4月21日 +1:42";
            SunArray[112] = "4月22日 +1:53";
            SunArray[113] = "4月23日 +2:4";
            SunArray[114] = "4月24日 +2:14";
            SunArray[115] = "4月25日 +2:23";
            SunArray[116] = "4月26日 +2:33";
            SunArray[117] = "4月27日 +2:41";
            SunArray[118] = "4月28日 +2:49";
            SunArray[119] = "4月29日 +2:57";
            SunArray[120] = "4月30日 +3:4";
            SunArray[121] = "5月01日 +3:10";
            SunArray[122] = "5月02日 +3:16";
            SunArray[123] = "5月03日 +3:21";
            SunArray[124] = "5月04日 +3:26";
            SunArray[125] = "5月05日 +3:30";
            SunArray[126] = "5月06日 +3:37";
            SunArray[127] = "5月07日 +3:36";
            SunArray[128] = "5月08日 +3:39";
            SunArray[129] = "5月09日 +3:40";
            SunArray[130] = "5月10日 +3:42";
            SunArray[131] = "5月11日 +3:42";
            SunArray[132] = "5月12日 +3:42";
            SunArray[133] = "5月13日 +3:42";
            SunArray[134] = "5月14日 +3:41";
            SunArray[135] = "5月15日 +3:39";
            SunArray[136] = "5月16日 +3:37";
            SunArray[137] = "5月17日 +3:34";
            SunArray[138] = "5月18日 +3:31";
            SunArray[139] = "5月19日 +3:27";
            SunArray[140] = "5月20日 +3:23";
            SunArray[141] = "5月21日 +3:18";
            SunArray[142] = "5月22日 +3:13";
            SunArray[143] = "5月23日 +3:7";
            SunArray[144] = "5月24日 +3:1";
            SunArray[145] = "5月25日 +2:54";
            SunArray[146] = "5月26日 +2:47";
            SunArray[147] = "5月27日 +2:39";
            SunArray[148] = "5月28日 +2:31";
            SunArray[149] = "5月29日 +2:22";
            SunArray[150] = "5月30日 +2:13";
            SunArray[151] = "5月31日 +2:4";
            SunArray[152] = "6月01日 +1:54";
            SunArray[153] = "6月02日 +1:44";
            SunArray[154] = "6月03日 +1:34";
            SunArray[155] = "6月04日 +1:23";
            SunArray[156] = "6月05日 +1:12";
            SunArray[157] = "6月06日 +1:0";
            SunArray[158] = "6月07日 +0:48";
            SunArray[159] = "6月08日 +0:36";
            SunArray[160] = "6月09日 +0:24";
            SunArray[161] = "6月10日 +0:12";
            SunArray[162] = "6月11日 +0:1";
            SunArray[163] = "6月12日 -0:14";
            SunArray[164] = "6月13日 -0:39";
            SunArray[165] = "6月14日 -0:52";
            SunArray[166] = "6月15日 -1:5";
            SunArray[167] = "6月16日 -1:18";
            SunArray[168] = "6月17日 -1:31";
            SunArray[169] = "6月18日 -1:45";
            SunArray[170] = "6月19日 -1:57";
            SunArray[171] = "6月20日 -2:10";
            SunArray[172] = "6月21日 -2:23";
            SunArray[173] = "6月22日 -2:36";
            SunArray[174] = "6月23日 -2:48";
            SunArray[175] = "6月24日 -3:1";
            SunArray[176] = "6月25日 -3:13";
            SunArray[177] = "6月26日 -3:25";
            SunArray[178] = "6月27日 -3:37";
            SunArray[179] = "6月28日 -3:49";
            SunArray[180] = "6月29日 -4:0";
            SunArray[181] = "6月30日 -4:11";
            SunArray[182] = "7月01日 -4:22";
            SunArray[183] = "7月02日 -4:33";
            SunArray[184] = "7月03日 -4:43";
            SunArray[185] = "7月04日 -4:53";
            SunArray[186] = "7月05日 -5:2";
            SunArray[187] = "7月06日 -5:11";
            SunArray[188] = "7月07日 -5:20";
            SunArray[189] = "7月08日 -5:28";
            SunArray[190] = "7月09日 -5:36";
            SunArray[191] = "7月10日 -5:43";
            SunArray[192] = "7月11日 -5:50";
            SunArray[193] = "7月12日 -5:56";
            SunArray[194] = "7月13日 -6:2";
            SunArray[195] = "7月14日 -6:8";
            SunArray[196] = "7月15日 -6:12";
            SunArray[197] = "7月16日 -6:16";
            SunArray[198] = "7月17日 -6:20";
            SunArray[199] = "7月18日 -6:23";
            SunArray[200] = "7月19日 -6:25";
            SunArray[201] = "7月20日 -6:27";
            SunArray[202] = "7月21日 -6:29";
            SunArray[203] = "7月22日 -6:29";
            SunArray[204] = "7月23日 -6:29";
            SunArray[205] = "7月24日 -6:29";
            SunArray[206] = "7月25日 -6:28";
            SunArray[207] = "7月26日 -6:26";
            SunArray[208] = "7月27日 -6:24";
            SunArray[209] = "7月28日 -6:21";
            SunArray[210] = "7月29日 -6:17";
            SunArray[211] = "7月30日 -6:13";
            SunArray[212] = "7月31日 -6:8";
            SunArray[213] = "8月01日 -6:3";
            SunArray[214] = "8月02日 -5:57";
            SunArray[215] = "8月03日 -5:51";
            SunArray[216] = "8月04日 -5:44";
            SunArray[217] = "8月05日 -5:36";
            SunArray[218] = "8月06日 -5:28";
            SunArray[219] = "8月07日 -5:19";
            SunArray[220] = "8月08日 -5:10";
            SunArray[221] = "8月09日 -5:0";
            SunArray[222] = "8月10日 -4:50";
            SunArray[223] = "8月11日 -4:39";
            SunArray[224] = "8月12日 -4:27";
            SunArray[225] = "8月13日 -4:15";
            SunArray[226] = "8月14日 -4:2";
            SunArray[227] = "8月15日 -3:49";
            SunArray[228] = "8月16日 -3:36";
            SunArray[229] = "8月17日 -3:21";
            SunArray[230] = "8月18日 -3:7";
            SunArray[231] = "8月19日 -2:51";
            SunArray[232] = "8月20日 -2:36";
            SunArray[233] = "8月21日 -2:20";
            SunArray[234] = "8月22日 -2:3";
            SunArray[235] = "8月23日 -1:47";
            SunArray[236] = "8月24日 -1:29";
            SunArray[237] = "8月25日 -1:12";
            SunArray[238] = "8月26日 -0:54";
            SunArray[239] = "8月27日 -0:35";
            SunArray[240] = "8月28日 -0:17";
            SunArray[241] = "8月29日 +0:2";
            SunArray[242] = "8月30日 +0:21";
            SunArray[243] = "8月31日 +0:41";
            SunArray[244] = "9月01日 +1:0";
            SunArray[245] = "9月02日 +1:20";
            SunArray[246] = "9月03日 +1:40";
            SunArray[247] = "9月04日 +2:1";
            SunArray[248] = "9月05日 +2:21";
            SunArray[249] = "9月06日 +2:42";
            SunArray[250] = "9月07日 +3:3";
            SunArray[251] = "9月08日 +3:3";
            SunArray[252] = "9月09日 +3:24";
            SunArray[253] = "9月10日 +3:45";
            SunArray[254] = "9月11日 +4:6";
            SunArray[255] = "9月12日 +4:27";
            SunArray[256] = "9月13日 +4:48";
            SunArray[257] = "9月14日 +5:10";
            SunArray[258] = "9月15日 +5:31";
            SunArray[259] = "9月16日 +5:53";
            SunArray[260] = "9月17日 +6:14";
            SunArray[261] = "9月18日 +6:35";
            SunArray[262] = "9月19日 +6:57";
            SunArray[263] = "9月20日 +7:18";
            SunArray[264] = "9月21日 +7:39";
            SunArray[265] = "9月22日 +8:0";
            SunArray[266] = "9月23日 +8:21";
            SunArray[267] = "9月24日 +8:42";
            SunArray[268] = "9月25日 +9:2";
            SunArray[269] = "9月26日 +9:22";
            SunArray[270] = "9月27日 +9:42";
            SunArray[271] = "9月28日 +9:42";
            SunArray[272] = "9月29日 +10:21";
            SunArray[273] = "9月30日 +10:40";
            SunArray[274] = "10月01日 +10:59";
            SunArray[275] = "10月02日 +11:18";
            SunArray[276] = "10月03日 +11:36";
            SunArray[277] = "10月04日 +11:36";
            SunArray[278] = "10月05日 +11:53";
            SunArray[279] = "10月06日 +12:11";
            SunArray[280] = "10月07日 +12:28";
            SunArray[281] = "10月08日 +12:44";
            // Read as 12 min plus 60 s, which is 780 s, the same as "+13:0".
            SunArray[282] = "10月09日 +12:60";
            SunArray[283] = "10月10日 +13:16";
            SunArray[284] = "10月11日 +13:16";
            SunArray[285] = "10月12日 +13:31";
            SunArray[286] = "10月13日 +13:45";
            SunArray[287] = "10月14日 +13:59";
            SunArray[288] = "10月15日 +14:13";
            SunArray[289] = "10月16日 +14:26";
            SunArray[290] = "10月17日 +14:38";
            SunArray[291] = "10月18日 +14:50";
            SunArray[292] = "10月19日 +15:1";
            SunArray[293] = "10月20日 +15:12";
            SunArray[294] = "10月21日 +15:21";
            SunArray[295] = "10月22日 +15:31";
            SunArray[296] = "10月23日 +15:40";
            SunArray[297] = "10月24日 +15:48";
            SunArray[298] = "10月25日 +15:55";
            SunArray[299] = "10月26日 +16:1";
            SunArray[300] = "10月27日 +16:7";
            SunArray[301] = "10月28日 +16:12";
            SunArray[302] = "10月29日 +16:16";
            SunArray[303] = "10月30日 +16:20";
            SunArray[304] = "10月31日 +16:22";
            SunArray[305] = "11月01日 +16:24";
            SunArray[306] = "11月02日 +16:25";
            SunArray[307] = "11月03日 +16:25";
            SunArray[308] = "11月04日 +16:24";
            SunArray[309] = "11月05日 +16:23";
            SunArray[310] = "11月06日 +16:21";
            SunArray[311] = "11月07日 +16:17";
            SunArray[312] = "11月08日 +16:13";
            SunArray[313] = "11月09日 +16:9";
            SunArray[314] = "11月10日 +16:3";
            SunArray[315] = "11月11日 +15:56";
            SunArray[316] = "11月12日 +15:49";
            SunArray[317] = "11月13日 +15:41";
            SunArray[318] = "11月14日 +15:32";
            SunArray[319] = "11月15日 +15:22";
            SunArray[320] = "11月16日 +15:11";
            // Read as 14 min plus 60 s, which is 900 s.
            SunArray[321] = "11月17日 +14:60";
            SunArray[322] = "11月18日 +14:47";
            SunArray[323] = "11月19日 +14:34";
            SunArray[324] = "11月20日 +14:20";
            SunArray[325] = "11月21日 +14:6";
            SunArray[326] = "11月22日 +13:50";
            SunArray[327] = "11月23日 +13:34";
            SunArray[328] = "11月24日 +13:17";
            SunArray[329] = "11月25日 +12:59";
            SunArray[330] = "11月26日 +12:40";
            SunArray[331] = "11月27日 +12:21";
            SunArray[332] = "11月28日 +12:1";
            SunArray[333] = "11月29日 +11:40";
            SunArray[334] = "11月30日 +11:18";
            SunArray[335] = "12月01日 +10:56";
            SunArray[336] = "12月02日 +10:33";
            SunArray[337] = "12月03日 +10:9";
            SunArray[338] = "12月04日 +9:45";
            SunArray[339] = "12月05日 +9:21";
            SunArray[340] = "12月06日 +8:55";
            SunArray[341] = "12月07日 +8:29";
            SunArray[342] = "12月08日 +8:3";
            SunArray[343] = "12月09日 +7:36";
            SunArray[344] = "12月10日 +7:9";
            SunArray[345] = "12月11日 +6:42";
            SunArray[346] = "12月12日 +6:14";
            SunArray[347] = "12月13日 +5:46";
            SunArray[348] = "12月14日 +5:17";
            SunArray[349] = "12月15日 +4:48";
            SunArray[350] = "12月16日 +4:19";
            SunArray[351] = "12月17日 +3:50";
            SunArray[352] = "12月18日 +3:21";
            SunArray[353] = "12月19日 +2:51";
            SunArray[354] = "12月20日 +2:22";
            SunArray[355] = "12月21日 +1:52";
            SunArray[356] = "12月22日 +1:22";
            SunArray[357] = "12月23日 +0:52";
            SunArray[358] = "12月24日 +0:23";
            SunArray[359] = "12月25日 -0:7";
            SunArray[360] = "12月26日 -0:37";
            SunArray[361] = "12月27日 -1:6";
            SunArray[362] = "12月28日 -1:36";
            SunArray[363] = "12月29日 -2:5";
            SunArray[364] = "12月30日 -2:34";
            // This is the 366th row, so every SunArray slot holds a row.
            SunArray[365] = "12月31日 -3:3";

        }
        #endregion
    }
}
