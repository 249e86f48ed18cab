using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace CYRINO.XServer.Client {
	/// <summary>Gathers the lease claims that AuthorizationClient signs into a client access token.</summary>
	public static class LeaseClient {
		/// <summary>
		/// Bundles the lease parameters locally into claims, so the server can check the token without
		/// a call back to the authorization service (see AuthorizationClient.GetClientAccessToken).
		/// Only values that are set become claims; the password never does.
		/// </summary>
		public static Dictionary<string, object> ReauthorizeUserWithLeaseClaims(GetClientAccessTokenParameters parameters) {
			if (parameters == null) {
				throw new ArgumentNullException(nameof(parameters));
			}
			var claims = new Dictionary<string, object>();
			AddClaim(claims, "authServiceUrl", parameters.authServiceUrl);
			AddClaim(claims, "environment", parameters.environment);
			AddClaim(claims, "applicationInstanceName", parameters.applicationInstanceName);
			AddClaim(claims, "userEmail", parameters.userEmail);
			AddClaim(claims, "sessionName", parameters.sessionName);
			if (parameters.reservationSlot != 0) {
				claims["reservationSlot"] = parameters.reservationSlot;
			}
			return claims;
		}

		private static void AddClaim(Dictionary<string, object> claims, string name, string value) {
			if (!string.IsNullOrEmpty(value)) {
				claims[name] = value;
			}
		}
	}

	/// <summary>Creates HMAC-SHA256 signed JSON web tokens.</summary>
	public static class JwtHelper {
		/// <summary>Lifetime of a token in seconds when none is given (one hour).</summary>
		public const int DefaultLifetimeSec = 3600;

		/// <summary>
		/// Returns header.payload.signature (base64url) with the claims iss, iat, nbf, exp and the
		/// additional claims; the signature is HMAC-SHA256 over the UTF-8 bytes of the secret.
		/// </summary>
		public static string CreateSignedJwtToken(string secret, string issuer, int? validitySeconds, Dictionary<string, object> additionalClaims) {
			if (secret == null) {
				throw new ArgumentNullException(nameof(secret));
			}
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var payload = new Dictionary<string, object>();
			if (additionalClaims != null) {
				foreach (var claim in additionalClaims) {
					payload[claim.Key] = claim.Value;
				}
			}
			if (!string.IsNullOrEmpty(issuer)) {
				payload["iss"] = issuer;
			}
			payload["iat"] = now;
			payload["nbf"] = now;
			payload["exp"] = now + (validitySeconds ?? DefaultLifetimeSec);

			var header = new Dictionary<string, object> { { "alg", "HS256" }, { "typ", "JWT" } };
			string unsigned = Base64UrlEncode(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(header)))
				+ "." + Base64UrlEncode(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(payload)));
			using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret))) {
				byte[] signature = hmac.ComputeHash(Encoding.ASCII.GetBytes(unsigned));
				return unsigned + "." + Base64UrlEncode(signature);
			}
		}

		private static string Base64UrlEncode(byte[] data) {
			return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}
	}
}
