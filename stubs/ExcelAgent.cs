// Stand-in for the maker's Excel automation library and for Excel, which can't be had here: the
// workbook work is done with NPOI on .xls files; ExcelApp is a plain stand-in for the Excel window
// and the printer. Paths: \ stands for /, C: for the program's folder, relative ones for the current folder.
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelX.ExcelLib
{
    public class ExcelApp
    {
        public bool Visible;

        public void PrintOut(string file, string sheet)
        {
            Console.WriteLine("Printed sheet " + sheet + " of " + file);
        }
    }

    public class ExcelAgent
    {
        public ExcelApp _app = new ExcelApp();
        public string Company;
        public string strExcelFile;
        private HSSFWorkbook template;
        private HSSFWorkbook workbook;
        private ISheet sheet;
        private string file;

        private static string MapPath(string path)
        {
            path = path.Replace('\\', '/');
            if (path.StartsWith("C:"))
            {
                path = AppDomain.CurrentDomain.BaseDirectory + path.Substring(2);
            }
            return Path.GetFullPath(path);
        }

        private static HSSFWorkbook Read(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return new HSSFWorkbook(stream);
            }
        }

        public void Open(string path)
        {
            template = Read(MapPath(path));
        }

        public void CreateNewSheet(string file, string standard, string sheetName, string from, string to)
        {
            this.file = MapPath(file);
            workbook = File.Exists(this.file) ? Read(this.file) : template;
            int existing = workbook.GetSheetIndex(sheetName);
            if (existing >= 0)
            {
                workbook.RemoveSheetAt(existing);
            }
            sheet = workbook.CloneSheet(workbook.GetSheetIndex(standard));
            workbook.SetSheetName(workbook.GetSheetIndex(sheet), sheetName);
        }

        public void SetCellValue(int row, int column, string text)
        {
            IRow line = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            line.CreateCell(column - 1).SetCellValue(text);
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (FileStream stream = File.Create(file))
            {
                workbook.Write(stream);
            }
        }

        public void PrintOut()
        {
            _app.PrintOut(file, sheet.SheetName);
        }
    }
}
