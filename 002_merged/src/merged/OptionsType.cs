/*
 * Declares a ControlFactory extension that adds read-write selected and preview-masking flags.
 */
namespace merged
{
    public interface OptionsType : ControlFactory
    {
        bool selected { get; set; }
        bool maskedInPreviewer { get; set; }
    }
}
