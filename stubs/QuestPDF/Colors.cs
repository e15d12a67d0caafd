// Stand-in for the QuestPDF package, which no registry here serves.
// PayerService imports QuestPDF.Helpers.Colors statically and calls none of its members.
namespace QuestPDF.Helpers;

public static class Colors
{
}
