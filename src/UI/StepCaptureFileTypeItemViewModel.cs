namespace Library.UI
{
    /// <summary>
    /// Step captures of the library.
    /// </summary>
    public class StepCaptureFileTypeItemViewModel : CategoryItemViewModel
    {
    }
}
