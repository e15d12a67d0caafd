namespace MIS.Domain.Shared;

/// <summary>
/// An amount in one currency; only amounts of the same currency can be added.
/// </summary>
public sealed record Money(decimal Amount, Currency Currency)
{
    public static Money operator +(Money first, Money second)
    {
        if (first.Currency != second.Currency)
        {
            throw new InvalidOperationException("Money of different currencies cannot be added.");
        }

        return new Money(first.Amount + second.Amount, first.Currency);
    }

    public static Money Zero(Currency currency) => new(0, currency);

    public bool IsZero() => Amount == 0;
}
