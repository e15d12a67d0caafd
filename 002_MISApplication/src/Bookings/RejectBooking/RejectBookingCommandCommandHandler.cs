/*
 * Rejects a booking. It loads the booking by id and fails with BookingErrors.NotFound when none is
 * found. Otherwise it asks the repository to reject the booking at the provider's current UTC
 * time, and saves through the unit of work only when that rejection succeeds.
 */
using MIS.Application.Abstractions.Clock;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Bookings;

namespace MIS.Application.Bookings.RejectBooking
{
    internal sealed class RejectBookingCommandCommandHandler
        : ICommandHandler<RejectBookingCommand>
    {
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly IBookingRepository _bookingRepository;
        private readonly IUnitOfWork _unitOfWork;
        public RejectBookingCommandCommandHandler(
            IDateTimeProvider dateTimeProvider, 
            IBookingRepository bookingRepository,
            IUnitOfWork unitOfWork)
        {
            _bookingRepository = bookingRepository;
            _unitOfWork = unitOfWork;
            _dateTimeProvider = dateTimeProvider;
        }
        public async Task<Result> Handle(RejectBookingCommand request, CancellationToken cancellationToken)
        {
            var booking = await _bookingRepository.GetByIdAsync(request.BookingId, cancellationToken);
            if (booking is null)
            {
                return Result.Failure(BookingErrors.NotFound);
            }

            var result = _bookingRepository.Reject(booking, _dateTimeProvider.UtcNow);

            // A failing Result from Reject is passed back unchanged, and the method returns before
            // SaveChangesAsync, so no changes are committed for that booking.
            if (result.IsFailure)
            {
                return result;
            }

            await _unitOfWork.SaveChangesAsync(cancellationToken);

            return Result.Success();

        }
    }
}
