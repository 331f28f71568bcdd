/*
 * Pair of corner locations describing a map area, with a midpoint and with value equality built on
 * Location's equality. Center takes the arithmetic midpoint of each coordinate.
 */
namespace SolmeTix;

public struct LocationRect
{
    public readonly Location TopLeft;
    public readonly Location BottomRight;

    public LocationRect(Location topLeft, Location bottomRight)
    {
        TopLeft = topLeft;
        BottomRight = bottomRight;
    }

    /// <summary>
    /// Returns Undefined if rect is undefined in other case return center
    /// </summary>
    public Location Center
    {
        get
        {
            // One undefined corner makes the whole center Unknown, not a partial result.
            if (TopLeft.Undefined || BottomRight.Undefined)
            {
                return Location.Unknown;
            }

            // Example: TopLeft (10, 20) and BottomRight (0, 30) give 0 + (10 - 0) / 2 = 5 and 20 +
            // (30 - 20) / 2 = 25, so the center is (5, 25). Each term equals the plain average, so
            // swapping the corners gives the same point.
            return new Location(
                BottomRight.Latitude + (TopLeft.Latitude - BottomRight.Latitude) / 2,
                TopLeft.Longitude + (BottomRight.Longitude - TopLeft.Longitude) / 2);
        }
    }

    public override bool Equals(object? obj)
    {
        if (!(obj is LocationRect))
        {
            return false;
        }

        var rect = (LocationRect)obj;

        return rect.TopLeft == TopLeft && rect.BottomRight == BottomRight;
    }

    /// <summary>
    /// Consistent with Equals, because equal corners give equal Location hashes.
    /// </summary>
    public override int GetHashCode() => TopLeft.GetHashCode() ^ BottomRight.GetHashCode();

    public static bool operator ==(LocationRect x, LocationRect y) => x.Equals(y);

    public static bool operator !=(LocationRect x, LocationRect y) => !x.Equals(y);
}
