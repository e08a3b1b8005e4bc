/*
 * Builds a result set for one item number read from the request. It looks up header fields for the
 * item, writes captions and run-context variables, declares a fixed set of columns, then runs an
 * explosion for that item and adds a row for each returned entry except those marked "0.". Process
 * has to hand the task's live block and transaction to _Captions before any caption is read. The
 * row and variable names passed to _WXFLite must match the names declared with XDeclare. The
 * filled object stays in _WXFLite and is read back through WXFLite.
 */
using System;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.UserDefine;
using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// Process is the entry point; ZZLiveBlock, Trans, ZZLOGON_ID and UID_CODE come from the BBTask
    /// base and must be populated before Process runs.
    /// </summary>
    public class UID22006ABB : Ixlelin.Framework.BBTask
    {
        /// <summary>
        /// Tag passed to ZZTrace.Debug so the traced SQL can be attributed to this class.
        /// </summary>
        private const string ZFILE_NAME = "UID22006ABB";

        private ZZDataPermission _DataPermission = new ZZDataPermission();
        /// <summary>
        /// Default returned by FileName until a caller assigns another value; Process itself does
        /// not read it.
        /// </summary>
        private string _FileName = "UID22006A";
        private XConvert _Convert = new XConvert(); 
		/// <summary>
		/// Output object: XDeclareStart opens it, Variable sets single named values, XDeclare adds
		/// columns, and AddNew/Update append rows; it is a field so the result outlives Process.
		/// </summary>
		private Dot.StreamObject.Wxf _WXFLite = new Dot.StreamObject.Wxf();
        /// <summary>
        /// Turns label keys into display text; it needs ZZLiveBlock and DbName, which Process
        /// assigns first.
        /// </summary>
        private Ixlelin.Framework.ZZCaptions _Captions = new Ixlelin.Framework.ZZCaptions();

        public UID22006ABB()
        {
        }

        /// <summary>
        /// Nothing to prepare here, since every field is created inline and wired up at the start
        /// of Process.
        /// </summary>
        public override void OnInit()
        {
        }

        public override void Process()
        {
            // These assignments must come before the first Caption call further down, or the
            // lookups run without a live block or database name.
            _Captions.ZZLiveBlock = this.ZZLiveBlock;
            _Captions.DbName = this.Trans.DbName;

            _Convert.ZZLiveBlock = this.ZZLiveBlock;
            _Convert.Trans = this.Trans;
            // The item number arrives as the request value Txt_PARTBLM_ITEM_NO and drives both the
            // header query and the explosion.
            string sITEM_NO = Ixlelin.Framework.Util.ZZGeneral.XRequest("Txt_PARTBLM_ITEM_NO");
            if(sITEM_NO == "")
            {
                // Throwing here stops Process before XDeclareStart, so no partial output is built
                // for a blank item.
                throw new LogisticException("ITEM_NO","DataMiss","");
            }
            // Declarations and variables are written only after this call.
            _WXFLite.XDeclareStart();
            QueryRows qrExists = new QueryRows(this.Trans);
            // The header query comes from the stored statement USQL0006A under UID code UID22006A,
            // and a filter on the item is then added to it.
            ZZSQLStatement oZZSQLStatement = new ZZSQLStatement();
            oZZSQLStatement.UID_CODE = "UID22006A";
            oZZSQLStatement.Trans = this.Trans;
            oZZSQLStatement.Process("USQL0006A");
            ZZQLite oZZQLite = oZZSQLStatement.oZZQLite;
            // Restricts the statement to PARTBLM.ITEM_NO equal to the requested item; Make then
            // produces the SQL text read on the next line.
            oZZQLite.AddWhereClause("PARTBLM", "ITEM_NO", sITEM_NO);
            oZZQLite.Make();
            qrExists.CommandText = oZZQLite.SQLStatement;

            ZZTrace.Debug(ZFILE_NAME,qrExists.CommandText);
            qrExists.Open();
            // Only the first returned row is used; when nothing matches, the same five variables
            // are still set, to empty strings, so they exist either way.
            if(!qrExists.EOF)
            {
                _WXFLite.Variable("PARTBLM.ITEM_NO",qrExists.getValue("ITEM_NO"));
                _WXFLite.Variable("PARTBLM.ITEM_NAME01",qrExists.getValue("ITEM_NAME01"));
                _WXFLite.Variable("PARTBLM.ITEM_NAME02",qrExists.getValue("ITEM_NAME02"));
                _WXFLite.Variable("PROJTBM.PROJ_NO",qrExists.getValue("PROJ_NO"));
                _WXFLite.Variable("PROJTBM.PROJ_NAME01",qrExists.getValue("PROJ_NAME01"));
            }else{
                _WXFLite.Variable("PARTBLM.ITEM_NO","");
                _WXFLite.Variable("PARTBLM.ITEM_NAME01","");
                _WXFLite.Variable("PARTBLM.ITEM_NAME02","");
                _WXFLite.Variable("PROJTBM.PROJ_NO","");
                _WXFLite.Variable("PROJTBM.PROJ_NAME01","");
            }
            qrExists.Close();

		    // Column captions for the header's project fields, resolved through the
		    // single-argument Caption overload.
		    _WXFLite.Variable("XCaption.PROJTBM.PROJ_NO",_Captions.Caption("lbl_PROJ_NO"));
		    _WXFLite.Variable("XCaption.PROJTBM.PROJ_NAME01",_Captions.Caption("lbl_PROJ_NAME01"));

			// ZZCOMP_CODE receives the caption text of lbl_ZZCOMP_CODE rather than a value read
			// from a table.
			_WXFLite.Variable("Variables.ZZCOMP_CODE",_Captions.Caption("lbl_ZZCOMP_CODE"));
		    _WXFLite.Variable("Variables.ZZUID_CODE","UID22006A");
		    _WXFLite.Variable("Variables.ZZLOGON_ID",this.ZZLOGON_ID);
		    // Local time at run, formatted as year-month-day and 24-hour hours:minutes:seconds.
		    _WXFLite.Variable("Variables.ZZDATE_TIME",System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		    _WXFLite.Variable("Variables.ZZUID_TITLE",_Captions.Caption("lbl_UID22006A"));

		    _WXFLite.Variable("Variables.ZZCONTINUE",_Captions.Caption("lbl_ZZCONTINUE"));
		    _WXFLite.Variable("Variables.ZZFINISH",_Captions.Caption("lbl_ZZFINISH"));
		    _WXFLite.Variable("Variables.ZZRANGE_FM",_Captions.Caption("lbl_ZZRANGE_FM"));
		    _WXFLite.Variable("Variables.ZZRANGE_TO",_Captions.Caption("lbl_ZZRANGE_TO"));
		    _WXFLite.Variable("Variables.ZZPRINT_DATE",_Captions.Caption("lbl_ZZPRINT_DATE"));
		    _WXFLite.Variable("Variables.ZZPRINT_TIME",_Captions.Caption("lbl_ZZPRINT_TIME"));
		    // The "1900" digits are not date specifiers and are copied literally, while MM and dd
		    // take MinValue's month and day, so the value is "1900-01-01", typed as datetime.
		    _WXFLite.Variable("Variables.DateTime_MinValue",System.DateTime.MinValue.ToString("1900-MM-dd"),"datetime");
            // Uses the overload that takes the task's UID_CODE, as the column captions below do.
            _WXFLite.Variable("XCaption.Page_No",_Captions.Caption(this.UID_CODE,"lbl_Page_No"));
		    _WXFLite.Variable("ZZAsyncWxfPage","True");
            // Process must run before ToArrayList is read in the loop below; it works on the same
            // transaction as the other queries.
            XExplosion xExplosion = new XExplosion();
            xExplosion.ITEM_NO=sITEM_NO;
            xExplosion.Trans = this.Trans;
            xExplosion.Process();

            // Each column is built the same way: Name is the key later used to fill cells, Caption
            // comes from a UID-scoped label, Width and Scale size it, TP_CODE gives the data type,
            // and the three extra attributes are set empty.
            AttributeMapping amIndentSerial = new AttributeMapping();
            amIndentSerial["STATUS_CODE"]="";
            amIndentSerial.Name="Variables.INDENT_SERIAL";
            amIndentSerial["U_Link"]="";
            amIndentSerial["U_Data"]="";
            amIndentSerial.Caption=_Captions.Caption(this.UID_CODE,"lbl_INDENT_SERIAL");
            amIndentSerial.Width=10;
            amIndentSerial["TP_CODE"]="nvarchar";
            amIndentSerial.Scale=2;
            _WXFLite.XDeclare(amIndentSerial);
            AttributeMapping amAssmNo = new AttributeMapping();
            amAssmNo["STATUS_CODE"]="";
            amAssmNo.Name="EBOMTBM.ASSM_NO";
            amAssmNo["U_Link"]="";
            amAssmNo["U_Data"]="";
            amAssmNo.Caption=_Captions.Caption(this.UID_CODE,"lbl_ASSM_NO");
            amAssmNo.Width=18;
            amAssmNo["TP_CODE"]="nvarchar";
            amAssmNo.Scale=0;
            _WXFLite.XDeclare(amAssmNo);
            AttributeMapping amItemNo = new AttributeMapping();
            amItemNo["STATUS_CODE"]="";
            amItemNo.Name="PARTBLM.ITEM_NO";
            amItemNo["U_Link"]="";
            amItemNo["U_Data"]="";
            amItemNo.Caption=_Captions.Caption(this.UID_CODE,"lbl_ITEM_NO");
            amItemNo.Width=18;
            amItemNo["TP_CODE"]="nvarchar";
            amItemNo.Scale=0;
            _WXFLite.XDeclare(amItemNo);
            AttributeMapping amItemName01 = new AttributeMapping();
            amItemName01["STATUS_CODE"]="";
            amItemName01.Name="PARTBLM.ITEM_NAME01";
            amItemName01["U_Link"]="";
            amItemName01["U_Data"]="";
            amItemName01.Caption=_Captions.Caption(this.UID_CODE,"lbl_ITEM_NAME01");
            amItemName01.Width=40;
            amItemName01["TP_CODE"]="nvarchar";
            amItemName01.Scale=0;
            _WXFLite.XDeclare(amItemName01);
            AttributeMapping amItemName02 = new AttributeMapping();
            amItemName02["STATUS_CODE"]="";
            amItemName02.Name="PARTBLM.ITEM_NAME02";
            amItemName02["U_Link"]="";
            amItemName02["U_Data"]="";
            amItemName02.Caption=_Captions.Caption(this.UID_CODE,"lbl_ITEM_NAME02");
            amItemName02.Width=40;
            amItemName02["TP_CODE"]="nvarchar";
            amItemName02.Scale=0;
            _WXFLite.XDeclare(amItemName02);
            AttributeMapping amItemName03 = new AttributeMapping();
            amItemName03["STATUS_CODE"]="";
            amItemName03.Name="PARTBLM.ITEM_NAME03";
            amItemName03["U_Link"]="";
            amItemName03["U_Data"]="";
            amItemName03.Caption=_Captions.Caption(this.UID_CODE,"lbl_ITEM_NAME03");
            amItemName03.Width=40;
            amItemName03["TP_CODE"]="nvarchar";
            amItemName03.Scale=0;
            _WXFLite.XDeclare(amItemName03);
            AttributeMapping amItemAliasName = new AttributeMapping();
            amItemAliasName["STATUS_CODE"]="";
            amItemAliasName.Name="PARTBLM.ITEM_ALIAS_NAME";
            amItemAliasName["U_Link"]="";
            amItemAliasName["U_Data"]="";
            amItemAliasName.Caption=_Captions.Caption(this.UID_CODE,"lbl_ITEM_ALIAS_NAME");
            amItemAliasName.Width=20;
            amItemAliasName["TP_CODE"]="nvarchar";
            amItemAliasName.Scale=0;
            _WXFLite.XDeclare(amItemAliasName);
            // Quantities carry seven decimal places, so a value such as 0.0000125 is declared
            // without rounding loss.
            AttributeMapping amQtyPer = new AttributeMapping();
            amQtyPer["STATUS_CODE"]="";
            amQtyPer.Name="EBOMTBM.QTY_PER";
            amQtyPer["U_Link"]="";
            amQtyPer["U_Data"]="";
            amQtyPer.Caption=_Captions.Caption(this.UID_CODE,"lbl_QTY_PER");
            amQtyPer.Width=15;
            amQtyPer["TP_CODE"]="decimal";
            amQtyPer.Scale=7;
            _WXFLite.XDeclare(amQtyPer);
            AttributeMapping amUomCode = new AttributeMapping();
            amUomCode["STATUS_CODE"]="";
            amUomCode.Name="PARTBLM.UOM_CODE";
            amUomCode["U_Link"]="";
            amUomCode["U_Data"]="";
            amUomCode.Caption=_Captions.Caption(this.UID_CODE,"lbl_UOM_CODE");
            amUomCode.Width=6;
            amUomCode["TP_CODE"]="nvarchar";
            amUomCode.Scale=0;
            _WXFLite.XDeclare(amUomCode);
            AttributeMapping amEngQpe = new AttributeMapping();
            amEngQpe["STATUS_CODE"]="";
            amEngQpe.Name="EBOMTBM.ENG_QPE";
            amEngQpe["U_Link"]="";
            amEngQpe["U_Data"]="";
            amEngQpe.Caption=_Captions.Caption(this.UID_CODE,"lbl_ENG_QPE");
            amEngQpe.Width=18;
            amEngQpe["TP_CODE"]="decimal";
            amEngQpe.Scale=7;
            _WXFLite.XDeclare(amEngQpe);
            AttributeMapping amUomEng = new AttributeMapping();
            amUomEng["STATUS_CODE"]="";
            amUomEng.Name="EBOMTBM.UOM_ENG";
            amUomEng["U_Link"]="";
            amUomEng["U_Data"]="";
            amUomEng.Caption=_Captions.Caption(this.UID_CODE,"lbl_UOM_ENG");
            amUomEng.Width=6;
            amUomEng["TP_CODE"]="nvarchar";
            amUomEng.Scale=0;
            _WXFLite.XDeclare(amUomEng);
            AttributeMapping amScrapRate = new AttributeMapping();
            amScrapRate["STATUS_CODE"]="";
            amScrapRate.Name="EBOMTBM.SCRAP_RATE";
            amScrapRate["U_Link"]="";
            amScrapRate["U_Data"]="";
            amScrapRate.Caption=_Captions.Caption(this.UID_CODE,"lbl_SCRAP_RATE");
            amScrapRate.Width=18;
            amScrapRate["TP_CODE"]="decimal";
            amScrapRate.Scale=2;
            _WXFLite.XDeclare(amScrapRate);
            AttributeMapping amBomRmks = new AttributeMapping();
            amBomRmks["STATUS_CODE"]="";
            amBomRmks.Name="EBOMTBM.BOM_RMKS";
            amBomRmks["U_Link"]="";
            amBomRmks["U_Data"]="";
            amBomRmks.Caption=_Captions.Caption(this.UID_CODE,"lbl_BOM_RMKS");
            amBomRmks.Width=80;
            amBomRmks["TP_CODE"]="ntext";
            amBomRmks.Scale=0;
            _WXFLite.XDeclare(amBomRmks);
            AttributeMapping amBomLocx = new AttributeMapping();
            amBomLocx["STATUS_CODE"]="";
            amBomLocx.Name="EBOMTBM.BOM_LOCX";
            amBomLocx["U_Link"]="";
            amBomLocx["U_Data"]="";
            amBomLocx.Caption=_Captions.Caption(this.UID_CODE,"lbl_BOM_LOCX");
            amBomLocx.Width=30;
            amBomLocx["TP_CODE"]="nvarchar";
            amBomLocx.Scale=0;
            _WXFLite.XDeclare(amBomLocx);
            AttributeMapping amStatusCode = new AttributeMapping();
            amStatusCode["STATUS_CODE"]="";
            amStatusCode.Name="PARTBLM.STATUS_CODE";
            amStatusCode["U_Link"]="";
            amStatusCode["U_Data"]="";
            amStatusCode.Caption=_Captions.Caption(this.UID_CODE,"lbl_STATUS_CODE");
            amStatusCode.Width=10;
            amStatusCode["TP_CODE"]="nvarchar";
            amStatusCode.Scale=0;
            _WXFLite.XDeclare(amStatusCode);
	        // One entry per explosion line; each exposes INDENT_SERIAL, ASSM_NO, ITEM_NO, QTY_PER,
	        // ENG_QPE and UOM_ENG.
	        System.Collections.Generic.List<VContexts> arrlstExpl = xExplosion.ToArrayList;
	        foreach (VContexts vcExpl in arrlstExpl)
	        {
		        // Only an entry whose INDENT_SERIAL is exactly "0." is skipped; every other entry
		        // adds one row.
		        if(vcExpl.getValue("INDENT_SERIAL") != "0.")
		        {
			        // Cells assigned between AddNew and Update belong to the new row, and Update
			        // appends it.
			        _WXFLite.AddNew();
			        // A separate PARTBLM query runs for each kept entry to fetch names and unit of
			        // measure.
			        QueryRows qrPartblm = new QueryRows(this.Trans);
			        // A null item number becomes an empty string, and each single quote is
			        // doubled, so an item such as A'1 is sent as 'A''1' inside the literal.
			        qrPartblm.CommandText = "SELECT * FROM PARTBLM WHERE ITEM_NO='" + (vcExpl.getValue("ITEM_NO") ?? "").Replace("'", "''") + "'";
			        qrPartblm.Open();
			        // When the part is not found, the five PARTBLM cells are simply left
			        // unassigned for this row.
			        if(! qrPartblm.EOF)
			        {
				        _WXFLite["PARTBLM.UOM_CODE"] = qrPartblm.getValue("UOM_CODE");
				        _WXFLite["PARTBLM.ITEM_NAME01"] = qrPartblm.getValue("ITEM_NAME01");
				        _WXFLite["PARTBLM.ITEM_NAME02"] = qrPartblm.getValue("ITEM_NAME02");
				        _WXFLite["PARTBLM.ITEM_NAME03"] = qrPartblm.getValue("ITEM_NAME03");
				        _WXFLite["PARTBLM.ITEM_ALIAS_NAME"] = qrPartblm.getValue("ITEM_ALIAS_NAME");
			        }
			        qrPartblm.Close();

			        // Explosion values are written whether or not the part lookup matched.
			        _WXFLite["Variables.INDENT_SERIAL"] = vcExpl.getValue("INDENT_SERIAL");
			        _WXFLite["EBOMTBM.ASSM_NO"] = vcExpl.getValue("ASSM_NO");
			        _WXFLite["PARTBLM.ITEM_NO"] = vcExpl.getValue("ITEM_NO");
			        // Both quantity columns are read with getDecimal to fit their decimal
			        // declarations.
			        _WXFLite["EBOMTBM.QTY_PER"] = vcExpl.getDecimal("QTY_PER");
			        _WXFLite["EBOMTBM.ENG_QPE"] = vcExpl.getDecimal("ENG_QPE");
			        _WXFLite["EBOMTBM.UOM_ENG"] = vcExpl.getValue("UOM_ENG");
			        _WXFLite.Update();
		        }
	        }
        }
		/// <summary>
		/// Read this after Process to get the filled result; assigning it before Process makes
		/// Process write into the supplied object.
		/// </summary>
		public Dot.StreamObject.Wxf WXFLite
		{
			get
			{
				return (_WXFLite);
			}
			set
			{
				_WXFLite = value;
			}
		}

        /// <summary>
        /// Plain accessor over _FileName, which starts as "UID22006A".
        /// </summary>
        public string FileName
        {
            get
            {
                return (_FileName);
            }
            set {_FileName=value;}
        }
    }   
}
