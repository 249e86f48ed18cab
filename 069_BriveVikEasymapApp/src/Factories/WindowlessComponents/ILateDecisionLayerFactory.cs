using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
	/// <summary>
	/// A factory that decides only when it inserts (after asking the user) which element it makes;
	/// the factory chosen then is its inner factory.
	/// </summary>
	public interface ILateDecisionLayerFactory
	{
		ElementFactory InnerFactory { get; }
	}
}
