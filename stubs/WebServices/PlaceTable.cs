// Stand-in data for the geocoding and time-zone services: the small local table of places (data/places.tsv) that
// GeocodingService and TimeZoneService answer from. A point counts as a held place when it lies within Reach degrees of it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace WebServices
{
    internal sealed class Place
    {
        public string Name, Address, PostalCode, Locality, State, Country, TimeZoneId;
        public double Latitude, Longitude, RawOffset;
    }

    internal sealed class PlaceTable
    {
        public const double Reach = 0.25;

        private readonly string _file;

        public PlaceTable(string file) => _file = file;

        /// <summary>Read on each call, so edits to the table apply to the next request.</summary>
        public List<Place> Places() =>
            File.ReadAllLines(_file).Skip(1).Where(l => l.Trim().Length > 0).Select(l => l.Split('\t')).Select(f => new Place
            {
                Name = f[0],
                Address = f[1],
                Latitude = double.Parse(f[2], CultureInfo.InvariantCulture),
                Longitude = double.Parse(f[3], CultureInfo.InvariantCulture),
                PostalCode = f[4],
                Locality = f[5],
                State = f[6],
                Country = f[7],
                TimeZoneId = f[8],
                RawOffset = double.Parse(f[9], CultureInfo.InvariantCulture),
            }).ToList();

        /// <summary>The nearest held place within Reach degrees of the point, else null.</summary>
        public Place Near(double latitude, double longitude) =>
            Places().Select(p => (Place: p, Distance: Math.Max(Math.Abs(p.Latitude - latitude), Math.Abs(p.Longitude - longitude))))
                .Where(x => x.Distance <= Reach).OrderBy(x => x.Distance).Select(x => x.Place).FirstOrDefault();

        /// <summary>Places whose name or address is named in the text, or that contain it.</summary>
        public List<Place> Find(string text)
        {
            text = (text ?? string.Empty).Trim();
            if (text.Length == 0) return new List<Place>();
            return Places().Where(p => Contains(p.Address, text) || Contains(text, p.Name) || Contains(p.Name, text)).ToList();
        }

        /// <summary>Places whose name or address starts with the text typed so far.</summary>
        public List<Place> StartingWith(string text)
        {
            text = (text ?? string.Empty).Trim();
            if (text.Length == 0) return new List<Place>();
            return Places().Where(p => p.Name.StartsWith(text, StringComparison.OrdinalIgnoreCase) ||
                                       p.Address.StartsWith(text, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        private static bool Contains(string text, string part) => text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
