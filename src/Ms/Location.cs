/*
 * Holds a longitude and latitude pair; the constructor takes longitude first.
 */
namespace Ms;

public class Location
{
    public Location(double lng, double lat)
    {
        Lng = lng;
        Lat = lat;
    }

    public double Lat { get; set; }
    public double Lng { get; set; }
}
