/*
 * Imports sales rows from an Excel sheet into the database, using a workbook path and dealer id
 * read from an INI file. Main reads both settings and passes them to excel. That method reads rows
 * until the showroom column is empty and splits each row's sale amount evenly over its slot count.
 * It calls the Update_Opp_Auto stored procedure once per slot, using back-to-back 10-minute
 * windows.
 */
using System;
using Microsoft.Office.Interop.Excel;
using System.Data.SqlClient;
using System.Data;

namespace import_sales_opp_excal
{
    class Program
    {
        /// <summary>
        /// Expects columns 1 to 5 to hold showroom code, employee id, start date, sale amount and
        /// slot count; a null in columns 2 to 5 throws and ends the import.
        /// </summary>
        static void excel(string path, string dealerid)
        {
            int slot_no = 0;
            string connectionString = "Data Source=db.example;User ID=<db-user>;password=<db-password>;Initial Catalog=etraxsales";
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            Workbook wb;
            Worksheet ws;
            wb = excelApp.Workbooks.Open(path, 0, true, 5, "", "", true, XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
            ws = (Worksheet)wb.ActiveSheet;
            int searchrow = 1;
            object showroom_column = 1;
            object row = 2;
            try
            {
            // Row 1 is the header and data starts at row 2. This test reads the row about to be
            // read, 1 + searchrow, so the import stops at the first empty row.
            while ((ws.Cells[1 + searchrow, showroom_column].Value2) != null)
            {
                row = 1 + searchrow;
                string showroom_code = (ws.Cells[row, showroom_column].Value2).ToString();
                string emp_id = (ws.Cells[row, 2].Value2).ToString();
                DateTime start_datetime = System.DateTime.FromOADate((Convert.ToDouble((ws.Cells[row, 3].Value2))));
                string sale_amt = (ws.Cells[row, 4].Value2).ToString();
                string getslot = (ws.Cells[row, 5].Value2).ToString();

                start_datetime = start_datetime.AddHours(8);

                DateTime end_datetime = start_datetime;
                end_datetime = end_datetime.AddMinutes(10);
                double getamt = Convert.ToDouble(sale_amt);
                int slots = Convert.ToInt16(getslot);

                // For example, an amount of 300 over 3 slots sends 100 per call, with windows
                // starting at +0, +10 and +20 minutes and cust_id values "0", "1" and "2".
                double getamtsplit = getamt / slots;

                // A slot count of 0 runs no iterations, so the row adds nothing.
                for (int i = 0; i < slots; i++)
                {
                    using SqlConnection con = new SqlConnection(connectionString);
                    using SqlCommand com = new SqlCommand("Update_Opp_Auto", con);
                    com.CommandType = CommandType.StoredProcedure;
                    com.Parameters.Add("@dealer_id", SqlDbType.VarChar).Value = dealerid;
                    com.Parameters.Add("@showroom_id", SqlDbType.VarChar).Value = showroom_code;
                    com.Parameters.Add("@emp_id", SqlDbType.VarChar).Value = emp_id;
                    com.Parameters.Add("@opp_start_datetime", SqlDbType.VarChar).Value = start_datetime;
                    com.Parameters.Add("@opp_end_datetime", SqlDbType.VarChar).Value = end_datetime;
                    com.Parameters.Add("@sale_amt", SqlDbType.VarChar).Value = getamtsplit;
                    com.Parameters.Add("@cust_id", SqlDbType.VarChar).Value = i.ToString();

                    con.Open();

                    com.ExecuteNonQuery();
                    con.Close();
                    start_datetime = start_datetime.AddMinutes(10);
                    end_datetime = end_datetime.AddMinutes(10);
                }

                slot_no = slot_no + slots;
                searchrow++;
                }
            }
            catch (Exception ex)
            {
             // Any exception stops the remaining rows, but calls already executed stay in the
             // database.
             Console.WriteLine(ex.Message);
             Environment.ExitCode = 1;
            }
            // Runs after the catch, so Excel is closed even when a row fails.
            excelApp.Quit();
        }
        static void Main(string[] args)
        {
            IniFile ini = new IniFile(@"C:\Program Files\importTrax\config.ini");
            string dealerid = ini.IniReadValue("Info", "Name");
            string path = ini.IniReadValue("Info", "LOC");
            excel(path,dealerid);
        }
    }
}
