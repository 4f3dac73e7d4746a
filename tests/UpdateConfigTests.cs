/*
 * Checks how System.Text.Json maps UpdateConfig and TechnicalManifest. One test fills every
 * property from raw JSON literals. The other deserializes empty objects to check the initializer
 * defaults. Tuples compare several fields in one assertion, so a mismatch shows all of them
 * together.
 */
using System.Text.Json;
using Xunit;

namespace PdfImageConverter.Tests
{
    public class UpdateConfigTests
    {
        [Fact]
        public void UpdateConfigAndManifestReadEveryField()
        {
            // The keys are written in PascalCase to match the property names exactly, since the
            // default serializer is case-sensitive.
            var config = JsonSerializer.Deserialize<UpdateConfig>("""
                {
                    "Version": "2.0",
                    "LatestVersion": "2.1",
                    "ChangelogUrl": "https://example.com/changelog",
                    "UpdateHistory": [
                        { "BaseVersion": "2.0", "Version": "2.1", "ReleaseDate": "2026-12-01", "Description": "修复" },
                        { "Version": "2.0", "ReleaseDate": "2026-11-01", "Description": "首发" }
                    ]
                }
                """)!;
            var manifest = JsonSerializer.Deserialize<TechnicalManifest>("""
                {
                    "ManifestVersion": "3",
                    "BuildInfo": { "Version": "2.1", "PreviousVersion": "2.0" },
                    "Files": [ { "Path": "bin/app.dll", "Status": "amend", "Category": "core" } ],
                    "NativeFiles": { "pdfium": { "Path": "x64/pdfium.dll" } }
                }
                """)!;
            
            Assert.Equal(("2.0", "2.1", "https://example.com/changelog"), (config.Version, config.LatestVersion, config.ChangelogUrl));
            Assert.Equal(2, config.UpdateHistory.Length);
            // Array order is kept, so index 0 is the first JSON element.
            var latest = config.UpdateHistory[0];
            Assert.Equal(("2.0", "2.1", "2026-12-01", "修复"), (latest.BaseVersion, latest.Version, latest.ReleaseDate, latest.Description));
            var first = config.UpdateHistory[1];
            // The second entry omits BaseVersion, which reads as null and not as an empty string.
            Assert.Equal((null, "2.0", "2026-11-01", "首发"), (first.BaseVersion, first.Version, first.ReleaseDate, first.Description));
            
            Assert.Equal(("3", "2.1", "2.0"), (manifest.ManifestVersion, manifest.BuildInfo.Version, manifest.BuildInfo.PreviousVersion));
            var file = Assert.Single(manifest.Files);
            Assert.Equal(("bin/app.dll", "amend", "core"), (file.Path, file.Status, file.Category));
            // NativeFiles is a dictionary keyed by JSON property name, so the object's single
            // member becomes one key/value pair.
            var native = Assert.Single(manifest.NativeFiles);
            Assert.Equal(("pdfium", "x64/pdfium.dll"), (native.Key, native.Value.Path));
        }
        
        [Fact]
        public void FieldsLeftOutKeepTheirDefaults()
        {
            // With no properties in the JSON, every property keeps its initializer value.
            var config = JsonSerializer.Deserialize<UpdateConfig>("{}")!;
            var manifest = JsonSerializer.Deserialize<TechnicalManifest>("{}")!;
            
            // Version defaults to "1.0", while the other strings default to empty.
            Assert.Equal(("1.0", "", ""), (config.Version, config.LatestVersion, config.ChangelogUrl));
            // Collections default to empty rather than null, so callers can iterate them without a
            // null check.
            Assert.Empty(config.UpdateHistory);
            // BuildInfo is itself created by default, so reading its properties does not throw.
            Assert.Equal(("", "", ""), (manifest.ManifestVersion, manifest.BuildInfo.Version, manifest.BuildInfo.PreviousVersion));
            Assert.Empty(manifest.Files);
            Assert.Empty(manifest.NativeFiles);
        }
    }
}
