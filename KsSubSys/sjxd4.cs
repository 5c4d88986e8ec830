/*
 * Fourth step of the exam-paper wizard. On load it resets shared StartRun settings and fixes the
 * question table name; on Finish it records the mode and sharing choice, then draws question IDs
 * for each section. For every section, TkChou splits the question count across ranges by ratio
 * (ReturnChouNum), then across three difficulty levels (Sjxd4_Sjchou). ReturnTs pulls random IDs,
 * trying lower sub_count values first. ReturnMaxType caps each share at what exists, and the
 * joined IDs, titles and types go to an Sjpb form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Microsoft.Win32;
using System.Data.SqlClient;
using System.Management;

namespace KsSubSys
{
	/// <summary>
	/// sjxd4 、生成试卷向导第四步 。 
	/// </summary>
	public class sjxd4 : StartRun
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton radioBut1;
		private System.Windows.Forms.RadioButton radioBut2;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.PictureBox pictureBox2;

		/// <summary>
		/// The load handler appends StartRun.Kmtk to this prefix; every query here reads the
		/// resulting table.
		/// </summary>
		private string TableName="subject_Kcfl_";
		/// <summary>
		/// Section results joined by '|'. TkTitle and TkType get a leading '|' per section, and
		/// ChouQUtk strips it with Substring(1). All three are reset at each draw because TkChou
		/// appends to them.
		/// </summary>
		private string TkChouQu="";	
		private string TkTitle="";
		private string TkType="";
		private static Random rng=new Random();
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

        public sjxd4()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(sjxd4));
			this.label1 = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.radioBut1 = new System.Windows.Forms.RadioButton();
			this.radioBut2 = new System.Windows.Forms.RadioButton();
			this.button3 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label1.ForeColor = System.Drawing.Color.Black;
			this.label1.Location = new System.Drawing.Point(256, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(224, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "试 卷 生 成 向 导 （第四步）";
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Location = new System.Drawing.Point(560, 464);
			this.button2.Name = "button2";
			this.button2.TabIndex = 2;
			this.button2.Text = "取消";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this.pictureBox2);
			this.groupBox1.Controls.Add(this.groupBox4);
			this.groupBox1.Controls.Add(this.groupBox3);
			this.groupBox1.Controls.Add(this.groupBox2);
			this.groupBox1.Location = new System.Drawing.Point(96, 104);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(544, 352);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = " 试卷配置参数 ";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(32, 296);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(560, 56);
			this.pictureBox2.TabIndex = 6;
			this.pictureBox2.TabStop = false;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.label4);
			this.groupBox4.Controls.Add(this.progressBar1);
			this.groupBox4.Location = new System.Drawing.Point(168, 192);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(360, 96);
			this.groupBox4.TabIndex = 35;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = " 试题进度条 ";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(104, 24);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(208, 16);
			this.label4.TabIndex = 1;
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(16, 48);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(336, 23);
			this.progressBar1.TabIndex = 0;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.checkBox2);
			this.groupBox3.Location = new System.Drawing.Point(168, 112);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(360, 64);
			this.groupBox3.TabIndex = 34;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = " 其他参数 ";
			// 
			// checkBox2
			// 
			this.checkBox2.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.checkBox2.Location = new System.Drawing.Point(24, 24);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(152, 24);
			this.checkBox2.TabIndex = 4;
			this.checkBox2.Text = " 是否共享该试卷";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.radioBut1);
			this.groupBox2.Controls.Add(this.radioBut2);
			this.groupBox2.Location = new System.Drawing.Point(168, 16);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(360, 80);
			this.groupBox2.TabIndex = 33;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = " 出题方式 ";
			// 
			// radioBut1
			// 
			this.radioBut1.Location = new System.Drawing.Point(48, 32);
			this.radioBut1.Name = "radioBut1";
			this.radioBut1.Size = new System.Drawing.Size(72, 24);
			this.radioBut1.TabIndex = 30;
			this.radioBut1.Text = "手工出题";
			// 
			// radioBut2
			// 
			this.radioBut2.Checked = true;
			this.radioBut2.Location = new System.Drawing.Point(144, 32);
			this.radioBut2.Name = "radioBut2";
			this.radioBut2.Size = new System.Drawing.Size(72, 24);
			this.radioBut2.TabIndex = 31;
			this.radioBut2.TabStop = true;
			this.radioBut2.Text = "随机出题";
			// 
			// button3
			// 
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Location = new System.Drawing.Point(400, 464);
			this.button3.Name = "button3";
			this.button3.TabIndex = 4;
			this.button3.Text = "上一步";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(480, 464);
			this.button1.Name = "button1";
			this.button1.TabIndex = 5;
			this.button1.Text = "完成";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// sjxd4
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(666, 496);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "sjxd4";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "试卷生成向导";
			this.Load += new System.EventHandler(this.sjxd4_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// sjxd4_Load 综合页面加载 。 
		/// </summary>
		private void sjxd4_Load(object sender, System.EventArgs e)
		{
			// Defaults before any choice: random mode (ctfs=2) and not shared (sfgx=0), matching
			// the initial radio and checkbox state.
			StartRun.ctfs=2;
			StartRun.sffjt=false;
			StartRun.ts=0;
			StartRun.sfgx=0;
			TableName=TableName + StartRun.Kmtk;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(radioBut1.Checked==true) StartRun.ctfs=1;
				if(radioBut2.Checked==true) StartRun.ctfs=2;
				if(checkBox2.Checked==true) StartRun.sfgx=1;
				ChouQUtk();
			}
			catch
			{
				// Any exception raised while drawing ends here with a generic message.
				MessageBox.Show("网络传输错误，请重新操作。。。","系统提示",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
		}
		/// <summary>
		///  ChouQUtk - 抽取试题
		/// </summary>
        private void ChouQUtk()
		{
			progressBar1.Value=0;
			label4.Text=" 正在抽取试题》》》》》 ";
			// One progress step per drawn question, so the bar's top is the paper's total question
			// count.
			progressBar1.Maximum=StartRun.tishu;
			progressBar1.Minimum=0;
			TkChouQu="";
			TkType="";
			TkTitle="";
			string mystr=syspublic.ReturnTkFwSql(StartRun.ctfw,"sub_cbh");
			// Sections pam1..pam15 are consumed in order up to Sjts; a higher Sjts still yields 15
			// sections.
			if(StartRun.Sjts>=1) TkChouQu=TkChou(StartRun.pam1);
			if(StartRun.Sjts>=2) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam2);
			if(StartRun.Sjts>=3) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam3);
			if(StartRun.Sjts>=4) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam4);
			if(StartRun.Sjts>=5) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam5);
			if(StartRun.Sjts>=6) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam6);
			if(StartRun.Sjts>=7) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam7);
			if(StartRun.Sjts>=8) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam8);
			if(StartRun.Sjts>=9) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam9);
			if(StartRun.Sjts>=10) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam10);
			if(StartRun.Sjts>=11) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam11);
			if(StartRun.Sjts>=12) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam12);
			if(StartRun.Sjts>=13) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam13);
			if(StartRun.Sjts>=14) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam14);
			if(StartRun.Sjts>=15) TkChouQu=TkChouQu + "|" + TkChou(StartRun.pam15);
			// Empty only when Sjts is below 1, since TkChou never returns an empty string.
			if(TkChouQu.Length>0) 
			{
				if(MessageBox.Show("确认导入抽取试题吗？","系统提示",MessageBoxButtons.OKCancel,MessageBoxIcon.Warning)==DialogResult.OK)
				{
					Sjpb sjpb=new Sjpb(TkType.Substring(1),TkChouQu,TkTitle.Substring(1),1,0);
					sjpb.Show();
					this.Dispose();
				}
				else
				{
					this.Dispose();
				}
			}
			else MessageBox.Show("系统传输发生错误，请重新抽取试题！","系统提示",MessageBoxButtons.OK,MessageBoxIcon.Warning);
		}
		/// <summary>
		/// ReturnTs - 返回试题
		/// </summary>
		private string ReturnTs(int type,int nd,int ts,int ReadCount,string mystr,string ReturnValue,int[] a,int Count,int flag)
		{
			string TmpTxt=ReturnValue;
			if(ts<=0) return TmpTxt;
			try
			{
				int i=0;
				int j=0;
				DataSet DS1;
				int tdnum=ts * 50;
				string mysql="";
				ZenvoFen td=new ZenvoFen();
				mysql="select top " + tdnum + " sub_ID from " + TableName + " where Sub_sfsh=0 and Sub_type=" + type + " and Sub_nd=" + nd + " and sub_count=" + ReadCount + " " + mystr + "";
				td.SearchParameter=mysql;
				DS1=td.GetDataSetBySearch();
				if(DS1.Tables[0].Rows.Count>0)
				{
					j=DS1.Tables[0].Rows.Count;
					// Indices now refer to this query's rows. Clearing the array turns slots
					// before Count into -1, so earlier picks no longer block any value.
					A_Int(ref a);
					if(j>0) 
					{
						if(j>=ts)
						{
							for(i=0;i<ts;i++)
							{
								progressBar1.Value=progressBar1.Value + 1;
								a[Count]=ReturnIntCunZai(a,Count,j);
								TmpTxt=TmpTxt + "," + DS1.Tables[0].Rows[a[Count]][0].ToString();
								Count=Count+1;
							}
						}
						else
						{
							// This level has fewer rows than needed, so take all of them in random
							// order and recurse at sub_count+1 for the rest. E.g. ts=5 with 3 rows
							// gives 3 IDs here and asks the next level for 2.
							ReadCount=ReadCount + 1;
							for(i=0;i<j;i++)
							{
								progressBar1.Value=progressBar1.Value + 1;
								a[Count]=ReturnIntCunZai(a,Count,j);
								TmpTxt=TmpTxt + "," + DS1.Tables[0].Rows[a[Count]][0].ToString();
								Count=Count+1;
							}
							TmpTxt=ReturnTs(type,nd,ts-j,ReadCount,mystr,TmpTxt,a,Count,0);
						}
					}
					return TmpTxt;
				}
				else
				{
					// No rows at this level, so ask the next sub_count value for the full amount.
					// An empty result becomes ',0', which callers strip to '0'.
					ReadCount=ReadCount + 1;
					TmpTxt=ReturnTs(type,nd,ts-j,ReadCount,mystr,TmpTxt,a,Count,1);
					if(TmpTxt.Length>1) return TmpTxt;
					else return ",0";
				}
			}
			catch
			{
				if(TmpTxt.Length>1) return TmpTxt;
				else return ",0";
			}
		}
		/// <summary>
		///  ReturnMaxType 返回最大试题 。 
		/// </summary>
		private int ReturnMaxType(int Ttype,string Tmystr,string Tnd)
		{
			try
			{
				ZenvoFen td=new ZenvoFen();
				string mysql="";
				// An empty Tnd counts across all difficulties; any code of two or more characters
				// adds the Sub_nd filter.
				if(Tnd.Length>1)
				{
					mysql= "select count(sub_ID) from " + TableName + " where Sub_sfsh=0 and Sub_type=" + Ttype + " and Sub_nd=" + Tnd + " " + Tmystr + "";
				}
				else
				{
					mysql= "select count(sub_ID) from " + TableName + " where Sub_sfsh=0 and Sub_type=" + Ttype + " " + Tmystr + "";
				}
				td.SearchParameter=mysql;
				DataTable dr1=td.GetDataTableBySearch();
				if(dr1.Rows.Count>0)
				{
					return System.Convert.ToInt32(dr1.Rows[0][0].ToString());
				}
				else
				{
					return 0;
				}
			}
			catch
			{
				// Any query or conversion failure counts as zero available questions.
				return 0;
			}
		}
		/// <summary>
		///  ReturnIntCunZai 随机获取一个整数 。 
		/// </summary>
		private int ReturnIntCunZai(int[] b,int v,int fw)
		{
			int myint=0;
			// Draws from [0, fw) and redraws while the value matches one of the first v entries. v
			// must stay below fw, or no unused value exists.
			myint=rng.Next(0,fw);
			for(int i=0;i<v;i++)
			{
				if(b[i]==myint)
				{
					myint=ReturnIntCunZai(b,v,fw);
					return myint;
				}
			}
			return myint;
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			// Going back opens a new step-three form and disposes this one.
			sjxd3 sjxd3=new sjxd3();
			sjxd3.Show();
			this.Dispose();
		}
		/// <summary>
		/// PamStr fields by position: 0 title, 1 question count, 2 type, 3 difficulty percentages
		/// as 'a:b:c', 4 score.
		/// </summary>
		private string TkChou(string PamStr)
		{
			string[] s=PamStr.Split('|');
			TkTitle=TkTitle + "|" + s[0] + "( 共" + s[4] + "分 )。 ";
			TkType=TkType + "|" + s[2];	
			// Manual mode still records title and type but draws nothing, so the section's result
			// is '0'.
			if(radioBut1.Checked==true) return "0";
			string a1="";
			string TkReturn="";
			string[] a_ctfw=StartRun.ctfw.Split('/');
			string[] a_ctbl=StartRun.Start_ctbl.Split('/');
			int[] ts=new int[a_ctfw.Length];
			int[] ctbl=new int[a_ctbl.Length];
			for(int i=0;i<ctbl.Length;i++)
			{
				ctbl[i]=System.Convert.ToInt32(System.Convert.ToDouble(a_ctbl[i]) * 100);
			}
			// Sorts ranges largest ratio first, swapping a_ctfw and a_ctbl together. ReturnChouNum
			// gives leftovers to the earliest range with spare, so the largest ratio receives
			// them. Both lists must have the same number of entries.
			for(int i1=0;i1<ctbl.Length;i1++)
			{
				for(int i2=i1;i2<ctbl.Length;i2++)
				{
					if(ctbl[i1]<ctbl[i2])
					{
						int i3=ctbl[i1];
						string v3=a_ctfw[i1];
						string v2=a_ctbl[i1];
						ctbl[i1]=ctbl[i2];
						ctbl[i2]=i3;
						a_ctfw[i1]=a_ctfw[i2];
						a_ctbl[i1]=a_ctbl[i2];
						a_ctfw[i2]=v3;
						a_ctbl[i2]=v2;
					}
				}
			}
			ts=ReturnChouNum(s[2],System.Convert.ToInt32(s[1]),a_ctfw,a_ctbl);
			for(int i4=0;i4<ts.Length;i4++)
			{
				a1="";
				// Quotes in the range value are doubled before it goes into the SQL literal.
				a1=Sjxd4_Sjchou(s[2],ts[i4]," and (sub_cbh='" + a_ctfw[i4].Replace("'","''") + "')",s[3]);
				if(a1.Length>0 && a1!="0") TkReturn=TkReturn + "," + a1;		
			}
			if(TkReturn.Length>1) return TkReturn.Substring(1);
			else return "0";
		}
		/// <summary>
		///  ReturnChouNum 返回抽取试题数值 。 
		/// </summary>
		private int[] ReturnChouNum(string type,int ts,string[] a_ctfw,string[] a_ctbl)
		{
			int[] Max=new int[a_ctfw.Length];
			int[] tt1=new int[a_ctfw.Length];
			int[] tt2=new int[a_ctfw.Length];
			int o=0;
			for(int k1=0;k1<Max.Length;k1++)
			{
				Max[k1]=ReturnMaxType(System.Convert.ToInt32(type),"and (sub_cbh='" + a_ctfw[k1].Replace("'","''") + "')","");
				// The cast truncates, so each share rounds down; checked throws on overflow.
				tt1[k1]=checked((int)(ts * System.Convert.ToDouble(a_ctbl[k1])));
			}
			for(int k2=0;k2<Max.Length;k2++)
			{
				tt2[k2]=Max[k2]-tt1[k2];
				// tt2 keeps the spare count from before clamping, and a share above what exists is
				// cut to Max.
				if(tt2[k2]<0) tt1[k2]=Max[k2];
			}
			for(int k3=0;k3<tt1.Length;k3++)	
			{
				o=o+tt1[k3];
			}
			// Shortfall goes one at a time to the first range with spare. E.g. ts=10, ratios
			// 0.55/0.45, Max 100/3: shares 5 and 4→3, sum 8, both extras go to range 0, giving
			// 7,3. If no range has spare, the total stays below ts.
			if(o<ts)
			{
				for(int i=0;i<ts-o;i++)
				{
					for(int j=0;j<tt2.Length;j++)
					{
						if(tt2[j]>0)
						{
							if(Max[j]>tt1[j])
							{
								tt1[j]=tt1[j] +1;
								break;
							}
						}
					}
				}
			}
			return tt1;
		}
		private string Sjxd4_Sjchou(string type,int ts,string mystr,string ndrate)
		{
			string rt="";
			try
			{
                if (ts <= 0) return "";
				// The three Sub_nd values, paired by position with the three percentages in
				// ndrate.
				int[] nd={19,179,180};
				string[] a1=ndrate.Split(':');
				int[] nd1=new int[3];
				int[] nd2=new int[3];
				int[] nd3=new int[3];
				int i=0;
				int j=0;
				// Used-index buffer shared by the ReturnTs calls below, sized for 150 picks.
				int[] a=new int[150];
				for(int z=0;z<nd1.Length;z++)
				{
					nd1[z]=ReturnMaxType(System.Convert.ToInt32(type),mystr,nd[z].ToString());
					nd2[z]=checked((int)(ts * (double.Parse(a1[z])/100)));
					nd3[z]=nd1[z]-nd2[z];
					if(nd3[z]<0) nd2[z]=nd1[z];
				}
				for(int y=0;y<nd2.Length;y++)
				{
					i=i+nd2[y];
				}
				// Same shortfall rule as ReturnChouNum, in difficulty order. E.g. ts=10 with
				// '33:33:34' gives 3,3,3, and the missing one goes to the first level with spare:
				// 4,3,3.
				if(i<ts)
				{
					for(int y1=0;y1<ts-i;y1++)
					{
						for(int y2=0;y2<nd3.Length;y2++)
						{
							if(nd3[y2]>0)
							{
								if(nd1[y2]>nd2[y2])
								{
									nd2[y2]=nd2[y2] +1;
									break;
								}
							}
						}
					}
				}
				for(int z1=0;z1<nd.Length;z1++)
				{
					// Substring(1) drops ReturnTs's leading comma, then each piece is re-prefixed
					// so the list stays comma-led.
					if(nd2[z1]>0) rt=rt + "," + ReturnTs(System.Convert.ToInt32(type),nd[z1],nd2[z1],0,mystr,"",a,j,0).Substring(1);
				}
				// With nothing drawn, '0'.Substring(1) yields an empty string, which TkChou skips;
				// otherwise the leading comma is dropped.
				if(rt.Length<1) rt="0";
				return rt.Substring(1);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				if(rt.Length<1)
				{
					rt="0";
					return rt;
				}
				else
				{
					return rt;
				}
			}
		}
		private void A_Int(ref int[] a)
		{
			for(int i=0;i<a.Length;i++)
			{
				// -1 never equals a row index, so cleared slots never cause a redraw in
				// ReturnIntCunZai.
				a[i]=-1;
			}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
