/*
 * Runs the importer's entry point on a workbook and checks its console output and the calls the
 * shared static server records; Import resets all of these before each run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Xunit;

public class ImportTests
{
    static SqlServer.Server server = new SqlServer.Server();

    /// <summary>
    /// Slot 1 on day 15 gives 01/15/2026 08:10:00 to 08:20:00 with cust_id=1.
    /// </summary>
    static string Slot(string row, string day, int slot, string amount)
    {
        return $"Update_Opp_Auto @dealer_id=D7 @showroom_id={row} @opp_start_datetime=01/{day}/2026 08:{slot}0:00"
            + $" @opp_end_datetime=01/{day}/2026 08:{slot + 1}0:00 @sale_amt={amount} @cust_id={slot}";
    }

    static string[] Sales = { Slot("S1 @emp_id=E1", "15", 0, "2.5"), Slot("S1 @emp_id=E1", "15", 1, "2.5"), Slot("S3 @emp_id=1001", "17", 0, "30") };

    static string Import(string workbook)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        server.Calls.Clear();
        // The spaced lower-case name key must still yield D7, as every expected call's
        // @dealer_id=D7 requires.
        File.WriteAllText(@"C:\Program Files\importTrax\config.ini", $"[Other]\nName=X\n[info]\n name = D7\nLOC=../../../{workbook}");
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Assembly.Load("import_sales_opp_excal").EntryPoint.Invoke(null, new[] { new string[0] });
        return output.ToString();
    }

    [Fact]
    public void ImportsEachSlotOfEachRow()
    {
        string output = Import("sales.xlsx");
        Assert.Equal(string.Join("\n", Sales) + "\n", output);
    }

    [Fact]
    public void SlotCountOverInt16EndsTheImport()
    {
        string output = Import("error.xlsx");
        // The two calls before the failing row stay recorded.
        Assert.Equal(Sales[..2], server.Calls);
        Assert.EndsWith("Value was either too large or too small for an Int16.\n", output);
    }
}
