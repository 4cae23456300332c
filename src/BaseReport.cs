using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    /// <summary>
    /// What the reports share: the columns and the data to write, and the saving, printing or
    /// showing of the workbook by PrintType.
    /// </summary>
    public class BaseReport
    {
        public ArrayList columns = new ArrayList();
        public DataSet dsSource;
        public string PrintType;
        public ExcelX.ExcelLib.ExcelAgent exAgent;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        /// <summary>
        /// Saves the workbook, then prints it ("DirectPrint"), shows it ("OpenExcel") or stops
        /// there ("JustExcel").
        /// </summary>
        public virtual void WriteExcelReport(string fileType)
        {
            try
            {
                exAgent.Save();
                if (PrintType == "DirectPrint")
                {
                    exAgent.PrintOut();
                }
                else if (PrintType == "OpenExcel")
                {
                    exAgent._app.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
    }
}
