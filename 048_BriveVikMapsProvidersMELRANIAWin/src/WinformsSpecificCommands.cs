/*
 * Adds the MELRANIA metadata-editing command to a command collection, taking the file name from
 * the DSN entry of the map's info connection string.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers.MELRANIA.Winforms.Physical.Commands;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms
{
    public static class WinformsSpecificCommands
    {
        public static void AddTechSpecificCommands(IPhysicalMapInfoConnectionString pm, CommandCollection cc)
        {
            // Null arguments throw; every other input is tolerated.
            if (pm == null)
                throw new ArgumentNullException(nameof(pm));
            if (cc == null)
                throw new ArgumentNullException(nameof(cc));

            var cstr = pm.InfoConnectionString;

            ArgumentDictionary dict = ConnectionStringParser.Parse(cstr);

            List<string> list;
            // Unless there is exactly one DSN value, no command is added; e.g. a connection string
            // with no DSN, or with two DSN values, leaves cc unchanged.
            if (!dict.TryGetValue("DSN", out list) || list.Count != 1)
                return;

            CmdEditMelraniaInfos cmd = new CmdEditMelraniaInfos(list[0]);
            cc.Add(cmd);
        }
    }
}
