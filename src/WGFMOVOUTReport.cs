/*
 * Writes the VVLIEF rows of dsSource into a new Excel sheet through the inherited exAgent, one
 * sheet row per record and one cell per name in columns. Printing or opening the result is left to
 * the base class, according to PrintType. The dictionary constructor fixes the column order that
 * FillInExcelData follows. WriteExcelReport needs exAgent and dsSource set beforehand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    public class WGFMOVOUTReport : BaseReport
    {
        private string strCompany = "ZENVAREL";
        private string strExcelFile = "";
        private string sheetName = "";
        private string Standard="WGFMOVOUT";

        private string filePath = "C:\\intex.w\\Report\\ZENVAREL\\ZENVARELPlanningReport.xls";


        public WGFMOVOUTReport()
        {
        }

        public WGFMOVOUTReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {

            // Both keys must be present in the dictionary, or the indexer throws
            // KeyNotFoundException before any column is added.
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
            strExcelFile = "ZENVAREL\\ZENVARELInventory.xls";
            // This order is the sheet's column order: ARTICLE goes in the first column,
            // WBBBESCHICH in the second, and so on through VBEZ.
            columns.Add("ARTICLE");
            columns.Add("WBBBESCHICH");
            columns.Add("COLORDES");
            columns.Add("WBBDPART");
            columns.Add("VVANZSTK");
            columns.Add("VVNETMTR");
            columns.Add("VVLIEFSCH");
            columns.Add("KDNAME1");
            columns.Add("VVANAME1");
            columns.Add("VVFRDAT");
            columns.Add("VKPNEUBEN");
            columns.Add("VVVERSART");
            columns.Add("VBEZ");

        }

        /// <summary>
        /// xCell counts sheet rows and yCell counts sheet columns. With xStart 5 and yStart 1, the
        /// third record's COLORDES, third in the list, goes to row 7, column 3. A column name
        /// missing from the table throws, which stops the fill and leaves earlier rows written.
        /// </summary>
        public void FillInExcelData(System.Collections.ArrayList columns, System.Data.DataSet setSource, int xStart = 2, int yStart = 1)
        {
            try
            {
                int xCell = xStart; int yCell = yStart;
                DataTable table = setSource.Tables["VVLIEF"];
                foreach (DataRow row in table.Rows)
                {
                    yCell = yStart;
                    foreach (string col in columns)
                    {
                        exAgent.SetCellValue(xCell, yCell, row[col].ToString());
                        yCell++;
                    }
                    xCell++;

                }

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        public override void WriteExcelReport(string fileType)
        {
            string PFILE = "";
            string ASHEET = "";


            strExcelFile = "ZENVAREL\\ZENVARELInventory.xls";
            string filePath = "C:\\intex.w\\Report\\" + strExcelFile;

            exAgent.Open(filePath);
            exAgent.Company = strCompany;
            exAgent.strExcelFile = strExcelFile;

            // yyyyMMdd, so each day has its own name; for example 5 Jan 2024 gives "20240105".
            string SdateTime = DateTime.Now.ToString("yyyyMMdd");
            PFILE = "Warehouse\\" + "每日成品布出仓" + SdateTime + ".xls";
         
            // The sheet name is the short time with colons removed, because Excel sheet names may
            // not contain ':'.
            ASHEET = DateTime.Now.ToShortTimeString().Replace(":", "");
 

            exAgent.CreateNewSheet(PFILE, Standard, ASHEET, "", "");
            // Data starts at sheet row 5, column 1.
            FillInExcelData(columns, dsSource, 5, 1);

            // The base implementation then acts on fileType and the PrintType set by the caller.
            base.WriteExcelReport(fileType);
        }


    }
}
