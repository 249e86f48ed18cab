/*
 * Declares a scheme that maps an old key to a new one, with start and end hooks, a description and
 * a usability flag. A separate interface supplies wizard pages for a command.
 */
using System.Collections.Generic;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.KeyChangeAlgorithms
{
	public interface IUmschluesselungSchema
	{
		void StartGetKeys();
		object GetNewKey( object oldKey );
		void EndGetKeys();

		string Description { get; }
		bool Usable { get; }
	}

	public interface IUmschluesselungSchemaPropertyPages
	{
		IEnumerable<WizardPage> GetPropertyPages( CommandDistrikteUmschluesseln cmd );
	}
}
