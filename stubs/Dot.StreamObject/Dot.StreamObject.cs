// Stand-in for the maker's Dot.StreamObject: the report stream, its variables, columns and rows, saved as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Dot.StreamObject
{
    public class AttributeMapping
    {
        private Dictionary<string, string> _Attributes = new Dictionary<string, string>();

        public string Name { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public int Scale { get; set; }

        public string this[string sName]
        {
            set { _Attributes[sName] = value; }
        }
    }

    public class Wxf
    {
        private OrderedDictionary<string, string> _Variables = new OrderedDictionary<string, string>();
        private List<AttributeMapping> _Columns = new List<AttributeMapping>();
        private List<Dictionary<string, object>> _Rows = new List<Dictionary<string, object>>();
        private Dictionary<string, object> _Row;

        public void XDeclareStart()
        {
            _Columns.Clear();
        }

        public void Variable(string sName, string sValue)
        {
            _Variables[sName] = sValue;
        }

        public void Variable(string sName, string sValue, string sType)
        {
            Variable(sName, sValue);
        }

        public void XDeclare(AttributeMapping amColumn)
        {
            _Columns.Add(amColumn);
        }

        public void AddNew()
        {
            _Row = new Dictionary<string, object>();
        }

        public object this[string sColumn]
        {
            set { _Row[sColumn] = value; }
        }

        public void Update()
        {
            _Rows.Add(_Row);
        }

        public void Save(TextWriter twReport)
        {
            foreach (KeyValuePair<string, string> kvVariable in _Variables)
            {
                twReport.WriteLine(kvVariable.Key + "=" + kvVariable.Value);
            }
            twReport.WriteLine(string.Join("\t", _Columns.Select(amColumn => amColumn.Caption)));
            foreach (Dictionary<string, object> dicRow in _Rows)
            {
                twReport.WriteLine(string.Join("\t", _Columns.Select(amColumn => Convert.ToString(dicRow.GetValueOrDefault(amColumn.Name), CultureInfo.InvariantCulture))));
            }
        }
    }
}
