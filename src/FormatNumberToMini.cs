/*
 * Rounds a chip count down to three significant digits, then shows it in crores (Cr) or lakhs (L)
 * above those thresholds: 123456 becomes "1.23 L".
 */
using System;
using UnityEngine;

public static class FormatNumberToMini
{
	internal static string FormatNumber(long num)
	{
		num = MaxThreeSignificantDigits(num);
		if (num >= 10000000)
		{
			return ((float)num / 1.00E+07f).ToString("0.## Cr");
		}
		if (num >= 100000)
		{
			return ((float)num / 100000f).ToString("0.## L");
		}
		return num.ToString("#,0");
	}

	internal static long MaxThreeSignificantDigits(long x)
	{
		long num = (int)Math.Log10(x);
		num = Math.Max(0, num - 2);
		num = (long)Math.Pow(10.0, num);
		return x / num * num;
	}
}
