/*
 * Returns localized strings by key, optionally with format arguments, or all together.
 */
namespace MIS.Application.Abstractions.Localization;

public interface ILocalizationService
{
    string GetString(string key);
    string GetString(string key, params object[] arguments);
    IDictionary<string, string> GetAllLocalizedStrings();
}
