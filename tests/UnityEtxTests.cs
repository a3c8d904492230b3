/*
 * Tests the XCE manifest parser and the C# event wrapper generator, using a manifest file placed
 * under the test output directory and small inline XML strings. Parse sets up the templates,
 * builds an XCEFile and fails the test with the parser's error list if parsing fails. Generate
 * drops the Blob event, writes the wrapper to a temporary file and returns its text. The tests
 * cover provider defaults, each event's settings and fields, template fields placed before an
 * event's own fields, the generated Send methods, descriptions, parse errors, and the exception
 * for a field type with no C# mapping.
 */
using System;
using System.IO;
using System.Linq;
using UnityEtx;
using Xunit;

public class UnityEtxTests
{
    /// <summary>
    /// Resolved from the application's base directory, not the current working directory.
    /// </summary>
    static string ManifestPath = Path.Combine(AppContext.BaseDirectory, "data", "manifest.xce");

    static XCEFile Parse(bool templates)
    {
        // Runs on every Parse call, before the XCEFile is built, whether or not templates are
        // wanted.
        XCETemplates.InitializeTemplates();
        var xce = new XCEFile(templates);
        // On failure the assertion message lists every recorded error, one per line.
        Assert.True(xce.ParseFile(ManifestPath), string.Join("\n", xce.Errors));
        return xce;
    }

    // The Binary field of the second event has no C# mapping
    static string Generate(XCEFile xce)
    {
        // This changes the XCEFile the caller passed in, so the caller sees only the remaining
        // events afterwards.
        xce.Events.RemoveAll(e => e.Name == "Blob");
        // GetTempFileName creates an empty file. The generator overwrites it, and the finally
        // block deletes it even when an assertion throws.
        string output = Path.GetTempFileName();
        try
        {
            // Generate reports success as a bool, and a false result fails the test before the
            // file is read.
            Assert.True(new UnityCSLiveServicesDynamicEventWrapper(xce).Generate(output));
            return File.ReadAllText(output);
        }
        finally
        {
            File.Delete(output);
        }
    }

    [Fact]
    public void ParseFileFillsProviderDefaultsAndEvents()
    {
        // Parsed without templates, so each event holds only the fields that the manifest lists.
        var xce = Parse(false);
        Assert.Equal("TestProvider", xce.Name);
        Assert.Equal("{00000000-1111-2222-3333-444444444444}", xce.GUID);
        Assert.Equal(EtxProviderLatency.EtxProviderLatency_RealTime, xce.DefaultLatency);
        Assert.Equal(EtxProviderPriority.Critical, xce.DefaultPriority);
        Assert.Equal(EtxProviderEnabledState.ForceOn, xce.DefaultUploadEnabledState);
        // The population sample is compared as a raw value cast to the enum.
        Assert.Equal((EtxPopulationSample)25, xce.DefaultPopulationSample);

        Assert.Equal(new[] { "Started", "Blob" }, xce.Events.Select(e => e.Name));
        Assert.Equal(new uint[] { 1, 2 }, xce.Events.Select(e => e.Id));
        var started = xce.Events[0];
        Assert.Equal(EtxEventLatency.RealTime, started.Latency);
        Assert.Equal(EtxEventPriority.Critical, started.Priority);
        Assert.Equal(EtxEventEnabledState.On, started.UploadEnabled);
        // Started expects UseProviderPopulationSample, while Blob below carries its own value of
        // 7.
        Assert.Equal(EtxPopulationSample.UseProviderPopulationSample, started.PopulationSampleRate);
        Assert.Equal("0.7IGB-1.4", started.SchemaVersion);
        Assert.Equal(new[] { "Small", "Tiny" }, started.Fields.Select(f => f.Name));

        var blob = xce.Events[1];
        Assert.Equal(EtxEventEnabledState.Off, blob.UploadEnabled);
        Assert.Equal((EtxPopulationSample)7, blob.PopulationSampleRate);
        Assert.Equal("0.70.2", blob.SchemaVersion);
        // Data_length comes before Data. It is typed UInt32 and flagged as a length field.
        Assert.Equal(new[] { "Data_length", "Data", "Count" }, blob.Fields.Select(f => f.Name));
        Assert.Equal(EtxFieldType.UInt32, blob.Fields[0].Type);
        Assert.True(blob.Fields[0].IsLengthField);
        Assert.Equal(EtxFieldType.Binary, blob.Fields[1].Type);
    }

