namespace CYRINO.XServer.Client {

	/// <summary>Specifies how the client authorization is requested from the server.</summary>
	public class GetClientAccessTokenParameters {

		/// <summary>Creates a application service setup parameter set for getting client authorization using an existing lease</summary>
		public GetClientAccessTokenParameters(string authServiceUrl) {
			// Authorization and environment parameters.
			this.authServiceUrl = authServiceUrl;
			// Security parameters
			applicationServiceClientAccessTokenSecret = "clientSecret";
			// Every other constructor chains here, so these secret and issuer defaults always
			// apply. To use different values, assign the fields after construction.
			applicationServiceClientAccessTokenIssuer = "applicationService";
		}

		/// <summary>Creates a client authorization setup parameter set for getting a client authorization with a new lease that is not limited to a given application instance.</summary>
		public GetClientAccessTokenParameters(
			string authServiceUrl, string environment, string userEmail, string userPassword,
			int reservationSlot, string sessionName) : this(authServiceUrl) {
			// Authorization and environment parameters.
			this.environment = environment;
			// This is set to empty rather than left null. The field doc treats both as meaning no
			// specific instance.
			this.applicationInstanceName = "";
			this.userEmail = userEmail;
			this.userPassword = userPassword;
			this.reservationSlot = reservationSlot;
			this.sessionName = sessionName;
		}

		/// <summary>Creates a client authorization setup parameter set for getting a client authorization with a new lease that is limited to the given application instance.</summary>
		public GetClientAccessTokenParameters(
			string authServiceUrl, string environment, string applicationInstanceName, string userEmail, string userPassword,
			int reservationSlot, string sessionName) : this(authServiceUrl) {
			// Authorization and environment parameters.
			this.environment = environment;
			// This may be null or empty, in which case the field doc says an appropriate instance
			// is leased, as with the overload without an instance name.
			this.applicationInstanceName = applicationInstanceName;
			this.userEmail = userEmail;
			this.userPassword = userPassword;
			this.reservationSlot = reservationSlot;
			this.sessionName = sessionName;
		}

		/// <summary>Creates a client authorization setup parameter set for getting a client authorization with an existing lease.</summary>
		public GetClientAccessTokenParameters(string authServiceUrl, string environment, string applicationInstanceName) : this(authServiceUrl) {
			// Authorization and environment parameters.
			this.environment = environment;
			// Credentials, slot and session stay unset (null and 0) because the lease already
			// exists.
			this.applicationInstanceName = applicationInstanceName;
		}

		// Authorization and environment parameters.

		/// <summary>URL for the authorization service like http(s)://authServiceHost:port.</summary>
		public string authServiceUrl;
		/// <summary>The Environment where the client will be lease.</summary>
		public string environment;
		/// <summary>A specific application instance name. Leave null or empty to lease an appropriate instance according to the current load balancing settings.</summary>
		public string applicationInstanceName;
		/// <summary>The user email address.</summary>
		public string userEmail;
		/// <summary>The user password.</summary>
		public string userPassword;
		/// <summary>The client reservation slot to be reserved.</summary>
		public int reservationSlot;
		/// <summary>The client reservation name to be reserved.</summary>
		public string sessionName;

		// Application service security parameters

		/// <summary>The client access token secret (there is also a newer client_grant_secret).</summary>
		public string applicationServiceClientAccessTokenSecret;
		/// <summary>Jwt issuer.</summary>
		/// <remarks>The name of the application service that is also used in the role token Jwt CreateSignedClientAccessToken. Best be short and unique as it will show up in the logs.</remarks>
		public string applicationServiceClientAccessTokenIssuer;
		/// <summary>The validity time of the application service role token Jwt for signing the application service access token for the client in seconds. Use null for Jwt.DefaultLifetimeSec.</summary>
		public int? applicationServiceClientAccessTokenValiditySeconds;
	}
}
