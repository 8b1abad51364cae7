/*
 * Declares the four named values an application status can take.
 */
namespace PdfToWordConverter
{
    public enum ApplicationStat { Registered, Expired, Trial, TrialFirst };
}
