/*
 * Reads rows from fabric_shipped_daily through Connect2Proxy for a yyyyMMdd date range and article
 * and batch prefixes. It re-decodes their text columns and attaches a colour description to each
 * row. BuildWBBST is the entry point: it calls GetRawData, which names the result table "VVLIEF"
 * and then calls GetCOLORDES once per row. Each GetCOLORDES call issues its own query keyed on
 * that row's WBBBESCHICH. Both methods log failures and return whatever data set they hold, so
 * callers receive a possibly empty set instead of an exception. Every query first replaces the
 * shared orlReadCommand with a new command from OracleDB.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Linq;
using System.Text;
using System.Windows;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    public class WGFMOVOUTData : BaseFunction
    {
        /// <summary>
        /// Each entry is a TrisType holding a code, a "+" or "-" sign and a label. TrisInclude is a
        /// subset of those codes, each ended by ";".
        /// </summary>
        private ArrayList ListTris = new ArrayList();
        private string TrisInclude = "";

        public bool flagRegenerateLastMonthData = false;

        private List<WGSummary> ListWGSummary;
        public int ThreadCount;


        /// <summary>
        /// Only this constructor fills the tris list; the dictionary constructor leaves it as the
        /// empty list from the field initializer.
        /// </summary>
        public WGFMOVOUTData()
        {
            BuildTrisList();

        }


        public WGFMOVOUTData(Dictionary<string, object>  DicGlobalPara):base(DicGlobalPara)
        {
        }


        /// <summary>
        /// 准备固定的trislist
        /// </summary>
        private void BuildTrisList()
        {
            ListTris = new ArrayList(); //加载TRIS
            TrisType ttype = null;
            TrisInclude = "01;10;11;13;";
            // Entries are added in code order and keep that order in the list.
            ttype = new TrisType("01", "+", "净长");
            ListTris.Add(ttype);
            ttype = new TrisType("10", "+", "货物收入");
            ListTris.Add(ttype);
            ttype = new TrisType("11", "+", "货物收入");
            ListTris.Add(ttype);
            ttype = new TrisType("12", "-", "销售返回");
            ListTris.Add(ttype);
            ttype = new TrisType("13", "+", "产品录入");
            ListTris.Add(ttype);
            ttype = new TrisType("20", "-", "货物发出");
            ListTris.Add(ttype);
            ttype = new TrisType("21", "+", "货物进入");
            ListTris.Add(ttype);
            ttype = new TrisType("26", "-", "旧布卷减少");
            ListTris.Add(ttype);
            ttype = new TrisType("27", "+", "新布卷增加");
            ListTris.Add(ttype);
            ttype = new TrisType("31", "-", "发货");
            ListTris.Add(ttype);
            ttype = new TrisType("32", "+", "退货");
            ListTris.Add(ttype);
            ttype = new TrisType("36", "-", "生产消耗");
            ListTris.Add(ttype);
            ttype = new TrisType("40", "-", "等级修改减少");
            ListTris.Add(ttype);
            ttype = new TrisType("41", "-", "等级修改增加");
            ListTris.Add(ttype);
            ttype = new TrisType("42", "+", "库存修正减少");
            ListTris.Add(ttype);
            ttype = new TrisType("43", "+", "库存修正增加");
            ListTris.Add(ttype);
            ttype = new TrisType("48", "-", "生产差异-");
            ListTris.Add(ttype);
            ttype = new TrisType("49", "+", "生产差异+");
            ListTris.Add(ttype);
            ttype = new TrisType("51", "+", "消耗差异");
            ListTris.Add(ttype);
            ttype = new TrisType("61", "-", "留位");
            ListTris.Add(ttype);
            ttype = new TrisType("62", "+", "取消留位");
            ListTris.Add(ttype);
            ttype = new TrisType("64", "+", "留位剪布");
            ListTris.Add(ttype);
            ttype = new TrisType("65", "+", "锁定");
            ListTris.Add(ttype);
            ttype = new TrisType("66", "+", "解锁");
            ListTris.Add(ttype);
            ttype = new TrisType("69", "+", "其他修正");
            ListTris.Add(ttype);
            ttype = new TrisType("80", "+", "发票数量");
            ListTris.Add(ttype);
            ttype = new TrisType("88", "-", "价值更改-");
            ListTris.Add(ttype);
            ttype = new TrisType("89", "+", "价值更改");
            ListTris.Add(ttype);
            ttype = new TrisType("IN", "+", "系统自动调节");
            ListTris.Add(ttype);
        }


          public DataSet GetRawData(DataRow dwUI)
        {
            DataSet dsTarget = new DataSet();

            DataSet setUI = new DataSet();
            DataSet setTemp = new DataSet();

            DataTable dt = null;
            string col;
            byte[] rawBytes;
            string decodedText;

                  // Unset parameter columns hold DBNull, whose ToString gives "". In Oracle an
                  // empty string is NULL, and NULL||'%' yields '%', so an empty prefix matches
                  // every non-null value.
                  string WBSRTDATE = dwUI["WBSRTDATE"].ToString().Trim();
                  string WBENTDATE = dwUI["WBENTDATE"].ToString().Trim();
                  string ARTICLE = dwUI["ARTICLE"].ToString().Trim();
                  string WBBDPART = dwUI["BATCH"].ToString().Trim();

                try
                {
                    String strSQL = "";
                    // A new command per call keeps parameters from an earlier query from piling up
                    // on the same command.
                    orlReadCommand = OracleDB.CreateCommand();

                    

                    // The date bounds are inclusive string comparisons on VVFRDAT despite the
                    // BYEAR/EYEAR names, which hold full yyyyMMdd dates. The empty COLORDES column
                    // is selected so GetCOLORDES has a column to fill, and rows are sorted by the
                    // first three selected columns.
                    strSQL = "SELECT a.*,'' AS COLORDES from fabric_shipped_daily a where VVFRDAT >=:BYEAR"
                        + " AND VVFRDAT<=:EYEAR"
                        + " AND ARTICLE LIKE :ARTICLE||'%'"
                        + " AND WBBDPART like :WBBDPART||'%'  order by 1,2,3 ";

                    orlReadCommand.CommandText = strSQL;
                    orlReadCommand.Parameters.Add("BYEAR", OracleType.NVarChar).Value = WBSRTDATE;
                    orlReadCommand.Parameters.Add("EYEAR", OracleType.NVarChar).Value = WBENTDATE;
                    orlReadCommand.Parameters.Add("ARTICLE", OracleType.NVarChar).Value = ARTICLE;
                    orlReadCommand.Parameters.Add("WBBDPART", OracleType.NVarChar).Value = WBBDPART;
                    setTemp = Connect2Proxy(orlReadCommand);

                    if (setTemp.Tables.Count > 0)
                    {
                        dt = setTemp.Tables[0];
                        // Renamed so that later merges land in the VVLIEF table by name.
                        dt.TableName = "VVLIEF";

                        SetDefault(dt);

                        col = "";
                        decodedText = "";


                        ListWGSummary = new List<WGSummary>();
                        foreach (DataRow row in dt.Rows)
                        {
                            col = "ARTICLE";
                            // For each listed column, the trimmed text is turned back into bytes
                            // with ISO-8859-1, which maps each char 0–255 to one byte, and those
                            // bytes are reread as GB2312. Text fetched as single-byte characters
                            // thus becomes Chinese text. A missing column throws, which ends the
                            // loop, and the method returns an empty set.
                            rawBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(row[col].ToString().Trim());
                            decodedText = Encoding.GetEncoding("gb2312").GetString(rawBytes);
                            row[col] = decodedText;

                            col = "KDNAME1";
                            rawBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(row[col].ToString().Trim());
                            decodedText = Encoding.GetEncoding("gb2312").GetString(rawBytes);
                            row[col] = decodedText;


                            col = "WBBBESCHICH";
                            rawBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(row[col].ToString().Trim());
                            decodedText = Encoding.GetEncoding("gb2312").GetString(rawBytes);
                            row[col] = decodedText;


                            col = "VBEZ";
                            rawBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(row[col].ToString().Trim());
                            decodedText = Encoding.GetEncoding("gb2312").GetString(rawBytes);
                            row[col] = decodedText;

                            col = "VKPNEUBEN";
                            rawBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(row[col].ToString().Trim());
                            decodedText = Encoding.GetEncoding("gb2312").GetString(rawBytes);
                            row[col] = decodedText;

                            col = "VVANAME1";
                            rawBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(row[col].ToString().Trim());
                            decodedText = Encoding.GetEncoding("gb2312").GetString(rawBytes);
                            row[col] = decodedText;


                            col = "WBBDPART";
                            rawBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(row[col].ToString().Trim());
                            decodedText = Encoding.GetEncoding("gb2312").GetString(rawBytes);
                            row[col] = decodedText;

                        }


                        // Marks the re-decoded values as unchanged so they merge as plain current
                        // values.
                        setTemp.AcceptChanges();



                        foreach (DataTable tableOne in setTemp.Tables)
                        {
                            //临时记录中的dataset
                            setUI = ImportDataTable(setUI, tableOne);
                            DataTable dt1 = setUI.Tables["VVLIEF"];
                            // These rows belong to setUI's copy of the table, so the colour text
                            // GetCOLORDES writes goes into the data that is merged into dsTarget.
                            foreach (DataRow rowGet in dt1.Rows)
                            {
                                // GetCOLORDES returns the set it was given plus its COLORDES
                                // table, so assigning back keeps setUI current.
                                setUI = GetCOLORDES(setUI, rowGet);

                            }

                        }



                        // Merging into a fresh set gives the caller a data set apart from setUI.
                        // This is the last step, so any earlier exception leaves dsTarget empty.
                        dsTarget.Merge(setUI);

                    }

                }

                catch (Exception ex)
                {
                    Tracer.Error(ex.StackTrace, ex);
                }

             return dsTarget;

        }



          /// <summary>
          /// Writes the colour text into dwVVLIEF["COLORDES"] and copies the lookup result into
          /// dsTarget as table "COLORDES", replacing that table's earlier rows. When several
          /// distinct descriptions match, the last one read wins.
          /// </summary>
          public DataSet GetCOLORDES(DataSet dsTarget, DataRow dwVVLIEF)
          {
              string TableName = "COLORDES";

              try
              {
                  orlReadCommand = OracleDB.CreateCommand();

                  // SUBSTR is 1-based: the key's first two characters must be '00' and its next
                  // ten, trimmed, must equal the row's shade. The description is the 30 characters
                  // from position 2 of SDDATEN.
                  orlReadCommand.CommandText =
                      "SELECT DISTINCT SUBSTR(SDDATEN,2,30) AS COLORDES FROM SDDAT  WHERE SUBSTR(SDKEY,1,2)='00' AND trim(SUBSTR(SDKEY,3,10))=:ABPBESCHICH  AND SDSA = '9998' ";

     
                  // The shade comes from WBBBESCHICH after GetRawData has already re-decoded it.
                  orlReadCommand.Parameters.Add("ABPBESCHICH", OracleType.NVarChar).Value = dwVVLIEF["WBBBESCHICH"].ToString().Trim();


                  dsResult = Connect2Proxy(orlReadCommand);

                  //值转换
                  if (dsResult.Tables.Count > 0)
                  {
                      // Renamed so it can be found below and merged into the COLORDES table by
                      // name.
                      dsResult.Tables[0].TableName = TableName;

                      string decodedText = ""; string col = "";
                      byte[] rawBytes;
                      foreach (DataRow row in dsResult.Tables["COLORDES"].Rows)
                      {
                          col = "COLORDES";
                          // Same ISO-8859-1 to GB2312 re-decode as in GetRawData, applied before
                          // the value is copied into the shipment row.
                          rawBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(row[col].ToString().Trim());
                          decodedText = Encoding.GetEncoding("gb2312").GetString(rawBytes);
                          row[col] = decodedText;

                          dwVVLIEF["COLORDES"] = row["COLORDES"];


                      }

                  }



                  foreach (DataTable tableOne in dsResult.Tables)
                  {
                      //临时记录中的dataset
                      if (dsTarget.Tables.Contains(TableName))
                      {
                          // Clearing first means dsTarget's COLORDES table holds only the current
                          // row's lookup, so after GetRawData's loop it reflects only the last
                          // row.
                          dsTarget.Tables[TableName].Clear();
                      }

                      dsTarget = ImportDataTable(dsTarget, tableOne);

                  }

                  // Accepting changes leaves both the imported rows and the updated shipment row
                  // in the unchanged state.
                  dsTarget.AcceptChanges();

              }

              catch (Exception ex)
              {
                  Tracer.Error(ex.StackTrace, ex);
              }

              // On an exception the set is returned as received or partly updated, and the row's
              // COLORDES may stay empty.
              return dsTarget;

          }


          public DataSet BuildWBBST(DataRow dwUI)
          {
              // Merging into a new data set means the caller never receives GetRawData's instance
              // directly.
              DataSet raw = new DataSet();
              DataSet intotal = new DataSet();
              try
              {
                  // The status messages mark the start and end of the query; GetRawData catches
                  // its own errors, so the end message is raised even when the query failed.
                  EventDispatcher.Instance.RaiseStatus("查询开始", StatusEventType.ClearMessage);
                  raw = GetRawData(dwUI);
                  intotal.Merge(raw);
                  EventDispatcher.Instance.RaiseStatus("查询完成", StatusEventType.HideProgress);
              }
              catch (Exception ex)
              {
                  Tracer.Error(ABPOS + ex.StackTrace, ex);
              }

              return intotal;
          }


    }
}
