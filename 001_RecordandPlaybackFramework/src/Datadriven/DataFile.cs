/*
 * Reads the displayed text of one cell from a fixed workbook, Data/filedata.xlsx under the build
 * output, through Excel automation. ReadCellValue starts an Excel application object and opens the
 * workbook with every optional argument left as Type.Missing. It then picks a worksheet by its tab
 * name and returns the chosen cell's Text as a string.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace RecordandPlaybackFramework.Datadriven
{
    public static class DataFile
    {
        //Excel sheet path
        public static string sDataSet_FullPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Data", "filedata.xlsx");

        public static string sActiveWorksheet_Name;
        public static int iColIndex;
        public static int iRowIndex;

        //To store the value of the cell
        public static string sCellText;


        /// <summary>
        /// Row and column are 1-based Excel indexes, so ReadCellValue("Sheet1", 2, 1) reads cell A2
        /// of the tab named Sheet1.
        /// </summary>
        public static string ReadCellValue(string sSheetName, int iRowIndex, int iColIndex)
    {
        Application xlApp = new ApplicationClass();
        Workbook xlWorkbook = xlApp.Workbooks.Open(
            sDataSet_FullPath,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing,
            Type.Missing
            );


        
        // and worksheet
        Worksheet xlWorksheet;
        // The sheet is looked up by tab name, and an unknown name makes this indexer throw.
        xlWorksheet = (Worksheet)xlWorkbook.Worksheets[sSheetName];



        Range rCell = (Range)xlWorksheet.Cells[iRowIndex, iColIndex];
        // Range.Text is the formatted text as shown in the sheet, so a cell holding 0.5 formatted
        // as a percentage comes back as 50%.
        return rCell.Text.ToString();

        }
    }
}
