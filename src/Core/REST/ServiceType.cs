/*
 * Enums for REST calls: ResponseLocal classifies the outcome of a call, and ServiceType names each
 * operation the app can request.
 */
namespace Core.REST
{
    public enum ResponseLocal
    {
        Ok,
        Server,
        Internet,
        Serialization        
    }

    public enum ServiceType
    {
        Login,
        Company,
        Car,
        News,
        Client,
        Recovery,
        AddCar,
        DeleteCar,
        AddStoryline,
        ViewCar,
        ViewStoryline,
        ViewPanorama,
        Users
    }
}
