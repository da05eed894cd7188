/*
 * User credentials and a device id, built on the token and role contract.
 */
namespace Core.BL.Contract
{
    public interface IUser : IToken
    {
        string Email { get; set; }

        string Password { get; set; }

        string DeviceId { get; set; }
    }
}
