// Tests of KsSubSys, run against the SQL Server stand-in in stubs/, which this runner starts on
// a fresh database and stops. Run under Xvfb: forms are made, and no test may meet a MessageBox.
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using KsSubSys;

class Tests : StartRun
{
	const string Server = "127.0.0.1,14333";
	static int passed, failed;

	[STAThread]
	static int Main()
	{
		// Opens the display before the stand-in and the data tests start their threads; opened
		// after them, Mono's first connection to Xvfb now and then failed.
		new Form().Dispose();
		// Four levels above the build output directory is taken as the repository root, which
		// holds stubs/ and KsSubSys/.
		string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
		string db = Path.Combine(Path.GetTempPath(), "kssubsys-test-" + Guid.NewGuid().ToString("N") + ".db");
		Process stub = Process.Start(new ProcessStartInfo("mono", "\"" + root + "/stubs/SqlServerStub/bin/Release/net48/SqlServerStub.exe\" \"" + db + "\" \"" + root + "/KsSubSys/KsSubSys.sql\" 14333") { UseShellExecute = false, RedirectStandardOutput = true });
		try
		{
			stub.StandardOutput.ReadLine();
			UseStub();
			Run("data: SearchParameter shorthand, plain SQL and '|' lists", SearchParameterForms);
			Run("data: ReturnBool, ReturnRowCount, ReturnRowCountStr", ReturnCounts);
			Run("data: stored procedures write and read", StoredProcedures);
			Run("data: ReturSQLint gives rows affected", ReturSQLintCounts);
			Run("data: Encrypt and Decrypt", EncryptDecrypt);
			Run("data: a bad query or no server gives null or 0", DataErrorPaths);
			Run("login: the demo account through Form1", LoginThroughForm1);
			Run("login: -1, -2, -3 and -4 with their logs", LoginFailures);
			Run("services: OpenEvildLog and inter_pro_worry write their rows", LogServices);
			Run("rules: CheckMenuPower", MenuPower);
			Run("rules: CheckManqx, CheckManqxtk and CheckTkQx", ManagerAndBankRights);
			Run("wizard: sjxd3 adds a section through addtype and opens sjxd4", WizardSetUp);
			Run("draw: random draw by category share, difficulty and least use", RandomDraw);
			Run("draw: manual mode gives the section without questions", ManualDraw);
			Run("draw: ReturnChouNum truncates, tops up and skips a short category", ChouNumRules);
			Run("draw: the difficulty split tops up and stops at what there is", DifficultySplit);
			Run("paper: Sjpb shows the titles and the drawn questions", PaperShowsQuestions);
			Run("start: Main reads SET.ini and runs Form1", MainReadsSetIni);
		}
		finally
		{
			stub.Kill();
			stub.WaitForExit();
			File.Delete(db);
		}
		Console.WriteLine(passed + " passed, " + failed + " failed");
		return failed == 0 ? 0 : 1;
	}

	static void Run(string name, Action test)
	{
		try
		{
			test();
			passed++;
			Console.WriteLine("ok   " + name);
		}
		catch (Exception e)
		{
			failed++;
			// Methods invoked by reflection throw TargetInvocationException, so the inner
			// exception carries the message worth reporting.
			Console.WriteLine("FAIL " + name + ": " + (e.InnerException ?? e).Message);
		}
	}

	static void Check(bool ok, string what)
	{
		if (!ok) throw new Exception(what);
	}

	static void UseStub()
	{
		ZenvoFen.serverip = Server;
		ZenvoFen.serverInter = Server;
		ZenvoFen.serverDb = "KsSubSys";
		ZenvoFen.serverUser = "sa";
	}

	static object Call(object o, string name, params object[] args)
	{
		// Only non-public instance methods are found. A public or static name gives null, and
		// Invoke on null then throws, which Run reports as a failure.
		return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
	}

	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	static int Count(string table)
	{
		// Used as a before-and-after count, so the checks hold whatever rows earlier checks left
		// behind.
		return new ZenvoFen().ReturnRowCount("select count(*) from " + table);
	}

	static DataTable Questions(string ids)
	{
		ZenvoFen db = new ZenvoFen();
		// Uses the "table,condition" shorthand that SearchParameterForms exercises; ids is a comma
		// list such as "101,102", as TkChou and Sjxd4_Sjchou return.
		db.SearchParameter = "subject_Kcfl_1,sub_ID in (" + ids + ")";
		return db.GetDataTableBySearch();
	}

	static int Rows(DataTable t, string filter)
	{
		return t.Select(filter).Length;
	}

