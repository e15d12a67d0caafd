namespace MIS.Domain.Apartments;

/// <summary>
/// Extras an apartment offers; PricingService adds a surcharge for each.
/// </summary>
public enum Amenity
{
    AirConditioning,
    Parking,
    Elevator,
    Balcony
}
