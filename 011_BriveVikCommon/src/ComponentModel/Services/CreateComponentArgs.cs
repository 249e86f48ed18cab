using System;

namespace BriveVik.Common.ComponentModel.Services
{
	public class CreateComponentArgs
	{
		public ILTContainer Container { get; set; }

		/// <summary>
		/// Angabe ist wichtig. Wenn der Name nicht angegenen wird, dann darf 
		/// ComponentCreated nicht aufgerufen werden.
		/// </summary>
		public string ComponentName { get; set; } = Guid.NewGuid().ToString();

		public Type ComponentType;
	}
}
