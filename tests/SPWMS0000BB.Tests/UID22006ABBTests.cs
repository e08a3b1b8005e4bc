/*
 * End-to-end tests that build a fresh SQLite file from SPWMS0000BB.sql plus per-test inserts, run
 * the report task through AsyncHost.Start, and check the saved report lines. The output is split
 * on Environment.NewLine, so the trailing newline leaves an empty last element.
 */
using System;
using System.IO;
using Ixlelin.Framework;
using Microsoft.Data.Sqlite;
using Xunit;

namespace SPWMS0000BB.Tests
{
    public class UID22006ABBTests
    {
        private static string[] Report(string sData, string sITEM_NO)
        {
            // Each call gets its own temp directory, so tests never share a database file.
            string sDbName = Path.Combine(Directory.CreateTempSubdirectory().FullName, "SPWMS0000BB.db");
            using (SqliteConnection oConnection = new SqliteConnection("Data Source=" + sDbName))
            {
                oConnection.Open();
                SqliteCommand oCommand = oConnection.CreateCommand();
                // The schema script and the test rows run as one batch. The connection is disposed
                // before the task opens its own.
                oCommand.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SPWMS0000BB.sql")) + sData;
                oCommand.ExecuteNonQuery();
            }
            StringWriter swReport = new StringWriter();
            AsyncHost.Start(sDbName, sITEM_NO).WXFLite.Save(swReport);
            return swReport.ToString().Split(Environment.NewLine);
        }

        [Fact]
        public void EmptyItemNoThrowsLogisticException()
        {
            // An empty item number must raise LogisticException with the field name in its
            // message.
            LogisticException ex = Assert.Throws<LogisticException>(() => Report("", ""));
            Assert.Contains("ITEM_NO", ex.Message);
        }

        [Fact]
        public void ReportsPartProjectAndEveryBomLevel()
        {
            // Under A, D is inserted before B, but B is expected first, which checks ordering by
            // ITEM_NO. C under B should get serial "1.1.".
            string[] arrReport = Report(@"
                INSERT INTO PROJTBM VALUES ('P1', 'Pump project');
                INSERT INTO PARTBLM VALUES ('A', 'Pump', 'Type 2', 'N3', 'PMP', 'SET', 'OK', 'P1'),
                    ('B', 'Motor', 'M2', 'M3', 'MOT', 'PCS', 'OK', 'P1'),
                    ('C', 'Rotor', 'R2', 'R3', 'ROT', 'PCS', 'OK', 'P1'),
                    ('D', 'Bolt', 'B2', 'B3', 'BLT', 'EA', 'OK', 'P1');
                INSERT INTO EBOMTBM VALUES ('A', 'D', 4, 4.5, 'EA', 0, '', ''),
                    ('A', 'B', 1, 1, 'PCS', 0, '', ''),
                    ('B', 'C', 2, 0.25, 'KG', 0, '', '');", "A");
            Assert.Contains("PARTBLM.ITEM_NAME01=Pump", arrReport);
            Assert.Contains("PARTBLM.ITEM_NAME02=Type 2", arrReport);
            Assert.Contains("PROJTBM.PROJ_NO=P1", arrReport);
            Assert.Contains("PROJTBM.PROJ_NAME01=Pump project", arrReport);
            int iCaptions = Array.IndexOf(arrReport, "Level\tAssembly No\tItem No\tItem Name\tItem Name 2\tItem Name 3\tAlias\tQty Per\tUOM\tEng Qty Per\tEng UOM\tScrap Rate\tRemarks\tLocation\tStatus");
            // The caption line must come after at least one variable line.
            Assert.True(iCaptions > 0);
            // The root item A has no row. UOM comes from PARTBLM (PCS for C) while Eng UOM comes
            // from EBOMTBM (KG).
            Assert.Equal(new[]
            {
                "1.\tA\tB\tMotor\tM2\tM3\tMOT\t1\tPCS\t1\tPCS\t\t\t\t",
                "1.1.\tB\tC\tRotor\tR2\tR3\tROT\t2\tPCS\t0.25\tKG\t\t\t\t",
                "2.\tA\tD\tBolt\tB2\tB3\tBLT\t4\tEA\t4.5\tEA\t\t\t\t",
                ""
            }, arrReport[(iCaptions + 1)..]);
        }

        [Fact]
        public void UnknownItemReportsEmptyHeaderAndNoRows()
        {
            // Only A exists, so looking up X should leave the header values empty.
            string[] arrReport = Report("INSERT INTO PARTBLM (ITEM_NO, PROJ_NO) VALUES ('A', 'P1');", "X");
            Assert.Contains("PARTBLM.ITEM_NO=", arrReport);
            Assert.Contains("PROJTBM.PROJ_NAME01=", arrReport);
            Assert.Equal("", arrReport[^1]);
            // The caption line sits just before the final empty element, so no data rows follow
            // it.
            Assert.StartsWith("Level\t", arrReport[^2]);
        }
    }
}
