using System.Globalization;
using System.Text.Json;
using MIS.Application.Abstractions.Localization;

namespace MIS.Infrastructure.Localization;

/// <summary>
/// Texts from the embedded LocalizationStrings.json (key to text); an unknown key returns the key.
/// </summary>
internal sealed class LocalizationService : ILocalizationService
{
    /// <summary>
    /// The strings are loaded once per process, on first use. If Load throws, Lazy keeps that
    /// exception and every later call rethrows it.
    /// </summary>
    private static readonly Lazy<IReadOnlyDictionary<string, string>> Strings = new(Load);

    public string GetString(string key) =>
        Strings.Value.TryGetValue(key, out string? value) ? value : key;

    /// <summary>
    /// An unknown key is used as the format string itself, so its placeholders are still filled.
    /// </summary>
    public string GetString(string key, params object[] arguments) =>
        string.Format(CultureInfo.CurrentCulture, GetString(key), arguments);

    public IDictionary<string, string> GetAllLocalizedStrings() =>
        new Dictionary<string, string>(Strings.Value);

    private static IReadOnlyDictionary<string, string> Load()
    {
        var assembly = typeof(LocalizationService).Assembly;
        using Stream stream = assembly.GetManifestResourceStream("MIS.Infrastructure.Localization.LocalizationStrings.json")
            ?? throw new InvalidOperationException("The localization strings resource is missing.");
        return JsonSerializer.Deserialize<Dictionary<string, string>>(stream) ?? new Dictionary<string, string>();
    }
}
