/*
 * Prices an apartment stay. It multiplies the per-day price by LengthInDays, then adds the
 * cleaning fee and a percentage charge for amenities, and returns the parts as a PricingDetails
 * breakdown.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Shared;

namespace MIS.Domain.Bookings;

public class PricingService {
    public PricingDetails CalculatePrice(Apartments.Apartment apartment, DateRange period) {

        var currency = apartment.Price.Currency;
        var priceForPeriod = new Money(apartment.Price.Amount * period.LengthInDays, currency);

        decimal percentageUpCharge = 0;

        // Rates add up for each listed amenity. For example, Parking at 0.01 plus Balcony at 0.05
        // gives 0.06, so a period price of 500 gains 30. Any other amenity adds nothing.
        foreach (var amenity in apartment.Amenities) {
            percentageUpCharge += amenity switch {
                Apartments.Amenity.AirConditioning => 0.01m,
                Apartments.Amenity.Parking => 0.01m,
                Apartments.Amenity.Elevator => 0.05m,
                Apartments.Amenity.Balcony => 0.05m,
                _ => 0m
            };
        }

        Money amenitiesUpCharge = percentageUpCharge > 0 ? new Money(priceForPeriod.Amount * percentageUpCharge, currency) : Money.Zero(currency);

        Money totalPrice = Money.Zero(currency);
        totalPrice += priceForPeriod;

        // A zero fee is skipped in the sum but is still passed to PricingDetails.
        if (!apartment.CleaningFee.IsZero()) {
            totalPrice += apartment.CleaningFee;
        }
        totalPrice += amenitiesUpCharge;

        return new PricingDetails(
            priceForPeriod,
            apartment.CleaningFee,
            amenitiesUpCharge,
            totalPrice);
    }
}
