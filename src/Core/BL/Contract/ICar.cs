/*
 * Car contract that adds a code and a numeric id to the admin name fields.
 */
namespace Core.BL.Contract
{
    public interface ICar : IAdminCar
    {   
        string Code { get; set; }

        int Id { get; set; }
    }
}
