// Stand-in for the GPS plug-in (Plugin.Geolocator): no GPS here. The setting GPS_POSITION="lat;lng"
// gives the fix (unset: the GPS is off); addresses come from places.txt beside this file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Address
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string FeatureName { get; set; }
        public string Thoroughfare { get; set; }
        public string Locality { get; set; }
        public string CountryName { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan timeout);
        Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new SettingGeolocator();
    }

    class SettingGeolocator : IGeolocator
    {
        // A place farther than this from the fix has no address.
        const double MaxDistanceKm = 5;

        public double DesiredAccuracy { get; set; }

        /// <summary>
        /// The timeout and DesiredAccuracy are ignored, and the fix comes at once from
        /// GPS_POSITION, where the plug-in waits for the device and fails after the timeout.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan timeout)
        {
            var setting = Environment.GetEnvironmentVariable("GPS_POSITION");
            if (string.IsNullOrWhiteSpace(setting))
                throw new InvalidOperationException("GPS is off: GPS_POSITION is not set");
            var parts = setting.Split(';');
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }

        /// <summary>
        /// Gives at most one address, the nearest place within MaxDistanceKm, or none, where the
        /// plug-in asks the platform's geocoder.
        /// </summary>
        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position)
        {
            var nearest = Places()
                .Select(p => new { Place = p, Km = DistanceKm(position, p) })
                .Where(p => p.Km <= MaxDistanceKm)
                .OrderBy(p => p.Km)
                .Select(p => p.Place)
                .Take(1);
            return Task.FromResult<IEnumerable<Address>>(nearest.ToList());
        }

        static IEnumerable<Address> Places()
        {
            using (var reader = new StreamReader(typeof(SettingGeolocator).Assembly.GetManifestResourceStream("places.txt")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    var f = line.Split(';');
                    yield return new Address
                    {
                        Latitude = double.Parse(f[0], CultureInfo.InvariantCulture),
                        Longitude = double.Parse(f[1], CultureInfo.InvariantCulture),
                        FeatureName = f[2],
                        Thoroughfare = f[3],
                        Locality = f[4],
                        CountryName = f[5]
                    };
                }
            }
        }

        // Great-circle distance (haversine), Earth radius 6371 km.
        static double DistanceKm(Position a, Address b)
        {
            double rad(double d) => d * Math.PI / 180;
            var dLat = rad(b.Latitude - a.Latitude);
            var dLng = rad(b.Longitude - a.Longitude);
            var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(rad(a.Latitude)) * Math.Cos(rad(b.Latitude)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(h));
        }
    }
}
