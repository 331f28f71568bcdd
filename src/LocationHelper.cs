/*
 * Converts kilometre distances to degree offsets on a spherical Earth of radius 6371 km and uses
 * them to build and widen bounding rectangles; the top-left corner holds the largest latitude and
 * the smallest longitude.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeTix
{
    public static class LocationHelper
    {
        /// <summary>
        /// Arc length over radius gives radians. Example: 1 km / 6371 km is 0.000157 rad, about
        /// 0.008993 degrees.
        /// </summary>
        public static double KilometresToLatitudeDegrees(double kms)
        {
            double earthRadiusInKms = 6371.0;
            double radiansToDegrees = 180.0/Math.PI;
            return (kms/earthRadiusInKms)*radiansToDegrees;
        }

         /// <summary>
         /// Divides by the parallel's radius, cos(latitude) times the Earth's. Example: at 60
         /// degrees the radius is 3185.5 km, so 1 km is about 0.017986 degrees.
         /// </summary>
         public static double KilometresToLongitudeDegrees(double kms, double atLatitude)
        {
            double earthRadiusInKms = 6371.0;
            double degreesToRadians = Math.PI / 180.0;
            double radiansToDegrees = 180.0 / Math.PI;
            double radiusAtLatitude = earthRadiusInKms * Math.Cos(atLatitude * degreesToRadians);
            return (kms / radiusAtLatitude) * radiansToDegrees;
        }

        public static LocationRect ToLocationRect(this IEnumerable<Location> locations, double aspect = 1.0)
        {
            if (locations == null) 
                return default(LocationRect);

            // The sequence is enumerated here and again in the loop, so both passes must yield the
            // same elements.
            var first = locations.FirstOrDefault(x => !x.Undefined);
            if (first.Undefined)
                return default(LocationRect);

            double topLat = first.Latitude;
            double leftLong = first.Longitude;
            double bottomLat = first.Latitude;
            double rightLong = first.Longitude;

            foreach (var location in locations)
            {
                if (location.Undefined)
                    continue;
                if (location.Latitude > topLat) 
                    topLat = location.Latitude;
                if (location.Longitude < leftLong) 
                    leftLong = location.Longitude;
                if (location.Latitude < bottomLat) 
                    bottomLat = location.Latitude;
                if (location.Longitude > rightLong) 
                    rightLong = location.Longitude;
            }

            // A single point or an east-west line would give zero height, so 1 km is added on each
            // side.
            if (topLat == bottomLat)
            {
                topLat += KilometresToLatitudeDegrees(1);
                bottomLat -= KilometresToLatitudeDegrees(1);
            }
            if (leftLong == rightLong)
            {
                // Each side converts with its own corner's latitude, so the two offsets can
                // differ.
                leftLong -= KilometresToLongitudeDegrees(1, topLat);
                rightLong += KilometresToLongitudeDegrees(1, bottomLat);
            }

            if (aspect != 1.0)
            {
                // Each side moves out by its span times (aspect − 1), so each span grows by a
                // factor of 2·aspect − 1. Example: aspect 1.5 doubles both spans; aspect 0.75
                // halves them.
                var deltaAspect = aspect - 1.0;
                var latMovement = (topLat - bottomLat);
                var lonMovement = (rightLong - leftLong);
                topLat += latMovement * deltaAspect;
                leftLong -= lonMovement * deltaAspect;
                bottomLat -= latMovement * deltaAspect;
                rightLong += lonMovement * deltaAspect;
            }

            return new LocationRect(new Location(topLat, leftLong), new Location(bottomLat, rightLong));
        }

        public static LocationRect MakeWider(this LocationRect rect, double meters)
        {
            double topLat = rect.TopLeft.Latitude;
            double leftLong = rect.TopLeft.Longitude;
            double bottomLat = rect.BottomRight.Latitude;
            double rightLong = rect.BottomRight.Longitude;

            // Half the metres, in kilometres, goes on each side, so width and height grow by about
            // the given distance. Example: 2000 m gives 1 km per side.
            double kms = meters / 2000.0;

            topLat += KilometresToLatitudeDegrees(kms);
            bottomLat -= KilometresToLatitudeDegrees(kms);
            leftLong -= KilometresToLongitudeDegrees(kms, topLat);
            rightLong += KilometresToLongitudeDegrees(kms, bottomLat);

            return new LocationRect(new Location(topLat, leftLong), new Location(bottomLat, rightLong));
        }
    }
}
