using MIS.Domain.Shared;

namespace MIS.Domain.Bookings;

/// <summary>
/// The parts of a booking's price as PricingService computes them.
/// </summary>
public sealed record PricingDetails(Money PriceForPeriod, Money CleaningFee, Money AmenitiesUpCharge, Money TotalPrice);
