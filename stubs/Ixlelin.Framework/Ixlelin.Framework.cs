// Stand-in for the maker's Ixlelin.Framework: the task base, the database over SQLite, captions and row values.
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace Ixlelin.Framework
{
    public class ZZLiveBlock
    {
    }

    public class ZZDataPermission
    {
    }

    public abstract class BBTask
    {
        public ZZLiveBlock ZZLiveBlock { get; set; }
        public ZZTrans Trans { get; set; }
        public string ZZLOGON_ID { get; set; }
        public string UID_CODE { get; set; }

        public abstract void OnInit();

        public abstract void Process();
    }

    public class ZZTrans
    {
        public ZZTrans(string sDbName)
        {
            DbName = sDbName;
            Connection = new SqliteConnection("Data Source=" + DbName);
            Connection.Open();
        }

        public string DbName { get; }
        public SqliteConnection Connection { get; }
    }

    public class QueryRows
    {
        private ZZTrans _Trans;
        private SqliteDataReader _Reader;

        public QueryRows(ZZTrans oTrans)
        {
            _Trans = oTrans;
        }

        public string CommandText { get; set; }
        public bool EOF { get; private set; }

        public void Open()
        {
            SqliteCommand oCommand = _Trans.Connection.CreateCommand();
            oCommand.CommandText = CommandText;
            _Reader = oCommand.ExecuteReader();
            MoveNext();
        }

        public void MoveNext()
        {
            EOF = !_Reader.Read();
        }

        public string getValue(string sColumn)
        {
            int iOrdinal = _Reader.GetOrdinal(sColumn);
            return _Reader.IsDBNull(iOrdinal) ? "" : Convert.ToString(_Reader.GetValue(iOrdinal), CultureInfo.InvariantCulture);
        }

        public void Close()
        {
            _Reader.Dispose();
        }
    }

    public class ZZQLite
    {
        private List<string> _WhereClauses = new List<string>();

        public string SQLStatement { get; set; }

        public void AddWhereClause(string sTable, string sColumn, string sValue)
        {
            _WhereClauses.Add(sTable + "." + sColumn + "='" + sValue.Replace("'", "''") + "'");
        }

        public void Make()
        {
            if (_WhereClauses.Count > 0)
            {
                SQLStatement += " WHERE " + string.Join(" AND ", _WhereClauses);
            }
        }
    }

    public class ZZSQLStatement
    {
        public string UID_CODE { get; set; }
        public ZZTrans Trans { get; set; }
        public ZZQLite oZZQLite { get; private set; }

        public void Process(string sSQL_CODE)
        {
            SqliteCommand oCommand = Trans.Connection.CreateCommand();
            oCommand.CommandText = "SELECT SQL_TEXT FROM ZZSQLTBM WHERE UID_CODE=$UID_CODE AND SQL_CODE=$SQL_CODE";
            oCommand.Parameters.AddWithValue("$UID_CODE", UID_CODE);
            oCommand.Parameters.AddWithValue("$SQL_CODE", sSQL_CODE);
            oZZQLite = new ZZQLite();
            oZZQLite.SQLStatement = (string)oCommand.ExecuteScalar();
        }
    }

    public class ZZCaptions
    {
        public ZZLiveBlock ZZLiveBlock { get; set; }
        public string DbName { get; set; }

        public string Caption(string sLBL_CODE)
        {
            return Caption("", sLBL_CODE);
        }

        public string Caption(string sUID_CODE, string sLBL_CODE)
        {
            using SqliteConnection oConnection = new SqliteConnection("Data Source=" + DbName);
            oConnection.Open();
            SqliteCommand oCommand = oConnection.CreateCommand();
            oCommand.CommandText = "SELECT CAPTION FROM ZZCAPTBM WHERE UID_CODE=$UID_CODE AND LBL_CODE=$LBL_CODE";
            oCommand.Parameters.AddWithValue("$UID_CODE", sUID_CODE);
            oCommand.Parameters.AddWithValue("$LBL_CODE", sLBL_CODE);
            return oCommand.ExecuteScalar() as string ?? sLBL_CODE;
        }
    }

    public static class ZZTrace
    {
        public static void Debug(string sFileName, string sText)
        {
            System.Diagnostics.Trace.WriteLine(sText, sFileName);
        }
    }

    public class VContexts
    {
        private Dictionary<string, string> _Values = new Dictionary<string, string>();

        public void setValue(string sName, string sValue)
        {
            _Values[sName] = sValue;
        }

        public string getValue(string sName)
        {
            return _Values.GetValueOrDefault(sName);
        }

        public decimal getDecimal(string sName)
        {
            string sValue = getValue(sName);
            return string.IsNullOrEmpty(sValue) ? 0 : decimal.Parse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    public class LogisticException : Exception
    {
        public LogisticException(string sField, string sCode, string sText)
            : base(sField + " " + sCode + (sText == "" ? "" : ": " + sText))
        {
        }
    }
}
