using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace KsSubSys
{
	/// <summary>
	/// combox 题型下拉框：列出题型，选定题型后题数上限为可抽试题数。
	/// </summary>
	public class combox
	{
		private ComboBox cob;
		private NumericUpDown UpDown;
		private string Kmtk;
		private string ctfw;

		public combox(int flag,ComboBox cob,string Kmtk,NumericUpDown UpDown,string ctfw)
		{
			this.cob=cob;
			this.UpDown=UpDown;
			this.Kmtk=Kmtk;
			this.ctfw=ctfw;
			ZenvoFen db=new ZenvoFen();
			db.SearchParameter="select Type_ID,Type_Name from Sub_Type order by Type_ID";
			DataTable dt=db.GetDataTableBySearch();
			DataRow dr=dt.NewRow();
			dr[0]=0;
			dr[1]="请选择题型";
			dt.Rows.InsertAt(dr,0);
			cob.DropDownStyle=ComboBoxStyle.DropDownList;
			cob.DisplayMember="Type_Name";
			cob.ValueMember="Type_ID";
			cob.DataSource=dt;
			cob.SelectedIndexChanged+=new EventHandler(this.cob_SelectedIndexChanged);
		}

		private void cob_SelectedIndexChanged(object sender,EventArgs e)
		{
			UpDown.Maximum=0;
			if(cob.SelectedValue==null || cob.SelectedValue.ToString()=="0") return;
			SqlConnection conn=new SqlConnection(new ZenvoFen().GetSqlStr());
			try
			{
				conn.Open();
				SqlCommand cmd=new SqlCommand("select count(sub_ID) from subject_Kcfl_" + Kmtk + " where Sub_sfsh=0 and Sub_type=@Sub_type" + syspublic.ReturnTkFwSql(ctfw,"sub_cbh"),conn);
				cmd.Parameters.AddWithValue("@Sub_type",cob.SelectedValue.ToString());
				UpDown.Maximum=Convert.ToInt32(cmd.ExecuteScalar());
			}
			catch
			{}
			finally
			{
				conn.Close();
			}
		}
	}
}
