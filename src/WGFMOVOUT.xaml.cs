/*
 * Collects a date range and optional article and batch prefixes, stores them in a one-row
 * parameter row, and asks WGFMOVOUTData for daily shipped-fabric records. Those records are merged
 * into the shared resource data set and shown in the master grid from its "VVLIEF" table. SetUp
 * must run first to supply the Oracle connection, the proxy and the UI table schema. Window_Loaded
 * then creates the parameter row that btnQuery_Click writes into; a query before load fails on
 * that null row and is only logged. The three report buttons each pass a print-type string to
 * GenerateReport, which gives the merged data set to WGFMOVOUTReport to write an Excel sheet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Data.OleDb;
using System.Windows.Threading;
using System.Data.OracleClient;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Database;
using ReflectionStudio.Core.Helpers;
using ReflectionStudio.Components.UserControls;
using System.Diagnostics;



namespace WPFExcelReport
{
    /// <summary>
    /// WGFMOVOUT.xaml 的交互逻辑
    /// </summary>
    public partial class WGFMOVOUT : DocumentBase
    {

        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        private Dictionary<string, object> dicParamater;
        private WGFMOVOUTData m_Data;
        private WGFMOVOUTData m_DataX;
        /// <summary>
        /// Looked up in the window's resources on every access rather than cached. It is null when
        /// no "iNTEXDataSet" resource is found, because TryFindResource returns null and the cast
        /// keeps it.
        /// </summary>
        public INTEXDataSet setUI { get { return (INTEXDataSet)this.TryFindResource("iNTEXDataSet"); } }

        public DataSet setResult;
        /// <summary>
        /// finishedcount is reset at the start of each query, and totalrecord is set from the ABPOS
        /// row count after each query.
        /// </summary>
        private int ThreadCount = 0; private int finishedcount = 0; private int totalrecord = 0;
        public OracleCommand orlReadCommand = new OracleCommand(); //查询命令
        /// <summary>
        /// Created from tableUI in Window_Loaded but never added to it; it only carries the query
        /// parameters to BuildWBBST.
        /// </summary>
        private DataRow dwUI; 
        private DataSet setANINFOR = new DataSet();

        private WGFMOVOUTReport m_rpt;
        private bool flagRegenerateLastMonthData = false;
        private ExcelX.ExcelLib.ExcelAgent m_exAgent;
        private System.Data.DataTable tableUI;
        private string LASTINVDATE;
        private DatePicker dateChooser;


        public WGFMOVOUT()
        {
            InitializeComponent();
            this.Name = "每日发货明细";
            this.Title = "每日发货明细";

        }


        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            try
            {
                base.SetUp(dicParamater);
                InitializeComponent();
                this.dicParamater = dicParamater;
                // Both keys must be present in the dictionary; a missing key or a wrong type
                // throws, and the catch below only logs it, leaving later fields unset.
                this.OracleDB = (OracleConnection)dicParamater["OracleDB"];
                this.proxy = (IntexReptServBLClient)dicParamater["proxy"];

                orlReadCommand = OracleDB.CreateCommand();

                orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";

                m_Data = new WGFMOVOUTData();
                m_Data.OracleDB = this.OracleDB;
                m_Data.proxy = this.proxy;

                // All columns are strings, so dates travel as yyyyMMdd text; btnQuery_Click fills
                // WBSRTDATE, WBENTDATE, ARTICLE and BATCH.
                tableUI = new System.Data.DataTable("UIData");
                tableUI.Columns.Add("INVDATE", System.Type.GetType("System.String"));
                tableUI.Columns.Add("LASTINVDATE", System.Type.GetType("System.String"));
                tableUI.Columns.Add("WBSRTDATE", System.Type.GetType("System.String"));
                tableUI.Columns.Add("WBENTDATE", System.Type.GetType("System.String"));
                tableUI.Columns.Add("ARTICLE", System.Type.GetType("System.String"));
                tableUI.Columns.Add("BATCH", System.Type.GetType("System.String"));


                // Begin and end both default to today, so the first query covers a single day. The
                // month is left-padded to two digits, for example Right("00"+"3",2) gives "03";
                // the day is padded later in btnQuery_Click.
                txtBMONTH.Text = m_Data.Right("00" + DateTime.Now.Month.ToString(), 2);
                txtBYEAR.Text = DateTime.Now.Year.ToString();
                txtBDAY.Text = DateTime.Now.Day.ToString();

                txtEMONTH.Text = m_Data.Right("00" + DateTime.Now.Month.ToString(), 2);
                txtEYEAR.Text = DateTime.Now.Year.ToString();
                txtEDAY.Text = DateTime.Now.Day.ToString();

                flagRegenerateLastMonthData = false;

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }


        //刷新
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                finishedcount = 0;

                // Clearing and then accepting changes drops the previous result, so rows from an
                // earlier query do not mix with the new merge.
                setUI.Clear();
                setUI.AcceptChanges();

                // Month and day are padded to two digits, so "7" becomes "007" and then "07"; the
                // year is used exactly as typed.
                string BYEAR = txtBYEAR.Text; string BMONTH = m_Data.Right("00" + txtBMONTH.Text, 2); string BDAY = m_Data.Right("00" + txtBDAY.Text, 2);
                string EYEAR = txtEYEAR.Text; string EMONTH = m_Data.Right("00" + txtEMONTH.Text, 2); string EDAY = m_Data.Right("00" + txtEDAY.Text, 2);

                // Padding again is harmless because Right on an already two-digit value returns it
                // unchanged; year Y, month 3 and day 7 give Y+"0307". The database compares these
                // strings, so chronological order holds only with a four-digit year.
                string WBSRTDATE = BYEAR + m_Data.Right("00" + BMONTH, 2) + m_Data.Right("00" + BDAY, 2);
                string WBENTDATE = EYEAR + m_Data.Right("00" + EMONTH, 2) + m_Data.Right("00" + EDAY, 2);
                string ARTICLE = txtArticle.Text.Trim();
                string WBBDPART = txtBATCH.Text.Trim();
                
                

                dwUI["WBSRTDATE"] = WBSRTDATE;
                dwUI["WBENTDATE"] = WBENTDATE;
                dwUI["ARTICLE"] = ARTICLE;
                dwUI["BATCH"] = WBBDPART;


                // Copied onto the data object before each query, so the value set by
                // btnRegenerateLastInv_Click reaches it only for that call.
                m_Data.flagRegenerateLastMonthData = flagRegenerateLastMonthData;//是否重新计算上个月的数据

                using (new LongOperation(this, "读取符合条件的记录"))
                {

                    setResult = m_Data.BuildWBBST(dwUI);
                    // Merge matches tables by name, so the returned VVLIEF and COLORDES rows land
                    // in the typed tables of the resource data set.
                    setUI.Merge(setResult);
                    totalrecord = setUI.ABPOS.Rows.Count;
                    // The grid binds to the merged VVLIEF table, not to setResult, so it shows
                    // exactly what the report later reads.
                    this.MasterDg.DataContext = setUI.Tables["VVLIEF"];

                }

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                dateChooser = (DatePicker)base.FindName("DateChooser");


                // NewRow gives a detached row with tableUI's columns; it is reused for every
                // query.
                dwUI = tableUI.NewRow();

                if (setUI != null)
                {
                }



            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

        }


        public void ItemsControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView drvclick = null;

            try
            {
                ItemsControl itc = sender as ItemsControl;

                ICollectionView collectionView = CollectionViewSource.GetDefaultView(itc.ItemsSource);

                if (e.AddedItems.Count > 0)
                {
                    // Only the first newly selected item is taken; it stays null when that item is
                    // not a DataRowView.
                    drvclick = e.AddedItems[0] as DataRowView;
                }

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

        }

        private void Date_GotFocus(object sender, RoutedEventArgs e)
        {



        }

        private void btnReport_Click(object sender, RoutedEventArgs e)
        {


            try
            {
                // The print-type string is stored on the report and acted on by its base
                // WriteExcelReport.
                string PrintType = "JustExcel";
                GenerateReport(PrintType);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
 
        }


        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string PrintType = "DirectPrint";
            GenerateReport(PrintType);
        }

        private void btnPrintPreview_Click(object sender, RoutedEventArgs e)
        {
            string PrintType = "OpenExcel";
            GenerateReport(PrintType);
        }

        public void GenerateReport(string PrintType)
        {
            Process[] sProcesses = Process.GetProcessesByName("EXCEL");
            using (new LongOperation(this, "读取符合条件的记录"))
            {

                // A fresh data object is built from the parameter dictionary on each call, and its
                // exAgent becomes the report's Excel agent; Excel is kept hidden while the sheet
                // is written.
                m_DataX = new WGFMOVOUTData(dicParamater);



                m_DataX.exAgent._app.Visible = false;

                m_DataX.OracleDB = this.OracleDB;
                m_DataX.proxy = this.proxy;


                m_rpt = new WGFMOVOUTReport(dicParamater);

                // The report reads the data set currently bound to the grid, so it reflects the
                // last query, or nothing if none has run.
                m_rpt.dsSource = setUI;

                m_rpt.PrintType = PrintType;

                m_rpt.exAgent = m_DataX.exAgent;

                m_rpt.WriteExcelReport("EXCEL");





            }
        }


        private void txt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox c = sender as TextBox;



        }

        private void btnRegenerateLastInv_Click(object sender, RoutedEventArgs e)
        {
            // The flag is true only for this one query. btnQuery_Click catches all of its own
            // exceptions, so the reset below always runs.
            flagRegenerateLastMonthData = true;

            btnQuery_Click(null, null);

            flagRegenerateLastMonthData = false;
        }

        private void SUMDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

    }

}
