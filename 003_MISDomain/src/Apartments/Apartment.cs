using MIS.Domain.Abstractions;
using MIS.Domain.Shared;

namespace MIS.Domain.Apartments;

/// <summary>
/// A bookable apartment: its nightly price, cleaning fee and amenities feed PricingService.
/// </summary>
public sealed class Apartment : Entity<ApartmentId>
{
    public Apartment(ApartmentId id, Money price, Money cleaningFee, List<Amenity> amenities)
        : base(id)
    {
        Price = price;
        CleaningFee = cleaningFee;
        Amenities = amenities;
    }

    private Apartment()
    {
    }

    public Money Price { get; private set; }

    public Money CleaningFee { get; private set; }

    public List<Amenity> Amenities { get; private set; } = new();

    public DateTime? LastBookedOnUtc { get; set; }
}
