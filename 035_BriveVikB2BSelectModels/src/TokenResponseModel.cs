/*
 * Carries a single Bearer string as the token response.
 */
namespace BriveVik.B2BSelect.Models
{
    public class TokenResponseModel
    {
        public string Bearer { get; set; }
    }
}
