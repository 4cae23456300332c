/*
 * Tests the shipment report from end to end. Shipments fills a new SQLite file through the service
 * client, storing text as Raw encodes it. Query runs WGFMOVOUTData.BuildWBBST for January 2024
 * with article and batch prefixes. Report merges the result into the report and runs
 * WriteExcelReport with a shared ExcelAgent, capturing the console to see what was printed. The
 * export tests then read the saved .xls back with NPOI.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using System.Text;
using ExcelX.ExcelLib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ReflectionStudio.Core.Database;
using WPFExcelReport;
using Xunit;

public class WGFMOVOUTTests
{
    // Text as a single-byte Oracle database gives it: GB2312 bytes read as Latin-1.
    private static string Raw(string text)
    {
        // ISO-8859-1 maps every byte to one char, so each GB2312 byte survives. The assertions
        // expect the original Chinese back, so the query path has to undo this mapping.
        return Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes(text));
    }

    private static IntexReptServBLClient Shipments()
    {
        // A new temp file per call makes the client create the schema on its first Query, so every
        // test starts from the same four shipments.
        IntexReptServBLClient proxy = new IntexReptServBLClient(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"));
        // The two literals fill the columns that come out as VKPNEUBEN and VVVERSART, as the
        // exported row checks.
        string insert = "INSERT INTO fabric_shipped_daily VALUES (:ARTICLE, :COLOR, :BATCH, :PIECES, :METRES, :NOTE,"
            + " :CUSTOMER, :RECEIVER, :DAY, 'NEW', 'TRUCK', :REMARK)";
        // For January with batch prefix B1, L002 drops out on its batch and L004 on its day, which
        // leaves L001 and L003.
        object[][] rows =
        {
            new object[] { "A100", "C01", "B1-01", 10, 120.5, "L001", "杭州纺织", "张三", "20240105", "加急" },
            new object[] { "A100", "C02", "B2-01", 5, 60, "L002", "上海服饰", "李四", "20240110", "" },
            new object[] { "A200", "C02", "B1-02", 8, DBNull.Value, "L003", "宁波布业", "王五", "20240120", "" },
            new object[] { "A100", "C01", "B1-03", 3, 30, "L004", "杭州纺织", "张三", "20240201", "" },
        };
        string[] names = { "ARTICLE", "COLOR", "BATCH", "PIECES", "METRES", "NOTE", "CUSTOMER", "RECEIVER", "DAY", "REMARK" };
        foreach (object[] row in rows)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            for (int i = 0; i < names.Length; i++)
            {
                // Only strings are encoded; numbers and DBNull are passed unchanged.
                values[names[i]] = row[i] is string ? Raw((string)row[i]) : row[i];
            }
            proxy.Query(insert, values);
        }
        // The texts carry a leading space that the assertions expect to be gone, and the 9997 row
        // has the same key as 9998/00C01, so picking the wrong entry would show up.
        foreach (string[] colour in new[] { new[] { "9998", "00C01", " 红色" }, new[] { "9998", "00C02", " 蓝色" }, new[] { "9997", "00C01", " 绿色" } })
        {
            proxy.Query("INSERT INTO SDDAT VALUES (:SDSA, :SDKEY, :SDDATEN)",
                new Dictionary<string, object> { { "SDSA", colour[0] }, { "SDKEY", colour[1] }, { "SDDATEN", Raw(colour[2]) } });
        }
        return proxy;
    }

    // The query as WGFMOVOUT runs it: the data object joined as SetUp joins it and the bounds
    // built as btnQuery_Click builds them.
    private static DataSet Query(IntexReptServBLClient proxy, string article, string batch)
    {
        // The parameterless constructor creates no ExcelAgent, which this query-only path does not
        // need.
        WGFMOVOUTData data = new WGFMOVOUTData();
        data.OracleDB = new OracleConnection();
        data.proxy = proxy;
        DataTable tableUI = new DataTable("UIData");
        foreach (string column in new[] { "WBSRTDATE", "WBENTDATE", "ARTICLE", "BATCH" })
        {
            tableUI.Columns.Add(column, typeof(string));
        }
        DataRow dwUI = tableUI.NewRow();
        // "2024" + Right("001", 2) + Right("001", 2) gives "20240101".
        dwUI["WBSRTDATE"] = "2024" + data.Right("00" + "1", 2) + data.Right("00" + "1", 2);
        // This gives "20240131", so the day range covers all of January.
        dwUI["WBENTDATE"] = "2024" + data.Right("00" + "01", 2) + "31";
        dwUI["ARTICLE"] = article;
        dwUI["BATCH"] = batch;
        return data.BuildWBBST(dwUI);
    }

    [Fact]
    public void QueryKeepsRangeAndPrefixesDecodesTextAndFillsColour()
    {
        IntexReptServBLClient proxy = Shipments();

        // With prefixes A1 and B1, only L001 matches, so Single fails if filtering lets more
        // through.
        DataRow row = Query(proxy, "A1", "B1").Tables["VVLIEF"].Rows.Cast<DataRow>().Single();
        Assert.Equal("L001", row["VVLIEFSCH"]);
        Assert.Equal("杭州纺织", row["KDNAME1"]);
        Assert.Equal("张三", row["VVANAME1"]);
        Assert.Equal("加急", row["VBEZ"]);
        Assert.Equal("红色", row["COLORDES"]);

        // An empty article means no article filter, so A200 (L003) comes back too.
        DataSet result = Query(proxy, "", "B1");
        DataRow[] all = result.Tables["VVLIEF"].Select();
        Assert.Equal(new[] { "L001", "L003" }, all.Select(r => r["VVLIEFSCH"].ToString()));
        Assert.Equal(new[] { "红色", "蓝色" }, all.Select(r => r["COLORDES"].ToString()));
        Assert.Equal("宁波布业", all[1]["KDNAME1"]);
        // L003 was stored with a null METRES and is expected as 0.
        Assert.Equal(0m, Convert.ToDecimal(all[1]["VVNETMTR"]));
        Assert.Equal("蓝色", result.Tables["COLORDES"].Rows.Cast<DataRow>().Single()["COLORDES"]);
    }

    [Fact]
    public void QueryWithoutServiceGivesEmptySet()
    {
        // Without a service, the test expects an empty DataSet rather than an exception.
        Assert.Empty(Query(null, "", "").Tables);
    }

    private static Dictionary<string, object> Parameters()
    {
        // These are the same Company and ExcelFile values that Program.Main passes.
        return new Dictionary<string, object> { { "Company", "ZENVAREL" }, { "ExcelFile", "ZENVAREL\\ZENVARELInventory.xls" } };
    }

    // The report as WGFMOVOUT.GenerateReport runs it; returns what it printed.
    private static string Report(DataSet setUI, string printType, out ExcelAgent agent)
    {
        // The dictionary constructor is what creates the ExcelAgent, which the report borrows on
        // the next lines.
        WGFMOVOUTData data = new WGFMOVOUTData(Parameters());
        data.exAgent._app.Visible = false;
        WGFMOVOUTReport report = new WGFMOVOUTReport(Parameters());
        report.dsSource = setUI;
        report.PrintType = printType;
        report.exAgent = data.exAgent;
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // ExcelApp.PrintOut writes to the console, so this capture is the only way to see a print.
        // The finally block restores the console even if the report throws.
        Console.SetOut(output);
        try
        {
            report.WriteExcelReport("EXCEL");
        }
        finally
        {
            Console.SetOut(console);
        }
        agent = data.exAgent;
        return output.ToString();
    }

    private static string ReportFile()
    {
        // The expected output path for today's report, resolved against the current folder.
        return Path.GetFullPath("Warehouse/每日成品布出仓" + DateTime.Now.ToString("yyyyMMdd") + ".xls");
    }

    [Fact]
    public void ExportWritesRowsUnderTheTemplateHeaderInANewSheet()
    {
        // CreateNewSheet reopens an existing file, so deleting it first makes the sheet count
        // start from the template.
        File.Delete(ReportFile());
        ExcelAgent agent;
        INTEXDataSet setUI = new INTEXDataSet();
        setUI.Merge(Query(Shipments(), "", "B1"));
        string printed = Report(setUI, "JustExcel", out agent);

        Assert.False(agent._app.Visible);
        Assert.DoesNotContain("Printed", printed);
        HSSFWorkbook workbook;
        using (FileStream stream = File.OpenRead(ReportFile()))
        {
            workbook = new HSSFWorkbook(stream);
        }
        // Sheet 0 is the template's WGFMOVOUT sheet, and sheet 1 is the clone made from it.
        Assert.Equal(2, workbook.NumberOfSheets);
        ISheet sheet = workbook.GetSheetAt(1);
        Assert.Equal("WGFMOVOUT", workbook.GetSheetAt(0).SheetName);
        // Rows here are 1-based, as in SetCellValue.
        Func<int, string[]> line = r => sheet.GetRow(r - 1).Cells.Select(c => c.StringCellValue).ToArray();
        Assert.Equal("每日成品布出仓", line(1)[0]);
        Assert.Equal(new[] { "ARTICLE", "WBBBESCHICH", "COLORDES", "WBBDPART", "VVANZSTK", "VVNETMTR", "VVLIEFSCH",
            "KDNAME1", "VVANAME1", "VVFRDAT", "VKPNEUBEN", "VVVERSART", "VBEZ" }, line(4));
        Assert.Equal(new[] { "A100", "C01", "红色", "B1-01", "10", "120.5", "L001", "杭州纺织", "张三", "20240105", "NEW", "TRUCK", "加急" }, line(5));
        Assert.Equal(new[] { "A200", "C02", "蓝色", "B1-02", "8", "0", "L003" }, line(6).Take(7));
        // The 0-based row 6 is sheet row 7, so exactly two data rows were written.
        Assert.Null(sheet.GetRow(6));
    }

    [Fact]
    public void PrintPrintsTheSavedSheetAndPreviewShowsExcel()
    {
        INTEXDataSet setUI = new INTEXDataSet();
        setUI.Merge(Query(Shipments(), "", "B1"));
        ExcelAgent agent;

        string printed = Report(setUI, "DirectPrint", out agent);
        Assert.False(agent._app.Visible);
        // The printed sheet is expected to be named after the current short time with its colons
        // removed.
        Assert.Contains("Printed sheet " + DateTime.Now.ToShortTimeString().Replace(":", "") + " of " + ReportFile(), printed);

        printed = Report(setUI, "OpenExcel", out agent);
        Assert.True(agent._app.Visible);
        Assert.DoesNotContain("Printed", printed);
    }
}
