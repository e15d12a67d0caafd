namespace MIS.Domain.Apartments;

/// <summary>
/// No caller reads apartments through it yet; ApartmentRepository gets its members from the
/// generic Repository base.
/// </summary>
public interface IApartmentRepository
{
}
