using System;
using System.Windows.Forms;

namespace KsSubSys
{
	/// <summary>
	/// button 难度比例按钮：按下后可输入 易:中:难 百分比，再按一次确认。
	/// </summary>
	public class button
	{
		private TextBox nd;
		private string OldText="";

		public button(TextBox nd,Button but)
		{
			this.nd=nd;
			but.Click+=new EventHandler(this.but_Click);
		}

		private void but_Click(object sender,EventArgs e)
		{
			if(nd.ReadOnly)
			{
				OldText=nd.Text;
				nd.ReadOnly=false;
				nd.Focus();
				return;
			}
			string[] s=nd.Text.Split(':');
			int sum=0;
			int v=0;
			bool ok=s.Length==3;
			foreach(string ss in s)
			{
				if(!int.TryParse(ss,out v) || v<0) ok=false;
				sum=sum+v;
			}
			if(!ok || sum!=100)
			{
				MessageBox.Show("难度比例应为 易:中:难 三个百分数，合计100，如 50:30:20","系统提示",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				nd.Text=OldText;
			}
			nd.ReadOnly=true;
		}
	}
}
