/*
 * Immutable geographic point in degrees with an explicit undefined state. The default value,
 * exposed as Unknown, is undefined because _defined starts false, and the constructor also marks a
 * point undefined when either coordinate is NaN. Equality requires matching defined flags and
 * matching coordinates. DistanceTo returns great-circle meters from the haversine formula on a
 * 6371 km sphere, or NaN when either point is undefined.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace SolmeTix;

public struct Location : IEquatable<Location>
{
    public static readonly Location Unknown = default;
    private readonly bool _defined;
    public bool Undefined => !_defined;

    [JsonInclude]
    public readonly double Latitude;
    [JsonInclude]
    public readonly double Longitude;

    public Location(double latitude, double longitude) : this(latitude, longitude, false)
    {
    }

    [JsonConstructor]
    public Location(double latitude, double longitude, bool undefined)
    {
        // Example: new Location(double.NaN, 10) is undefined, as is any point built with undefined
        // set to true, while new Location(0, 0) is defined and not equal to Unknown even though
        // both hold zeros.
        _defined = !undefined && !(double.IsNaN(latitude) || double.IsNaN(longitude));
        Latitude = latitude;
        Longitude = longitude;
    }

    public override bool Equals(object? obj)
    {
        if (!(obj is Location))
        {
            return false;
        }

        return Equals((Location)obj);
    }

    public bool Equals(Location other)
    {
        if (other._defined != _defined)
        {
            return false;
        }

        // double.Equals treats NaN as equal to NaN, so two undefined NaN points compare equal
        // here, unlike comparing the doubles with ==.
        return other.Latitude.Equals(Latitude) && other.Longitude.Equals(Longitude);
    }

    /// <summary>
    /// The hash ignores the defined flag, so Unknown and a defined (0, 0) share a hash while still
    /// differing by Equals.
    /// </summary>
    public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();

    public override string ToString() => Undefined ? "Undefined" : $"({Latitude};{Longitude})";

    public static bool operator ==(Location x, Location y) => x.Equals(y);

    public static bool operator !=(Location x, Location y) => !x.Equals(y);

    /// <summary>
    /// Calculates distance between current location and given location
    /// </summary>
    /// <param name="location"></param>
    /// <returns>Distance in meters</returns>
    public double DistanceTo(Location location)
    {
        if (Undefined || location.Undefined)
        {
            return double.NaN;
        }

        return DistanceBetween(this, location);
    }

    /// <summary>
    /// Internal and writable, so code in the same assembly can replace the calculation; DistanceTo
    /// always goes through this delegate.
    /// </summary>
    internal static Func<Location, Location, double> DistanceBetween = CalculateDistanceBetween;

    private static double CalculateDistanceBetween(Location location1, Location location2)
    {
        double lat1 = location1.Latitude;
        double lat2 = location2.Latitude;
        double lon1 = location1.Longitude;
        double lon2 = location2.Longitude;

        // The bounds are exclusive: a latitude of exactly 90 or -90, or a longitude of exactly 180
        // or -180, throws ArgumentException, as does any value outside the range.
        if (lat1 <= -90 || lat1 >= 90 || lon1 <= -180 || lon1 >= 180 || (lat2 <= -90 || lat2 >= 90 || (lon2 <= -180 || lon2 >= 180)))
        {
            throw new ArgumentException(string.Format(
                    "Invalid value point coordinates. Points A({0},{1}) B({2},{3}) ",
                    lat1, lon1, lat2, lon2));
        }

        double R = 6371; // radius of the earth in km
        double dLat = ConvertDegreesToRadian(lat2 - lat1);
        double dLon = ConvertDegreesToRadian(lon2 - lon1);

        // a is the haversine of the central angle, and clamping sqrt(a) to 1 keeps Asin in its
        // domain when rounding pushes it just above 1. Example: (0,0) to (0,1) gives c ≈ 0.017453
        // rad and about 111195 m.
        double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(ConvertDegreesToRadian(lat1)) * Math.Cos(ConvertDegreesToRadian(lat2)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);

        var c = 2 * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));

        return R * c * 1000;
    }

    private static double ConvertDegreesToRadian(double val)
    {
        return val * (0.017453292519943295); // = PI/180
    }
}
