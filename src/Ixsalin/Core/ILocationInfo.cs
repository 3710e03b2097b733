/*
 * Location details held as strings: IP, country, region, city and coordinates.
 */
namespace Ixsalin.Core
{
    public interface ILocationInfo
    {
        string IP { get; }
        string CountryName { get; }
        string Region { get; }
        string City { get; }
        string Latitude { get; }
        string Longitude { get; }
    }
}