	static void SearchParameterForms()
	{
		ZenvoFen db = new ZenvoFen();
		// A shorthand part and a plain query joined by '|' give one table each, in that order.
		db.SearchParameter = "Sub_Type,Type_ID>1|select Type_Name from Sub_Type where Type_ID=1";
		DataSet ds = db.GetDataSetBySearch();
		Check(ds.Tables.Count == 2 && ds.Tables[0].Rows.Count == 2, "two tables, the first with two types");
		Check(ds.Tables[1].Rows[0][0].ToString() == "单项选择题", "the plain query's row");
		db.SearchParameter = "Sub_Type";
		Check(db.GetDataViewBySearch().Count == 3, "the whole table by its name");
	}

	static void ReturnCounts()
	{
		ZenvoFen db = new ZenvoFen();
		Check(db.ReturnBool("select * from Sub_Type where Type_ID=3"), "a row is there");
		Check(!db.ReturnBool("select * from Sub_Type where Type_ID=9"), "no row");
		Check(db.ReturnRowCount("select count(*) from subject_Kcfl_1 where Sub_type=1") == 18, "18 single-choice questions");
		Check(db.ReturnRowCountStr("select Type_Name from Sub_Type where Type_ID=3") == "判断题", "the first cell as text");
		Check(db.ReturnRowCountStr("select Type_Name from Sub_Type where Type_ID=9") == "0", "no row gives \"0\"");
	}

	static void StoredProcedures()
	{
		ZenvoFen db = new ZenvoFen();
		int before = Count("OperateLog");
		// Pairs are "@name,value" joined by '|'. SqlStroreSearch below takes a different pair
		// separator as its third argument.
		db.SqlStroreInUpDel("Insert_Operate", "@User_ID,7|@DO_COM,pc|@DO_IP,127.0.0.1|@DO_Event,存储过程");
		Check(Count("OperateLog") == before + 1, "SqlStroreInUpDel wrote a row");
		Check(db.ReturnRowCountStr("select DO_Event from OperateLog where User_ID=7") == "存储过程", "with its values");
		DataSet ds = db.SqlStroreSearch("Insert_Operate", "@User_ID#8|@DO_COM#pc|@DO_IP#ip|@DO_Event#e", "#");
		Check(ds != null && Count("OperateLog") == before + 2, "SqlStroreSearch with its own separator ran the procedure");
		Check(db.SqlStroreSearch("Insert_Operate", "@User_ID,1,2") == null, "a pair of three parts gives null");
		Check(db.SqlStroreSearch("NoSuchProcedure", "@a,1") == null, "an unknown procedure gives null");
		Check(db.SqlStroreInUpDel("Insert_Operate", "@User_ID,7|@DO_COM,pc|@DO_IP,ip|@DO_Event,e") != null && db.SqlStroreInUpDel("NoSuchProcedure", "@a,1") == null, "SqlStroreInUpDel tells a failure from a success");
		// With a pool of one connection and a 2-second timeout, a connection that SqlStroreInUpDel
		// failed to release would make the next query wait and fail. ReturnRowCount would then
		// give 0 and the check would fail.
		ZenvoFen.serverip = Server + ";Max Pool Size=1;Connect Timeout=2";
		try
		{
			db.SqlStroreInUpDel("Insert_Operate", "@User_ID,9|@DO_COM,pc|@DO_IP,ip|@DO_Event,e");
			Check(db.ReturnRowCount("select count(*) from OperateLog where User_ID=9") == 1, "SqlStroreInUpDel gives its connection back to the pool");
		}
		finally
		{
			UseStub();
		}
	}

	static void ReturSQLintCounts()
	{
		// Setting sub_count to itself changes nothing, but every matched row still counts as
		// affected.
		Check(new ZenvoFen().ReturSQLint("update subject_Kcfl_1 set sub_count=sub_count where Sub_type=3") == 12, "12 rows");
	}

	static void EncryptDecrypt()
	{
		ZenvoFen db = new ZenvoFen();
		string secret = db.Encrypt("试卷abc", "KEY_HERE");
		Check(secret.Length > 0 && secret != "试卷abc", "encrypted to hex");
		Check(db.Decrypt(secret, "KEY_HERE") == "试卷abc", "decrypted back");
		Check(db.Encrypt("x", "short") == "" && db.Decrypt(secret, "OTHERKEY") == "", "a bad key gives an empty string");
	}

