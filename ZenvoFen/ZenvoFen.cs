/*
 * Wraps SQL Server access for a WinForms program. The static server fields, which the caller sets,
 * feed GetSqlStr, and every query method builds a fresh connection through GetSqlConn for that one
 * call. Callers either set SearchParameter, which turns a '|'-separated list of table and filter
 * pairs into SELECT statements for the GetXxxBySearch methods, or pass SQL text or a stored
 * procedure name straight in. Stored procedure parameters arrive as one "name,value|name,value"
 * string. Failures come back as null, false, 0, an empty string or a message box, not as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

public  class ZenvoFen
{
    /// <summary>
    /// Holds the statement list built by the SearchParameter setter. An empty value makes the three
    /// GetXxxBySearch methods return null without touching the database.
    /// </summary>
    private string MySearchParameter = "";
    /// <summary>
    /// These connection settings are static, so all instances share them. GetSqlStr reads them on
    /// each call, so they must be assigned before any query runs.
    /// </summary>
    public static string serverip;
    public static string serverUser;
    public static string serverDb;
    public static string serverInter;

    public ZenvoFen()
	{
        
	}

    /// <summary>
    /// Only suppresses finalization and releases nothing. The instance holds just a string, and
    /// each query creates its own connection.
    /// </summary>
    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Creates the connection without opening it. A connection string that SqlConnection cannot
    /// parse throws in the constructor, and that is turned into null, which every caller checks (or
    /// hits) before opening.
    /// </summary>
    private SqlConnection GetSqlConn()
    {
        SqlConnection vConn;
        try
        {
            string vSqlStr = GetSqlStr();
            vConn = new SqlConnection(vSqlStr);
        }
        catch (Exception)
        {
            vConn = null;
        }
        return vConn;
    }

    /// <summary>
    /// Built fresh from the static server fields on every call, so changing them affects the next
    /// query without recreating the object.
    /// </summary>
    public string GetSqlStr()
    {
        string vSqlStr;

        vSqlStr = "server=" + serverip + ";database=" + serverDb + ";uid=" + serverUser + ";pwd=";
        return vSqlStr;
    }

    public string GetSqlInter()
    {
        string vSqlStr = "server=" + serverInter + ";database=example_db;uid=example_user;pwd=<password>";
        return vSqlStr;
    }

    /// <summary>
    /// Write-only. Each '|'-separated part is either kept as is, if it contains "select" in any
    /// letter case, or expanded into a SELECT. For example "Orders,Id=5|Customers" becomes "Select
    /// * From Orders Where Id=5|Select * From Customers". Only the first comma splits the table
    /// from the filter, so later commas stay in the WHERE text.
    /// </summary>
    public string SearchParameter
    {
        set
        {
            // A blank value returns early and leaves any previously built statement list in place.
            if (value.Trim().Length < 1)
            {
                return;
            }
            StringBuilder vBuilder = new StringBuilder("");
            string[] vParts = value.Trim().Split('|');
            int vLast = vParts.GetLength(0) - 1;
            try
            {
                for (int i = 0; i <= vLast; i++)
                {
                    // Each part is preceded by a separator, so the string starts with one extra
                    // '|'. The Remove after the loop strips it.
                    vBuilder.Append("|");
                    string vPart = vParts[i];
                    if (vPart.ToLower().IndexOf("select") < 0)
                    {
                        int vComma = vPart.IndexOf(",");
                        vBuilder.Append("Select * From ");
                        if (vComma > -1)
                        {
                            vBuilder.Append(vPart.Substring(0, vComma));
                            vBuilder.Append(" Where ");
                            vBuilder.Append(vPart.Substring(vComma + 1));
                        }
                        else
                        {
                            vBuilder.Append(vPart);
                        }
                    }
                    else
                    {
                        vBuilder.Append(vPart);
                    }
                }
                vBuilder.Remove(0, 1);
                MySearchParameter = vBuilder.ToString();
            }
            catch (Exception)
            {
                MySearchParameter = "";
            }
        }
    }

    /// <summary>
    /// The view and table variants pass the whole stored string as one command. Only
    /// GetDataSetBySearch splits it back on '|' into separate statements.
    /// </summary>
    public DataView GetDataViewBySearch()
    {
        if (MySearchParameter.Trim().Length < 1)
        {
            return null;
        }
        return ReturnDataViewBySQL(MySearchParameter);
    }

    public DataTable GetDataTableBySearch()
    {
        if (MySearchParameter.Trim().Length < 1)
        {
            return null;
        }
        return ReturnDataTableBySQL(MySearchParameter);
    }

    public DataSet GetDataSetBySearch()
    {
        if (MySearchParameter.Trim().Length < 1)
        {
            return null;
        }
        return ReturnDataSetBySQL(MySearchParameter);
    }

    /// <summary>
    /// Fills one table named "SQLSearchTable" and returns its DefaultView. Empty SQL, a missing
    /// connection or any error during open or fill yields null. The finally block closes the
    /// connection on every path after it is created.
    /// </summary>
    private DataView ReturnDataViewBySQL(string SqlParameter)
    {
        if (SqlParameter.Length < 1)
        {
            return null;
        }
        DataTable vTable = new DataTable();
        SqlConnection vConn = GetSqlConn();
        if (vConn == null)
        {
            return null;
        }
        try
        {
            vConn.Open();
            SqlDataAdapter vAdapter = new SqlDataAdapter(SqlParameter, vConn);
            vAdapter.Fill(vTable);
            vAdapter.Dispose();
            vTable.TableName = "SQLSearchTable";
            DataView vView = vTable.DefaultView;
            vTable.Dispose();
            return vView;
        }
        catch (Exception)
        {
            return null;
        }
        finally
        {
            vConn.Close();
        }
    }

    /// <summary>
    /// Same flow as ReturnDataViewBySQL but hands back the filled table itself. Null means empty
    /// input, no connection or a failed query, and an empty table means the query simply matched
    /// nothing.
    /// </summary>
    private DataTable ReturnDataTableBySQL(string SqlParameter)
    {
        if (SqlParameter.Length < 1)
        {
            return null;
        }
        DataTable vTable = new DataTable();
        SqlConnection vConn = GetSqlConn();
        if (vConn == null)
        {
            return null;
        }
        try
        {
            vConn.Open();
            SqlDataAdapter vAdapter = new SqlDataAdapter(SqlParameter, vConn);
            vAdapter.Fill(vTable);
            vAdapter.Dispose();
            vTable.TableName = "SQLSearchTable";
            return vTable;
        }
        catch (Exception)
        {
            return null;
        }
        finally
        {
            vConn.Close();
        }
    }

    /// <summary>
    /// Runs each '|'-separated statement on the same open connection and fills it into its own
    /// table. For example two statements give tables "SQLSearchTable0" and "SQLSearchTable1". If
    /// any one statement fails, the whole result is null rather than a partial set.
    /// </summary>
    private DataSet ReturnDataSetBySQL(string SqlParameter)
    {
        if (SqlParameter.Length < 1)
        {
            return null;
        }
        DataSet vSet = new DataSet();
        SqlConnection vConn = GetSqlConn();
        if (vConn == null)
        {
            return null;
        }
        SqlDataAdapter vAdapter = null;
        try
        {
            vConn.Open();
            string[] vParts = SqlParameter.Split('|');
            int vLast = vParts.GetLength(0) - 1;
            for (int i = 0; i <= vLast; i++)
            {
                vAdapter = new SqlDataAdapter(vParts[i], vConn);
                vAdapter.Fill(vSet, "SQLSearchTable" + i.ToString());
            }
            vAdapter.Dispose();
            return vSet;
        }
        catch (Exception)
        {
            return null;
        }
        finally
        {
            vConn.Close();
        }
    }

    /// <summary>
    /// True only when the query returns at least one row. Empty SQL, no connection and any query
    /// error all give false, so false does not tell a failure apart from "no rows".
    /// </summary>
    public bool ReturnBool(string SqlParameter)
    {
        if (SqlParameter.Length < 1)
        {
            return false;
        }
        DataTable vTable = new DataTable();
        SqlConnection vConn = GetSqlConn();
        if (vConn == null)
        {
            return false;
        }
        try
        {
            vConn.Open();
            SqlDataAdapter vAdapter = new SqlDataAdapter(SqlParameter, vConn);
            vAdapter.Fill(vTable);
            vAdapter.Dispose();
            vTable.TableName = "SQLSearchTable";
            if (vTable.Rows.Count > 0 & vTable != null)
            {
                return true;
            }
            return false;
        }
        catch (Exception)
        {
            return false;
        }
        finally
        {
            vConn.Close();
        }
    }

    /// <summary>
    /// Intended for scalar queries such as a COUNT. It returns the first column of the first row,
    /// converted with Conversions.ToInteger. No rows, empty input, no connection or a failure
    /// (including a value that cannot convert) all give 0.
    /// </summary>
    public int ReturnRowCount(string SqlParameter)
    {
        if (SqlParameter.Length < 1)
        {
            return 0;
        }
        DataTable vTable = new DataTable();
        SqlConnection vConn = GetSqlConn();
        if (vConn == null)
        {
            return 0;
        }
        try
        {
            vConn.Open();
            SqlDataAdapter vAdapter = new SqlDataAdapter(SqlParameter, vConn);
            vAdapter.Fill(vTable);
            vAdapter.Dispose();
            vTable.TableName = "SQLSearchTable";
            if (vTable.Rows.Count > 0 & vTable != null)
            {
                return Conversions.ToInteger(vTable.Rows[0][0]);
            }
            return 0;
        }
        catch (Exception)
        {
            return 0;
        }
        finally
        {
            vConn.Close();
        }
    }

    /// <summary>
    /// String form of ReturnRowCount with different signals. No rows gives "0", while empty input,
    /// no connection or an error gives null. A callable result therefore always means the query
    /// ran.
    /// </summary>
    public string ReturnRowCountStr(string SqlParameter)
    {
        if (SqlParameter.Length < 1)
        {
            return null;
        }
        DataTable vTable = new DataTable();
        SqlConnection vConn = GetSqlConn();
        if (vConn == null)
        {
            return null;
        }
        try
        {
            vConn.Open();
            SqlDataAdapter vAdapter = new SqlDataAdapter(SqlParameter, vConn);
            vAdapter.Fill(vTable);
            vAdapter.Dispose();
            vTable.TableName = "SQLSearchTable";
            if (vTable.Rows.Count > 0 & vTable != null)
            {
                return Conversions.ToString(vTable.Rows[0][0]);
            }
            return "0";
        }
        catch (Exception)
        {
            return null;
        }
        finally
        {
            vConn.Close();
        }
    }

    /// <summary>
    /// Runs a stored procedure with no parameters. The connection is never opened here, because
    /// SqlDataAdapter.Fill opens a closed connection itself and closes it again afterwards. Any
    /// exception leaves the result null.
    /// </summary>
    public DataSet SqlStroreFunciton(string SqlParameter)
    {
        DataSet vResult = null;
        try
        {
            SqlCommand vCmd = new SqlCommand();
            SqlDataAdapter vAdapter = new SqlDataAdapter();
            DataSet vSet = new DataSet();
            SqlConnection vConn = GetSqlConn();
            if (vConn == null)
            {
                return null;
            }
            vCmd.Connection = vConn;
            vCmd.CommandType = CommandType.StoredProcedure;
            vCmd.CommandText = SqlParameter;
            vAdapter.SelectCommand = vCmd;
            vAdapter.Fill(vSet);
            vResult = vSet;
        }
        catch (Exception)
        {
        }
        return vResult;
    }

    public DataSet SqlStroreSearch(string StroeName, string SqlParameter)
    {
        DataSet vResult = null;
        if (StroeName.Trim().Length < 1 | SqlParameter.Trim().Length < 1)
        {
            return vResult;
        }
        try
        {
            SqlCommand vCmd = new SqlCommand();
            SqlDataAdapter vAdapter = new SqlDataAdapter();
            DataSet vSet = new DataSet();
            SqlConnection vConn = GetSqlConn();
            if (vConn == null)
            {
                return null;
            }
            vCmd.Connection = vConn;
            vCmd.CommandType = CommandType.StoredProcedure;
            vCmd.CommandText = StroeName;
            string[] vParts = SqlParameter.Trim().Split('|');
            int vLast = vParts.GetLength(0) - 1;
            for (int i = 0; i <= vLast; i++)
            {
                string[] vPair = vParts[i].Trim().Split(',');
                // A pair with more than one comma aborts with null. A part with no comma has no
                // vPair[1], and the exception from that is caught, so the result is also null.
                if (vPair.Length > 2)
                {
                    return vResult;
                }
                vCmd.Parameters.AddWithValue(vPair[0], vPair[1]);
            }
            vAdapter.SelectCommand = vCmd;
            vAdapter.Fill(vSet);
            vResult = vSet;
        }
        catch (Exception)
        {
        }
        return vResult;
    }

    public DataSet SqlStroreSearch(string StroeName, string SqlParameter, string CutStr)
    {
        DataSet vResult = null;
        if (StroeName.Trim().Length < 1 | SqlParameter.Trim().Length < 1)
        {
            return vResult;
        }
        try
        {
            SqlCommand vCmd = new SqlCommand();
            SqlDataAdapter vAdapter = new SqlDataAdapter();
            DataSet vSet = new DataSet();
            SqlConnection vConn = GetSqlConn();
            if (vConn == null)
            {
                return null;
            }
            vCmd.Connection = vConn;
            vCmd.CommandType = CommandType.StoredProcedure;
            vCmd.CommandText = StroeName;
            string[] vParts = SqlParameter.Trim().Split('|');
            int vLast = vParts.GetLength(0) - 1;
            for (int i = 0; i <= vLast; i++)
            {
                string[] vPair = vParts[i].Trim().Split(CutStr.ToCharArray());
                if (vPair.Length > 2)
                {
                    return vResult;
                }
                vCmd.Parameters.AddWithValue(vPair[0], vPair[1]);
            }
            vAdapter.SelectCommand = vCmd;
            vAdapter.Fill(vSet);
            vResult = vSet;
        }
        catch (Exception)
        {
        }
        return vResult;
    }

    /// <summary>
    /// Executes a stored procedure for its side effects and returns the ExecuteNonQuery result
    /// boxed as an object. Null means blank input, no connection, a malformed name/value pair or an
    /// exception. The finally block closes the connection whenever one was created.
    /// </summary>
    public object SqlStroreInUpDel(string StroeName, string SqlParameter)
    {
        object vResult = null;
        if (SqlParameter.Trim().Length < 1 | StroeName.Trim().Length < 1)
        {
            return vResult;
        }
        SqlConnection vConn = null;
        try
        {
            SqlCommand vCmd = new SqlCommand();
            vConn = GetSqlConn();
            if (vConn == null)
            {
                return null;
            }
            vCmd.Connection = vConn;
            vCmd.CommandType = CommandType.StoredProcedure;
            vCmd.CommandText = StroeName;
            string[] vParts = SqlParameter.Trim().Split('|');
            int vLast = vParts.GetLength(0) - 1;
            for (int i = 0; i <= vLast; i++)
            {
                string[] vPair = vParts[i].Trim().Split(',');
                if (vPair.Length > 2)
                {
                    return vResult;
                }
                vCmd.Parameters.AddWithValue(vPair[0], vPair[1]);
            }
            // Unlike the search methods, no adapter opens the connection here, so it must be
            // opened explicitly before ExecuteNonQuery.
            vCmd.Connection.Open();
            vResult = vCmd.ExecuteNonQuery();
            vCmd.Dispose();
        }
        catch (Exception)
        {
        }
        finally
        {
            if (vConn != null)
            {
                vConn.Close();
            }
        }
        return vResult;
    }

    /// <summary>
    /// Parses parameters like SqlStroreInUpDel but reports the outcome to the user through message
    /// boxes instead of a value. It shows a warning for a pair with more than one comma, a success
    /// box after execution, or a failure box when any exception occurs.
    /// </summary>
    public object SqlStroreInUpDelOutput(string StroeName, string SqlParameter)
    {
        object vResult = null;
        if (SqlParameter.Trim().Length < 1 | StroeName.Trim().Length < 1)
        {
            return vResult;
        }
        SqlConnection vConn = null;
        try
        {
            SqlCommand vCmd = new SqlCommand();
            vConn = GetSqlConn();
            if (vConn == null)
            {
                return vResult;
            }
            vCmd.Connection = vConn;
            vCmd.CommandType = CommandType.StoredProcedure;
            vCmd.CommandText = StroeName;
            string[] vParts = SqlParameter.Trim().Split('|');
            int vLast = vParts.GetLength(0) - 1;
            for (int i = 0; i <= vLast; i++)
            {
                string[] vPair = vParts[i].Trim().Split(',');
                if (vPair.Length > 2)
                {
                    MessageBox.Show("数值错误参数，数据操作失败！", "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return vResult;
                }
                vCmd.Parameters.AddWithValue(vPair[0], vPair[1]);
            }
            vCmd.Connection.Open();
            vCmd.ExecuteNonQuery();
            vCmd.Dispose();
            vConn.Dispose();
            MessageBox.Show("数据操作成功！", "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        catch (Exception)
        {
            MessageBox.Show("网络忙，数据操作失败！", "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        finally
        {
            if (vConn != null)
            {
                vConn.Dispose();
            }
        }
        return vResult;
    }

    /// <summary>
    /// Runs raw SQL text with ExecuteNonQuery. A success box appears only when at least one row is
    /// affected, and any exception's message is shown in a message box instead of being thrown.
    /// </summary>
    public object ReturSQL(string SQLName)
    {
        object vResult = null;
        if (SQLName.Trim().Length < 1)
        {
            return vResult;
        }
        SqlConnection vConn = null;
        try
        {
            vConn = GetSqlConn();
            vConn.Open();
            SqlCommand vCmd = new SqlCommand(SQLName, vConn);
            int vAffected = vCmd.ExecuteNonQuery();
            if (vAffected > 0)
            {
                MessageBox.Show("数据操作成功！ ", "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            vConn.Dispose();
            vCmd.Dispose();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        finally
        {
            if (vConn != null)
            {
                vConn.Dispose();
            }
        }
        return vResult;
    }

    /// <summary>
    /// Returns the affected-row count from ExecuteNonQuery. vAffected is only assigned after
    /// execution succeeds, so an exception while opening or executing returns 0.
    /// </summary>
    public int ReturSQLint(string SQLName)
    {
        int vResult = 0;
        if (SQLName.Trim().Length < 1)
        {
            return vResult;
        }
        int vAffected = 0;
        SqlConnection vConn = null;
        try
        {
            vConn = GetSqlConn();
            vConn.Open();
            SqlCommand vCmd = new SqlCommand(SQLName, vConn);
            vAffected = vCmd.ExecuteNonQuery();
            vConn.Dispose();
            vCmd.Dispose();
            vResult = vAffected;
        }
        catch (Exception)
        {
            vResult = vAffected;
        }
        finally
        {
            if (vConn != null)
            {
                vConn.Dispose();
            }
        }
        return vResult;
    }

    /// <summary>
    /// Encrypts the text with DES and returns it as uppercase hex, two characters per byte. sKey
    /// supplies both the Key and the IV, so Decrypt must be given the same string. DES needs an
    /// 8-byte key, and any other ASCII length makes the Key setter throw, which gives an empty
    /// result.
    /// </summary>
    public string Encrypt(string pToEncrypt, string sKey)
    {
        string vResult;
        try
        {
            DESCryptoServiceProvider vDes = new DESCryptoServiceProvider();
            // Encoding.Default is used here and again in Decrypt, so the round trip depends on
            // both calls running under the same default encoding.
            byte[] vInput = Encoding.Default.GetBytes(pToEncrypt);
            vDes.Key = Encoding.ASCII.GetBytes(sKey);
            vDes.IV = Encoding.ASCII.GetBytes(sKey);
            MemoryStream vStream = new MemoryStream();
            CryptoStream vCrypto = new CryptoStream(vStream, vDes.CreateEncryptor(), CryptoStreamMode.Write);
            vCrypto.Write(vInput, 0, vInput.Length);
            // FlushFinalBlock writes the padded last block. Without it the MemoryStream would be
            // missing the final ciphertext bytes.
            vCrypto.FlushFinalBlock();
            StringBuilder vBuilder = new StringBuilder();
            foreach (byte vByte in vStream.ToArray())
            {
                vBuilder.AppendFormat("{0:X2}", vByte);
            }
            vResult = vBuilder.ToString();
        }
        catch (Exception)
        {
            vResult = "";
        }
        return vResult;
    }

    /// <summary>
    /// Reverses Encrypt by parsing hex pairs back into bytes and DES-decrypting them with sKey as
    /// Key and IV. Any failure returns an empty string, including bad hex, a wrong key length, or a
    /// wrong key that leaves the padding invalid.
    /// </summary>
    public string Decrypt(string pToDecrypt, string sKey)
    {
        string vResult;
        try
        {
            DESCryptoServiceProvider vDes = new DESCryptoServiceProvider();
            // Gives the index of the last byte. For 16 hex characters it is 16/2 - 1 = 7, which
            // means 8 bytes. For an odd length such as 17, 7.5 rounds to 8, and Substring(16, 2)
            // then throws, so the result is empty.
            int vLast = (int)Math.Round(pToDecrypt.Length / 2d - 1d);
            byte[] vInput = new byte[vLast + 1];
            for (int i = 0; i <= vLast; i++)
            {
                int vValue = Convert.ToInt32(pToDecrypt.Substring(i * 2, 2), 16);
                // Convert.ToInt32 of two hex digits is always 0..255, so the checked cast cannot
                // overflow for valid input.
                vInput[i] = checked((byte)vValue);
            }
            vDes.Key = Encoding.ASCII.GetBytes(sKey);
            vDes.IV = Encoding.ASCII.GetBytes(sKey);
            MemoryStream vStream = new MemoryStream();
            CryptoStream vCrypto = new CryptoStream(vStream, vDes.CreateDecryptor(), CryptoStreamMode.Write);
            vCrypto.Write(vInput, 0, vInput.Length);
            vCrypto.FlushFinalBlock();
            vResult = Encoding.Default.GetString(vStream.ToArray());
        }
        catch (Exception)
        {
            vResult = "";
        }
        return vResult;
    }
}
