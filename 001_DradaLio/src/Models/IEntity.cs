namespace DradaLio.Models
{
    /// <summary>
    /// A stored row with an integer primary key, as the generic data repository expects.
    /// </summary>
    public interface IEntity
    {
        int Id { get; set; }
    }
}
