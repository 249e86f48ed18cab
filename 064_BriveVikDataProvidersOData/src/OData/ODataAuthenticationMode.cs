namespace BriveVik.Data.Providers.OData.OData
{
	/// <summary>
	/// How requests to an OData service are authenticated.
	/// </summary>
	public enum ODataAuthenticationMode
	{
		None,
		Windows,
		UsernamePassword
	}
}