    [Fact]
    public void TemplateFieldsGoInFrontOfTheEventsOwn()
    {
        // With templates, UserId and PlayerSessionId come before the event's own Small and Tiny.
        var started = Parse(true).Events[0];
        Assert.Equal(new[] { "UserId", "PlayerSessionId", "Small", "Tiny" }, started.Fields.Select(f => f.Name));
        Assert.Equal(EtxFieldType.GUID, started.Fields[1].Type);
        // No template for the abbreviation: the event keeps its own fields only
        var xce = new XCEFile(true);
        Assert.True(xce.ParseXml("<EtxManifest><Events><Event Name=\"E\"><PartB Version=\"1\" Abbreviation=\"NONE\" />"
            + "<PartC Version=\"1\"><Field Name=\"A\" Type=\"Int32\" /></PartC></Event></Events></EtxManifest>"));
        Assert.Equal(new[] { "A" }, xce.Events[0].Fields.Select(f => f.Name));
    }

    [Fact]
    public void GenerateWritesOneSendMethodPerEvent()
    {
        // Generate drops Blob, so only Started's method is checked, and the template fields become
        // its first parameters.
        string code = Generate(Parse(true));
        Assert.Contains("namespace DataPlatform", code);
        Assert.Contains("public partial class Events", code);
        // A GUID field becomes a ref Guid parameter, and the one-byte fields become sbyte and
        // byte.
        Assert.Contains("public static void SendStarted(string UserId, ref Guid PlayerSessionId, sbyte Small, byte Tiny)", code);
        // The Add calls follow field order, each on its own line indented three tabs, and end with
        // Send. The expected text uses Environment.NewLine so it matches the platform's line
        // endings.
        Assert.Contains("evt.AddParamUnicodeString(UserId);" + Environment.NewLine + "\t\t\tevt.AddParamGUID(PlayerSessionId);"
            + Environment.NewLine + "\t\t\tevt.AddParamInt8(Small);" + Environment.NewLine + "\t\t\tevt.AddParamUInt8(Tiny);"
            + Environment.NewLine + "\t\t\tevt.Send();", code);

        // A fresh manifest from inline XML checks the two time types on their own.
        var times = new XCEFile();
        Assert.True(times.ParseXml("<EtxManifest><Events><Event Name=\"At\"><PartC Version=\"1\">"
            + "<Field Name=\"F\" Type=\"FILETIME\" /><Field Name=\"S\" Type=\"SYSTEMTIME\" /></PartC></Event></Events></EtxManifest>"));
        code = Generate(times);
        // FILETIME and SYSTEMTIME both become DateTime parameters but are added by different
        // calls.
        Assert.Contains("public static void SendAt(DateTime F, DateTime S)", code);
        Assert.Contains("evt.AddParamFileTime(F);" + Environment.NewLine + "\t\t\tevt.AddParamSystemTime(S);", code);
    }

    [Fact]
    public void DescriptionsAreReadWithoutSkippingTheNextElement()
    {
        var xce = Parse(false);
        Assert.Equal("Game started", xce.Events[0].Description);
        Assert.Equal("signed byte", xce.Events[0].Fields[0].Description);
        // An empty Description is followed by its PartC all the same
        Assert.Equal("", xce.Events[1].Description);
        // SchemaVersion still holds PartC's value after the empty Description.
        Assert.Equal("0.70.2", xce.Events[1].SchemaVersion);
        string code = Generate(xce);
        // A description is written as a comment line directly above its Send method.
        Assert.Contains("\t\t// Game started" + Environment.NewLine + "\t\tpublic static void SendStarted(", code);
        // No comment line is written with empty text.
        Assert.DoesNotContain("// " + Environment.NewLine, code);
    }

    [Fact]
    public void MalformedManifestsReturnFalseWithErrors()
    {
        var xce = new XCEFile();
        // An Event element with no attributes, not even a Name, is rejected.
        Assert.False(xce.ParseXml("<EtxManifest><Events><Event><PartC Version=\"1\" /></Event></Events></EtxManifest>"));
        // Errors is a collection, so this needs one entry equal to the whole message.
        Assert.Contains("Event attributes are not well formed", xce.Errors);

        xce = new XCEFile();
        // A root other than EtxManifest yields this message, which is matched exactly, double
        // space included.
        Assert.False(xce.ParseXml("<Manifest><Provider><Name>P</Name></Provider></Manifest>"));
        Assert.Contains("No matching end tag for:  EtxManifest", xce.Errors);
    }

    [Fact]
    public void UnmappedFieldTypeThrowsNamingEventAndField()
    {
        string output = Path.GetTempFileName();
        // Without the Generate helper, Blob stays in, so its Binary field makes Generate throw
        // instead of returning false.
        var e = Assert.Throws<Exception>(() => new UnityCSLiveServicesDynamicEventWrapper(Parse(false)).Generate(output));
        File.Delete(output);
        // The message names both the event and the field that has no mapping.
        Assert.Contains("Event [Blob] Field [Data]", e.Message);
    }
}
