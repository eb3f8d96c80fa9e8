// Stand-in for Excel's interop: reads an .xlsx's first sheet; Value2 is as Excel gives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlWindows }

    public class Application
    {
        public Workbooks Workbooks = new Workbooks();

        /// <summary>
        /// Empty here, whereas Excel's Quit closes the application.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        /// <summary>
        /// Options are ignored here, unlike Excel; ActiveSheet is always the first sheet, not the
        /// one active when saved.
        /// </summary>
        public Workbook Open(string Filename, params object[] options)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            List<object[]> rows = new List<object[]>();
            using IExcelDataReader reader = ExcelReaderFactory.CreateReader(File.OpenRead(Filename));
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = reader.GetValue(i) is DateTime date ? date.ToOADate() : reader.GetValue(i);
                }
                rows.Add(row);
            }
            return new Workbook { ActiveSheet = new Worksheet { Cells = new Range { rows = rows } } };
        }
    }

    public class Workbook
    {
        public Worksheet ActiveSheet;
    }

    public class Worksheet
    {
        public Range Cells;
    }

    public class Range
    {
        internal List<object[]> rows;
        public object Value2;

        public Range this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = Convert.ToInt32(RowIndex) - 1, column = Convert.ToInt32(ColumnIndex) - 1;
                return new Range { Value2 = row < rows.Count && column < rows[row].Length ? rows[row][column] : null };
            }
        }
    }
}
