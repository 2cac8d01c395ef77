/*
 * Runs the background week update as an AndroidX WorkManager job. Each constructor pulls the
 * MovementProgramWeek repository from the Prism container, so the Prism application must already
 * be running when the job starts. DoWork hands that repository to BackgroundWeekUpdater and turns
 * its boolean result into a WorkManager result.
 */
using System;
using Android.Content;
using AndroidX.Work;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Ioc;

namespace DradaLio.Droid;

public class BackgroundDbUpdateWorker : Worker
{
    private readonly IDataRepository<Models.MovementProgramWeek> _movementProgramRepository;

    /// <summary>
    /// The Xamarin runtime uses this constructor when it needs a managed wrapper for an existing
    /// Java object; it resolves the same repository as the other constructor.
    /// </summary>
    public BackgroundDbUpdateWorker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
        _movementProgramRepository = Prism.PrismApplicationBase.Current.Container.Resolve<IDataRepository<Models.MovementProgramWeek>>();
    }

    public BackgroundDbUpdateWorker(Context context, WorkerParameters workerParams) : base(context, workerParams)
    {
        _movementProgramRepository = Prism.PrismApplicationBase.Current.Container.Resolve<IDataRepository<Models.MovementProgramWeek>>();
    }

    public override ListenableWorker.Result DoWork()
    {
        try
        {
           BackgroundWeekUpdater weekUpdater = new BackgroundWeekUpdater(_movementProgramRepository);
            // WorkManager calls DoWork on a background thread, so blocking here on the async
            // update does not stall the UI.
            var isSuccessful = weekUpdater.ExecuteAsync().GetAwaiter().GetResult();

            if (isSuccessful)
            {
                return ListenableWorker.Result.InvokeSuccess();
            }
            else
            {
                return ListenableWorker.Result.InvokeFailure();
            }
        }
        catch (Exception exception)
        {
            DradaLio.Services.Logging.Logger logger = new DradaLio.Services.Logging.Logger();
            logger.LogException(exception);
            // An exception is logged and reported as failure rather than retry, so WorkManager
            // does not rerun the job.
            return ListenableWorker.Result.InvokeFailure();
        }
        
    }
}
