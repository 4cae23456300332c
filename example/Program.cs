using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Windows;
using WPFExcelReport;

/// <summary>
/// Does the shell's part: hands the document its parameters, with the report service run on the
/// SQLite file named on the command line, and shows it in a window.
/// </summary>
public static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        Dictionary<string, object> dicParamater = new Dictionary<string, object>();
        dicParamater["OracleDB"] = new OracleConnection();
        dicParamater["proxy"] = new IntexReptServBLClient(args[0]);
        dicParamater["Company"] = "ZENVAREL";
        dicParamater["ExcelFile"] = "ZENVAREL\\ZENVARELInventory.xls";

        WGFMOVOUT document = new WGFMOVOUT();
        document.SetUp(dicParamater);
        new Application().Run(new Window { Title = document.Title, Content = document });
    }
}
