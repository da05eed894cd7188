/*
 * User record holding email, password and device id alongside a token, a numeric role and a User
 * or Admin type. It implements IUser and IToken, so it fits where those contracts are expected.
 */
using System;
using Core.BL.Contract;
using Int.Droid.Data.Repository;

namespace Core.BL
{
    [Serializable]
    public class UserModel : Entity<int>, IUser, IToken
    {
        public enum UserType
        {
            User,
            Admin
        }

        public string Email { get; set; }
        public string Password { get; set; }

        public string DeviceId { get; set; }
        
        public bool FirstTime { get; set; }
        public string Token { get; set; }
        public int Role { get; set; }
        public UserType Type { get; set; }
    }
}