	static void DataErrorPaths()
	{
		ZenvoFen db = new ZenvoFen();
		db.SearchParameter = "select * from NoSuchTable";
		Check(db.GetDataTableBySearch() == null && db.GetDataViewBySearch() == null, "a bad query gives null");
		Check(db.ReturnRowCount("select count(*) from NoSuchTable") == 0, "and a count of 0");
		// Nothing listens on port 1 of loopback, so every connection attempt fails.
		ZenvoFen.serverip = "127.0.0.1,1";
		try
		{
			db.SearchParameter = "Sub_Type";
			Check(db.GetDataSetBySearch() == null, "no server: null");
			Check(db.ReturnRowCount("select count(*) from Sub_Type") == 0 && !db.ReturnBool("select * from Sub_Type"), "no server: 0 and false");
		}
		finally
		{
			UseStub();
		}
	}

	static void LoginThroughForm1()
	{
		int logs = Count("DetailLog"), users = Count("producte_user");
		Form1 f = new Form1();
		Field<TextBox>(f, "textBox1").Text = "teacher";
		Field<TextBox>(f, "textBox2").Text = "123456";
		// Presses the button by calling its private handler directly, with the form as sender.
		Call(f, "button1_Click", f, EventArgs.Empty);
		Check(User_ID == "1" && User_Zname == "演示教师", "the demo account's id and name");
		Check(Count("DetailLog") == logs + 1, "a DetailLog row");
		Check(Count("producte_user") == users + 1, "a producte_user row");
		Check(!Field<GroupBox>(f, "groupBox1").Visible, "the login boxes are put away");
		f.Dispose();
	}

	static void LoginFailures()
	{
		// A Tests instance is a StartRun, which gives the instance checks an object to run on; it
		// is disposed at the end.
		Tests t = new Tests();
		int evil = Count("EvildLog");
		Check(t.CheckPyClient("teacher", "654321") == -1, "wrong password: -1");
		Check(t.CheckPyClient("nobody", "123456") == -1, "unknown name: -1");
		Check(t.CheckPyClient("", "123456") == -2, "empty box: -2");
		Check(Count("EvildLog") == evil + 3, "each failure wrote an EvildLog row");
		// Adds an account whose name and password are stored through syspublic.TextAddWordPass.
		// Its other values are the ones the next check expects CheckPyClient to treat as disabled.
		new ZenvoFen().ReturSQLint("insert into UserTable values (2, '" + syspublic.TextAddWordPass("olduser") + "', '" + syspublic.TextAddWordPass("123456") + "', 'x', 'x', '', '', 0, '', '', '2', '0', '0', '')");
		Check(t.CheckPyClient("olduser", "123456") == -3, "disabled account: -3");
		ZenvoFen.serverip = "127.0.0.1,1";
		try
		{
			Check(t.CheckPyClient("teacher", "123456") == -4, "no database: -4");
		}
		finally
		{
			UseStub();
		}
		t.Dispose();
	}

	static void LogServices()
	{
		Tests t = new Tests();
		User_ID = "1";
		int operate = Count("OperateLog"), worry = Count("Sysworry");
		t.OpenEvildLog("打开试卷");
		Check(Count("OperateLog") == operate + 1 && new ZenvoFen().ReturnBool("select * from OperateLog where DO_Event='打开试卷'"), "an OperateLog row");
		inter_pro_worry("出错了", "Tests");
		Check(Count("Sysworry") == worry + 1 && new ZenvoFen().ReturnBool("select * from Sysworry where From_Name='Tests'"), "a Sysworry row");
		t.Dispose();
	}

	static void MenuPower()
	{
		Tests t = new Tests();
		User_dj = "2";
		// Entries are separated by '/', each a menu id, '?' and four '>'-separated flags. By the
		// expected values the flags are Read, Edit, Del and Add, so "12?0>1>0>1" gives 0, 1, 0, 1.
		User_qx = "1?1>0>1>0/12?0>1>0>1";
		Check(t.CheckMenuPower(12) && Read == "0" && Edit == "1" && Del == "0" && Add == "1", "menu 12's rights");
		// Looking up 1 must give the first entry's flags and not 12's, although "12" begins with
		// "1".
		Check(t.CheckMenuPower(1) && Read == "1" && Edit == "0" && Del == "1" && Add == "0", "menu 1 is not taken for 12");
		Check(!t.CheckMenuPower(2) && !t.CheckMenuPower(-1), "an unlisted menu and a negative id");
		User_dj = "1";
		Check(!t.CheckMenuPower(12), "a level-1 user");
		User_dj = "2";
		User_qx = "";
		Check(!t.CheckMenuPower(12), "no rights at all");
		t.Dispose();
	}

