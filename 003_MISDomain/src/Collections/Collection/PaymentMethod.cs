/*
 * A payment method name keyed by PaymentMethodCode, the same key type CollectionReport holds. The
 * name is only set through the full constructor.
 */
namespace MIS.Domain.Collections.Collection;

using MIS.Domain.Abstractions;
public class PaymentMethod : Entity<PaymentMethodCode>
{
    public string PaymentMethodName { get; private set; } = null!;

    public PaymentMethod(PaymentMethodCode id, string paymentMethodName) : base(id)
    {
        PaymentMethodName = paymentMethodName;
    }

    // Parameterless constructor for EF Core
    public PaymentMethod() { }
}
