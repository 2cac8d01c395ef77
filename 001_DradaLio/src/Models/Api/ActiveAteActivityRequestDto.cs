/*
 * Activity entry carrying its ID and time spent, serialized under the property names.
 */
namespace DradaLio.Models.Api
{
    public class ActiveAteActivityRequestDto
    {
        public int ActivityID { get; set; }
        public int ActualTimeSpent { get; set; }
    }
}
