// Stand-in for the maker's Ixlelin.Framework.Util: the request fields and the converter.
using System.Collections.Generic;

namespace Ixlelin.Framework.Util
{
    public static class ZZGeneral
    {
        public static Dictionary<string, string> Request = new Dictionary<string, string>();

        public static string XRequest(string sName)
        {
            return Request.GetValueOrDefault(sName) ?? "";
        }
    }

    public class XConvert
    {
        public ZZLiveBlock ZZLiveBlock { get; set; }
        public ZZTrans Trans { get; set; }
    }
}
