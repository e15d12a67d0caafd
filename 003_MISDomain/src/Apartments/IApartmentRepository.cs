namespace MIS.Domain.Apartments;

/// <summary>
/// The apartments' repository; ApartmentRepository gets its members from the generic Repository base.
/// </summary>
public interface IApartmentRepository
{
}
