/*
 * Splits CSV text into rows and fields, and keeps commas that sit inside quoted fields.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public static class CSVHelper
{
    public static string[] SplitCsvToRows(TextAsset csv)
    {
        // Only the text before the first #COMMENT# marker is kept, or the whole text when there is
        // none.
        string source = csv.text.Split(new string[] { "#COMMENT#" }, StringSplitOptions.None)[0];
        return source.Split(new char[] { '\n' });
    }

    public static string[] SplitCsvLineSimple(string line)
    {
        return line.Split(new char[] { ',' });
    }

    public static string[] SplitCsvLine(string line)
    {
        if (!line.Contains("\""))
        {
            return SplitCsvLineSimple(line);
        }

        // Splits on commas followed by an even number of quotes, so a,"b,c",d gives a, "b,c" and
        // d, which the trims below turn into a, b,c and d.
        Regex csvParser = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
        string[] fields = csvParser.Split(line);
        //Trim off any whitespace and quotes from each field

        for (int index = 0; index < fields.Length; index++)
        {
            fields[index] = fields[index].TrimStart(new char[] { ' ', '"' });
            fields[index] = fields[index].TrimEnd(new char[] { '"' });
        }

        return fields;
    }
}
