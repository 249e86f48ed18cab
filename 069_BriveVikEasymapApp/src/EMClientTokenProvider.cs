/*
 * Creates HMAC-SHA256 signed JWTs for a fixed set of three audiences, each with its own issuer id,
 * signing secret and optional role. GetToken picks the settings by audience, and GenerateToken
 * builds and serializes the token, adding the current license ID when one is known.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using BriveVik.Common.Web;
using BriveVik.Services.Licenses;
using Microsoft.IdentityModel.Tokens;

namespace BriveVik.Easymap.App;

internal class EMClientTokenProvider : ITokenProvider
{
   /// <summary>
   /// Matching is exact and case-sensitive, so any other audience, including null or a variant with
   /// a trailing slash, yields null instead of a token.
   /// </summary>
   public string GetToken(string audienceOrHost, TimeSpan? expiresIn = null)
   {
      if (audienceOrHost == "https://maps.mapservice.example")
      {
         return GenerateToken(
            audience:"https://maps.mapservice.example", 
            clientId: "<CLIENT_ID>", 
            clientSecret: "<CLIENT_SECRET>",
            roles: "easymap", expiresIn);
      }

      if (audienceOrHost == "https://routing.mapservice.example")
      {
         // Passing null roles means this token carries no roles claim, because GenerateToken skips
         // null or empty roles.
         return GenerateToken(
            audience: "https://routing.mapservice.example", 
            clientId: "<CLIENT_ID>", 
            clientSecret: "<CLIENT_SECRET>", 
            roles: null, 
            expiresIn);
      }

      if (audienceOrHost == "https://chat.assistant.example")
      {
         return GenerateToken(
            audience: "https://chat.assistant.example",
            clientId: "<CHAT_CLIENT_ID>", 
            clientSecret: "<CHAT_CLIENT_SECRET>",
            roles: "easymap", 
            expiresIn);
      }

      return null;
   }

   private string GenerateToken(
      string audience, 
      string clientId, 
      string clientSecret, 
      string roles, 
      TimeSpan? expiresIn)
   {
      License license = EMApplication.Current.License;
      // The license or its info may be missing; lid is then null and no lic claim is written.
      var lid = license?.LicenseInfo?.ID;
      var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(clientSecret));
      var creds = new SigningCredentials(key, SecurityAlgorithms.HmacSha256);

      List<Claim> claims = [];
      if (!string.IsNullOrEmpty(roles))
      {
         claims.Add(new Claim("roles", roles));
      }

      if (!string.IsNullOrEmpty(lid))
      {
         claims.Add(new Claim("lic", lid));
      }

      // Without expiresIn, the token is valid for one hour from the moment it is created.
      expiresIn ??= TimeSpan.FromHours(1);

      var jwtToken = new JwtSecurityToken(
         issuer: clientId,
         audience: audience,
         claims: claims,
         DateTime.Now,
         DateTime.Now + expiresIn,
         creds);

      string serializedToken = new JwtSecurityTokenHandler().WriteToken(jwtToken);
      return serializedToken;
   }
}
