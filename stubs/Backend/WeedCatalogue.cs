// Stand-in for the weed database and the weed recognition service: a catalogue of a few weeds read
// from Data/weeds.json (texts in en and de), placeholder pictures drawn with SkiaSharp at startup,
// and a plain recognizer that ranks the catalogue by the colour of the plant pixels in a photo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using SkiaSharp;

namespace Stubs.Backend
{
    /// <summary>
    /// Reads the catalogue JSON once in the constructor and pre-renders one flat PNG square per
    /// weed for each size category. Information builds the app's WeedInformation JSON, falling back
    /// to English and then, for product names, to the slug. With all set, it calls itself once per
    /// language with all cleared to fill LocalizedData. Sub-object IDs come from an MD5 of the weed
    /// ID and a suffix, so they repeat across calls. Recognize samples pixels on a grid (a
    /// 4000x3000 photo gives step 17), needs 2% plant cover, and normalises scores over all weeds
    /// before keeping three.
    /// </summary>
    internal sealed class WeedCatalogue
    {
        // WeedRecognitionResultStatusCodes and WeedImageSizeCategories as the app numbers them.
        public const int Ok = 0, InvalidRequest = 2, NotAnImage = 3, WeedNotRecognized = 6;
        public const int Thumbnail = 1, HiRes = 2;
        const int TopView = 2;

        internal sealed class Weed
        {
            public Guid Id;
            public string EppoCode, LatinName;
            public int Category;
            public SKColor Color;
            public JObject Texts;
            public string[] Products;
            public Dictionary<int, byte[]> Images = new Dictionary<int, byte[]>();
        }

        public readonly List<Weed> Weeds = new List<Weed>();
        public readonly JObject ProductNames;
        public readonly DateTime LastChangedAt;

        public WeedCatalogue(string file)
        {
            var root = JObject.Parse(File.ReadAllText(file));
            LastChangedAt = (DateTime)root["lastChangedAt"];
            ProductNames = (JObject)root["products"];
            foreach (JObject w in root["weeds"])
            {
                var weed = new Weed
                {
                    Id = (Guid)w["id"],
                    EppoCode = (string)w["eppoCode"],
                    LatinName = (string)w["latinName"],
                    Category = (int)w["category"],
                    Color = SKColor.Parse((string)w["color"]),
                    Texts = (JObject)w["texts"],
                    Products = w["products"].ToObject<string[]>()
                };
                weed.Images[Thumbnail] = Square(weed.Color, 96);
                weed.Images[HiRes] = Square(weed.Color, 480);
                Weeds.Add(weed);
            }
        }

        static byte[] Square(SKColor color, int size)
        {
            using var bitmap = new SKBitmap(size, size);
            bitmap.Erase(color);
            using var image = SKImage.FromBitmap(bitmap);
            using var data = image.Encode(SKEncodedImageFormat.Png, 100);
            return data.ToArray();
        }

