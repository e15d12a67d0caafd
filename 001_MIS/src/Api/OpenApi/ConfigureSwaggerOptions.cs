/*
 * Registers one Swagger document per API version that the versioning provider reports. Each
 * document is keyed by the version's group name and given a title and version string. Deprecated
 * versions also get a note in their description.
 */
using Asp.Versioning.ApiExplorer;
using Microsoft.Extensions.Options;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace MIS.Api.OpenApi;

/// <summary>
/// Configures <see cref="SwaggerGenOptions"/> with API versioning.
/// </summary>
internal sealed class ConfigureSwaggerOptions(
    IApiVersionDescriptionProvider provider
) : IConfigureNamedOptions<SwaggerGenOptions>
{
    public void Configure(SwaggerGenOptions options)
    {
        // One SwaggerDoc per version group, so the Swagger UI can list each version separately.
        foreach (var description in provider.ApiVersionDescriptions)
        {
            options.SwaggerDoc(description.GroupName, CreateVersionInfo(description));
        }
    }

    /// <summary>
    /// The options name is ignored, so every named SwaggerGenOptions instance gets the same set of
    /// version documents.
    /// </summary>
    public void Configure(string? name, SwaggerGenOptions options)
    {
        Configure(options);
    }

    private static OpenApiInfo CreateVersionInfo(ApiVersionDescription apiVersionDescription)
    {
        var info = new OpenApiInfo
        {
            Title = $"MIS.Api v{apiVersionDescription.ApiVersion}",
            Version = apiVersionDescription.ApiVersion.ToString()
        };
        // Description starts null, so the deprecated text is appended onto an empty value.
        if (apiVersionDescription.IsDeprecated)
        {
            info.Description += " This API version has been deprecated.";
        }

        return info;
    }
}
