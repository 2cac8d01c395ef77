using System.Threading.Tasks;

namespace DradaLio.Services
{
    /// <summary>
    /// Defines an abstraction for a strategy, which enables us to implement different concrete implementations
    /// for each platform we need to support. This couples different implementations at runtime, so that a
    /// call is routed to the right implementation.  It utilizes the interface adapter pattern,
    /// helping us to wrap a common implementation given a specific implementations that may vary.
    /// Since this class is accessed via dependency injection, Prism binds our calls to the 
    /// correct instance of the implementation per platform and not the abstraction, until that 
    /// moment in time.
    /// </summary>
    public interface IBackgroundWeekUpdater
    {
        /// <summary>
        /// Return if the week has already been updated (this session change)
        /// </summary>
        Task<bool> ExecuteAsync();
    }
}
