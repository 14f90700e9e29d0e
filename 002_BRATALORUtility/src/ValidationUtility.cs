/*
 * Static checks report whether a string is a slash-separated date or a 32-bit integer, returning
 * false instead of throwing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;

namespace BRATALOR.Utility
{
	/// <summary>
	/// 通用数据项验证函数
	/// </summary>
	public class ValidationUtility
	{
		public static bool IsDate(string value)
		{
			//first check pattern using RegEx
			Regex r = new Regex (@"^\d{1,2}/\d{1,2}/\d{4}$"); 
			if (!r.IsMatch (value))
			{
				return false;
			}

			try 
			{
				// The current culture decides day or month order, so "13/01/2020" passes only
				// under day-first cultures.
				Convert.ToDateTime(value);
			}
			catch
			{
				return false;
			}

			return true;
		}

		public static bool IsInteger(string value)
		{
			try 
			{
				// Overflow also lands in the catch, so "2147483648" returns false.
				Convert.ToInt32(value);
			}
			catch
			{
				return false;
			}

			return true;
		}



	}
}
