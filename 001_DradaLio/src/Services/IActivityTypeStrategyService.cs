namespace DradaLio.Services
{
    /// <summary>
    /// Defines a service that abstract away which service is required based on the Workout type.
    /// Used to implement factory pattern <see href="https://www.pluralsight.com/guides/c-sharp/factory-pattern-with-example-and-implementation-in-c%23">Pluralsight Article</see> 
    /// </summary>
    public interface IActivityTypeStrategyService
    {
        /// <summary>
        /// Returns the service configured for current workout type.
        /// </summary>
        IActivityService GetActivityService(string activityType);
    }
}
