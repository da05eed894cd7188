/*
 * Contract pairing an access token string with an integer role.
 */
namespace Core.BL.Contract
{
    public interface IToken
    {
        string Token { get; set; }

        int Role { get; set; }
    }
}
