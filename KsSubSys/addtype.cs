/*
 * Dialog for adding one question type to a paper: the user picks a type, a question count, a
 * difficulty ratio and a score, and the choice is reported through the inherited static TempPam.
 * The combox and button helpers are constructed with the combo box, count spinner and ratio
 * controls, using the inherited Kmtk and ctfw values. Temp_Type holds the type values already
 * chosen, so a duplicate is refused. The caller reads TempPam after the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Data.SqlClient;

namespace KsSubSys
{
	/// <summary>
	/// addtype 的摘要说明。
	/// </summary>
	public class addtype:KsSubSys.StartRun
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.NumericUpDown UpDown1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox f1;
        private System.Windows.Forms.TextBox textBox2;
        private string Temp_Type;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

        private System.Windows.Forms.Button but1;
        private System.Windows.Forms.TextBox nd1;
		

		public addtype(string type)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			combox cob=new combox(1,comboBox1,KsSubSys.StartRun.Kmtk,UpDown1,KsSubSys.StartRun.ctfw);
            button but=new button(nd1,but1);
			this.Temp_Type=type;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(addtype));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.UpDown1 = new System.Windows.Forms.NumericUpDown();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.f1 = new System.Windows.Forms.TextBox();
            this.but1 = new System.Windows.Forms.Button();
            this.nd1 = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.UpDown1)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.but1);
			this.groupBox1.Controls.Add(this.nd1);
            this.groupBox1.Controls.Add(this.textBox2);
            this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.UpDown1);
			this.groupBox1.Controls.Add(this.comboBox1);
			this.groupBox1.Controls.Add(this.textBox1);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(200, 272);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
            // 
            // textBox2
            // 
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox2.Location = new System.Drawing.Point(48, 184);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(40, 21);
            this.textBox2.TabIndex = 11;
            this.textBox2.Text = "";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 192);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(48, 23);
            this.label5.TabIndex = 10;
            this.label5.Text = "分值：";
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Location = new System.Drawing.Point(104, 240);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(48, 23);
			this.button2.TabIndex = 9;
			this.button2.Text = "取消";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(40, 240);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(56, 23);
			this.button1.TabIndex = 8;
			this.button1.Text = "确定";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// UpDown1
			// 
			this.UpDown1.Location = new System.Drawing.Point(48, 112);
			this.UpDown1.Name = "UpDown1";
			this.UpDown1.ReadOnly = true;
			this.UpDown1.Size = new System.Drawing.Size(40, 21);
			this.UpDown1.TabIndex = 7;
			this.UpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// comboBox1
			// 
			this.comboBox1.Location = new System.Drawing.Point(48, 72);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(144, 20);
			this.comboBox1.TabIndex = 5;
			this.comboBox1.Text = "comboBox1";
			// 
			// textBox1
			// 
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBox1.Location = new System.Drawing.Point(48, 24);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(144, 21);
			this.textBox1.TabIndex = 4;
			this.textBox1.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 120);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(48, 16);
			this.label4.TabIndex = 3;
			this.label4.Text = "题数：";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 160);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(48, 23);
			this.label3.TabIndex = 2;
			this.label3.Text = "系数：";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 80);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "类型：";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "标题：";
			// 
			// f1
			// 
			this.f1.Location = new System.Drawing.Point(0, 0);
			this.f1.Name = "f1";
			this.f1.TabIndex = 0;
			this.f1.Text = "";
            // 
            // but1
            // 
            this.but1.Location = new System.Drawing.Point(128, 152);
            this.but1.Name = "but1";
            this.but1.Size = new System.Drawing.Size(24, 22);
            this.but1.TabIndex = 168;
            this.but1.Text = "》";
            // 
            // nd1
            // 
            this.nd1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nd1.Location = new System.Drawing.Point(48, 152);
            this.nd1.Name = "nd1";
            this.nd1.ReadOnly = true;
            this.nd1.Size = new System.Drawing.Size(80, 21);
            this.nd1.TabIndex = 167;
            this.nd1.Text = "50:30:20";
            this.nd1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// addtype
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(210, 288);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "addtype";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "增加题类型";
			this.Load += new System.EventHandler(this.addtype_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.UpDown1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void button2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			string title="";
			int numid=0;
			string type="";
            string ndrate="";
			try
			{
				// A SelectedValue of '0' means no type was chosen. A null SelectedValue throws,
				// and the catch reports it as a fill error.
				if(comboBox1.SelectedValue.ToString()!="0")
				{
					// Temp_Type must put '|' before each value. For example, with '|3|5' the text
					// '|3|5|' contains '|5|', so value 5 is refused and value 4 is accepted.
					if((Temp_Type+"|").IndexOf("|"+comboBox1.SelectedValue.ToString()+"|")<=-1)
					{
                        ndrate=nd1.Text;
						if(UpDown1.Value>0)
						{
							numid=Convert.ToInt32(UpDown1.Value.ToString());
							if(textBox1.Text.Length>0)
								title=textBox1.Text;
							else
							    title=syspublic.comboboxtext(comboBox1,comboBox1.SelectedValue.ToString());
							type=comboBox1.SelectedValue.ToString();
							// Produces, for example, 'Choice|10|3|50:30:20|2'. When the title box
							// is empty, the combo text for the selected value is used. A
							// non-numeric score throws before TempPam is assigned, so the dialog
							// stays open.
							TempPam=title+"|"+numid+"|"+type+"|"+ndrate+"|"+Convert.ToInt32(textBox2.Text);
							this.Close();
						}
						else
						{
							MessageBox.Show("试题选择题型有误或题数为零","系统提示",MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}
					}
					else
						MessageBox.Show("对不起，该题型已经被选择!","系统提示",MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
					MessageBox.Show("请选择题型!","系统提示",MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch
			{
				MessageBox.Show("试题数值填充错误！","系统提示",MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void addtype_Load(object sender, System.EventArgs e)
		{
			// Because TempPam is cleared here, closing without confirming leaves it empty.
			TempPam="";
		}
	}
}