        public static Guid DerivedId(Guid id, string what)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(id + "/" + what));
            return new Guid(hash);
        }

        /// <summary>"de", "DE", "de-DE", "DE_AT" all give "de"; a language not in the catalogue gives "en".</summary>
        public string Language(string code)
        {
            var lang = string.IsNullOrEmpty(code) ? "en" : code.Substring(0, Math.Min(2, code.Length)).ToLowerInvariant();
            return Weeds.Count > 0 && Weeds[0].Texts[lang] != null ? lang : "en";
        }

        public JObject WeedImage(Weed weed, int size) => new JObject
        {
            ["Id"] = DerivedId(weed.Id, "image-" + size),
            ["WeedId"] = weed.Id,
            ["Perspective"] = TopView,
            ["Image"] = weed.Images[size],
            ["SizeCategory"] = size
        };

        /// <summary>A WeedInformation in one language; with all=true it carries thumbnails and LocalizedData.</summary>
        public JObject Information(Weed weed, string lang, string baseUrl, bool all)
        {
            var texts = weed.Texts[lang] ?? weed.Texts["en"];
            var products = new JArray(weed.Products.Select(slug => new JObject
            {
                ["WeedId"] = weed.Id,
                ["Name"] = (string)(ProductNames[slug]?[lang] ?? ProductNames[slug]?["en"] ?? slug),
                ["Url"] = baseUrl + "/products/" + slug
            }));
            return new JObject
            {
                ["Id"] = weed.Id,
                ["Category"] = weed.Category,
                ["EppoCode"] = weed.EppoCode,
                ["Language"] = lang.ToUpperInvariant(),
                ["LatinName"] = weed.LatinName,
                ["Name"] = (string)texts["name"],
                ["Thumbnails"] = all ? new JArray(WeedImage(weed, Thumbnail)) : null,
                ["Description"] = (string)texts["description"],
                ["Measures"] = (string)texts["measures"],
                ["Appearance"] = new JObject
                {
                    ["Id"] = DerivedId(weed.Id, "appearance"),
                    ["Description"] = (string)texts["appearance"],
                    ["Image"] = all ? weed.Images[Thumbnail] : null
                },
                ["LastChangedAt"] = LastChangedAt,
                ["IsDiscontinued"] = false,
                ["ProductRecommendationUrls"] = products,
                ["LocalizedData"] = all
                    ? new JArray(weed.Texts.Properties().Select(p => Information(weed, p.Name, baseUrl, false)))
                    : null,
                ["DateCached"] = default(DateTime)
            };
        }

        /// <summary>
        /// Ranks the catalogue for a photo. Plant pixels are those clearly greener than red and blue;
        /// their mean colour is compared with each weed's reference colour, and the closeness, turned
        /// into probabilities, orders the weeds. Returns a status code and the top three.
        /// </summary>
        public (int status, string description, List<(Weed weed, double p)> results) Recognize(byte[] imageBytes)
        {
            var results = new List<(Weed, double)>();
            if (imageBytes == null || imageBytes.Length == 0)
            {
                return (InvalidRequest, "No image was sent.", results);
            }

            using var codec = SKCodec.Create(new SKMemoryStream(imageBytes));
            using var bitmap = codec == null ? null : SKBitmap.Decode(codec);
            if (bitmap == null || bitmap.Width == 0 || bitmap.Height == 0)
            {
                return (NotAnImage, "The uploaded data is not a readable image.", results);
            }

            int step = Math.Max(1, (int)Math.Sqrt((double)bitmap.Width * bitmap.Height / 40000));
            long samples = 0, plant = 0;
            double r = 0, g = 0, b = 0;
            for (int y = 0; y < bitmap.Height; y += step)
            {
                for (int x = 0; x < bitmap.Width; x += step)
                {
                    var c = bitmap.GetPixel(x, y);
                    samples++;
                    // Excess green: 2G - R - B, the usual plant/soil separation.
                    if (2 * c.Green - c.Red - c.Blue > 40 && c.Green > 40)
                    {
                        plant++;
                        r += c.Red; g += c.Green; b += c.Blue;
                    }
                }
            }

            double cover = (double)plant / samples;
            if (cover < 0.02)
            {
                return (WeedNotRecognized, "No plant was found in the image.", results);
            }

            r /= plant; g /= plant; b /= plant;
            var scored = Weeds.Select(w =>
            {
                double dr = r - w.Color.Red, dg = g - w.Color.Green, db = b - w.Color.Blue;
                double distance = Math.Sqrt(dr * dr + dg * dg + db * db);
                return (weed: w, score: Math.Exp(-distance / 10.0));
            }).ToList();
            double total = scored.Sum(s => s.score);
            foreach (var s in scored.OrderByDescending(s => s.score).Take(3))
            {
                results.Add((s.weed, total > 0 ? Math.Round(s.score / total, 4) : 1.0 / Weeds.Count));
            }
            return (Ok, "OK", results);
        }
    }
}
