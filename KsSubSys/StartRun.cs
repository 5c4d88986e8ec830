/*
 * Serves as the program entry point and as a base form whose static fields hold the logged-in
 * user, menu rights and exam-paper choices shared by every derived form. Main reads server
 * settings from SET.ini into ZenvoFen's static fields, then opens Form1 only if a named mutex can
 * be taken, so a second launch shows a warning instead. Derived forms call CheckPyClient to log
 * in; it fills the static User_ fields that CheckMenuPower, CheckManqx, CheckManqxtk and CheckTkQx
 * read afterwards. The settings must be loaded before any database call. Logging helpers pass a
 * 'name,value|name,value' list to ZenvoFen.SqlStroreInUpDel, while inter_pro_user and
 * inter_pro_worry insert directly over the GetSqlInter connection and ignore all errors.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net;
using System.Threading;
using System.Management;  
using System.IO;
using System.Data;
using System.Data.SqlClient;

namespace KsSubSys
{
	/// <summary>
	/// StartRun 的摘要说明。
	/// </summary>
	public class StartRun:System.Windows.Forms.Form
	{
		/// <summary>
		/// 变量定义及系统定义
		/// </summary>
		#region
		/// <summary>
		/// 登陆系统用户编号
		/// </summary>
		protected static string User_ID;

        /// <summary>
        /// Every field here is static, so a value set by one form is seen by every other form
        /// derived from StartRun for the life of the process.
        /// </summary>
        protected static bool tksucess=false;
        protected static bool jdsucess=false;
        protected static string InTkName="";   //进入题库名称
        protected static string InTkBh="";     //进入题库标号
        protected static bool CbSucess=false;   //进入成绩查看
        protected static bool JdSucess=false;   //进入节点选择
        protected static string JdName="";      //进入节点名称//sjname
        protected static string Jdbh="";        //进入节点标号
        protected static string Sjbh="";//进入试卷代号
        protected static string SjJdName="";//sjjdname
        protected static string SjJdBh="";//sjjdbh
        protected static string SjName=""; //sjname
        protected static int SjFen=0; //sjfen
        protected static string Sjnj=""; //试卷年级
        protected static int Sjts=0;    //sjts
        protected static string Kmtk=""; //试卷科目题库
        protected static double SjNd=0;  //sjnd
        protected static double Sjccxs=0;//sjccxs
	    protected static string Sjms="";//试卷描述
        protected static int Sjtime=0;  //考试时间
        public static string ctfw="";    //抽题范围
        public static string Start_ctbl="";   //试卷难度比例

        //临时的是
        protected static string pam1="";
        protected static string pam2="";
        protected static string pam3="";
        protected static string pam4="";
        protected static string pam5="";
        protected static string pam6="";
        protected static string pam7="";
        protected static string pam8="";
        protected static string pam9="";
        protected static string pam10="";
        protected static string pam11="";
        protected static string pam12="";
        protected static string pam13="";
        protected static string pam14="";
        protected static string pam15="";
        /// <summary>
        /// TempPam carries a dialog result back to its caller. addtype clears it on load and fills
        /// it as title|count|type|ratio|score only when confirmed, so an empty value means nothing
        /// was chosen.
        /// </summary>
        protected static string TempPam="";
        protected static int tishu=0;         //选的题数

        public static string ValueStr="";

        protected static int ctfs=2;//抽题方式
        protected static bool sffjt=false;//是否分级题组
        protected static int ts=0;
        protected static int sfgx=0;
        protected static string SysUserJdName="";
        protected static string SysUserJdBh="";
        protected static bool SysUserSuccess=false;

        protected static string TkSql=""; 
        protected static string MovieStr="";       
        protected static string PublicJd="";   
        protected static string PerFileName="";   
        protected static string PerFileBh="";   
        protected static bool PerFileFlag=false;   
        protected static string Temp_Path="c:\\";
        protected static string FileType=".mp3/.mp4/.swf";   
        protected static int FileLen=20;   
    
        protected static string tjbh="";   
        protected static string tjJdName="";
        protected static string tjJdBh="";
        protected static string MaxCJ="100";   
        protected static string MinCJ="0";   
        protected static string StuID="0"; 
        protected static string SJTJID="0";   
        protected static string SJTJTJ="";   
        protected static string QuerySJ="";
        protected static string QueryStu="";
        
        protected static string SJTJSql="";   
        protected static  string StuName="";   
        protected static  string SJTJName="";   
        protected static  string SJTJDate="";   
        protected static  string TJName="";   
        	
        
	      #endregion
        
        //**************************
        //登陆用户信息
        //**************************
		protected static string User_Name;
		protected static string User_Pass;
		protected static string User_Zname;
		protected static string User_bm;
		protected static string User_tkqx;
		protected static string User_TkRead;
		protected static string User_qx;
		protected static bool User_flag;
		protected static string User_dj;
		protected static string User_Ip;
		protected static string User_Man;
		protected static string User_UpFile;

		//**************************
		//菜单权限
		//**************************
		protected static string Read;
		protected static string Edit;
		protected static string Del;
		protected static string Add;

        //**************************
        //教师端变量声明
        //**************************
protected static string tj_SJID;
		//*主函数
		[STAThread]
		private static void Main()
		{
			// 导入系统配置文件
			string strLine ="";
			int i;
			// The settings file must sit beside the executable; without it the program stops
			// before any form opens.
			FileInfo iniFileInfo=new FileInfo(Application.StartupPath + "\\SET.ini");
			if (iniFileInfo.Exists)
			{
				StreamReader reader=iniFileInfo.OpenText();
				strLine=reader.ReadLine();
				while(strLine!=null)
				{
					// Keys are matched case-insensitively against the start of the trimmed line,
					// and the value is everything after the first '=' with no trimming:
					// 'ServerName = db1' yields ' db1' with a leading space. A later matching line
					// overwrites an earlier one.
					if(strLine.Trim().ToUpper().StartsWith("SERVERNAME"))
					{
						i = strLine.IndexOf("=",0,strLine.Length);
						if (i>-1)ZenvoFen.serverip = strLine.Substring(i+1,strLine.Length-i-1);
					}
					if(strLine.Trim().ToUpper().StartsWith("SERVERUSER"))
					{
						i = strLine.IndexOf("=",0,strLine.Length);
						if (i>-1)ZenvoFen.serverUser = strLine.Substring(i+1,strLine.Length-i-1);
					}
					if(strLine.Trim().ToUpper().StartsWith("SERVERINTER"))
					{
						i = strLine.IndexOf("=",0,strLine.Length);
						if (i>-1)ZenvoFen.serverInter = strLine.Substring(i+1,strLine.Length-i-1);
					}
					
					
					
					if(strLine.Trim().ToUpper().StartsWith("SERVERDB"))
					{
						i = strLine.IndexOf("=",0,strLine.Length);
						if (i>-1)ZenvoFen.serverDb  = strLine.Substring(i+1,strLine.Length-i-1);
					}
					strLine=reader.ReadLine();
				}
				reader.Close();
			}
			else
			{
				MessageBox.Show("系统主目录中SET文件不正确，无法启动系统！");
				return;
			}

			// 判断系统
		    Mutex m=new Mutex(false,"ThisShouldOnlyRunOnce");
			if(m.WaitOne(0,false))
			  Application.Run(new Form1());
			else
				MessageBox.Show("育仁助教应用程序已经启动!","系统提示",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			// Keeps the mutex reachable until Application.Run returns, so it is not collected and
			// released while the first instance is still running.
			GC.KeepAlive(m);
        }

        //*服务器使用期限控制，程序中登录页面前运行
        private static bool ServerSoft()
        {
            // Returns true once the usage period has passed. If the newest DetailLog Begin_Time
            // lies ahead of the clock, that time is compared with the fixed cutoff; otherwise the
            // current time is. A clock set back therefore still counts as expired when a logged
            // session already lies after the cutoff.
            DateTime dtTime=new DateTime();
            DateTime logTime=new DateTime();
            dtTime=Convert.ToDateTime("2007-5-30");
            ZenvoFen db=new ZenvoFen();
            db.SearchParameter="SELECT MAX(Begin_Time) FROM DetailLog";
            DataSet ds=db.GetDataSetBySearch();
            if(ds.Tables[0].Rows.Count>0)logTime=Convert.ToDateTime(ds.Tables[0].Rows[0][0].ToString());
            if(logTime>DateTime.Now)
                if(logTime>dtTime)
                    return true;
                else
                    return false;
            else
                if(System.DateTime.Now>dtTime)
                return true;
            else
                return false;

        }

        #region 函数处理

        /// <summary>
        /// These values are sent with each user record in inter_pro_user; ProductePtype is also the
        /// prefix of the fallback code in Mac_P_Bm.
        /// </summary>
        protected static string ProducteName="育仁助教2007.NET";
        protected static string ProducteWork="初中政治试用版";
        protected static string ProducteBm="6501048001";
        protected static string ProductePtype="ChAlD";
        /// <summary>
        /// 采用设备唯一编码，进行管取
        /// </summary>
        /// <returns></returns>
        protected static string Mac_P_Bm()
        {
            string procId="",diskN="",macA="";
            try
            {

                ManagementClass mcpu = new ManagementClass("Win32_Processor");   
                ManagementObjectCollection cpui=mcpu.GetInstances();                
                // With several processors, the last one enumerated supplies the id.
                foreach(ManagementObject objMgt   in   cpui)   
                    procId=objMgt.Properties["ProcessorId"].Value.ToString();

                ManagementClass mcd = new ManagementClass("Win32_DiskDrive");   
                ManagementObjectCollection cdi=mcd.GetInstances();   
                foreach(ManagementObject objMgt   in   cdi)   
                {   
                    diskN = (string)(objMgt.Properties["Model"].Value);   
                    // Only the first disk drive is used.
                    break;   
                }

                ManagementClass mcnc = new ManagementClass("Win32_NetworkAdapterConfiguration");   
                ManagementObjectCollection cnci=mcnc.GetInstances();
                foreach(ManagementObject objMgt   in   cnci)   
                {   
                    // Of the IP-enabled adapters, the last one enumerated supplies the MAC
                    // address.
                    if((bool)objMgt["IPEnabled"])   
                        macA=objMgt["MacAddress"].ToString();                     
                }

                // Multiplication is unchecked by default, so large hashes wrap around and can be
                // negative, which puts a minus sign inside the code. A processor id or disk model
                // shorter than four characters makes Substring throw, and the catch path is taken
                // instead.
                return ((procId.Substring(procId.Length-4,4).GetHashCode()*6).ToString()+"-"+(diskN.Substring(diskN.Length-4,4).GetHashCode()*3).ToString()+(macA.GetHashCode()*7).ToString());   
            }
            catch
            {
                // On any failure, the code is the product type prefix plus the MAC part, using
                // whatever macA held when the exception occurred.
                return (ProductePtype+"-"+(macA.GetHashCode()*7).ToString());
            }
        }

        /// <summary>
        /// 文字解密，使用系统专有的方法
        /// </summary>
        /// <param name="pToDecrypt">要解密的文字，为空则输出空</param>
        /// <returns></returns>
        private static string TextWordPass(string pToDecrypt)
        {
            // An empty string returns empty without calling Decrypt; a null argument throws here.
            if(pToDecrypt.Length<1)return "";
            ZenvoFen db=new ZenvoFen();
            bool b=true;
            string temp="";
            string ss="q,w,e,r,t,y,u,i,o,p,a,s,d,f,g,h,j,k,l,z,x,c,v,b,n,m,1,2,3,4,5,6,7,8,9,>,·,-,0";
            string rr="2,o,i,u,y,3,r,9,w,4,l,k,@,h,1,f,5,s,a,6,n,7,c,v,8,z,g,p,t,q,d,m,b,x,e,j,0,>,*";
            string[] s=ss.Split(',');
            string[] r=rr.Split(',');
            for(int i=0;i<pToDecrypt.Length;i++)
            {
                // b records whether any table entry matched, so characters outside the table are
                // copied unchanged.
                b=true;
                for(int j=0;j<s.Length;j++)
                    if(pToDecrypt.Substring(i,1).ToLower()==r[j])   
                    {
                        b=false;
                        temp+=s[j].ToUpper();
                    }
                if(b)temp+=pToDecrypt.Substring(i,1);
            }
            return db.Decrypt(temp,"KEY_HERE");
            
        
        }

        /// <summary>
        /// 客户密码验证模块，在系统主动登录时，进行平台验证
        /// </summary>
        /// <param name="UserName">客户名</param>
        /// <param name="UserPass">客户密码</param>
        /// <returns>验证结果，用户编号：验证成功；-1：密码错误；-2：输入的内容不全；-3：客户账户已过期；-4：传输错误</returns>
        protected int CheckPyClient(string UserName,string UserPass)
        {
            // A null argument throws here, outside the try block, instead of returning -4.
            if(UserName.Length< 1 || UserPass.Length < 1)
            {
                CreatEvildLog(UserName,"强行空用户名或空密码进入系统");
                return -2;
            }

            try
            {
                ZenvoFen sq=new ZenvoFen();
                // Names are stored encoded (column 1 is decoded with TextWordPass below), so the
                // typed name is encoded before the lookup, and single quotes are doubled for the
                // filter text.
                sq.SearchParameter="UserTable,User_Name='"+syspublic.TextAddWordPass(UserName).Replace("'","''")+"'";
                DataView aview=sq.GetDataViewBySearch();
                if(aview.Count<1)
                {
                    CreatEvildLog(UserName,"强行错误用户名或密码进入系统");
                    return -1;
                }
                
                DataRowView drv=aview[0];
                // Columns are read by position, so UserTable's column order must match these
                // indexes; columns 8 and 9 are not read.
                User_ID=drv[0].ToString();
                User_Name=TextWordPass(drv[1].ToString());
                User_Pass=TextWordPass(drv[2].ToString());
                User_Zname=drv[3].ToString();
                User_bm=drv[4].ToString();
                User_tkqx=drv[5].ToString();
                User_qx=drv[6].ToString();
                // Convert.ToBoolean accepts only 'True' or 'False' text in any case; anything else
                // throws, and the method returns -4.
                User_flag=Convert.ToBoolean(drv[7].ToString());
                User_dj=drv[10].ToString();
                // User_Ip receives the local host name, not an address; the log methods send it as
                // the computer name.
                User_Ip=Dns.Resolve("localhost").HostName;
                User_TkRead=drv[13].ToString();
                User_Man=drv[11].ToString();
                User_UpFile=drv[12].ToString();
            
                if(!User_flag)
                {
                    CreatEvildLog(UserName,"强行过期用户名进入系统");
                    return -3;
                }

                // The case-sensitive comparison is against the decoded stored password.
                if(User_Pass!=UserPass)
                {
                    CreatEvildLog(UserName,"强行错误用户名或密码进入系统");
                    return -1;
                }

                //生成登陆日志表
                CreatDenglu();
                // Deleting the row view affects only the in-memory table; the static fields
                // already hold its values.
                drv.Delete();

                // User_ID must be numeric text. Otherwise the conversion throws and -4 is returned
                // after the login log has already been written.
                return Convert.ToInt32(User_ID);
            }
            catch(Exception err)
            {
                CreatEvildLog(UserName,"系统出项传输错误"+err.Message);
                return -4;
            }
        }

        //*产生客户登陆日志
        private void CreatDenglu()
        {
            ZenvoFen df=new ZenvoFen();
            System.Text.StringBuilder svList=new System.Text.StringBuilder("");
            svList.Append("@User_ID,");
            svList.Append(User_ID);
            svList.Append("|@Computer_Name,");
            svList.Append(User_Ip);
            svList.Append("|@Computer_IP,");
            svList.Append(HostIPreturn());
            svList.Append("|@Begin_Time,");
            svList.Append(DateTime.Now);
            svList.Append("|@End_Time,");
            svList.Append(DateTime.Now);
            df.SqlStroreInUpDel("Inser_Delog",svList.ToString());
        }

        //*生成系统允许错误日志
        private void CreatEvildLog(string UserName,string Event)
        {
            ZenvoFen df=new ZenvoFen();
            System.Text.StringBuilder svList=new System.Text.StringBuilder("");
            svList.Append("@Evild_Name,");
            svList.Append(UserName);
            svList.Append("|@Evild_Time,");
            svList.Append(DateTime.Now);
            svList.Append("|@Evild_Event,");
            svList.Append(Event);
            svList.Append("|@Evild_CName,");
            svList.Append(Dns.Resolve("localhost").HostName);
            svList.Append("|@Evild_IP,");
            svList.Append(HostIPreturn());
            df.SqlStroreInUpDel("Inser_EvildLog",svList.ToString());
        }

        //*生成系统客户端操作日志
        protected void OpenEvildLog(string dEvent)
        {
            ZenvoFen df=new ZenvoFen();
            System.Text.StringBuilder svList=new System.Text.StringBuilder("");
            svList.Append("@User_ID,");
            svList.Append(User_ID);
            svList.Append("|@DO_COM,");
            svList.Append(User_Ip);
            svList.Append("|@DO_IP,");
            svList.Append(HostIPreturn());
            svList.Append("|@DO_Event,");
            svList.Append(dEvent);
            df.SqlStroreInUpDel("Insert_Operate",svList.ToString());
        }

        /// <summary>
        /// 检测客户端菜单权限处理方法，通常主窗口调用
        /// </summary>
        /// <param name="Menu_Id">菜单定义ID号</param>
        /// <returns>True：具备访问权限；false：不具备访问权限</returns>
        protected bool CheckMenuPower(int Menu_Id)
        {
            if(Menu_Id<0)return false;
            
            // Level '1' users are refused here, although CheckTkQx lets them through
            // unconditionally.
            if(User_dj=="1")return false;
            
            if(User_qx.Length<1)
                return false;
            string[] sh=syspublic.StringSplit(User_qx,"/");
            foreach(string ss in sh)
            {
                string[] ps=syspublic.StringSplit(ss,"?");
                if(ps[0]==Menu_Id.ToString())
                {
                    // An entry with fewer than four '>' parts throws an index error.
                    string[] ah=syspublic.StringSplit(ps[1],">");
                    Read=ah[0];
                    Edit=ah[1];
                    Del=ah[2];
                    Add=ah[3];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 管理员权限控制
        /// </summary>
        /// <returns>是否具有管理权限，true:具有，false：不具备管理权限</returns>
        protected bool CheckManqx()
        {
            // Both conditions are required: level '1', and syspublic.ReturnStrbj on the
            // lower-cased name with 'admin1'.
            if(User_dj=="1" && syspublic.ReturnStrbj(User_Name.ToLower(),"admin1")) return true;
            return false;
        }

        /// <summary>
        /// 出题管理员权限控制是
        /// </summary>
        /// <returns>是否具有管理权限，true:具有，false：不具备管理权限</returns>
        protected bool CheckManqxtk()
        {
            // Same rule as CheckManqx, tested with 'admin2' instead.
            if(User_dj=="1" && syspublic.ReturnStrbj(User_Name.ToLower(),"admin2")) return true;
            return false;
        }

        /// <summary>
        /// 教师用户，出题权限控制
        /// </summary>
        /// <param name="TreeNode">树节点</param>
        /// <param name="AddPower">增加权限</param>
        /// <returns>具有出题权限，true:具有，false：不具备管理权限</returns>
        protected bool CheckTkQx(string TreeNode,string AddPower)
        {
            // Level '1' passes with no further check. Otherwise AddPower must parse as a positive
            // integer (non-numeric text throws), and TreeNode must occur in User_tkqx. The test is
            // a substring search, so node '12' is found in a list holding '123'.
            if(User_dj=="1")return true;
            if(Convert.ToInt32(AddPower)<=0)return false;
            if(User_tkqx.IndexOf(TreeNode)<= -1)return false;
            return true;
        }

        /// <summary>
        /// 返回计算机IP 地址
        /// </summary>
        /// <returns>计算机的IP</returns>
        protected string HostIPreturn()
        {
            try
            {
                //取得计算机 IP
                System.Net.IPHostEntry he = Dns.Resolve(System.Environment.MachineName);
                return he.AddressList[0].ToString();
            }
            catch
            {
                return "";
            }
        }

        //*此方法目的向网站传输用户信息
        protected void inter_pro_user()
        {
            // Inserts one row into producte_user with parameterised values. No column list is
            // given, so the values must follow the table's column order. Failures are ignored, and
            // the connection is closed in finally.
            SqlConnection sqlConn=null;
            try
            {
                ZenvoFen ct=new ZenvoFen();
                SqlCommand cmd=null;
                string css="insert into producte_user values (@User_Name,@Host_IP,@Host_Name,@Producte_Work,@Producte_Name,@User_Zname,@Do_Time)";
                sqlConn=new SqlConnection(ct.GetSqlInter());
                sqlConn.Open();
                cmd = new SqlCommand(css,sqlConn);
                cmd.Parameters.AddWithValue("@User_Name",User_Name ?? "");
                cmd.Parameters.AddWithValue("@Host_IP",HostIPreturn());
                cmd.Parameters.AddWithValue("@Host_Name",Dns.Resolve("localhost").HostName);
                cmd.Parameters.AddWithValue("@Producte_Work",ProducteWork ?? "");
                cmd.Parameters.AddWithValue("@Producte_Name",ProducteName ?? "");
                cmd.Parameters.AddWithValue("@User_Zname",User_Zname ?? "");
                cmd.Parameters.AddWithValue("@Do_Time",System.DateTime.Now.ToString());
                cmd.ExecuteNonQuery();
            }
            catch
            {}
            finally
            {
                if(sqlConn!=null) sqlConn.Close();
            }
        }

        //*此方法记录系统错误信息
        protected static void inter_pro_worry(string message,string fromName)
        {
            SqlConnection sqlConn=null;
            try
            {
                ZenvoFen ct=new ZenvoFen();
                SqlCommand cmd=null;
                string css="insert into Sysworry values (@Message,@Do_Time,@From_Name)";
                sqlConn=new SqlConnection(ct.GetSqlInter());
                sqlConn.Open();
                cmd = new SqlCommand(css,sqlConn);
                cmd.Parameters.AddWithValue("@Message",message ?? "");
                cmd.Parameters.AddWithValue("@Do_Time",System.DateTime.Now.ToString());
                cmd.Parameters.AddWithValue("@From_Name",fromName ?? "");
                cmd.ExecuteNonQuery();
            }
            catch
            {}
            finally
            {
                if(sqlConn!=null) sqlConn.Close();
            }
        }
        #endregion
	}
}
