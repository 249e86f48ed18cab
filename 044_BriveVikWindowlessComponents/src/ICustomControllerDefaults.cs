/*
 * Declares a single parameterless InitializeDefaults method that implementers must provide.
 */
namespace BriveVik.WindowlessComponents {
	public interface ICustomControllerDefaults {
		void InitializeDefaults();
	}
}
