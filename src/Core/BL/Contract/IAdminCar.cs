/*
 * Contract for the car fields an admin edits: first and last name.
 */
namespace Core.BL.Contract
{
    public interface IAdminCar
    {
        string FirstName { get; set; }

        string LastName { get; set; }
    }
}
