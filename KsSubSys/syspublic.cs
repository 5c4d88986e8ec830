using System;
using System.Data;
using System.Windows.Forms;

namespace KsSubSys
{
	/// <summary>
	/// syspublic 系统公用方法。
	/// </summary>
	public class syspublic
	{
		/// <summary>
		/// 按字符串分割
		/// </summary>
		public static string[] StringSplit(string str,string splitStr)
		{
			return str.Split(new string[]{splitStr},StringSplitOptions.None);
		}

		/// <summary>
		/// 比较两个字符串是否相同
		/// </summary>
		public static bool ReturnStrbj(string str1,string str2)
		{
			return str1==str2;
		}

		/// <summary>
		/// 返回下拉框中该值所对应的显示文字
		/// </summary>
		public static string comboboxtext(ComboBox cob,string value)
		{
			foreach(DataRowView drv in cob.Items)
				if(drv[cob.ValueMember].ToString()==value) return drv[cob.DisplayMember].ToString();
			return "";
		}

		/// <summary>
		/// 抽题范围转换为查询条件，如 "a/b" 得 " and (sub_cbh='a' or sub_cbh='b')"
		/// </summary>
		public static string ReturnTkFwSql(string fw,string col)
		{
			string[] s=fw.Split('/');
			for(int i=0;i<s.Length;i++) s[i]=col + "='" + s[i].Replace("'","''") + "'";
			return " and (" + string.Join(" or ",s) + ")";
		}

		/// <summary>
		/// 文字加密，TextWordPass 的逆运算
		/// </summary>
		public static string TextAddWordPass(string pToEncrypt)
		{
			if(pToEncrypt.Length<1)return "";
			string[] s="q,w,e,r,t,y,u,i,o,p,a,s,d,f,g,h,j,k,l,z,x,c,v,b,n,m,1,2,3,4,5,6,7,8,9,>,·,-,0".Split(',');
			string[] r="2,o,i,u,y,3,r,9,w,4,l,k,@,h,1,f,5,s,a,6,n,7,c,v,8,z,g,p,t,q,d,m,b,x,e,j,0,>,*".Split(',');
			string temp="";
			foreach(char c in new ZenvoFen().Encrypt(pToEncrypt,"KEY_HERE"))
				temp+=r[Array.IndexOf(s,c.ToString().ToLower())];
			return temp;
		}
	}
}