	static void ManagerAndBankRights()
	{
		Tests t = new Tests();
		User_dj = "1";
		// The mixed-case "Admin1" is expected to pass, so the name comparison must not depend on
		// case.
		User_Name = "Admin1";
		Check(t.CheckManqx() && !t.CheckManqxtk(), "admin1 manages the system");
		User_Name = "admin2";
		Check(!t.CheckManqx() && t.CheckManqxtk(), "admin2 manages the questions");
		Check(t.CheckTkQx("9", "0"), "level 1 may set questions anywhere");
		User_dj = "2";
		Check(!t.CheckManqx() && !t.CheckManqxtk(), "not at level 2");
		// Two banks separated by '/'. Bank 5 passes only with "1" as the second argument, and bank
		// 7 is not listed.
		User_tkqx = "3/5";
		Check(t.CheckTkQx("5", "1") && !t.CheckTkQx("5", "0") && !t.CheckTkQx("7", "1"), "a teacher's banks and add right");
		t.Dispose();
	}

	static void WizardSetUp()
	{
		Sjts = 0;
		tishu = 0;
		sjxd3 f = new sjxd3();
		f.Show();
		Field<TextBox>(f, "textBox1").Text = "01";
		Field<TextBox>(f, "textBox2").Text = "1";
		decimal multiMax = -1, singleMax = -1;
		// A WinForms timer ticks on this UI thread inside whatever message loop is running. That
		// lets it fill in and confirm the addtype form that button4_Click opens before that call
		// has returned. It stops itself on the first tick that finds the form.
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += delegate
		{
			addtype a = Application.OpenForms.OfType<addtype>().FirstOrDefault();
			if (a == null) return;
			timer.Stop();
			ComboBox cb = Field<ComboBox>(a, "comboBox1");
			NumericUpDown ud = Field<NumericUpDown>(a, "UpDown1");
			// Choosing index 2 and then index 1 reads UpDown1's maximum for each, and index 1
			// stays selected for the values set next.
			cb.SelectedIndex = 2;
			multiMax = ud.Maximum;
			cb.SelectedIndex = 1;
			singleMax = ud.Maximum;
			ud.Value = 3;
			Field<TextBox>(a, "textBox2").Text = "10";
			Call(a, "button1_Click", a, EventArgs.Empty);
		};
		timer.Start();
		Call(f, "button4_Click", f, EventArgs.Empty);
		Check(multiMax == 2 && singleMax == 9, "the count is bounded by the audited questions of the range");
		// The 3 is UpDown1's value and the 10 is addtype's textBox2.
		Check(Sjts == 1 && pam1 == "单项选择题|3|1|50:30:20|10" && tishu == 3, "the section from addtype's TempPam");
		Check(Kmtk == "1" && ctfw == "01" && Start_ctbl == "1", "the bank and the draw range");
		Check(Field<ListBox>(f, "listBox1").Items.Count == 1, "the section is listed");
		Call(f, "button1_Click", f, EventArgs.Empty);
		sjxd4 next = Application.OpenForms.OfType<sjxd4>().FirstOrDefault();
		Check(next != null && f.IsDisposed, "下一步 opens sjxd4");
		next.Dispose();
	}

	static sjxd4 NewDraw()
	{
		// Bank 1 with ranges 01 and 02 at shares 0.6 and 0.4. sjxd4_Load is called by hand because
		// the form is never shown.
		Kmtk = "1";
		ctfw = "01/02";
		Start_ctbl = "0.6/0.4";
		sjxd4 d = new sjxd4();
		Call(d, "sjxd4_Load", d, EventArgs.Empty);
		return d;
	}

	static void RandomDraw()
	{
		sjxd4 d = NewDraw();
		// Six questions split 6 × 0.6 = 3.6 and 6 × 0.4 = 2.4, which truncate to 3 and 2; the
		// first range takes the missing one, giving 4 and 2. In range 01, 40:40:20 of 4 is
		// 1.6/1.6/0.8, which becomes 1/1/0, and easy tops up to 3. In range 02, 0.8/0.8/0.4
		// becomes 0/0/0, so both questions are easy.
		string ids = (string)Call(d, "TkChou", "单项选择题|6|1|40:40:20|12");
		DataTable q = Questions(ids);
		Check(ids.Split(',').Length == 6 && q.Rows.Count == 6, "six distinct questions: " + ids);
		Check(Rows(q, "Sub_type=1 and sub_cbh='01'") == 4 && Rows(q, "sub_cbh='02'") == 2, "4 and 2 by the shares 0.6/0.4");
		Check(Rows(q, "sub_cbh='01' and Sub_nd=19") == 3 && Rows(q, "sub_cbh='01' and Sub_nd=179 and sub_count=0") == 1, "range 01: 3 easy (the used one last) and 1 unused medium");
		Check(Rows(q, "sub_cbh='02' and Sub_nd=19 and sub_count=0") == 2, "range 02: the 2 unused easy ones");
		Check(Field<string>(d, "TkTitle") == "|单项选择题( 共12分 )。 " && Field<string>(d, "TkType") == "|1", "the title and the type");
		d.Dispose();
	}

