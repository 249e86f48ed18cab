/*
 * Wraps a caller-supplied callback as a command labelled from a resource string; executing the
 * command runs that callback.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers.MELRANIA.Properties;
using System;

namespace BriveVik.Maps.Providers.MELRANIA.Element
  {
  class CommandStandardkartentextZurücksetzen : Command
    {
    Action m_action;

    public CommandStandardkartentextZurücksetzen(Action action)
      {
      m_action = action;
      Text = Resources.BenutzerdefinierteStandardbeschriftungZuruecksetzen;
      }

    protected override void OnExecute(CommandExecuteArgs executeArgs)
      {
      // A null action makes execution a no-op.
      if (m_action != null)
        m_action();
      }
    }
  }
