/*
 * One payment method with its summed amount and its count.
 */
namespace MIS.Domain.Collections.Collection.DTOs;

public class PaymentTypeDistributionDto
{
    public string PaymentMethod { get; set; } = default!;
    public decimal Amount { get; set; }
    public int Count { get; set; }
}
