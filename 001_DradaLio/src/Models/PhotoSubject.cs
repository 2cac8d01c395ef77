namespace DradaLio.Models
{
    /// <summary>
    /// Which way the member faces in a progress photo.
    /// </summary>
    public enum PhotoSubject
    {
        Unknown = 0,
        Front = 1,
        Side = 2
    }
}
