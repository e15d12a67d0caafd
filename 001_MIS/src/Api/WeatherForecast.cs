/*
 * Holds a dated temperature reading whose Fahrenheit value is computed from Celsius.
 */
namespace MIS.Api;

public class WeatherForecast
{
    public DateOnly Date { get; set; }

    public int TemperatureC { get; set; }

    public int TemperatureF => 32 + (int)(TemperatureC / 0.5556);

    public string? Summary { get; set; }
}
