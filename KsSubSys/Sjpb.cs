using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace KsSubSys
{
	/// <summary>
	/// Sjpb 、试卷排版：按题型列出标题与抽取的试题。
	/// </summary>
	public class Sjpb : StartRun
	{
		private System.Windows.Forms.TextBox textBox1;

		public Sjpb(string types,string ids,string titles,int flag,int sjid)
		{
			InitializeComponent();
			string[] t=titles.Split('|');
			string[] s=ids.Split('|');
			int n=0;
			SqlConnection conn=new SqlConnection(new ZenvoFen().GetSqlStr());
			try
			{
				conn.Open();
				SqlCommand cmd=new SqlCommand("select Sub_tm from subject_Kcfl_" + StartRun.Kmtk + " where sub_ID=@sub_ID",conn);
				cmd.Parameters.Add("@sub_ID",System.Data.SqlDbType.NVarChar,20);
				for(int i=0;i<t.Length;i++)
				{
					textBox1.AppendText((i+1) + "、" + t[i] + "\r\n");
					foreach(string id in s[i].Split(','))
					{
						if(id=="0") continue;
						cmd.Parameters[0].Value=id;
						n=n+1;
						textBox1.AppendText("    " + n + ". " + cmd.ExecuteScalar() + "\r\n");
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("网络传输错误：" + ex.Message,"系统提示",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			finally
			{
				conn.Close();
			}
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox1.TabIndex = 0;
			// 
			// Sjpb
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(666, 496);
			this.Controls.Add(this.textBox1);
			this.Name = "Sjpb";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "试卷排版";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
