/*
 * Parses a PROJ.4-style parameter string into a Hashtable keyed by parameter name.
 */
using System;
using System.Collections;

namespace BriveVik.OGRWrapper
{
internal class Helper
{
    public static Hashtable Proj4StringToHashtable(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return null;
        }

        Hashtable hashtable = new Hashtable();
        // For "+proj=utm +no_defs", the tokens are "", "proj=utm " and "no_defs". The empty token
        // is skipped, "no_defs" maps to an empty string, tokens with two or more '=' are dropped,
        // and a repeated key keeps its last value.
        string[] tokens = s.Split(['+']);
        for (int i = 0; i < tokens.Length; i++)
        {
            string[] keyValue = tokens[i].TrimEnd(' ').Split(['=']);
            if (keyValue.Length <= 0 || keyValue[0].Length != 0)
            {
                switch (keyValue.Length)
                {
                    case 2:
                        hashtable[keyValue[0]] = keyValue[1];
                        break;
                    case 1:
                        hashtable[keyValue[0]] = string.Empty;
                        break;
                }
            }
        }

        // Adds datum potsdam only when ellps is bessel and no datum is given.
        if (hashtable.ContainsKey("ellps") && !hashtable.ContainsKey("datum"))
        {
            object ellipsoid = hashtable["ellps"];
            if (ellipsoid.Equals("bessel"))
            {
                hashtable["datum"] = "potsdam";
            }
        }

        return hashtable;
    }

    public Helper()
    {
    }
}
}
