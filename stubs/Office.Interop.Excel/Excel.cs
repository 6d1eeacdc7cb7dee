// Stand-in for Microsoft.Office.Interop.Excel (Excel's COM automation, which no package registry
// serves and which needs Excel on Windows). It holds only the members that eServicePlusNotifications
// calls to create an empty workbook file, and hands the work on to ClosedXML.
using System.Collections.Generic;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        public bool Visible { get; set; }

        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
            foreach (Workbook workbook in Workbooks.Opened)
                workbook.Close(null, null, null);
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> Opened = new List<Workbook>();

        public Workbook Add(object template)
        {
            Workbook workbook = new Workbook();
            Opened.Add(workbook);
            return workbook;
        }
    }

    public class Workbook
    {
        private XLWorkbook book = new XLWorkbook();

        public Sheets Worksheets { get { return new Sheets(); } }

        public void SaveAs(object fileName, object fileFormat, object password, object writeResPassword, object readOnlyRecommended,
            object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution, object addToMru, object textCodepage,
            object textVisualLayout, object local)
        {
            if (book.Worksheets.Count == 0)
                book.Worksheets.Add("Sheet1");
            book.SaveAs(fileName.ToString());
        }

        public void Close(object saveChanges, object fileName, object routeWorkbook)
        {
            book?.Dispose();
            book = null;
        }
    }

    public class Sheets
    {
        public object this[int index]
        {
            get { return new Worksheet(); }
        }
    }

    public class Worksheet
    {
    }
}
