namespace DradaLio.Models
{
    /// <summary>
    /// A row of the activity history: the fields of the stored <see cref="ActivityCompleted"/>.
    /// </summary>
    public class ActivityCompletedProgressGallery : ActivityCompleted
    {
    }
}
