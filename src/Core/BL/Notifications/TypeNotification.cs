/*
 * Integer codes for notification kinds: general, news, storyline and car.
 */
namespace Core.BL.Notifications
{
    public static class TypeNotification
    {
        public const int General = 0;
        public const int News = 1;
        public const int Storyline = 2;
        public const int Car = 3;
    }
}
