// Working replacement of the cloud kit's spreadsheet service: a sheet is the CSV file
// <sheetId>/<sheetName>.csv under the folder named by LANRIDOR_CLOUD_DIR (default: cloud/ in the
// working folder). Its first row names T's fields; each other row is one T.
using System;
using System.IO;
using System.Linq;
using System.Globalization;

public static class LANRIDORCloud
{
    public static T[] ReadSheet<T>(string sheetId, string sheetName) where T : new()
    {
        string folder = Environment.GetEnvironmentVariable("LANRIDOR_CLOUD_DIR") ?? "cloud";
        string path = Path.Combine(folder, sheetId, sheetName + ".csv");
        if (!File.Exists(path))
            return null;
        string[] lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToArray();
        var columns = lines[0].Split(',').Select(c => typeof(T).GetField(c.Trim())).ToArray();
        return lines.Skip(1).Select(line =>
        {
            var row = new T();
            string[] cells = line.Split(',');
            for (int i = 0; i < columns.Length && i < cells.Length; i++)
                columns[i]?.SetValue(row, Convert.ChangeType(cells[i].Trim(), columns[i].FieldType, CultureInfo.InvariantCulture));
            return row;
        }).ToArray();
    }
}
