/*
 * Declares no members, so apartment access is whatever the generic base repository provides.
 */
using MIS.Domain.Apartments;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

internal sealed class ApartmentRepository(ApplicationDbContext dbContext) : Repository<Apartment, ApartmentId>(dbContext), IApartmentRepository;
