namespace CYRINO.XServer.Client {

	/// <summary>A utility class for managing XServer authorizations.</summary>
	/// <remarks>If your serveruses please use the PublicFacingController which will require different authorization parameters.</remarks>
	public static class AuthorizationClient {

		/// <summary>Forwards to GetClientAccessToken(parameters) function.</summary>
		/// <param name="authServiceUrl">The URL where the authorization service is listening.</param>
		public static string GetClientAccessToken(string authServiceUrl) {
			// Only the service URL is given here. Environment, credentials and session name stay
			// null and reservationSlot stays 0, so the request names no environment or user.
			return GetClientAccessToken(new GetClientAccessTokenParameters(authServiceUrl));
		}

		/// <summary>Forwards to GetClientAccessToken(parameters) function.</summary>
		/// <param name="authServiceUrl">The URL where the authorization service is listening.</param>
		/// <param name="environment">Name of the environment where we want to get a lease from.</param>
		/// <param name="userEmail">The email address of the user authorizing the client.</param>
		/// <param name="userPassword">The password of the user authorizing the client.</param>
		/// <param name="reservationSlot">The requested reservation slot.</param>
		/// <param name="sessionName">The requested session name.</param>
		public static string GetClientAccessToken(
			string authServiceUrl, string environment, string userEmail, string userPassword,
			int reservationSlot, string sessionName) {
			// This matches the instance overload with an empty instance name. The field doc says
			// an empty name leaves the choice of instance to load balancing.
			return GetClientAccessToken(new GetClientAccessTokenParameters(
				authServiceUrl, environment, userEmail, userPassword, reservationSlot, sessionName));
		}

		/// <summary>Forwards to GetClientAccessToken(parameters) function.</summary>
		/// <param name="environment">Name of the environment where we want to get a lease from.</param>
		/// <param name="userEmail">The email address of the user authorizing the client.</param>
		/// <param name="userPassword">The password of the user authorizing the client.</param>
		/// <param name="reservationSlot">The requested reservation slot.</param>
		/// <param name="sessionName">The requested session name.</param>
		/// <param name="applicationInstanceName">Name of the application instance we want to leas.</param>
		public static string GetClientAccessToken(
			string authServiceUrl, string environment, string applicationInstanceName, string userEmail, string userPassword,
			int reservationSlot, string sessionName) {
			// applicationInstanceName comes before userEmail here. All of these are strings, so
			// swapped arguments still compile and land in the wrong fields.
			return GetClientAccessToken(new GetClientAccessTokenParameters(
				authServiceUrl, environment, applicationInstanceName, userEmail, userPassword, reservationSlot, sessionName));
		}

		/// <summary>Forwards to GetClientAccessToken(parameters) function.</summary>
		/// <param name="environment">Name of the environment where we want to get a lease from.</param>
		/// <param name="applicationInstanceName">Name of the application instance we want to lease.</param>
		public static string GetClientAccessToken(string authServiceUrl, string environment, string applicationInstanceName) {
			// No credentials, slot or session are passed, because this overload is for an existing
			// lease.
			return GetClientAccessToken(new GetClientAccessTokenParameters(
				authServiceUrl, environment, applicationInstanceName));
		}

		/// <summary>Returns a signed client acccess token for connecting clients when client access token protection is enabled. The default GetClientAccessToken method can be used for dev purposes but for production use this method should be re-implemented so that when your internal business tier app code validates the token the user should still have the right to access this environment.</summary>
		/// <param name="parameters">Object that specifies all the parameters for configuring the api call.</param>
		/// <remarks>Your bias will tell you to re-implement this by calling the backend server via http or tcp and let the backend check that the user has access to the specified environment. However if you are implementing a load balancing backend service that simply selects a backend sever that is load balanced for the environment we don't want the backend service to be bottlenecked by GetClientAccessToken calls. Therefore this method supports a system where you can reimplement this to locally bundle up the claims that are needed by the server to validate the client access token.</remarks>
		public static string GetClientAccessToken(GetClientAccessTokenParameters parameters) {
			// The claims are gathered before signing because they are passed into the signing
			// call. Anything added to the dictionary afterwards is not part of the token.
			System.Collections.Generic.Dictionary<string, object> additionalClaims = Client.LeaseClient.ReauthorizeUserWithLeaseClaims(parameters);
			// Validity is passed through unchanged. No constructor sets it, so it stays null
			// unless the caller assigns it, and its doc says null means the default lifetime.
			return Client.JwtHelper.CreateSignedJwtToken(
				parameters.applicationServiceClientAccessTokenSecret, parameters.applicationServiceClientAccessTokenIssuer,
				parameters.applicationServiceClientAccessTokenValiditySeconds, additionalClaims);
		}
	}
}
