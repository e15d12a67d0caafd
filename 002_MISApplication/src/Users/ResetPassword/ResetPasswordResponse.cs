/*
 * Password-reset result holding a success flag, a message and string-keyed error entries.
 */
using System.Collections.Generic;

namespace MIS.Application.Users.ResetPassword;

public sealed record ResetPasswordResponse(
    bool IsSuccessful,
    string Message,
    Dictionary<string, string> Errors);