	static void ManualDraw()
	{
		sjxd4 d = NewDraw();
		Field<RadioButton>(d, "radioBut1").Checked = true;
		// With radioBut1 checked, TkChou draws nothing and gives "0" as the id list.
		Check((string)Call(d, "TkChou", "判断题|4|3|50:30:20|8") == "0", "no questions");
		Check(Field<string>(d, "TkTitle") == "|判断题( 共8分 )。 ", "the title is kept");
		d.Dispose();
	}

	static void ChouNumRules()
	{
		sjxd4 d = NewDraw();
		// The arguments mirror NewDraw's settings: a question type, a count, the range codes and
		// their shares.
		int[] n = (int[])Call(d, "ReturnChouNum", "1", 5, new[] { "01", "02" }, new[] { "0.5", "0.5" });
		Check(n[0] == 3 && n[1] == 2, "2.5 and 2.5 truncate to 2 and 2, the first tops up");
		n = (int[])Call(d, "ReturnChouNum", "2", 2, new[] { "01", "02" }, new[] { "0.5", "0.5" });
		Check(n[0] == 2 && n[1] == 0, "range 02 has no multiple-choice question, its share goes to 01");
		d.Dispose();
	}

	static void DifficultySplit()
	{
		sjxd4 d = NewDraw();
		// The third argument is a condition appended to the query, so here only range 01 is drawn
		// from.
		DataTable q = Questions((string)Call(d, "Sjxd4_Sjchou", "1", 4, " and (sub_cbh='01')", "40:40:20"));
		Check(q.Rows.Count == 4 && Rows(q, "Sub_nd=19") == 3 && Rows(q, "Sub_nd=179") == 1, "1.6/1.6/0.8 truncate to 1/1/0, easy tops up");
		// Asks for 3 medium questions, but range 01 has only the two audited ones. The ids come
		// back in either order.
		string ids = (string)Call(d, "Sjxd4_Sjchou", "2", 3, " and (sub_cbh='01')", "0:100:0");
		Check(ids == "201,202" || ids == "202,201", "only the two audited questions there are: " + ids);
		d.Dispose();
	}

	static void PaperShowsQuestions()
	{
		Kmtk = "1";
		// Each string holds one entry per section, separated by '|'. The second section's ids are
		// "0", as a manual draw gives, so none of its questions may appear.
		Sjpb p = new Sjpb("1|3", "101,102|0", "单项选择题( 共6分 )。 |判断题( 共4分 )。 ", 1, 0);
		string text = Field<TextBox>(p, "textBox1").Text;
		Check(text.Contains("单项选择题( 共6分 )") && text.Contains("判断题( 共4分 )"), "both titles");
		Check(text.Contains("单选题101") && text.Contains("单选题102") && !text.Contains("判断题301"), "the drawn questions only");
		p.Dispose();
	}

	static void MainReadsSetIni()
	{
		EventHandler close = null;
		// Main runs its own message loop and returns only when the application exits. This Idle
		// handler ends that loop once Form1 is open, and removes itself first so it acts once.
		close = delegate
		{
			if (Application.OpenForms.OfType<Form1>().Any())
			{
				Application.Idle -= close;
				Application.Exit();
			}
		};
		Application.Idle += close;
		// Main is found as a non-public static method. It overwrites the ZenvoFen server settings
		// with SET.ini's values, so UseStub must run afterwards.
		typeof(StartRun).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		Check(ZenvoFen.serverip == "127.0.0.1,1433" && ZenvoFen.serverDb == "KsSubSys" && ZenvoFen.serverUser == "sa", "SERVERNAME, SERVERDB, SERVERUSER");
		Check(ZenvoFen.serverInter == "127.0.0.1,1433", "SERVERINTER");
		UseStub();
	}
}
