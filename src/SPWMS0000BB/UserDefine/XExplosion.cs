/*
 * Builds a flat, depth-first bill-of-materials list for one item by reading its EBOMTBM children
 * level by level. Trans and ITEM_NO must be set before Process; a null ITEM_NO fails at the
 * Replace call in Explode. Each entry's INDENT_SERIAL extends its parent's, so "1.2." is the
 * second child of the first top-level child.
 */
using System.Collections.Generic;
using Ixlelin.Framework;

namespace Ixlelin.UserDefine
{
    public class XExplosion
    {
        /// <summary>
        /// Columns copied from each EBOMTBM row into its entry, alongside INDENT_SERIAL.
        /// </summary>
        private static readonly string[] EBOM_COLUMNS = { "ASSM_NO", "ITEM_NO", "QTY_PER", "ENG_QPE", "UOM_ENG" };

        private List<VContexts> _ToArrayList = new List<VContexts>();

        public string ITEM_NO { get; set; }
        public ZZTrans Trans { get; set; }

        public List<VContexts> ToArrayList
        {
            get
            {
                // Returns the same list that Process fills, so a later Process call clears a list
                // a caller may still hold.
                return (_ToArrayList);
            }
        }

        public void Process()
        {
            // Clearing lets Process run again without appending to the previous result.
            _ToArrayList.Clear();
            VContexts vcItem = new VContexts();
            // The root entry carries only INDENT_SERIAL and ITEM_NO, none of the EBOM columns;
            // children start from an empty prefix, so top-level serials are "1.", "2.".
            vcItem.setValue("INDENT_SERIAL", "0.");
            vcItem.setValue("ITEM_NO", ITEM_NO);
            _ToArrayList.Add(vcItem);
            Explode(ITEM_NO, "");
        }

        private void Explode(string sASSM_NO, string sINDENT_SERIAL)
        {
            // This level's rows are buffered and the query is closed before any recursion, so only
            // one query is open at a time.
            List<VContexts> arrlstLevel = new List<VContexts>();
            QueryRows qrEbomtbm = new QueryRows(Trans);
            // Doubling quotes keeps an item number that contains an apostrophe inside the literal;
            // ordering by ITEM_NO sets the serial order.
            qrEbomtbm.CommandText = "SELECT * FROM EBOMTBM WHERE ASSM_NO='" + sASSM_NO.Replace("'", "''") + "' ORDER BY ITEM_NO";
            qrEbomtbm.Open();
            while (!qrEbomtbm.EOF)
            {
                VContexts vcExpl = new VContexts();
                // With parent serial "1." and one sibling already read, this gives "1.2.".
                vcExpl.setValue("INDENT_SERIAL", sINDENT_SERIAL + (arrlstLevel.Count + 1) + ".");
                foreach (string sColumn in EBOM_COLUMNS)
                {
                    vcExpl.setValue(sColumn, qrEbomtbm.getValue(sColumn));
                }
                arrlstLevel.Add(vcExpl);
                qrEbomtbm.MoveNext();
            }
            qrEbomtbm.Close();
            foreach (VContexts vcExpl in arrlstLevel)
            {
                // Each child is added just before its own subtree, which gives pre-order output.
                _ToArrayList.Add(vcExpl);
                Explode(vcExpl.getValue("ITEM_NO"), vcExpl.getValue("INDENT_SERIAL"));
            }
        }
    }
}
