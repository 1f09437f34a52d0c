using System;

namespace Common.TrueSolarTime
{
	/// <summary>
	/// Sun-position helpers. Angles are in radians unless a line converts them.
	/// </summary>
	public class Astronomy
	{
        #region 变量定义
        /// <summary>
        /// 角度转弧度系数 = Degree / 180
        /// </summary>
        const double rad = 0.017453292519943295;

        /// <summary>
        /// 2 * PI
        /// </summary>
        const double pi2 = 6.283185307179586;

		#endregion

		#region 黄道坐标-->赤道坐标  
		/// <summary>
		/// 黄道坐标-->赤道坐标
		/// </summary>
		/// <param name="z"></param>
		/// <param name="E"></param>
		/// <returns></returns>
		static double[] llrConv(double[] z, double E)
		{
			// When only longitude and latitude are given, the radius defaults to 1.0, a unit
			// vector.
			double lonA = z[0],
				   latA = z[1],
				   rA = z.Length > 2 ? z[2] : 1.0;

			double B1 = Math.Sin(lonA),
				   B2 = Math.Cos(lonA),
				   B3 = Math.Sin(latA),
				   B4 = Math.Cos(latA),
				   B5 = Math.Sin(E),
				   B6 = Math.Cos(E);
			double x, y, z1;

			// Converts to Cartesian coordinates, rotates about the x axis by E, and converts back.
			// The radius is returned unchanged.
			x = rA * B4 * B2;
			y = rA * (B4 * B1 * B6 - B3 * B5);
			z1 = rA * (B4 * B1 * B5 + B3 * B6);
			lonA = Math.Atan2(y, x);
			latA = Math.Atan2(z1, Math.Sqrt(x * x + y * y));
			return new double[] { lonA, latA, rA };
		}
		#endregion

		#region L0(t) 求地球日心黄经    
		/// <summary>
		/// 按多项式求地球日心黄经，结果单位是弧度。
		/// </summary>
		/// <returns></returns>
		static double XL0_calc(int xt, int zn, double t, int n)
		{
			double[] v = new double[] { 1753470142.0, 6283319653318.0, 5296.74, 0.432, -0.1124, -0.00009 } ;

			// The series is a power series in t / 10 (millennia) with coefficients scaled by 1e9. The other
			// parameters do not affect the result.
			double t2 = t / 10.0, vt = 0.0;
			for (int i = 0; i < v.Length; i++)
			{
				vt = vt + v[i] * Math.Pow(t2, i);
			}
			vt =  vt / 1e9 + Math.PI;
			return vt;
		}
		#endregion

		#region  rad2rrad(angle) 将弧度角(angle)转换为0至2PI范围内的弧度角
		/// <summary>
		/// 将弧度角 angle 转换到 [0, 2PI) 范围内以用于精确计算
		/// </summary>
		static double rad2rrad(double angle)
		{
			// C# % keeps the sign of the dividend, so negative input needs pi2 added. For example,
			// -0.5 becomes about 5.783.
			angle %= pi2;
			if (angle < 0) angle += pi2;
			return angle;
		}
		#endregion



		#region  计算黄经与赤经之差
		/// <summary>
		/// 计算黄经与赤经之差，返回以圆周为单位的比例
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		public static double pty_zty2(double t)
		{
			double L = (1753470142.0 + 628331965331.8 * t + 52.9674 * t * t) / 1e9 + Math.PI;
			double[] LB = new double[2];
			double E = (84381.4088 - 46.836051 * t) / 3600 * rad;
			LB[0] = XL0_calc(0, 0, t, 5) + Math.PI;
			LB[1] = 0;
			LB = llrConv(LB, E);
			// LB[0] is half a circle past the sun, so the [0, 2π) difference less half a circle
			// gives a signed fraction of a full circle.
			return rad2rrad(L - LB[0]) / pi2 - 0.5;
		}

		#endregion



		#region  计算光行差  
		static double gxc_sunLon(double t)
		{
			var E = 0.016708634 - 0.000042037 * t - 0.0000001267 * t * t;

			var e0 = -0.043126 + 628.301955 * t - 0.000002732 * t * t;
			var Td1E = Math.Cos(e0);
			var Td = (1 + E * Td1E);
			// 光行差常数
			var ctgTd = -20.49552;
			return (ctgTd * Td) / 3600 * rad;
		}
		#endregion

		#region  计算章动
		static double nutationLon2(double t)
		{
			double[] coefficient = new double[]{
				297.85036, 445267.111480, -0.0019142, 1.0/189474,
				357.52772, 35999.050340, -0.0001603, -1.0/300000,
				134.96298, 477198.867398, 0.0086972, 1.0/56250,
				93.27191, 483202.017538, -0.0036825, 1.0/327272.8597757721,
				125.04452, -1934.136261, 0.0020708, 1.0/450000
			};
			double T = t, D = 0, M = 0, om = 0;

			for (var i = 0; i < coefficient.Length; i += 4)
			{
				var v2 = coefficient[i] + coefficient[i + 1] * T + coefficient[i + 2] * T * T + coefficient[i + 3] * T * T * T;
				v2 *= rad;
				// Only rows 0 (D), 1 (M) and 4 (om) are kept. Rows 2 and 3 are evaluated but
				// skipped by continue, and only case 4 falls through to the om assignment.
				switch ((i / 4))
				{
					case 0:
						D = v2;
						continue;
					case 1:
						M = v2;
						continue;
					case 4:
						break;
					default:
						continue;
				}
				om = v2;
			}

			// The coefficients are in arcseconds. Dividing by 3600 gives degrees, and multiplying
			// by rad gives radians.
			return (-17.2 * Math.Sin(om) - 1.32 * Math.Sin(2 * D) - 0.23 * Math.Sin(2 * M) + 0.21 * Math.Sin(2 * om)) / 3600 * rad;
		}
		#endregion


		#region  E_Lon(t, n)

		/// <summary>
		///  计算地心黄经. 
		///  t: 世纪数, TD. n: 计算项数 
		///  返回: 地心黄经, 弧度 
		/// </summary>
		/// <param name="t"></param>
		/// <param name="n"></param>
		/// <returns></returns>
		static double E_Lon(double t, int n)
		{

			double[] v = new double[]{1753470142.0, 6283319653318.0, 5296.74, 0.432, -0.1124, -0.00009};
			double vt = 0.0;

			double t2 = t / 10.0;

			for (int i = 0; i < v.Length; i++)
			{
				vt = vt + v[i] * Math.Pow(t2, i);
			}
			vt = vt / 1e9 + Math.PI;
			return vt;
		}
		#endregion

		#region  S_aLon(t,n) 计算视黄经
		/// <summary>
		///  计算视黄经. 
		///  t: 世纪数, TD. n: 计算项数 
		///  返回: 视黄经, 弧度 
		/// </summary>
		/// <param name="t"></param>
		/// <param name="n"></param>
		/// <returns></returns>
		public static double S_aLon(double t, int n)
		{
			return E_Lon(t, n) + nutationLon2(t) + gxc_sunLon(t);
		}
		#endregion

	}
}
