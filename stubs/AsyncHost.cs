// Stand-in for the maker's async host: runs task UID22006ABB on a SQLite database file and saves its report stream.
using System;
using System.IO;
using Ixlelin.Framework.Util;
using Ixlelin.UserPanel;

namespace Ixlelin.Framework
{
    public static class AsyncHost
    {
        public static int Main(string[] args)
        {
            UID22006ABB oTask;
            try
            {
                oTask = Start(args[0], args[1]);
            }
            catch (LogisticException ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
            string sReportFile = oTask.FileName + ".wxf";
            using (StreamWriter swReport = new StreamWriter(sReportFile))
            {
                oTask.WXFLite.Save(swReport);
            }
            Console.WriteLine(sReportFile);
            return 0;
        }

        public static UID22006ABB Start(string sDbName, string sITEM_NO)
        {
            ZZGeneral.Request["Txt_PARTBLM_ITEM_NO"] = sITEM_NO;
            UID22006ABB oTask = new UID22006ABB();
            oTask.Trans = new ZZTrans(sDbName);
            oTask.UID_CODE = "UID22006A";
            oTask.ZZLOGON_ID = Environment.UserName;
            oTask.ZZLiveBlock = new ZZLiveBlock();
            oTask.OnInit();
            oTask.Process();
            return oTask;
        }
    }
}
